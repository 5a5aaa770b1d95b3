/*
 * When a collider tagged Motorcycle enters during play, calls LevelManager.PreComplete at once and
 * then LevelComplete two seconds later.
 */
using UnityEngine;
using System.Collections;

public class FinishTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider obj)
	{
		if (obj.gameObject.tag == "Motorcycle")
		{
			if (LevelManager.playing)
			{
				LevelManager.PreComplete();
				StartCoroutine(doMenu());
			}
		}
	}
	
	IEnumerator doMenu()
	{
		yield return new WaitForSeconds(2);
		LevelManager.LevelComplete();
	}
}
