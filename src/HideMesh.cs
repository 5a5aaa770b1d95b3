/*
 * isTesting always returns false, so Start hides the renderer if one exists and the first
 * FixedUpdate removes this component from the object.
 */
using UnityEngine;

public class HideMesh : MonoBehaviour
{
    private bool flicked = false;

    public static bool isTesting { get { return false; } }

	void Start ()
    {
        if (!isTesting)
        {
            if (renderer)
            {
                renderer.enabled = false;
            }
        }	
	}
	
	void FixedUpdate ()
    {
        if (!isTesting)
        {
            Destroy(this);
        }

        if (!flicked)
        {
            if (isTesting)
            {
                if (LevelManager.playing)
                {
                    flicked = true;
                    if (renderer)
                    {
                        renderer.enabled = false;
                    }
                }
            }
        }
	}
}
