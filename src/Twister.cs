/*
 * Rocks this object about its z axis in 0.2-degree steps from OnGUI, which Unity may call several
 * times a frame. Backwards starts at -10 and climbs past 20 before snapping to -10; otherwise it
 * starts at 10 and falls below -20 before snapping to 10.
 */
using UnityEngine;

public class Twister : MonoBehaviour 
{
    public bool backwards = true;
    float angle = 10;

	// Use this for initialization
	void Start () 
	{
        if (backwards)
        {
            angle *= -1;
        }
	}
	
	void OnGUI () 
	{
        if (backwards)
        {
            angle += 0.2f;
        }
        else
        {
            angle -= 0.2f;
        }

        transform.localEulerAngles = new Vector3(0, 0, angle);

        if (backwards)
        {
            if (angle > 20)
            {
                angle = -10;
            }
        }
        else
        {
            if (angle < -20)
            {
                angle = 10;
            }
        }
	}
}
