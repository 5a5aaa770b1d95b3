/*
 * A button that displays an advert image from IASConnect and opens that advert's link when
 * clicked. updateAdvert marks an advert as wanted. FixedUpdate then asks IASConnect for a random
 * texture every 20th fixed step once adverts exist, copies the link it recorded, and passes the
 * texture to setTexture to resize the button.
 */
using UnityEngine;

public class MooAdvertButton : MooButton
{
    private int fixedFrameCount = 0;
    private bool adPending = false;
    private bool shownIgnoringIASAds = false;
    private string currentURL = "https://play.google.com/store/apps/developer?id=i6+Games";
    public static string lastURL = "https://play.google.com/store/apps/developer?id=i6+Games";

    public void setCurrentURL(string inString)
    {
        currentURL = inString;
    }

    public void updateAdvert()
    {
        adPending = true;
    }

    public override void performClick()
    {
        base.performClick();
        Debug.Log("got click");
        GoogleAnalytics.LogEvent("IAS: IAS Ad Clicked: " + currentURL);
        Application.OpenURL(currentURL);
    }

    void FixedUpdate()
    {
        // When IAS is disabled, any pending request is dropped, once.
        if (Persistent.disableIAS && !shownIgnoringIASAds)
        {
            shownIgnoringIASAds = true;
            adPending = false;
            if (Persistent.inEditor)
                Debug.Log("Ignoring IAS ads");
        }
        if (adPending && IASConnect.has_downloaded_adverts)
        {
            // With adPending still set, a null texture is retried every 20 fixed steps.
            if (fixedFrameCount % 20 == 0)
            {
                UnityEngine.Texture adTexture = IASConnect.getRandomTexture();
                // IASConnect.getRandomTexture writes the chosen advert's link into lastURL, so it
                // is copied straight after that call.
                currentURL = lastURL;
                setTexture(adTexture);
            }
        }
        fixedFrameCount++;
    }

    public void setTexture(Texture adTexture)
    {
        if (adTexture != null)
        {
            // adPending is cleared only when a texture arrives.
            adPending = false;
            renderer.material.mainTexture = adTexture;

            // A 512x256 image on a 1024x768 screen gives 0.5 and 0.333, so a ratio of 0.667; with
            // x scale 3 the y scale becomes 2.
            float newTexWidth = ((float)adTexture.width / Screen.width);
            float newTexHeight = ((float)adTexture.height / Screen.height);
            float originalRatio = (newTexHeight) / (newTexWidth);
            float currScaleX = transform.localScale.x;

            transform.localScale = new Vector3(currScaleX, currScaleX * originalRatio, 1f);
            renderer.enabled = true; 
        }
        else
        {
            Debug.LogError("MooAdvertButton: Could not get ad texture on updateAdvert()");
        }
    }
}
