/*
 * Rocks the object's local y angle between 45 and 135 degrees, with x fixed at 270. spinVal
 * advances a fixed amount per frame, not per second, so one full swing takes about 154 frames.
 */
using UnityEngine;

public class GUICoinSpin : MonoBehaviour {

    /// <summary>
    /// Captured in Start and protected, so derived classes overriding the virtual methods can read
    /// them.
    /// </summary>
    protected Vector3 startPos = Vector3.zero;
    protected Vector3 startRotation = Vector3.zero;
    private float spinVal = 0;

    public virtual void Start()
    {
        startPos = gameObject.transform.position;
        startRotation = gameObject.transform.localEulerAngles;
    }

    public virtual void Update ()
    {
        spinVal += 0.016666f;

        gameObject.transform.localEulerAngles = new Vector3(270, (Mathf.Sin(spinVal*2.4486f) *45) + 90, 0);
	}
}
