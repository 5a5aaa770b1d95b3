/*
 * Turns mouse and touch input over one collider into two signals: anyFingersOver reports a press
 * currently holding on the collider, and clicked reports a finished click or tap. Both cast a ray
 * from the MooCam camera through each pointer and compare the collider it hits with myCollider,
 * which comes from initialise or from Start. Each hit on that collider also updates lastXPos and
 * lastYPos, so callers can read where the press is. clicked keeps press and debounce state between
 * calls, so it is meant to be called once per frame.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MooClick : MonoBehaviour
{
    private Collider myCollider;
    /// <summary>
    /// Hit position across the collider's world bounds, from -0.5 at the left edge to 0.5 at the
    /// right; lastYPos does the same from bottom to top. Only written when a ray hits myCollider.
    /// </summary>
    [HideInInspector]
    public float lastXPos;
    [HideInInspector]
    public float lastYPos;
    private bool wasDownInside;
    /// <summary>
    /// Number of clicked calls still to ignore after a click, with -1 meaning input is read. It
    /// starts at 0, so the first call after initialisation drops it to -1 and is processed at once.
    /// </summary>
    private int switch_debounce_frame_counter;
    private int switch_debounce_max_frames = 10;
    public bool runOnGui;
    private bool initialised;
    private int lastNumTouches;
    private bool had_period_where_no_fingers_down;
    /// <summary>
    /// Ids of touches that have hit the collider and have not yet ended or been cancelled.
    /// </summary>
    private List<int> validFingers = new List<int>();

    public bool anyFingersOver()
    {
        RaycastHit hit;
        if (!(((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android)) || (Input.touchCount > 0)))
        {
            if (this.validFingers.Count > 0)
            {
                this.validFingers.RemoveRange(0, this.validFingers.Count - 1);
            }
            if (Input.GetMouseButton(0))
            {
                Ray ray = MooCam.cam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit) && (hit.collider == this.myCollider))
                {
                    this.calculateHitInfo(hit);
                    return true;
                }
            }
            return false;
        }
        // A touch in progress counts if it hits the collider now or has hit it before, so a drag
        // that slides off keeps holding; lastXPos then keeps its last on-collider value.
        foreach (Touch touch in Input.touches)
        {
            if ((touch.phase != TouchPhase.Ended) && (touch.phase != TouchPhase.Canceled))
            {
                Ray touchRay = MooCam.cam.ScreenPointToRay(touch.position);
                if (Physics.Raycast(touchRay, out hit) && (hit.collider == this.myCollider))
                {
                    this.calculateHitInfo(hit);
                    if (!this.validFingers.Contains(touch.fingerId))
                    {
                        this.validFingers.Add(touch.fingerId);
                    }
                    return true;
                }
                if (this.validFingers.Contains(touch.fingerId))
                {
                    return true;
                }
                continue;
            }
            if (this.validFingers.Contains(touch.fingerId))
            {
                this.validFingers.Remove(touch.fingerId);
            }
        }
        return false;
    }

    public bool clicked()
    {
        // The counter runs only after initialisation. A click sets it to 10, so the next 10 calls
        // see 9 down to 0 and are ignored, and the 11th reaches -1 and reads input again.
        if (this.initialised && (this.switch_debounce_frame_counter > -1))
        {
            this.switch_debounce_frame_counter--;
        }
        if (this.myCollider == null)
        {
            return false;
        }
        this.had_period_where_no_fingers_down = true;
        if (!this.had_period_where_no_fingers_down)
        {
            this.had_period_where_no_fingers_down = !this.anyFingersOver();
            return false;
        }
        if (this.switch_debounce_frame_counter > -1)
        {
            this.wasDownInside = false;
        }
        else
        {
            RaycastHit hit;
            // A touch click fires when some touch was on the collider and the touch count has
            // fallen since the previous call. Example: one call sees 1 touch on the button,
            // setting wasDownInside and lastNumTouches to 1; the next sees 0 touches, 1 > 0, so it
            // returns true and starts the debounce.
            if ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
            {
                bool noneInside = true;
                int length = Input.touches.Length;
                foreach (Touch touch in Input.touches)
                {
                    Ray ray = MooCam.cam.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out hit) && (hit.collider == this.myCollider))
                    {
                        noneInside = false;
                    }
                }
                if (!noneInside)
                {
                    this.wasDownInside = true;
                }
                if (this.wasDownInside && (this.lastNumTouches > length))
                {
                    this.wasDownInside = false;
                    this.lastNumTouches = length;
                    this.switch_debounce_frame_counter = this.switch_debounce_max_frames;
                    return true;
                }
                // With no touch on the collider the press is forgotten, so a finger that slid off
                // before lifting gives no click.
                if (noneInside)
                {
                    this.wasDownInside = false;
                }
                this.lastNumTouches = length;
            }
            else
            {
                // A mouse click needs both the press and the release over myCollider; hitting
                // nothing or another collider in between clears wasDownInside and cancels it.
                Ray mouseRay = MooCam.cam.ScreenPointToRay(Input.mousePosition);
                if (!Physics.Raycast(mouseRay, out hit))
                {
                    this.wasDownInside = false;
                }
                else if (hit.collider == this.myCollider)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        this.wasDownInside = true;
                        this.calculateHitInfo(hit);
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (this.wasDownInside)
                        {
                            this.wasDownInside = false;
                            this.switch_debounce_frame_counter = this.switch_debounce_max_frames;
                            return true;
                        }
                        this.wasDownInside = false;
                    }
                }
                else
                {
                    this.wasDownInside = false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Maps the world hit point into the collider's axis-aligned bounds, centred on zero. Example:
    /// bounds x from 2 to 6 and hit x 5 give (5 - 2) / 4 - 0.5 = 0.25. Depth is ignored.
    /// </summary>
    private void calculateHitInfo(RaycastHit hitInfo)
    {
        float minX = hitInfo.collider.bounds.min.x;
        float maxX = hitInfo.collider.bounds.max.x;
        float minY = hitInfo.collider.bounds.min.y;
        float maxY = hitInfo.collider.bounds.max.y;
        float hitX = hitInfo.point.x;
        float hitY = hitInfo.point.y;
        float width = maxX - minX;
        float height = maxY - minY;
        hitX -= minX;
        hitY -= minY;
        float relX = hitX / width;
        float relY = hitY / height;
        relX -= 0.5f;
        relY -= 0.5f;
        this.lastXPos = relX;
        this.lastYPos = relY;
    }

    /// <summary>
    /// Uses the object's own collider unless initialise was already called with another one; with
    /// no collider, clicked stays false.
    /// </summary>
    private void Start()
    {
        if (!this.initialised)
        {
            Collider component = base.gameObject.GetComponent<Collider>();
            if (component != null)
            {
                this.initialise(component);
            }
        }
    }

    public void initialise(Collider inCollider)
    {
        this.myCollider = inCollider;
        this.initialised = true;
    }
}
