/*
 * Acts as the single lasting game object that holds global flags and scene references for other
 * classes. The first instance to wake removes the loading-screen objects and initialises scores,
 * ads, purchases, pools and upgrades; any later instance destroys itself. LateUpdate eases
 * Time.timeScale towards a target of 1, or 0 during a hint pause, and while time is stopped runs
 * LevelScript and Instructor steps by hand. showBackScreen and hideBackScreen stop and restart
 * time, the camera, the motorcycle and menus around the exit screen, and Toast shows text for a
 * fixed number of physics steps.
 */
using UnityEngine;

public class Persistent : MonoBehaviour {
    public static int I_NEED_A_WARNING_SO_I_KNOW_ITS_COMPILED;
    public static bool inBackScreen = false;
    public MooMenu backScreen = null;
    public GameObject gui_main = null;
    public GameObject radar_quad = null;
    public GameObject velo_quad = null;
    public GameObject altimeter_quad = null;
    public AudioSource hitSource = null;
    static bool m_created = false;
    public GameObject introMenu = null;
    public static bool forceTutorial = false;
    public static bool debugButtons = false;
    public static bool disableBeziers = true;
    public static bool disableHints = false;
    public static bool disableAds = false;
    public static bool disableIAS = false;
    public static bool forceTestLevels = false;
    public static bool lockCamera = false;
    public static bool isShowingInterstitial = false;
    public static Persistent self = null;
    public static bool shownRateScreen = false;
    public GUIText toast1 = null;
    public GUIText toast2 = null;
    public static int toastTimer = -1;
    public static string lastToastText = string.Empty;
    public static float original_fixed_time;
    public static float original_update_time;
    public GameObject sourceMissile = null;
    public GameObject sourceBomb = null;
    public GameObject sourceFire = null;
    
    public static bool paused = false;

    public static bool inEditor {
        get {
            // Returns true in the Windows and macOS editors and also in the Windows standalone
            // player.
            return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer;
        }
    }

    void Awake() {
        //ensirt only one of me is created
        if (m_created == false) {
            // GameObject.Find returns only active objects by name, so inactive loading objects are
            // left alone.
            GameObject delme = GameObject.Find("GUIText_Loading");
            if (delme) {
                Destroy(delme.gameObject);
            }
            delme = GameObject.Find("GUITexture_Loading");
            if (delme) {
                Destroy(delme.gameObject);
            }
            delme = GameObject.Find("CAM_Loading");
            if (delme) {
                Destroy(delme.gameObject);
            }

            m_created = true;
            self = this;

            ScoreHandler.LoadScore();

            AdHandler.init(false);

            IABHandler.init();

            PoolManager.init();

            UpgradeManager.init();

            Resources.UnloadUnusedAssets();
        } else {
            Destroy(this.gameObject);
        }
    }

    void Start() {
        inBackScreen = false;
    }

    void OnApplicationFocus(bool focusStatus) {
        if (!focusStatus) {
            // paused tracks focus: true while the application has lost focus, false once it
            // regains it.
            paused = true;
        } else {
            paused = false;
        }
    }

    public static bool isPausedForHint {
        get {
            // A hint pause is detected by the time target being zero, set by doHintPause and
            // cleared by undoHintPause.
            return swooshTarg == 0;
        }
    }

    public static void doHintPause() {
        swooshTarg = 0;
        SoundHandler.pauseAll();
    }

    public static void undoHintPause() {
        swooshTarg = 1;
        SoundHandler.unPauseAll();
    }

    static float swooshTarg = 1;
    static int ignoreEscapeCount = -1;

    void LateUpdate() {
        if (!did_show_intro) {
            did_show_intro = true;
            Moo_Intro.show();
        }

        // The easing runs unless the back screen is up with time at normal speed.
        if (!inBackScreen || Time.timeScale != 1f) {
            if (Time.timeScale != swooshTarg) {
                // Each frame closes one twentieth of the gap to the target, then snaps once within
                // 0.05; going from 1 to 0 the scale runs 0.95, 0.9025 and so on, and snaps to 0
                // after about 59 frames.
                Time.timeScale += (swooshTarg - Time.timeScale) / 20f;
                if (Mathf.Abs(Time.timeScale - swooshTarg) < 0.05f) {
                    Time.timeScale = swooshTarg;
                }
            }

            //perform any extra frame updates that Time.timeScale == 0 would otherwise prevent
            if (Time.timeScale == 0) {
                // With a time scale of zero Unity runs no FixedUpdate, so these two are stepped
                // from LateUpdate to keep hints and instructions responding.
                LevelScript.self.FixedUpdate();
                Instructor.self.FixedUpdate();
            }
        }
    }

