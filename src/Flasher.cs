/*
 * Pulses this object's x scale between its starting value and 1.2 times it, using the absolute
 * sine of elapsed seconds. That gives one pulse about every 3.14 seconds; y and z scale are left
 * as they are.
 */
using UnityEngine;

public class Flasher : MonoBehaviour
{
    private bool isEnabled;

    private float counter = 0;
    private float startScale = 0;
	
	void Start()
    {
        startScale = transform.localScale.x;
	}
	
	void Update()
    {
        transform.localScale = new Vector3(startScale + Mathf.Abs((startScale * Mathf.Sin(counter)) * 0.2f), transform.localScale.y, transform.localScale.z);

        counter += Time.deltaTime;
	}
}
