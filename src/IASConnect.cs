/*
 * Fetches a JSON advert list for StaticBits.IASID, creates an IASAdvert loader per slot, and hands
 * out random advert textures for MooAdvertButton. Its static state is separate from
 * BackScreenConnect's, though the flow is the same. reset empties the lists and starts the request
 * through downloadJSON. Update handles the response through parseJSON and downloadAdvert, then
 * moves finished loaders from pendingAdverts to downloadedAdverts and sets has_downloaded_adverts.
 * getRandomTexture builds a prefix ("1" or "2"), getRandomSlot tests the prefix plus each letter a
 * to z through isSlotAvailable, and advertFromID returns the chosen advert.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IASConnect : MonoBehaviour
{
    /// <summary>
    /// True once a request has been started; downloadJSON does nothing while it is set, so reset
    /// clears it first.
    /// </summary>
    static bool initialised = false;
    /// <summary>
    /// Raised with each new request and lowered when a non-empty response is handled. Pending
    /// adverts are moved only while it is false.
    /// </summary>
    static bool waitingForJSON = false;
    public static WWW jsonWWW;
    /// <summary>
    /// MooAdvertButton polls this before asking for a texture; it becomes true when the first
    /// advert finishes loading.
    /// </summary>
    public static bool has_downloaded_adverts = false;
    public static List<IASAdvert> downloadedAdverts;
    public static List<IASAdvert> pendingAdverts;
    /// <summary>
    /// Time.time of the last handled response, used by the 30-minute check in advertFromID.
    /// </summary>
    static float lastUpdateTime = 0;
    static bool redownload_after_30_mins = false;
    public static bool do_display_when_available = false;
    public static bool do_display_when_available_bottom_left = false;

    void Start ()
    {
        // Awake has already run reset, so this only swaps in fresh empty lists; the running
        // request and flags are untouched.
        clearDownloadedAdverts();
    }

    static void quickDebug(string inString)
    {
    }

    public static void reset()
    {
        // The lists are cleared before a new request so stale adverts cannot be served while it
        // runs.
        clearDownloadedAdverts();
        initialised = false;
        downloadJSON();
    }

    static void clearDownloadedAdverts()
    {
        has_downloaded_adverts = false;
        if (downloadedAdverts != null)
        {
            // Loops backwards over each list, and destroying each holder runs IASAdvert.OnDestroy,
            // which frees its texture and loader.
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
                // The previous request is disposed before the new one replaces it.
                if (jsonWWW != null)
                    jsonWWW.Dispose();
                jsonWWW = new WWW("http://ias.jalbebex.net/ad/" + StaticBits.IASID + ".json");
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
                // Three conditions must all hold: still waiting, fully progressed and at least one
                // byte received. An empty reply stays unhandled until isSlotAvailable resets it.
                if ((waitingForJSON) && jsonWWW.progress == 1.0 && jsonWWW.bytesDownloaded > 0)
                {
                    initialised = true;
                    waitingForJSON = false;
                    quickDebug("IASConnect - downloaded JSON data");
                    parseJSON(jsonWWW.text);
                    // Restarts the 30-minute age used by advertFromID.
                    lastUpdateTime = Time.time;
                }
            }
            
            if(!waitingForJSON && pendingAdverts != null){
                // The loop runs backwards because Remove shrinks the list. The added flag keeps an
                // advert from entering downloadedAdverts twice.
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
        quickDebug("IASConnect - parsing data " + inString);
        // JSON keys are mapped by name onto AdList and its AdStruct slots.
        AdList adList = LitJson.JsonMapper.ToObject<AdList>(inString);
        if (adList != null && adList.slots != null && adList.slots.Count > 0)
        {
            waitingForJSON = false;

            foreach (AdStruct adStruct in adList.slots)
            {
                // Each slot starts its own image download; none are ready until later Update calls
                // see finished().
                downloadAdvert(adStruct);
            }
        }
        else
        {
            quickDebug("IASConnect - JSON Parsing failed. Oh noes.");
        }
    }

    static void downloadAdvert(AdStruct inStruct)
    {
        quickDebug("Downloading adver: " + inStruct.slotid);
        // The holder is named after the slot id; the IASAdvert added here is also the one
        // registered in pendingAdverts.
        GameObject advertHolder = new GameObject("Adloader" + inStruct.slotid);
        advertHolder.AddComponent<IASAdvert>();
        advertHolder.GetComponent<IASAdvert>().init(inStruct);
        pendingAdverts.Add(advertHolder.GetComponent<IASAdvert>());
    }

    /// <summary>
    /// The first downloaded advert whose slot name contains inString, ignoring case, decides the
    /// result. Adverts whose link contains this app's bundleID return false, as do candidates equal
    /// to ignore1 or ignore2. With no match at all the result is false.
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
        // A request that is done with zero bytes while still waiting is treated as failed and
        // restarted.
        if (initialised && waitingForJSON && jsonWWW.isDone && jsonWWW.bytesDownloaded == 0)
            reset();
        return false;
    }

    public static Texture getRandomTexture(bool tallAdvert = false)
    {
        // The prefix is "1" for a tall advert and "2" otherwise, so candidates run "1a" to "1z" or
        // "2a" to "2z". The prefix is passed as the first argument, not as an ignore string.
        string slotName = getRandomSlot((tallAdvert ? "1" : "2"));
        if (slotName != null && slotName != String.Empty)
        {
            IASAdvert advert = advertFromID(slotName);
            if (advert != null)
            {
                MooAdvertButton.lastURL = advert.getLinkURL();
                return advert.getTexture();
            }
        }
        return null;
    }

    public static string getRandomSlot(string inString, string ignore1 = "!", string ignore2 = "!")
    {
        List<string> availArray = new List<string>();

        // Each letter is tested through the substring match, so "2a" also matches a slot named
        // "slot2a" or "12a". If only "2a" and "2c" are available the list is ["2a", "2c"].
        if (isSlotAvailable(inString + "a", ignore1, ignore2)) availArray.Add(inString + "a");
        if (isSlotAvailable(inString + "b", ignore1, ignore2)) availArray.Add(inString + "b");
        if (isSlotAvailable(inString + "c", ignore1, ignore2)) availArray.Add(inString + "c");
        if (isSlotAvailable(inString + "d", ignore1, ignore2)) availArray.Add(inString + "d");
        if (isSlotAvailable(inString + "e", ignore1, ignore2)) availArray.Add(inString + "e");
        if (isSlotAvailable(inString + "f", ignore1, ignore2)) availArray.Add(inString + "f");
        if (isSlotAvailable(inString + "g", ignore1, ignore2)) availArray.Add(inString + "g");
        if (isSlotAvailable(inString + "h", ignore1, ignore2)) availArray.Add(inString + "h");
        if (isSlotAvailable(inString + "i", ignore1, ignore2)) availArray.Add(inString + "i");
        if (isSlotAvailable(inString + "j", ignore1, ignore2)) availArray.Add(inString + "j");
        if (isSlotAvailable(inString + "k", ignore1, ignore2)) availArray.Add(inString + "k");
        if (isSlotAvailable(inString + "l", ignore1, ignore2)) availArray.Add(inString + "l");
        if (isSlotAvailable(inString + "m", ignore1, ignore2)) availArray.Add(inString + "m");
        if (isSlotAvailable(inString + "n", ignore1, ignore2)) availArray.Add(inString + "n");
        if (isSlotAvailable(inString + "o", ignore1, ignore2)) availArray.Add(inString + "o");
        if (isSlotAvailable(inString + "p", ignore1, ignore2)) availArray.Add(inString + "p");
        if (isSlotAvailable(inString + "q", ignore1, ignore2)) availArray.Add(inString + "q");
        if (isSlotAvailable(inString + "r", ignore1, ignore2)) availArray.Add(inString + "r");
        if (isSlotAvailable(inString + "s", ignore1, ignore2)) availArray.Add(inString + "s");
        if (isSlotAvailable(inString + "t", ignore1, ignore2)) availArray.Add(inString + "t");
        if (isSlotAvailable(inString + "u", ignore1, ignore2)) availArray.Add(inString + "u");
        if (isSlotAvailable(inString + "v", ignore1, ignore2)) availArray.Add(inString + "v");
        if (isSlotAvailable(inString + "w", ignore1, ignore2)) availArray.Add(inString + "w");
        if (isSlotAvailable(inString + "x", ignore1, ignore2)) availArray.Add(inString + "x");
        if (isSlotAvailable(inString + "y", ignore1, ignore2)) availArray.Add(inString + "y");
        if (isSlotAvailable(inString + "z", ignore1, ignore2)) availArray.Add(inString + "z");

        if (availArray.Count > 0)
        {
            // With ["2a", "2c"], Random.Range(0, 2) returns 0 or 1, since the integer upper bound
            // is excluded.
            int pickedIndex = UnityEngine.Random.Range(0, availArray.Count);
            quickDebug("getRandomSlot - returning index " + pickedIndex + " of " + availArray.Count + " : " + availArray[pickedIndex]);
            return availArray[pickedIndex];
        }
        else
            return string.Empty;
    }

    public static IASAdvert advertFromID(string inString)
    {
        if (redownload_after_30_mins)
        {
            // After 1800 seconds (30 minutes) it resets, discarding every advert, and returns null
            // for this request.
            if (Time.time > lastUpdateTime + (1800))
            {
                reset();
                quickDebug("IASConnect resetting");
                return null;
            }
        }

        IASAdvert returnAdvert = null;
        // There is no break, so the last matching advert is returned. This can differ from the
        // first match that isSlotAvailable checked.
        foreach (IASAdvert advert in downloadedAdverts)
        {
            if (advert.getSlotName().ToLower().IndexOf(inString.ToLower()) > -1)
                returnAdvert = advert;
                
        }
        if (returnAdvert != null)
            return returnAdvert;
        quickDebug("IASConnect - Requested advert does not exist: " + inString);
        return null;
    }
}
