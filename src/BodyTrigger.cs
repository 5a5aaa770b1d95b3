/*
 * Trigger volume on the vehicle body that decides crashes, level completion and no-fly-zone state
 * from the tags it touches; Start registers it as currentTrigger and ignores its parent's
 * collider.
 */
using UnityEngine;

public class BodyTrigger : MonoBehaviour {
	public static BodyTrigger currentTrigger;
	int inTriggerCount;
	void Start () {
		currentTrigger = this;
		if(transform.parent.collider != null)
		Physics.IgnoreCollision(collider,transform.parent.collider);
		
	}
	

	
	void OnTriggerExit(Collider obj)
	{
		
		if(obj.gameObject.tag == "OOBTrigger")
		{
			
			inTriggerCount--;
			
			if(inTriggerCount == 0)
			{
				Motorcycle_Controller.self.outNoFlyZone();
			}
		}
		
		
	}
	
	void OnTriggerEnter(Collider obj)
	{
		
		string hitTag = obj.gameObject.tag;
		
		if(hitTag == "LavaTrigger")
		{
			// Lava crashes the level before goodToGo is checked.
			LevelManager.LevelCrash("Avoid the lava!");
			return;
		}
		
		if(hitTag == "Missile")
			return;
		
		if(hitTag == "Boarding_1" || hitTag == "Boarding_2" || hitTag == "Passenger")
			return;
		
		
		
		
		// Counts overlapping OOB triggers, so nested volumes report entering only on the first and
		// leaving only on the last.
		if(obj.gameObject.tag == "OOBTrigger")
		{
			
			if(inTriggerCount <= 0)
			{
				Motorcycle_Controller.self.inNoFlyZone();
			}
			
			inTriggerCount++;
		
		
			return;
		}
		
		if(obj.gameObject.tag == "IgnorePlane")
			return;
			
		if(obj.gameObject.tag == "HoopTrigger")
			return;
			
		if(obj.gameObject.tag == "Finish")
		{
			if(Motorcycle_Controller.goodToGo)
				LevelManager.LevelComplete();
			return;
		}
		
		// Any tag not handled above counts as a crash, but only once goodToGo is set.
		Debug.Log ("Bodytrigger hit object, crashing:" + obj);
		if(Motorcycle_Controller.goodToGo)
			LevelManager.LevelCrash("You crashed!");
	}
}
