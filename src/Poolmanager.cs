/*
 * Reuses GameObjects loaded from Resources by name, keeping the instances for each entry in
 * pooledNames in the list at the same index in pooledObjects. init creates a holder object and
 * calls makePools, which fills each list with poolMax inactive copies parented to the holder. make
 * hands out a copy for a pooled name or loads a fresh one otherwise. unMake queues an object that
 * Update later passes to killGameObject, which either returns it to its list or destroys it. With
 * disableMe set, inst returns empty placeholder objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour 
{
    public static GameObject poolHolder;
    public static List<string> pooledNames;

    public static GameObject foop;
	public static bool disableMe = false;

    private static List<GameObject> waitingList = new List<GameObject>();
	
	public static bool useCache = true;
		
	/// <summary>
	/// Index v holds the instances for pooledNames[v]; clearPools and makePools keep the two lists
	/// aligned.
	/// </summary>
	public static List< List<GameObject> > pooledObjects = new List<List<GameObject>>();
	/// <summary>
	/// With the default of 1, each list holds only its first instance, which make clones from, and
	/// killGameObject destroys returned objects because the count is already 1.
	/// </summary>
	public static int poolMax = 1;
	
	void Start()
	{

	}

    /// <summary>
    /// Removal waits for the next Update of a PoolManager in the scene; an object queued twice
    /// before then is handled once.
    /// </summary>
    public static void unMake(GameObject inObject)
    {
      	if (waitingList.Contains(inObject) == false)
        {
            waitingList.Add(inObject);
        }
    }

	void Update()
	{
        foreach (GameObject g in waitingList)
        {
            if (g != null)
            {
                PoolManager.killGameObject(g, false);
            }
        }

        // The queue is emptied only after the foreach, since removing items from a List while
        // enumerating it throws.
        for (int i = waitingList.Count - 1; i > -1; i--)
        {
            waitingList.RemoveAt(i);
        }
    }
	
	public static void init()
	{
        if (PoolManager.disableMe == false)
        {
            if (poolHolder == null)
            {
                poolHolder = new GameObject();
                poolHolder.transform.localPosition = new Vector3(0, 0, 0);
                poolHolder.name = "OUTILS_1POOL_HOLDER";
                // Pools are built only when the holder is first created, so repeated init calls do
                // nothing while poolHolder exists.
                makePools();
            }
        }
        else
        {
			Debug.Log("Pool Manager is disabled");
		}
	}
	
	public static void cleanup()
	{
		clearPools();
	}
	
	
	public static void clearPools()
	{
		
        if (PoolManager.disableMe == false)
        {
            // Removes from the front until empty, destroying each instance, so makePools can
            // append new lists whose indices match pooledNames again.
            while (PoolManager.pooledObjects.Count > 0)
            {
                if (PoolManager.pooledObjects[0] != null)
                {
                    while (PoolManager.pooledObjects[0].Count > 0)
                    {
                        if (PoolManager.pooledObjects[0][0] != null)
                        {
                            GameObject.DestroyImmediate(PoolManager.pooledObjects[0][0]);
                        }

                        PoolManager.pooledObjects[0].RemoveAt(0);
                    }
                }

                PoolManager.pooledObjects.RemoveAt(0);
            }
        }
	}
	
	
	public static void makePools()
	{
        if (disableMe == false)
        {
            clearPools();

            if (useCache == true)
            {
                pooledNames = new List<string>()
                {
                    "blip_source","puff_source"
                };



                // create a list to hold objects for each pooled name
                for (int v = 0; v < pooledNames.Count; v++)
                {
                    pooledObjects.Add(new List<GameObject>());
                }

                // populate lists
                for (int v = 0; v < pooledNames.Count; v++)
                {
                    // Each instance is loaded through inst, parked inactive under the holder, and
                    // tagged with a _POOL suffix that make and killGameObject strip back to the
                    // resource name.
                    for (int q = 0; q < poolMax; q++)
                    {
                        GameObject go;
                        pooledObjects[v].Add(go = inst(pooledNames[v]));
                        go.transform.parent = poolHolder.transform;
                        go.name.Replace("_POOL", string.Empty).Replace("(Clone)", string.Empty).Replace("_REPOOL", string.Empty);
                        go.name = go.name + "_POOL";
                        go.SetActive(false);
                    }
                }
            }
        }
	}    

	public static GameObject make(string inString)
	{
        GameObject outObj = null;

        if (PoolManager.disableMe == false)
        {
            // A null name list falls through to plain loading below; otherwise only listed names
            // reach the pool, so idx is always a valid index.
            if (PoolManager.pooledNames == null || PoolManager.pooledNames.IndexOf(inString) > -1)
            {
                // use PoolManager
                if (PoolManager.useCache == true && PoolManager.pooledNames != null && PoolManager.pooledNames.Count > 0 && PoolManager.pooledObjects != null && PoolManager.pooledObjects.Count > 0)
                {
                    int idx = PoolManager.pooledNames.IndexOf(inString);
                    if (PoolManager.pooledObjects[idx].Count > 0 && PoolManager.pooledObjects[idx][0] != null)
                    {

                        GameObject go;
                        // Entry 0 is kept as a template: a second entry is taken and removed from
                        // the list if one exists, otherwise entry 0 is cloned, so a list never
                        // drops below one.
                        if (PoolManager.pooledObjects[idx].Count > 1)
                        {
                            go = PoolManager.pooledObjects[idx][1];
                            PoolManager.pooledObjects[idx].Remove(go);
                        }
                        else
                        {
                            go = (GameObject)GameObject.Instantiate(PoolManager.pooledObjects[idx][0]);
                        }


                        // A destroyed entry compares equal to null in Unity, so a fresh copy is
                        // loaded from Resources instead.
                        if (go != null)
                        {

                            // Suffixes are stripped, and the object is detached from the holder
                            // and reset through Poolable before the caller receives it.
                            go.name = go.name.Replace("_POOL", string.Empty).Replace("(Clone)", string.Empty).Replace("_REPOOL", string.Empty);
                            go.SetActive(true);
                            go.transform.parent = null;

                            if (go.GetComponent<Poolable>())
                            {
                                go.GetComponent<Poolable>().resetPoolable();
                            }

                            outObj = go;
                        }
                        else
                        {
                            outObj = PoolManager.inst(inString);
                            Debug.Log("handled a null reference due to fast restart");
                        }
                    }
                    else
                    {
                        outObj = inst(inString);
                    }
                }
                else
                {
                    outObj = inst(inString);
                }
            }
            else
            {
                outObj = inst(inString);
            }
        }
        else
        {
            outObj = inst("null");
        }

        if (outObj != null)
        {
            outObj.SetActive(true);
            // Every path that yields an object ends here; PoolStart is sent with true, and objects
            // without that method are ignored.
            outObj.SendMessage("PoolStart", true, SendMessageOptions.DontRequireReceiver);
        }

        return outObj;
	}

    public static GameObject inst(string inString)
    {
        if (PoolManager.disableMe == false)
        {
            return (GameObject)GameObject.Instantiate(Resources.Load(inString, typeof(GameObject)));
        }
        else
        {
            return new GameObject("PoolManager is Disabled");
        }
    }

	
	public static void killGameObject(GameObject inObj, bool childrenOnly = false)
	{
       if (inObj != null)
        {
            // Pool suffixes are removed so the lookup matches the resource name, e.g.
            // puff_source(Clone)_POOL(Clone) becomes puff_source.
            string sName = inObj.name.Replace("_POOL", string.Empty).Replace("(Clone)", string.Empty).Replace("_REPOOL", string.Empty);
            int idx = PoolManager.pooledNames.IndexOf(sName);
            if (idx <= -1)
            {
                // cannot cache this gameObject, destroy it
                GameObject.DestroyImmediate(inObj);
            }
            else
            {

                // An object already in its list is left alone; otherwise it is hidden, reparented
                // and renamed with _REPOOL if its list is below poolMax, or destroyed.
                if (PoolManager.pooledObjects[idx].IndexOf(inObj) == -1)
                {
                    if (PoolManager.pooledObjects[idx].Count < PoolManager.poolMax)
                    {

                        PoolManager.pooledObjects[idx].Add(inObj);
                        inObj.SetActive(false);
                        inObj.transform.parent = poolHolder.transform;
                        inObj.name = inObj.name + "_REPOOL";
                    }
                    else
                    {
                        GameObject.DestroyImmediate(inObj);
                    }
                }
            }
        }
        else
        {
            Debug.Log("PoolManager::KillGameObject - passed a null object");
        }
	}
}
