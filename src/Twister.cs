using UnityEngine;

/// <summary>
/// Swings the z rotation; OnGUI can run several times per frame, so speed depends on GUI events.
/// </summary>
public class Twister : MonoBehaviour 
{
    public bool backwards = true;
    float county = 10;

	// Use this for initialization
	void Start () 
	{
        if (backwards)
        {
            county *= -1;
        }
	}
	
	void OnGUI () 
	{
        if (backwards)
        {
            county += 0.2f;
        }
        else
        {
            county -= 0.2f;
        }

        transform.localEulerAngles = new Vector3(0, 0, county);

        if (backwards)
        {
            // Going up from -10, it wraps back to -10 after passing 20.
            if (county > 20)
            {
                county = -10;
            }
        }
        else
        {
            if (county < -20)
            {
                county = 10;
            }
        }
	}
}
