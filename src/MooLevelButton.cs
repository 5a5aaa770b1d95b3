/*
 * A level-select button that loads level myID when enough stars are owned and otherwise tells the
 * player how many are needed. It checks the star total every quarter second. It redraws its
 * unlocked or locked look and its three star slots only on the first check, when the total
 * changes, or after a click.
 */
using LitJson;
using UnityEngine;

public class MooLevelButton : MooButton
{
    public int myID = -1;
    public MooSubText text_required;
    public GameObject sub_enabled;
    public GameObject sub_disabled;
    public GameObject star1e;
    public GameObject star2e;
    public GameObject star3e;
    public GameObject star1d;
    public GameObject star2d;
    public GameObject star3d;
    private int lastNumStars;
    private bool isEnabled;
    private bool setOnce;
    private float lastUpdateTime;

    public override void performClick()
    {
        this.handleClick();
    }

    public override void Start()
    {
        base.Start();
    }

    private void handleClick()
    {
        // Debug buttons, or a click with Shift held in the editor, load the level without checking
        // stars.
        if (this.isDebug || (Persistent.inEditor && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))))
        {
            LevelManager.LoadLevel(this.myID);
        }
        else if (base.hideIngamePanel)
        {
            if (this.isEnabled)
            {
                LevelManager.LoadLevel(this.myID);
            }
            else
            {
                Instructor.flash("Not unlocked yet!", false, false, false, false, false, false);
            }
            MooHud.hideIngamePanel();
        }
        else if (this.isEnabled)
        {
            LevelManager.LoadLevel(this.myID);
        }
        else
        {
            // A locked button outside the panel plays the fail sound and shows a message with the
            // stars required; OK returns to level select.
            SoundHandler.playClip(SoundHandler.self.clip_Failed, true, 1f);
            MooManager.self.messageBoxOK("More stars!", "You need " + TT.blue(UpgradeManager.starsToUnlockLevel(this.myID).ToString()) + " stars!", delegate
            {
                Moo_LevelFailed.showLevelSelect();
            });
        }
        this.updateValues(true);
    }

    public override void Update()
    {
        base.Update();
        if ((Time.time > (this.lastUpdateTime + 0.25f)))
        {
            this.lastUpdateTime = Time.time;
            this.updateValues(false);
        }
    }

    private void updateValues(bool force = false)
    {
        bool needsUpdate = force;
        if (this.lastNumStars != UpgradeManager.totalStars)
        {
            needsUpdate = true;
        }
        if (!this.setOnce)
        {
            needsUpdate = true;
        }
        if (needsUpdate)
        {
            this.setOnce = true;
            this.isEnabled = UpgradeManager.totalStars >= UpgradeManager.starsToUnlockLevel(this.myID);
            this.sub_enabled.SetActive(this.isEnabled);
            this.sub_disabled.SetActive(!this.isEnabled);
            if (this.isEnabled)
            {
                // Each slot shows either its earned or its empty star. For 2 stars, the first two
                // earned stars and the third empty star are shown.
                int stars = UpgradeManager.starsForParticularLevel(this.myID);
                this.star1e.gameObject.SetActive(stars >= 1);
                this.star1d.gameObject.SetActive(stars < 1);
                this.star2e.gameObject.SetActive(stars >= 2);
                this.star2d.gameObject.SetActive(stars < 2);
                this.star3e.gameObject.SetActive(stars >= 3);
                this.star3d.gameObject.SetActive(stars < 3);
            }
        }
        else
        {
            // The required-star label is only refreshed on checks where nothing changed, so it is
            // first set on the quarter-second check after the first redraw.
            this.text_required.text = "x " + UpgradeManager.starsToUnlockLevel(this.myID);
        }
        this.lastNumStars = UpgradeManager.totalStars;
    }
}
