/*
 * When Start runs, destroys this GameObject unless LevelManager.has_selected_one_level is true.
 */
using UnityEngine;

public class DeleteTestStuff : MonoBehaviour
{
	void Start () {
        if (!LevelManager.has_selected_one_level)
        {
            Destroy(this.gameObject);
        }
	}
}
