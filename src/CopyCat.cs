/*
 * Each frame, while target is set, copies target's world rotation onto this object; position is
 * not touched.
 */
using UnityEngine;

public class CopyCat : MonoBehaviour
{
    public Transform target;

	void Start()
	{
	
	}
	
	void Update()
	{
        if (target)
        {
            transform.rotation = target.transform.rotation;
        }
	}
	

	
}
