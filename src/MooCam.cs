/*
 * Publishes the scene's camera object and its Camera component as static fields, logging an error
 * when a second one starts.
 */
using UnityEngine;

public class MooCam : MonoBehaviour
{
    public static MooCam self;
    public static Camera cam;

    void Start()
    {
        if (self != null)
            Debug.LogError("More than one MooCam in scene");
        self = this;
        cam = GetComponent<Camera>();
    }
}
