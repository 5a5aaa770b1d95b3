/*
 * Keeps a static registry of level objects and, on each physics step while a level is playing,
 * wakes objects near the motorcycle, sleeps the rest and ticks the awake ones. The component
 * registers its GameObject with LevelManager once if a level is selected or test levels are
 * forced, and destroys itself otherwise. Objects join through RegisterObject, and ResetObjects and
 * ClearObjects act on the whole list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
//PUBLIC
public class LevelDetails : MonoBehaviour {
    public bool mustDestroyOnClear = false;
    bool didRegister = false;

    public void Start() {
        if (LevelManager.has_selected_one_level || Persistent.forceTestLevels) {
            // didRegister stops a second registration if the public Start is called again.
            if (!didRegister) {
                didRegister = true;
                LevelManager.RegisterLevelDidLoad(this.gameObject);
            }
        } else {
            Destroy(this.gameObject);
        }
    }


    void FixedUpdate() {
        if (LevelManager.playing) {
            tick();
        }
    }

    public static LevelDetails self = null;
    public static List<CObject> objectList = new List<CObject>();

    public static void RegisterObject(CObject inObject) {
        if (!objectList.Contains(inObject)) {
            objectList.Add(inObject);
        } else {
            Debug.LogError("RegisterObject: Attempt to add duplicate object: " + inObject);
        }
    }

    public static void ResetObjects() {
        foreach (CObject obj in objectList) {
            if (obj != null) {
                obj.ResetObject();
            }
        }
    }

    public static void ClearObjects() {
        foreach (CObject obj in objectList) {
            // Only flagged objects are destroyed, but the list is emptied afterwards in every
            // case, so unflagged objects stay in the scene unregistered.
            if (obj != null && obj.mustDestroyOnClear) {
                obj.gameObject.SetActive(false);
                DestroyImmediate(obj.gameObject);
            }
        }
        objectList.Clear();
    }

    public static void tick() {
        if (Motorcycle_Controller.self != null) {
            foreach (CObject obj in objectList) {
                if (obj != null) {
                    float dist = (obj.transform.position - Motorcycle_Controller.self.transform.position).magnitude;
                    // The test is strict: an object at distance 39.9 activates, one at exactly 40
                    // deactivates.
                    const float MAX_DIST = 40;
                    bool closeEnough = dist < MAX_DIST;
                    if (closeEnough) {
                        obj.Activate();
                    } else {
                        obj.Deactivate();
                    }

                    if (obj.active) {
                        obj.Tick();
                    }
                }
            }
        }
    }
}
