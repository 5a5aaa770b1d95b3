/*
 * Removes its GameObject at start after more than two plays once the tutorial is finished.
 */
using UnityEngine;

public class NumPlaysConditional : MonoBehaviour {

    void Start() {
        if(LevelManager.numPlays > 2 && LevelManager.hasFinishedTutorial) {
            Object.Destroy(this.gameObject);
        }
    }
}
