/*
 * Component whose Start and Update methods are empty; it has no behaviour.
 */
using UnityEngine;

public class ScreenStats : MonoBehaviour 
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
