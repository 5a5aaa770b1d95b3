/*
 * Each frame, Update turns touches, keyboard or axis input and two on-screen sticks into static
 * flags and amounts that other code reads. The statics are cleared at the start of every Update,
 * so they describe only the current frame, and input is gathered only while a level is playing and
 * a motorcycle exists. The static show, hide and gear methods reach the scene objects through
 * self, which is set in Start. Until Start has run, most of them do nothing. buttonPressed maps
 * command strings to level, menu and cheat actions, and some of those actions are blocked while a
 * hint is flashing or paused.
 */
using UnityEngine;

public class ControlHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Start; the static methods that check it for null do nothing before then.
    /// </summary>
    public static ControlHandler self = null;
	public static bool upDown = false;
	public static bool downDown = false;
	public static bool leftDown = false;
	public static bool rightDown = false;
	public static bool throttleDown = false;
	public static bool brakeDown = false;
	public static float vertAmount = 0;
	public static float horzAmount = 0;
	public static float throttleAmount = 0;
    /// <summary>
    /// When true, an engaged throttle stick sets throttleDown; when false, it sets brakeDown
    /// instead.
    /// </summary>
    public static bool gear_forwards = true;
    
	/// <summary>
	/// Counts every Update call, including frames where no level is playing.
	/// </summary>
	public static int frameCount = 0;
	
	public GameObject btnUp;
	public GameObject btnDown;
	public GUITexture btnLeft;
	public GUITexture btnRight;
	public GUITexture btnThrottle;
	public GUITexture btnBrake;
		
	public MooButton btnExit;
	public MooButton btnRestart;
	
	public MooJoystick joystick;
	public MooJoystick throttleStick;
	
	void Start()
	{
        self = this;
	}


    /// <summary>
    /// Hides the direction buttons and both sticks but leaves the exit and restart buttons visible,
    /// unlike hideControls.
    /// </summary>
    public static void hideBottomControls()
    {
        if (self != null)
        {
            self.btnUp.gameObject.SetActive(false);
            self.btnDown.gameObject.SetActive(false);

            self.btnLeft.gameObject.SetActive(false);
            self.btnRight.gameObject.SetActive(false);
            self.btnThrottle.gameObject.SetActive(false);
            self.btnBrake.gameObject.SetActive(false);
            self.joystick.gameObject.SetActive(false);
            self.throttleStick.gameObject.SetActive(false);
        }
    }

	public static void hideControls()
	{
        if (self != null)
        {
            self.btnUp.gameObject.SetActive(false);
            self.btnDown.gameObject.SetActive(false);

            self.btnLeft.gameObject.SetActive(false);
            self.btnRight.gameObject.SetActive(false);
            self.btnThrottle.gameObject.SetActive(false);
            self.btnBrake.gameObject.SetActive(false);
            if (self.joystick != null) self.joystick.gameObject.SetActive(false);
            if (self.throttleStick != null) self.throttleStick.gameObject.SetActive(false);

            if (self.btnExit != null) self.btnExit.gameObject.SetActive(false);
            if (self.btnRestart != null) self.btnRestart.gameObject.SetActive(false);
        }
    } 
    /// <summary>
    /// Analogue mode shows only the joystick; otherwise only the up and down buttons are shown.
    /// Left, right, throttle, brake and the throttle stick are not re-enabled here, and the gear is
    /// reset to forward through setForward's default.
    /// </summary>
    public static void showControls()
	{
        if (self != null)
        {
            if (Persistent.analogue)
            {
                self.joystick.gameObject.SetActive(true);
            }
            else
            {
                self.btnUp.gameObject.SetActive(true);
                self.btnDown.gameObject.SetActive(true);
            }

            self.btnExit.gameObject.SetActive(true);
            self.btnRestart.gameObject.SetActive(true);
            setForward();
        }
	}


	
	void Update()
	{
		// Every source below only ever sets these to true or raises the amounts, so they must
		// start cleared each frame or a released input would stay on.
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
		throttleDown = false;
		brakeDown = false;
		vertAmount = 0;
		horzAmount = 0;
		throttleAmount = 0;

		if (LevelManager.playing && Motorcycle_Controller.self != null)
		{
			// In digital mode the screen is split in half. On an 800-pixel-wide screen, a touch at
			// x=300 sets downDown and one at x=500 sets upDown. A touch at exactly x=400 sets
			// neither.
			foreach (Touch t in Input.touches)
			{
				if (!Persistent.analogue)
				{
					if (t.position.x < Screen.width * 0.5f)
					{
						downDown = true;
					}
					if (t.position.x > Screen.width * 0.5f)
					{
						upDown = true;
					}
				}
			}
			
			
			// GetKeyDown is true only on the frame a key goes down; the raw axis check keeps the
			// flag set while the key is held.
			if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetAxisRaw("Vertical") > 0)
			{	
				upDown = true;
			}
			if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetAxisRaw("Vertical") < 0)
			{	
				downDown = true;
			}
			if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetAxisRaw("Horizontal") < 0)
			{	
				leftDown = true;
			}
			if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetAxisRaw("Horizontal") > 0)
			{	
				rightDown = true;
			}
			if (Input.GetButton("Jump"))
			{
				throttleDown = true;
			}

            // Fire2 brakes only on non-mobile builds. It also resets the throttle stick.
            if (!Persistent.isMobile())
            {
                if (Input.GetButton("Fire2"))
                {
                    brakeDown = true;

                    throttleStick.reset();
                }
            }
			
			// Digital inputs always give full magnitude. Braking also sets throttleAmount to 1,
			// the same as throttle.
			if (upDown || downDown)
			{
				vertAmount = 1;
			}		
			if (leftDown || rightDown)
			{
				horzAmount = 1;
			}
			if (throttleDown)
			{
				throttleAmount = 1;
			}
			if (brakeDown)
			{
				throttleAmount = 1;
			}
		
			if (Persistent.analogue)
			{
				// With a dead zone of 0.2, pos.x of -0.5 sets leftDown and horzAmount 0.5. pos.x
				// of 0.1 sets neither, and horzAmount keeps whatever the digital inputs gave (0 or
				// 1).
				float deadZone = 0.2f;
				if (joystick.pos.x < -deadZone)
				{
					leftDown = true;
				}				
				if (joystick.pos.x > deadZone)
				{
					rightDown = true;
				}
				if (joystick.pos.y < -deadZone)
				{
					downDown = true;
				}
				if (joystick.pos.y > deadZone)
				{
					upDown = true;
				}
				if (joystick.pos.x < -deadZone)
				{
					horzAmount = Mathf.Abs(joystick.pos.x);
				}
				if (joystick.pos.x > deadZone)
				{
					horzAmount = Mathf.Abs(joystick.pos.x);
				}
				if (joystick.pos.y < -deadZone)
				{
					vertAmount = Mathf.Abs(joystick.pos.y);
				}
				if (joystick.pos.y > deadZone)
				{
					vertAmount = Mathf.Abs(joystick.pos.y);
				}
			}
			

			
            // The stick counts as engaged above -0.49, where getThrottleAmount gives about 0.255.
            // Its amount then replaces any value set above, for example pos.y 0 gives 0.5.
            if (throttleStick.pos.y > -0.49f)
            {
                if (gear_forwards)
                {
                    throttleDown = true;
                }

                if (!gear_forwards)
                {
                    brakeDown = true;
                }

				throttleAmount = getThrottleAmount();
			}
		}

		frameCount++;
	}
	
	/// <summary>
	/// The checks are independent ifs, but each string matches at most one. The first group is
	/// skipped while Instructor.isFlashing is true, the second while the hint pause is on, and the
	/// last two always run.
	/// </summary>
	public static void buttonPressed(string inString)
	{
        if (!Instructor.isFlashing)
        {
            if (inString == "global_exit")
            {	
                MooHud.toggleIngamePanel();
            }
            if (inString == "global_endlevel")
            {
                LevelManager.LevelCrash("Level skipped!");
            }
            if (inString == "global_restart")
            {	
                LevelManager.restartLevel();
            }
        }

        if (!Persistent.isPausedForHint)
        {
            if (inString == "global_resetgame")
            {
                // Saved preferences are wiped and written out before the app quits.
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                Instructor.flashIndefinite("Force closing game now");
                Application.Quit();
            }
            if (inString == "global_addcash")
            {
                ScoreHandler.totalCash += 1000;
            }
            if (inString == "global_showcheatoptions")
            {
                MooHud.showCheatOptions();
            }
            if (inString == "global_hidecheats")
            {
                MooHud.hideCheatOptions();
            }

            // custom button for screenshots...
            if (inString == "global_hidegui")
            {
                    GameObject.Find("GUI_MAIN").SetActive(false);
            }
            if (inString == "global_hideguicam")
            {
                GameObject.Find("CAM_GUI").SetActive(false);                
            }
        }


        // These two commands run whatever the flash or pause state.
        if (inString == "global_finish")
        {
            Instructor.hideAllInstruction();
        }
        if (inString == "global_moregames")
        {
            GoogleAnalytics.LogEvent("More Games Pushed. Gameplays:" + LevelManager.numPlays);
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
        }
	}
	
	/// <summary>
	/// Clears every output at once so readers see no input until the next Update recomputes it.
	/// </summary>
	public static void resetJoysticks()
	{
        if (self.throttleStick != null) self.throttleStick.reset();
        if (self.joystick != null) self.joystick.reset();
		throttleAmount = 0;
		horzAmount = 0;
		vertAmount = 0;
		throttleDown = false;
		brakeDown = false;
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
	}
	
	
	/// <summary>
	/// Maps pos.y from -1..1 to 0..1, so -1 gives 0, 0 gives 0.5 and 1 gives 1. Abs changes the
	/// result only if pos.y falls below -1.
	/// </summary>
	public static float getThrottleAmount()
	{
		float t = self.throttleStick.pos.y;
		
		t = t + 1;
		t = t * 0.5f;
		t = Mathf.Abs(t);
        return t;
	}
	
	/// <summary>
	/// Goes through hideControls, which also hides the exit and restart buttons.
	/// </summary>
	public static void clearMe()
	{
        if (self != null)
        {
            hideControls();
        }
	}

    /// <summary>
    /// Reapplies the current gear through setForward, which writes it only once self exists.
    /// </summary>
    public static void force_gear_update()
    {
        if (self != null)
        {
            setForward(gear_forwards);
        }
    }

    public static void setForward(bool isForward = true)
    {
        if (self != null)
        {
            gear_forwards = isForward;    
        }
    }

    private static bool safeToChangeGears()
    {
        return LevelManager.currentLevelID > 0 && Motorcycle_Controller.goodToGo;
    }
}
