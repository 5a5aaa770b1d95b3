/*
 * An animated pop-up panel run by a four-state machine. popUp moves from state_down to popping_up
 * and grows the panel from scale 0, and Update snaps it to 1 past 0.99 and enters state_up.
 * popDown shrinks it the same way until Update reaches state_down and deactivates the object. The
 * scale comes from a Tweenie calling scaleCallback, or from tweenMe setting it directly when
 * doAnimation is off. Popping up also sweeps the click guard, refreshes the banner and sets the
 * HUD coins. Subclasses hook in through safeStart from Start and through safeUpdate and
 * safeFixedUpdate, which run only in state_up.
 */
using System;
using LitJson;
using UnityEngine;

public class MooMenu : MonoBehaviour
{
    private float scaleSpeed = 8f;
    public bool topBanner;
    public bool botomBanner;
    public bool showCoins;
    /// <summary>
    /// Shared by every menu: when false, menus and click guards jump straight to their end sizes
    /// instead of tweening.
    /// </summary>
    public static bool doAnimation;
    public stateType state;
    /// <summary>
    /// A child named clickguard in any letter case, stretched along x: 0 while closed and 2 when
    /// fully shown.
    /// </summary>
    protected GameObject clickGuard;
    private MooAdvertButton adHolder;
    public string lastOpenedBy = "moo_intro";
    /// <summary>
    /// Set through set_popped_by_manager, which MooManager calls before popUp. A menu without it is
    /// deactivated by its own Update, so it stays visible only when opened through the manager.
    /// </summary>
    private bool popped_up_by_menu_manager;
    private Tweenie lastTweenie;

    private void checkForClickGuard()
    {
        foreach (Transform child in base.gameObject.transform)
        {
            if (child.name.ToLower() == "clickguard")
            {
                this.clickGuard = child.gameObject;
                if (doAnimation)
                {
                    this.clickGuard.transform.localScale = new Vector3(0f, 1f, 1f);
                }
                else
                {
                    this.clickGuard.transform.localScale = new Vector3(2f, 1f, 1f);
                }
            }
            if (child.name.ToLower() == "adholder")
            {
                this.adHolder = child.gameObject.GetComponent<MooAdvertButton>();
            }
        }
    }

    /// <summary>
    /// Tween values run from 0 to 200 and are divided by 100, so the guard's x scale goes from 0 to
    /// 2; a value of 100 gives 1.
    /// </summary>
    private void callback_clickguard(float inVal)
    {
        if (this.clickGuard)
        {
            this.clickGuard.transform.localScale = new Vector3(inVal / 100f, 1f, 1f);
        }
    }

    private void clearTweenie()
    {
        // Stops the tween at once, as its object is only destroyed at the end of the frame;
        // lastTweenie itself is not cleared here.
        if (this.lastTweenie != null)
        {
            this.lastTweenie.enabled = false;
            UnityEngine.Object.Destroy(this.lastTweenie.gameObject);
        }
    }

    public virtual void didPopDown(bool forced = false)
    {
        if (this.state != stateType.state_down)
        {
            Debug.Log("didPopdown " + base.name);
        }
        base.gameObject.SetActive(false);
        this.clearTweenie();
    }

    public virtual void didPopUp()
    {
        this.clearTweenie();
    }

    private void FixedUpdate()
    {
        if (this.state == stateType.state_up)
        {
            this.safeFixedUpdate();
        }
    }

    public Vector2 getScale()
    {
        return new Vector2(base.transform.localScale.x, base.transform.localScale.y);
    }

    public virtual void popDown(bool forced = false)
    {
        // Only an open or opening menu animates down; a closed one is left alone unless the close
        // is forced.
        if ((this.state == stateType.popping_up) || (this.state == stateType.state_up))
        {
            this.clearTweenie();
            this.state = stateType.popping_down;
            this.tweenMe(1f, 0f);
        }
        // A forced close overrides any tween just started: the state goes straight to state_down
        // and the object is deactivated in this call.
        if (forced)
        {
            this.state = stateType.state_down;
            this.didPopDown(forced);
        }
    }

    public virtual void popUp()
    {
        if ((this.state == stateType.popping_down) || (this.state == stateType.state_down))
        {
            if (!this.clickGuard)
            {
                this.checkForClickGuard();
            }
            if (this.clickGuard)
            {
                if (doAnimation)
                {
                    this.clickGuard.transform.localScale = new Vector3(0f, 1f, 1f);
                    // This tween is not stored in lastTweenie, so clearTweenie does not stop it.
                    Tweenie.makeTweenie().tween(0f, 200f, new Tweenie.callBackMethod(this.callback_clickguard), true, 4f, "clickguard:" + base.name, true);
                }
                else
                {
                    this.clickGuard.transform.localScale = new Vector3(2f, 1f, 1f);
                }
            }
            if (this.adHolder)
            {
                this.adHolder.updateAdvert();
            }
            this.updateAdMob();
            if (this.showCoins)
            {
                MooHud.showCoins();
            }
            else
            {
                MooHud.hideCoins();
            }
            // Passing through state_down with the old tween stopped and the scale at 0 means a
            // menu caught halfway down restarts from nothing instead of from its current size.
            this.state = stateType.state_down;
            this.clearTweenie();
            this.setScale(0f, 0f);
            this.state = stateType.popping_up;
            base.gameObject.SetActive(true);
            this.tweenMe(0f, 1f);
        }
    }