    static bool escWasDown = false;

    public static void checkEscapeKeyForExitScreen() {
        if (ignoreEscapeCount > -1) {
            ignoreEscapeCount--;
        }
        // A value of -1 means escape is being watched; after the back screen opens the count is
        // set to 10, so the next ten calls are skipped and the eleventh checks again.
        if (ignoreEscapeCount == -1 && self != null && !inBackScreen) {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                // The screen opens only on a release that followed a press seen here, so a press
                // made before watching began is ignored.
                if (escWasDown) {
                    ignoreEscapeCount = 10;
                    escWasDown = false;
                    showBackScreen();
                }
                escWasDown = false;
            }
            if (Input.GetKeyDown(KeyCode.Escape)) {
                escWasDown = true;
            }
        }
    }

    public static bool isMobile() {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool isToastShowing {
        get {
            return toastTimer > -1;
        }
    }

    public static void Toast(string inString) {
        if (self != null) {
            lastToastText = inString;
            self.toast1.text = inString;
            self.toast2.text = inString;
            self.toast1.gameObject.SetActive(true);
            self.toast2.gameObject.SetActive(true);
            // FixedUpdate lowers the timer by one per step and hides both texts when it reaches
            // -1, so a toast lasts 81 physics steps.
            toastTimer = 80;
        }
    }

    void FixedUpdate() {
        if (toastTimer > -1) {
            toastTimer--;
            if (toastTimer == -1) {
                self.toast1.gameObject.SetActive(false);
                self.toast2.gameObject.SetActive(false);
            }
        }
        if (!Persistent.inBackScreen) {
            fixedFrameCount++;
        }
    }
    int fixedFrameCount = 0;//dont count fram during paused screen

    public static bool shiftDown = false;
    void Update() {
        shiftDown = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        // These debug keys work only where inEditor is true: F8 adds 1000 cash, shift with F9
        // wipes all saved preferences, and F9 alone calls UpgradeManager.debug.
        if (inEditor) {
            if (Input.GetKeyDown(KeyCode.F8)) {
                ScoreHandler.totalCash += 1000;
            }
            if (Input.GetKeyDown(KeyCode.F9)) {
                if (shiftDown) {
                    PlayerPrefs.DeleteAll();
                    PlayerPrefs.Save();
                    Debug.Log("restart now");
                } else {
                    UpgradeManager.debug();
                }
            }
        }
    }

    public static void showBackScreen() {
        // Time is stopped before the menu swap, and the game camera is turned off while the back
        // screen is shown.
        Time.timeScale = 0;

        inBackScreen = true;

        CameraFollow2D.self.GetComponent<Camera>().enabled = false;

		if (LevelManager.playing) {
			Motorcycle_Controller.pause ();
		}
        //disable main menu stuff
        if (MooManager.self.currentMenu != null) {
            MooManager.self.currentMenu.gameObject.SetActive(false);
        }

        // The back screen is marked as opened by the manager before it is activated and popped up.
        self.backScreen.set_popped_by_manager();
        self.backScreen.gameObject.SetActive(true);
        self.backScreen.popUp();        
        self.gui_main.SetActive(false);
        


        AdmobAd.Instance().DisableAd();
        AdmobAd.Instance().HideBannerAd();

        GoogleAnalytics.LogEvent("Exit Screen: Gameplays:" + LevelManager.numPlays);
    }

    public static void hideBackScreen() {
        // Sets the time scale straight to 1 instead of easing it, then restores the camera, the
        // motorcycle, the current menu and the main GUI.
        Time.timeScale = 1;
        inBackScreen = false;
        CameraFollow2D.self.GetComponent<Camera>().enabled = true;

        if (LevelManager.playing) {
			Motorcycle_Controller.unpause ();
		}

        self.backScreen.gameObject.SetActive(false);

        //enable main menu stuff
        if (MooManager.self.currentMenu != null) {
            MooManager.self.currentMenu.gameObject.SetActive(true);
        }

        self.gui_main.SetActive(true);

        GoogleAnalytics.LogEvent("ExitMenu: Level Continued: " + LevelManager.currentLevelID);

        // The current menu refreshes its ad state after returning, since showBackScreen turned ads
        // off.
        if (MooManager.self.currentMenu != null) {
            MooManager.self.currentMenu.updateAdMob();
        }
    }

    bool did_show_intro = false;

    //PUBLIC
    public static bool analogue = false;
    public static bool analogue_unlimited = false;
}
