/*
 * Loads one slot's advert image and turns it into a texture when it is asked for. init copies the
 * slot id, image and link from an AdStruct and starts the DownloadStuff coroutine when the image
 * address contains "http". finished() becomes true once that request completes, and the connect
 * classes poll it to move the advert into their ready list. getTexture converts once into tempTex,
 * and OnDestroy frees the texture and the loader.
 */
using UnityEngine;
using System.Collections;

public class IASAdvert : MonoBehaviour
{
    public WWW myLoader;
    public bool hasConverted = false;
    public bool added = false;
    bool mIsReady = false;
    public Texture2D tempTex;
    string slotName = "slot_unassigned";
    string imgurl = "img_unassigned";
    string linkurl = "link_unassigned";
    /// <summary>
    /// Static, so it applies to every advert. While true, conversion waits until getTexture is
    /// first called.
    /// </summary>
    public static bool convertOnDemand = true;

    static void quickDebug(string inString)
    {
    }

    IEnumerator DownloadStuff(){
        quickDebug("Slot " + slotName + " Attempting to download url - " + imgurl);
        myLoader = new WWW(imgurl);

        // Suspends the coroutine until the WWW request is done, whether it succeeded or failed.
        yield return myLoader;

        if (!convertOnDemand)
            convert();
        mIsReady = true;
    }

    bool isready()
    {
        return mIsReady;
    }

    public void init(AdStruct inStruct)
    {
        parseStruct(inStruct);
        // "http" may appear anywhere in the address. Without it no request starts, and mIsReady
        // stays false.
        if(imgurl.IndexOf("http") > -1)
            StartCoroutine("DownloadStuff");
    }

    public bool doneLoading()
    {
        // Returns false until a loader has been created.
        if (myLoader != null)
            return myLoader.progress >= 1.0f;
        return false;
    }

    public void parseStruct(AdStruct inStruct)
    {
        slotName = inStruct.slotid;
        imgurl = inStruct.imgurl;
        linkurl = inStruct.adurl;
    }

    public bool finished()
    {
        return mIsReady;
    }

    public void convert()
    {
        if (!hasConverted)
        {
            // Set before reading, so a null loader texture is not retried on later calls.
            hasConverted = true;
            // Each read of the loader's texture makes a new one, so it is read once and destroyed.
            Texture2D loaderTexture = myLoader.texture;
            if (loaderTexture != null)
            {
                // An ARGB32 texture without mipmaps is sized from the loaded image, filled by
                // LoadImageIntoTexture, then uploaded with Apply.
                tempTex = new Texture2D(loaderTexture.width, loaderTexture.height, TextureFormat.ARGB32, false);
                myLoader.LoadImageIntoTexture(tempTex);
                tempTex.Apply();
                Destroy(loaderTexture);
            }
            else
                Debug.Log("IASAdvert - Loader texture is null : " + slotName);
        }
    }

    void OnDestroy()
    {
        if (tempTex != null)
            Destroy(tempTex);
        if (myLoader != null)
            myLoader.Dispose();
    }

    public Texture getTexture()
    {
        // The first call converts; later calls return the same tempTex, or null if conversion
        // found no image.
        if (!hasConverted)
            convert();
        return tempTex;
    }

    public string getSlotName()
    {
        return slotName;
    }
    public string getLinkURL()
    {
        return linkurl;
    }
}
