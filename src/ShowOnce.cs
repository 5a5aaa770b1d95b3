using UnityEngine;

/// <summary>
/// Hides the object once a play has begun.
/// </summary>
public class ShowOnce : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        if (LevelManager.numPlays > 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
