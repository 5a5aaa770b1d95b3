using LitJson;
using UnityEngine;

/// <summary>
/// Keeps an object at a fixed fraction of the screen width, converted into world X by MooCam.cam.
/// </summary>
public class MooCamPosHorz : MonoBehaviour
{
    private float startY;
    private float startZ;
    public float horzVal = 0.5f;
    public bool otherSide;
    private int frameCount;

    private void Start()
    {
        this.startY = base.gameObject.transform.position.y;
        this.startZ = base.gameObject.transform.position.z;
    }

    private void FixedUpdate()
    {
        // frameCount starts at 0, so the first physics step already places the object.
        if ((this.frameCount > -1) && ((this.frameCount % 20) == 0))
        {
            float fraction = this.horzVal;
            if (this.otherSide)
            {
                // Mirrors the fraction, e.g. 0.2 of the width becomes 0.8, so the same value works
                // from the right edge.
                fraction = 1f - this.horzVal;
            }
            // Only the X follows the screen; Y and Z stay where the object started. Re-run every
            // 20 physics steps so a changed screen width is picked up without converting every step.
            base.transform.position = new Vector3(MooCam.cam.ScreenToWorldPoint(new Vector3(Screen.width * fraction, 0f, 0f)).x, this.startY, this.startZ);
        }
        this.frameCount++;
    }
}
