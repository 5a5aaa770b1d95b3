/*
 * Counts colliders inside this trigger, ignoring those tagged Motorcycle or Pickup, and keeps
 * Motorcycle_Controller.onRoof true while the count is above zero.
 */
using UnityEngine;

public class RoofTrigger : MonoBehaviour 
{
	private int inCount;
			
	void OnTriggerEnter(Collider obj)
	{
		if (obj.gameObject.tag != "Motorcycle" && obj.gameObject.tag != "Pickup") 
        {
			Motorcycle_Controller.onRoof = true;
			inCount ++;
		}
	}
	
	void OnTriggerExit(Collider obj)
	{
		
        
        if (obj.gameObject.tag != "Motorcycle" && obj.gameObject.tag != "Pickup")
        {

		inCount--;
		
		// Clamped at zero so an exit without a matching enter cannot push the count negative.
		if (inCount <= 0)
        {
			inCount = 0;
			Motorcycle_Controller.onRoof = false;
		}
        }
	}
}
