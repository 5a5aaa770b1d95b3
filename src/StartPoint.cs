using UnityEngine;

/// <summary>
/// Hides its mesh at start so it only marks a position.
/// </summary>
public class StartPoint : MonoBehaviour 
{
    public bool alternate = false;

    // Use this for initialization
    void Awake()
    {

    }

	void Start ()
    {
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        Debug.LogWarning("StartPoint - consider removing this class");
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
