/*
 * Drives the level lifecycle through static state. LoadLevel records the level and shows the
 * loading screen. continueLoading later either loads the level scene additively or resets the
 * current level, and spawns the bike. RegisterLevelDidLoad and RegisterBikeDidLoad each raise a
 * flag, and whichever runs second calls LoadingComplete to start play. LevelComplete and
 * LevelCrash save score and stars, log analytics, then go through showMenuAndNotifyLevelsUnlocked
 * and returnFromMessage to a possible interstitial and the result screen. ClearLevel tears the
 * level back down.
 */
using UnityEngine;

using System;

public class LevelManager : MonoBehaviour
{
    public static bool playing = false;
    public static bool loading = false;
    public static bool has_selected_one_level = false;
    public static int currentLevelID = -1;
    static bool level_has_loaded = false;
    static bool bike_has_loaded = false;
    static GameObject bikeInstance = null;
    static GameObject levelInstance = null;
    static int levelCache = -1;
    public static int briefCache = 0;

    /// <summary>
    /// -1 means not yet read. The first get loads the saved value, which the getter treats as true
    /// when above 0.
    /// </summary>
    private static int _has_finished_tutorial_cache = -1;
    public static bool hasFinishedTutorial
    {
        get
        {
            if (_has_finished_tutorial_cache == -1)
            {
                _has_finished_tutorial_cache = PlayerPrefs.GetInt("hasFinishedTutorial", 0);
            }
            return _has_finished_tutorial_cache > 0;
        }
        set
        {
            // Invalidating the cache makes the next get re-read the saved value.
            _has_finished_tutorial_cache = -1; // Invalidate cache
            PlayerPrefs.SetInt("hasFinishedTutorial", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// -1 means not yet read from PlayerPrefs.
    /// </summary>
    private static int _numplays_cache = -1;
    public static int numPlays
    {
        get
        {
            if (_numplays_cache == -1)
            {
                _numplays_cache = PlayerPrefs.GetInt("numPlays", 0);
            }
            return _numplays_cache;
        }
        set
        {
            // The assigned value is ignored: the cached count plus one is stored. numPlays++
            // therefore reads n and saves n+1, and any assignment raises the count by exactly one.
            PlayerPrefs.SetInt("numPlays", LevelManager.numPlays + 1);
            _numplays_cache = -1; // Invalidate cache
            PlayerPrefs.Save();
        }
    }


    public static string crashReason = "You crashed!";

    public void Update()
    {
    }

    public static void restartLevel()
    {
        MooHud.hideEverything();
        // currentLevelID is unchanged, so continueLoadingLevel sees the same level and resets its
        // objects rather than reloading the scene.
        LoadLevel(currentLevelID);
    }

    public static void loadFromBrief()
    {
        // ClearLevel without arguments sets currentLevelID to -1 unless forceTestLevels is set, so
        // the briefed level then loads as a new scene.
        ClearLevel();
        LoadLevel(briefCache);
    }

    public static void ShowBrief(int inLevel)
    {
        briefCache = inLevel;
        Moo_Brief.show();
    }

    /// <summary>
    /// Interstitials trigger only when this reaches exactly 5 in returnFromMessage. From 0, the
    /// fifth crash triggers one. If no advert can show at 5, it passes 5 and matches again only
    /// after LevelComplete sets it to 4.
    /// </summary>
    static int num_levels_failed_counter_for_interstitials = 0;

    public static void LevelComplete()
    {
        crashReason = "Level Passed!";
        LevelManager.playing = false;
        Motorcycle_Controller.setFinished();
        ScoreHandler.SaveScore();
        UpgradeManager.saveStars();
        MooHud.hideEverything();
        GoogleAnalytics.LogEvent("Level Complete: " + (currentLevelID + 1));
        // 4 becomes 5 in returnFromMessage, so each completion requests an interstitial when
        // AdHandler.willAdvertShow is true.
        num_levels_failed_counter_for_interstitials = 4;
        showMenuAndNotifyLevelsUnlocked();
    }

    public static void PreComplete()
    {
        LevelManager.playing = false;
        Motorcycle_Controller.setFinished();
        SoundHandler.playClip(SoundHandler.self.clip_Completed, true, 1.0f);
        MooHud.hideEverything();
    }
    public static void PreCrash()
    {
        LevelManager.playing = false;
        Motorcycle_Controller.setCrashed();
        SoundHandler.playClip(SoundHandler.self.clip_Smashed_1, true, 1.0f);
        SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true, 1.0f);
        MooHud.hideEverything();
    }

    public static void LevelCrash(string inCrashReason = "You crashed!")
    {
        LevelManager.playing = false;
        MooHud.hideEverything();
        Motorcycle_Controller.setCrashed();
        crashReason = inCrashReason;
        ScoreHandler.SaveScore();
        UpgradeManager.saveStars();
        GoogleAnalytics.LogEvent("Level Failed: " + (currentLevelID + 1));
        SoundHandler.playClip(SoundHandler.self.clip_Failed, true, 1.0f);
        showMenuAndNotifyLevelsUnlocked();
    }
    static int last_num_available_levels = -1;
    static void showMenuAndNotifyLevelsUnlocked()
    {
        // Read from PlayerPrefs only on the first call; -1 marks both "not loaded" and "never
        // saved".
        if (last_num_available_levels == -1) last_num_available_levels = PlayerPrefs.GetInt("last_num_available_levels", -1);

        int num_available_levels = UpgradeManager.numAvailableLevels;

        // The message needs a rise since last time and more than one level. For example, stored 3
        // and now 4 shows it, while 1 never does, even on a first run.
        if (num_available_levels > last_num_available_levels && num_available_levels > 1)
        {
            // returnFromMessage is the OK callback, so the result screen follows only after the
            // player dismisses the box.
            MooManager.self.messageBoxOK("New level!", "You've unlocked a new level!", returnFromMessage);
            GoogleAnalytics.LogEvent("Player unlocked level: " + (UpgradeManager.highestUnlockedLevel + 1));
        }
        else
        {
            returnFromMessage();
        }
        // Saved in both branches, so each unlock is announced only once, even across sessions.
        last_num_available_levels = num_available_levels;
        PlayerPrefs.SetInt("last_num_available_levels", last_num_available_levels);
        PlayerPrefs.Save();
    }

    static void returnFromMessage()
    {
        num_levels_failed_counter_for_interstitials++;
        // The ad is enabled before the interstitial is loaded, and the counter restarts at 0.
        if (AdHandler.willAdvertShow && num_levels_failed_counter_for_interstitials == 5)
        {
            num_levels_failed_counter_for_interstitials = 0;
            AdmobAd.Instance().EnableAd();
            AdmobAd.Instance().LoadInterstitialAd(false);
        }
        // Reached after both LevelComplete and LevelCrash.
        Moo_LevelFailed.show();
    }

    /// <summary>
    /// The load may finish in either order, so both register methods call LoadingComplete only when
    /// both flags are set. ClearLevel lowers both flags.
    /// </summary>
    public static void RegisterBikeDidLoad()
    {
        bike_has_loaded = true;
        if (level_has_loaded)
        {
            LoadingComplete();
        }
    }
    public static void RegisterLevelDidLoad(GameObject levelObject = null)
    {
        // An instance found in continueLoadingLevel is kept; the argument is used only when that
        // left it null.
        if (levelInstance == null)
        {
            levelInstance = levelObject;
        }
        if (levelInstance == null)
        {
            Debug.LogError("Unable to find level instance via Resources.Load, GameObject.Find or RegisterLevelDidLoad.");
        }

        // Any object named light_baked_prefab is removed at once when a level reports loaded.
        GameObject temporaryObject = GameObject.Find("light_baked_prefab");
        if (temporaryObject != null)
        {
            UnityEngine.Object.DestroyImmediate(temporaryObject);
        }

        level_has_loaded = true;
        if (bike_has_loaded && level_has_loaded)
        {
            LoadingComplete();
        }
    }

    public static void LoadLevel(int inLevel)
    {
        // Only records the request and shows the loading screen; the scene work waits for
        // continueLoading.
        has_selected_one_level = true;
        LevelManager.playing = false;
        LevelManager.loading = true;
        levelCache = inLevel;
        MooManager.hideAllMenus();
        Moo_LoadingScreen.show();
    }

    public static void continueLoading()
    {
        continueLoadingLevel(levelCache);
    }

    static void continueLoadingLevel(int inLevel)
    {
        // With forceTestLevels, currentLevelID is set first, so every load counts as a reload of
        // the same level.
        if (Persistent.forceTestLevels)
        {
            currentLevelID = inLevel;
        }
        bool reloadingTheSameLevel = (inLevel == currentLevelID);
        ClearLevel(reloadingTheSameLevel);
        // -1 marks the cached request as consumed.
        levelCache = -1;

        string levelString = "lev_" + inLevel.ToString();

        if (!reloadingTheSameLevel)
        {
            Application.LoadLevelAdditive(inLevel + 2); // this is +2 since level 0 is baked_lighting, level 1 is light_baked_prefab and level 2 onwards is the real levels.
            // Unity adds additively loaded scene objects at the end of the frame, so this Find can
            // return null; RegisterLevelDidLoad then uses the object passed to it.
            levelInstance = GameObject.Find(levelString);
        }
        else
        {
            // No scene is loaded for the same level, so the level side reports ready now and the
            // bike's registration completes the pair.
            RegisterLevelDidLoad();
        }
        // A fresh bike is spawned each load; ClearLevel destroyed the previous one.
        bikeInstance = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("MAINBOOTY", typeof(GameObject))));
        currentLevelID = inLevel;
    }

