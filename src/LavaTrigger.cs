/*
 * When a collider tagged Motorcycle enters during play, this calls LevelManager.PreCrash. Two
 * seconds later it ends the level with a message chosen by whether Motorcycle_Controller.lavaTime
 * was positive on entry.
 */
using UnityEngine;
using System.Collections;

public class LavaTrigger : MonoBehaviour
{
	/// <summary>
	/// Holds the lava check from the moment of entry until doMenu reads it after the two-second
	/// wait.
	/// </summary>
	bool onWaterWheels;

	void OnTriggerEnter(Collider obj)
	{
		if (obj.gameObject.tag == "Motorcycle")
		{
			if (LevelManager.playing)
			{
				// Read before PreCrash, which sets lavaTime back to 0.
				onWaterWheels = Motorcycle_Controller.lavaTime > 0;
				LevelManager.PreCrash();
				StartCoroutine(doMenu());
			}
		}
	}
	
	IEnumerator doMenu()
	{
		yield return new WaitForSeconds(2);
        if (onWaterWheels)
        {
            LevelManager.LevelCrash("Keep the bodywork out of lava!");
        }
        else
        {
            LevelManager.LevelCrash("Avoid lava!");
        }
    }
}
