/*
 * Fetches a JSON advert list for StaticBits.backScreenID, creates one IASAdvert loader per slot,
 * and serves random textures from the adverts that finish loading. All state is static, so every
 * instance shares it. reset empties the lists and calls downloadJSON, which starts a WWW request
 * and raises initialised and waitingForJSON. Update polls that request, passes its text to
 * parseJSON (which creates pending adverts through downloadAdvert), then moves each finished
 * pending advert into downloadedAdverts. getRandomTexture chooses a name from slot0 to slot19
 * through getRandomSlot and isSlotAvailable, fetches it with advertFromID and copies its link into
 * MooAdvertButton.lastURL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BackScreenConnect : MonoBehaviour
{
    /// <summary>
    /// Set once a JSON request has been started; downloadJSON starts no new request while it is
    /// true.
    /// </summary>
    static bool initialised = false;
    /// <summary>
    /// True from the start of a request until a non-empty response is handled; Update holds pending
    /// adverts back while it is set.
    /// </summary>
    static bool waitingForJSON = false;
    public static WWW jsonWWW;
    public static bool has_downloaded_adverts = false;
    public static List<IASAdvert> downloadedAdverts;
    public static List<IASAdvert> pendingAdverts;
    /// <summary>
    /// Time.time of the last handled JSON response; advertFromID measures the 30-minute age from
    /// here.
    /// </summary>
    static float lastUpdateTime = 0;
    /// <summary>
    /// advertFromID checks the age only when this is true, and nothing in this class sets it.
    /// </summary>
    static bool redownload_after_30_mins = false;

    void Start()
    {
        // Awake runs before Start and has already started the request, so this call only empties
        // the lists and leaves the request and its flags alone.
        clearDownloadedAdverts();
    }

    /// <summary>
    /// The body is empty, so every debug message passed here is discarded.
    /// </summary>
    static void quickDebug(string inString)
    {
    }

    /// <summary>
    /// Order matters: initialised must be false before downloadJSON, which returns early while it
    /// is still set.
    /// </summary>
    public static void reset()
    {
        clearDownloadedAdverts();
        initialised = false;
        downloadJSON();
    }

    static void clearDownloadedAdverts()
    {
        has_downloaded_adverts = false;
        if (downloadedAdverts != null)
        {
            // Destroying each holder object also destroys its IASAdvert, whose OnDestroy frees the
            // texture and disposes the loader.
            for (int i = downloadedAdverts.Count - 1; i > -1; i--)
            {
                if (downloadedAdverts[i] != null)
                    UnityEngine.Object.Destroy(downloadedAdverts[i].gameObject);
            }
        }
        if (pendingAdverts != null)
        {
            for (int i = pendingAdverts.Count - 1; i > -1; i--)
            {
                if (pendingAdverts[i] != null)
                    UnityEngine.Object.Destroy(pendingAdverts[i].gameObject);
            }
        }
        // New lists replace the old ones, so references held elsewhere keep the old contents.
        downloadedAdverts = new List<IASAdvert>();
        pendingAdverts = new List<IASAdvert>();
    }

    void Awake()
    {
        if (!Persistent.disableIAS)
            reset();
    }

    static void downloadJSON()
    {
        if (!Persistent.disableIAS)
        {
            if (!initialised)
            {
                // The previous request is disposed before the field is overwritten.
                if (jsonWWW != null)
                    jsonWWW.Dispose();
                jsonWWW = new WWW("http://ias.jalbebex.net/ad/" + StaticBits.backScreenID + ".json");
                initialised = true;
                waitingForJSON = true;
            }
        }
    }

    void Update()
    {
        if (initialised)
        {
            if (jsonWWW != null)
            {
                // A request that completes with zero bytes is not handled here; isSlotAvailable
                // detects it and calls reset.
                if ((waitingForJSON) && jsonWWW.progress == 1.0 && jsonWWW.bytesDownloaded > 0)
                {
                    initialised = true;
                    waitingForJSON = false;
                    quickDebug("BackScreenConnect - downloaded JSON data");
                    parseJSON(jsonWWW.text);
                    lastUpdateTime = Time.time;
                }
            }
            
            // The loop runs backwards because Remove shrinks the list during iteration. An advert
            // whose imgurl lacks "http" never starts a download, so finished() stays false and it
            // stays pending.
            if(!waitingForJSON && pendingAdverts != null){
                for(int i=pendingAdverts.Count-1;i>-1;i--){
                    if(pendingAdverts[i].finished() && !pendingAdverts[i].added){
                        IASAdvert ias = pendingAdverts[i];
                        ias.added = true;
                        downloadedAdverts.Add(ias);
                        pendingAdverts.Remove(ias);
                        has_downloaded_adverts = true;
                    }
                }
            }
        }
    }

    static void parseJSON(string inString)
    {
        quickDebug("BackScreenConnect - parsing data " + inString);
        // LitJson fills AdList properties whose names match the JSON keys.
        AdList adList = LitJson.JsonMapper.ToObject<AdList>(inString);
        // If there are no slots, no adverts are created, and the lists stay empty until a later
        // reset.
        if (adList != null && adList.slots != null && adList.slots.Count > 0)
        {
            waitingForJSON = false;

            foreach (AdStruct adStruct in adList.slots)
            {
                downloadAdvert(adStruct);
            }
        }
        else
        {
            quickDebug("BackScreenConnect - JSON Parsing failed. Oh noes.");
        }
    }

    static void downloadAdvert(AdStruct inStruct)
    {
        quickDebug("Downloading advert: " + inStruct.slotid);
        // Each slot gets its own holder object, and init starts the image coroutine on it before
        // it joins pendingAdverts.
        GameObject advertHolder = new GameObject("AdloaderBack" + inStruct.slotid);
        advertHolder.AddComponent<IASAdvert>();
        advertHolder.GetComponent<IASAdvert>().init(inStruct);
        pendingAdverts.Add(advertHolder.GetComponent<IASAdvert>());
    }

    /// <summary>
    /// The first downloaded advert whose slot name contains inString, ignoring case, decides the
    /// answer, so "slot1" also matches "slot12". Adverts linking to this app's bundleID are
    /// refused. The ignore strings are compared exactly against inString: with ignore1 "slot2", the
    /// query "slot2" returns false.
    /// </summary>
    public static bool isSlotAvailable(string inString, string ignore1 = "!", string ignore2 = "!")
    {
        foreach (IASAdvert advert in downloadedAdverts)
        {
            if (advert.getSlotName().ToLower().IndexOf(inString.ToLower()) > -1)
            {
                if (advert.getLinkURL().ToLower().IndexOf(StaticBits.bundleID.ToLower()) > -1) //Do not include self ads
                    return false;
                if (inString == ignore1 || inString == ignore2)
                    return false;
                return true;
            }
        }
        // A request that finished with no bytes while still waiting is restarted through reset.
        if (initialised && waitingForJSON && jsonWWW.isDone && jsonWWW.bytesDownloaded == 0)
            reset();
        return false;
    }

    public static Texture getRandomTexture(bool tallAdvert = false)
    {
        // A tall advert excludes "slot1" and a normal one excludes "slot2"; both are passed as
        // ignore1.
        string slotName = getRandomSlot(tallAdvert ? "slot1" : "slot2");
        if (slotName != null && slotName != String.Empty)
        {
            IASAdvert advert = advertFromID(slotName);
            if (advert != null)
            {
                // Set before returning so a caller can read the link that belongs to this texture.
                MooAdvertButton.lastURL = advert.getLinkURL();
                return advert.getTexture();
            }
        }
        return null;
    }

    public static string getRandomSlot(string ignore1 = "!", string ignore2 = "!")
    {
        List<string> availArray = new List<string>();

        // Builds the candidates slot0 to slot19; each name goes through isSlotAvailable's
        // substring match.
        for (int i = 0; i < 20; i++)
        {
            if (isSlotAvailable("slot" + i, ignore1, ignore2))
                availArray.Add("slot" + i);
        }

        if (availArray.Count > 0)
        {
            // Random.Range with integers excludes the upper bound: with 3 candidates it returns 0,
            // 1 or 2.
            int pickedIndex = UnityEngine.Random.Range(0, availArray.Count);
            quickDebug("getRandomSlot - returning index " + pickedIndex + " of " + availArray.Count + " : " + availArray[pickedIndex]);
            return availArray[pickedIndex];
        }
        else
            return string.Empty;
    }

    /// <summary>
    /// No break in the loop, so the last matching advert wins. If slots "slot1" and "slot15" are
    /// loaded, "slot1" returns the "slot15" advert, whereas isSlotAvailable judged by the first
    /// match.
    /// </summary>
    public static IASAdvert advertFromID(string inString)
    {
        if (redownload_after_30_mins)
        {
            // 1800 seconds of Time.time is 30 minutes. Past that the adverts are reset and this
            // call returns null.
            if (Time.time > lastUpdateTime + (1800))
            {
                reset();
                quickDebug("BackScreenConnect resetting");
                return null;
            }
        }

        IASAdvert returnAdvert = null;
        foreach (IASAdvert advert in downloadedAdverts)
        {
            if (advert.getSlotName().ToLower().IndexOf(inString.ToLower()) > -1)
                returnAdvert = advert;
                
        }
        if (returnAdvert != null)
            return returnAdvert;
        quickDebug("BackScreenConnect - Requested advert does not exist: " + inString);
        return null;
    }
}
