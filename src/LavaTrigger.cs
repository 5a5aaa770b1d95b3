using UnityEngine;
using System.Collections;

public class LavaTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider obj)
	{
		if (obj.gameObject.tag == "Motorcycle")
		{
			if (LevelManager.playing)
			{
				LevelManager.PreCrash();
				StartCoroutine(doMenu());
			}
		}
	}
	
	IEnumerator doMenu()
	{
		yield return new WaitForSeconds(2);
        if (Motorcycle_Controller.lavaTime > 0)
        {
            LevelManager.LevelCrash("Keep the bodywork out of lava!");
        }
        else
        {
            LevelManager.LevelCrash("Avoid lava!");
        }
    }
}