    static void LoadingComplete()
    {
        MooManager.hideAllMenus();
        MooHud.hideEverything();
        MooHud.showGameStuff();
        AdmobAd.Instance().DisableAd();
        AdmobAd.Instance().HideBannerAd();
        CameraFollow2D.self.menumode = false;
        Persistent.toastTimer = 1;
        // Raises the saved play count by one through the numPlays setter.
        LevelManager.numPlays++;
        GoogleAnalytics.LogEvent("Num Plays: " + LevelManager.numPlays);
        LevelManager.playing = true;
        LevelManager.loading = false;
        UpgradeManager.setLevelPlayed(currentLevelID);
        if (!Persistent.disableBeziers)
            Bezier.createBeziers(string.Empty);
        // Applies only when currentLevelID is above 1; levels are counted from 0 here, and
        // analytics adds 1.
        if(currentLevelID > 1)
            ControlHandler.self.throttleStick.unReset();
        MooHud.showCoins();
    }

    public static void ClearLevel(bool reloadingSameLevel = false)
    {
        LevelManager.crashReason = string.Empty;
        // A same-level reload, or forceTestLevels, resets objects and keeps the level scene.
        // Otherwise the objects are cleared and the level root is destroyed.
        if (reloadingSameLevel || Persistent.forceTestLevels)
        {
            LevelDetails.ResetObjects();
        }
        else
        {
            LevelDetails.ClearObjects();
            if (levelInstance != null)
            {
                UnityEngine.Object.Destroy(levelInstance.gameObject);
            }
        }

        ScoreHandler.ResetLevel();
        Bezier.clearBeziers();
        MooHud.hideEverything();
        CameraFollow2D.self.menumode = true;
        CameraFollow2D.gotoIntroPosition();
        AdmobAd.Instance().DisableAd();
        AdmobAd.Instance().HideBannerAd();
        Persistent.doHintPause();
        ControlHandler.resetJoysticks();
        ControlHandler.throttleDown = false;
        if (bikeInstance != null)
        {
            UnityEngine.Object.Destroy(bikeInstance);
        }
        // Both flags are lowered so LoadingComplete waits for fresh registrations on the next
        // load.
        bike_has_loaded = false;
        level_has_loaded = false;
        Instructor.hideAll(false);
        Persistent.Toast(string.Empty);
        // currentLevelID is kept on a same-level reload so continueLoadingLevel can still detect
        // it.
        if (!reloadingSameLevel)
            currentLevelID = -1;
        LevelScript.clearMe();
        ControlHandler.hideControls();
        LevelManager.playing = false;
        MooHud.hideCoins();
    }

}
