using UnityEngine;

/// <summary>
/// Keeps the object across scene loads; the call in Awake is enough, Start repeats it.
/// </summary>
public class StayWithMeForever : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
