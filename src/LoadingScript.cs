/*
 * Counts app launches in PlayerPrefs and logs the total on Awake, then after 51 fixed steps loads
 * scene index 1 once. Update shows load progress only when an async operation has been stored.
 */
using UnityEngine;
using System.Collections;

public class LoadingScript : MonoBehaviour {
    public GameObject testObject = null;
    public GUIText loadingText = null;

	bool calledLoad = false;
	int frameCount = 0;
	AsyncOperation async;

	void Awake() {
		int numLoads = PlayerPrefs.GetInt ("numLoads", 0);
		numLoads++;
		PlayerPrefs.SetInt ("numLoads", numLoads);
		GoogleAnalytics.LogEvent ("Times Loaded: " + numLoads);
	}

	void FixedUpdate () {
		// calledLoad ensures the scene load is requested only once even though frameCount keeps
		// rising.
		if(!calledLoad && frameCount > 50) {
			calledLoad = true;
			Application.LoadLevel(1);
			if(async != null) {
				Debug.Log ("AS " + async.progress + " " + async.isDone);
			}
		}

		frameCount++;
	}

	void Update () {
		if(async != null && loadingText != null) {
			loadingText.richText = true;
			loadingText.text = TT.blue(async.progress.ToString("#.#")) + "%";
		}
	}

	IEnumerator asyncLoad() {
		async = Application.LoadLevelAdditiveAsync(1);
		yield return async;
		Debug.Log ("Loading complete");
	}
}
