/*
 * Each frame, turns toward the main camera, or toward the camera position negated through the
 * world origin when reverseBillboard is set.
 */
using UnityEngine;

public class Billboarder : MonoBehaviour {
	
	public bool reverseBillboard;
	
	void Update () {
		
		if (Camera.main != null)
		{
			if(reverseBillboard)
			{
		    	transform.LookAt(Camera.main.transform.position*-1, Vector3.up); 
			}else{
		    	
				transform.LookAt(Camera.main.transform, Vector3.up); 
			}
		}
		
		
	}
}
