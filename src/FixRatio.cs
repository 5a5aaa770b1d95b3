/*
 * Keeps an object's y scale tied to the screen's aspect ratio, based on the x/y proportion it had
 * at Start.
 */
using UnityEngine;

public class FixRatio : MonoBehaviour
{
    float originalRatio;
    float originalY;
    int frameCount;

    void Start()
    {
        originalRatio = transform.localScale.y / transform.localScale.x;
        originalY = transform.localScale.y;
    }

    void Update()
    {
        if (frameCount % 5 == 0)
        {
            float currentScreenRatio = (float)Screen.width / Screen.height;
            // originalY / originalRatio equals the starting x scale, so newY = startX *
            // width/height. Start scale x 2, y 1 on a 1920x1080 screen gives 2 * 1.778 ≈ 3.56.
            float newY = originalY / originalRatio * currentScreenRatio;

            // The z scale is forced to 1.
            transform.localScale = new Vector3(transform.localScale.x,
                                               newY,
                                               1f);
        }
    }
}
