/*
 * At Start, immediately destroys this GameObject unless Persistent.inEditor is true.
 */
using UnityEngine;

public class EditorOnly : MonoBehaviour
{
	void Start () {
        if (!Persistent.inEditor) DestroyImmediate(this.gameObject);	
	}
}
