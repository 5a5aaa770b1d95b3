/*
 * Runs a tutorial of three hints, one after another, driven by a static frame counter and static
 * flags, so each hint shows once per run until clearMe resets them. Each hint has a shown flag and
 * a hidden flag: it is shown when its trigger fires, then hidden once the player presses up or
 * down after enough counted frames. Hiding the last hint marks the tutorial finished in
 * LevelManager. Persistent calls FixedUpdate by hand while time is stopped, so the hints keep
 * advancing during a hint pause.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour {
    public const int STATE_STARTING = 0;
    public const int STATE_PINCHING = 1;
    public const int STATE_TAKEOFF = 2;
    public const int STATE_FLIGHT = 3;
    public const int STATE_PINCHING2 = 4;
    public const int STATE_LANDING = 5;
    public const int STATE_FINISHED = 6;

    public static LevelScript self = null;
    public static int state = STATE_STARTING;
    public static bool inPickupArea = false;
    public static bool lastInPickupArea = false;
    public static bool inExitArea = false;
    public static bool lastInExitArea = false;
    public static GameObject pickupTrigger;
    public static GameObject exitTrigger;
    public static bool start_timer_immediately = false;

    static bool shown_hint_accel = false;
    static bool hidden_hint_accel = false;
    static bool shown_hint_reverse = false;
    static bool hidden_hint_reverse = false;
    static bool shown_hint_coins = false;
    static bool hidden_hint_coins = false;
    static bool shown_hint_missile = false;
    static bool hidden_hint_missile = false;
    static int lastNumCoins = 0;
    static int script_frame_count = 0;
    public static bool planeIsBackwards = false;
    static bool lastOnGround = true;

    void Start() {
        self = this;
    }

    /// <summary>
    /// Hints only advance while the motorcycle is ready, a level is playing and the tutorial is
    /// unfinished; once hasFinishedTutorial is set this returns false.
    /// </summary>
    static bool validState() {
        return Motorcycle_Controller.goodToGo && LevelManager.playing && LevelManager.has_selected_one_level && !LevelManager.hasFinishedTutorial;
    }

    /// <summary>
    /// Wraps an angle into the range -180 to 180, for example 370 becomes 10 and -190 becomes 170.
    /// </summary>
    float normalisedRotation(float inRotation) {
        float output = inRotation;
        while (output < -180) {
            output += 360;
        }
        while (output > 180) {
            output -= 360;
        }
        return output;
    }

    /// <summary>
    /// Returns every hint flag and counter to its start value so the tutorial can run again from
    /// the first hint.
    /// </summary>
    static public void clearMe() {
        state = LevelScript.STATE_STARTING;
        inPickupArea = false;
        lastInPickupArea = false;
        inExitArea = false;
        lastInExitArea = false;

        shown_hint_accel = false;
        hidden_hint_accel = false;
        shown_hint_reverse = false;
        hidden_hint_reverse = false;
        shown_hint_coins = false;
        hidden_hint_coins = false;
        shown_hint_missile = false;
        hidden_hint_missile = false;

        script_frame_count = 0;

        start_timer_immediately = false;

        lastOnGround = true;
        lastNumCoins = 0;
    }

    public void FixedUpdate() {
        if(state == STATE_STARTING || validState()) {
            // Parsed as (hints enabled and tutorial unfinished) or forceTutorial, so forceTutorial
            // shows hints even when hints are disabled.
            if (!Persistent.disableHints && !LevelManager.hasFinishedTutorial || Persistent.forceTutorial) {
                if (!hidden_hint_accel) {
                    if (!shown_hint_accel) {
                        // The first hint waits for more than 40 counted frames; it hides only
                        // after the frame count passes 80 with up or down held, and then the count
                        // restarts at zero for the next hint.
                        if (script_frame_count > 40) {
                            shown_hint_accel = true;
                            Instructor.flashIndefinite ("Also tilts Ibackwards...", true, false, false, false, false, false);
                        }
                    } else {
                        if (ControlHandler.upDown || ControlHandler.downDown) {
                            if (script_frame_count > 80) {
                                hidden_hint_accel = true;
                                script_frame_count = 0;
                                Instructor.hideAllInstruction ();
                            }
                        }
                    }
                }

                // The second hint appears on the very next step after the first hides, with no
                // delay of its own.
                if (hidden_hint_accel && !hidden_hint_reverse) {
                    if (!shown_hint_reverse) {
                        shown_hint_reverse = true;
                        Instructor.flashIndefinite ("Also tilts forwards....", false, false, false, false, false, true);
                    } else {
                        if (ControlHandler.upDown || ControlHandler.downDown) {
                            // The count was reset when the first hint hid, so this needs 41 more
                            // counted frames with input.
                            if (script_frame_count > 40) {
                                hidden_hint_reverse = true;
                                Instructor.hideAllInstruction ();
                            }
                        }
                    }
                }

                if (hidden_hint_reverse && !hidden_hint_coins) {
                    if (!shown_hint_coins) {
                        int numCoins = ScoreHandler.totalCash;
                        // The coin hint fires on the first step where total cash rises above the
                        // value stored at the end of the previous step, for example from 10 to 15.
                        if (numCoins > lastNumCoins) {
                            shown_hint_coins = true;
                            script_frame_count = 0;
                            Instructor.flashIndefinite ("Buy upgrades with coins!", false, true, false, false, false, false);
                        }
                    } else {
                        if (ControlHandler.upDown || ControlHandler.downDown) {
                            if (script_frame_count > 80) {
                                hidden_hint_coins = true;
                                Instructor.hideAllInstruction ();
                                // Finishing the tutorial here also makes validState false, which
                                // stops the frame count and later hint steps.
                                LevelManager.hasFinishedTutorial = true;
                            }
                        }
                    }
                }
                lastNumCoins = ScoreHandler.totalCash;
            }
        }

        // The counter only grows while validState holds, so waits measured in it exclude frames
        // outside active play.
        if (validState()) {
            script_frame_count++;
        }
    }
}