    public void scaleCallback(float inScale)
    {
        // Tween values are percentages: 50 gives a scale of 0.5 on x and y, and z stays 1.
        base.transform.localScale = new Vector3(inScale / 100f, inScale / 100f, 1f);
    }

    public void set_popped_by_manager()
    {
        this.popped_up_by_menu_manager = true;
    }

    public void setScale(float inX, float inY)
    {
        base.transform.localScale = new Vector3(inX, inY, 1f);
    }

    public virtual void safeFixedUpdate()
    {
    }

    public virtual void safeStart()
    {
    }

    /// <summary>
    /// Runs every frame in state_up; a menu that does not override it logs every frame.
    /// </summary>
    public virtual void safeUpdate()
    {
        Debug.Log("unhandled safeupdate " + base.name);
    }

    public void Start()
    {
        this.checkForClickGuard();
        this.safeStart();
    }

    public void tweenMe(float start, float end)
    {
        this.clearTweenie();
        if (doAnimation)
        {
            this.lastTweenie = Tweenie.makeTweenie();
            this.lastTweenie.tween(start * 100f, end * 100f, new Tweenie.callBackMethod(this.scaleCallback), false, this.scaleSpeed, string.Empty, true);
        }
        else
        {
            // Without animation the menu jumps straight to its end size; Update then finishes the
            // state change.
            base.transform.localScale = new Vector3(end, end, 1f);
        }
    }

    public virtual void buttonPressed(string inString)
    {
        // The moregames command logs an analytics event tagged with the current level id and opens
        // an external store page.
        if (inString == "moregames")
        {
            GoogleAnalytics.LogEvent("MoreGames button Click:" + LevelManager.currentLevelID);
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
        }
    }

    public void Update()
    {
        if (!this.popped_up_by_menu_manager)
        {
            base.gameObject.SetActive(false);
        }
        if (this.state == stateType.popping_up)
        {
            float x = this.getScale().x;
            float y = this.getScale().y;
            // The tween may stop just short of 1, so anything above 0.99 is snapped to exactly 1
            // before the equality test that finishes the pop-up. Without animation the scale is
            // already 1, so this completes in one frame.
            if (x > 0.99f)
            {
                x = 1f;
            }
            if (y > 0.99f)
            {
                y = 1f;
            }
            this.setScale(x, y);
            if ((x == 1f) && (y == 1f))
            {
                this.state = stateType.state_up;
                this.didPopUp();
            }
        }
        if (this.state == stateType.popping_down)
        {
            float downX = this.getScale().x;
            float downY = this.getScale().y;
            // The same snapping goes toward 0. MooManager is told of the close before didPopDown
            // deactivates the object.
            if (downX < 0.01f)
            {
                downX = 0f;
            }
            if (downY < 0.01f)
            {
                downY = 0f;
            }
            this.setScale(downX, downY);
            if ((downX == 0f) && (downY == 0f))
            {
                this.state = stateType.state_down;
                MooManager.menu_did_close(this);
                this.didPopDown(false);
            }
        }
        if (this.state == stateType.state_up)
        {
            this.safeUpdate();
        }
    }

    public void updateAdMob()
    {
        // Shows no banner when AdHandler reports no advert. Otherwise it shows a top banner if
        // topBanner is set (this wins over botomBanner), a bottom banner if only botomBanner is
        // set, and none for neither.
        if (!AdHandler.willAdvertShow)
        {
            AdmobAd.Instance().DisableAd();
            AdmobAd.Instance().HideBannerAd();
        }
        else if (this.topBanner)
        {
            AdmobAd.Instance().EnableAd();
            AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.CENTER_TOP);
            AdmobAd.Instance().ShowBannerAd();
        }
        else if (this.botomBanner)
        {
            AdmobAd.Instance().EnableAd();
            AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.CENTER_BOTTOM);
            AdmobAd.Instance().ShowBannerAd();
        }
        else
        {
            AdmobAd.Instance().DisableAd();
            AdmobAd.Instance().HideBannerAd();
        }
    }

    public enum stateType
    {
        state_down,
        popping_up,
        state_up,
        popping_down
    }
}
