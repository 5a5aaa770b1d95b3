/*
 * A component whose Start and Update are both empty.
 */
using UnityEngine;

public class Fire : MonoBehaviour
{
	void Start () {
	}
	
	void Update () {
	}
}
