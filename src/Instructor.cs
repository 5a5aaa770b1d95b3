/*
 * Shows hint text on a back panel and can blink one arrow object. Static methods work through
 * self, which is set in both Awake and Start. setText clears everything and then, only when
 * Motorcycle_Controller.goodToGo is true, shows the text for textDuration fixed steps. FixedUpdate
 * counts that down, blinks the arrow's GUITexture and hides everything when the count reaches -1.
 * flashIndefinite stops the countdown and starts the hint pause, and hideAll undoes that pause
 * unless the in-game panel is showing.
 */
using UnityEngine;

public class Instructor : MonoBehaviour
{
    public static Instructor self = null;
	
	public GUITexture backPanel;
	public Material mat_loop_enabled;
	public Material mat_loop_disabled;
	

	public MooSubText instructorText;
	
	private GameObject flashTarg;
	
	public GameObject arrow_accel_up;
	public GameObject arrow_yoke;
	public GameObject arrow_switch;
	public GameObject arrow_radar;
  public GameObject arrow_altitude_monitor;
	public GameObject arrow_accel_down;
	
	private int frameCount = 0;
	private int fixedFrameCount = 0;

    /// <summary>
    /// In FixedUpdate the arrow is on when fixedFrameCount % 20 is 11 through 19: nine steps on,
    /// then eleven off.
    /// </summary>
    private static int flashSpeed = 20;
    /// <summary>
    /// A count from 100 down to -1 lasts 101 fixed steps, about two seconds at Unity's default
    /// fixed step of 0.02 seconds.
    /// </summary>
    private static int textDuration = 100;

	private int textCount = -1;
	private static bool indefinite = false;
	
	/// <summary>
	/// flash skips any string equal to this one. Because hideAll sets it to "...", every other
	/// message can show again after a hide.
	/// </summary>
	private static string lastString = string.Empty;
	
	void Awake()
	{
		self = this;
	}
	
	void Start()
	{
        self = this;
	}
	
	void Update()
	{
		frameCount ++;
	}
	
	public void FixedUpdate()
	{
		if (textCount > -1)
		{
			if (flashTarg != null)
			{
                bool isOn = fixedFrameCount % flashSpeed > (flashSpeed/2);
				if (flashTarg.activeSelf == false ) flashTarg.SetActive(true);
				if (flashTarg.guiTexture)
                {
                    if (flashTarg.guiTexture.enabled != isOn) flashTarg.guiTexture.enabled = isOn;
                }
			}
			
			if (!indefinite) textCount--;
			if (textCount == -1)
			{
				hideAllInstruction();
			}
		}

		fixedFrameCount++;
	}
	
	public static void setText(string inString)
	{
		hideAllInstruction();

        if (Motorcycle_Controller.goodToGo)
        {
            lastString = inString;

            self.textCount = textDuration;
            self.instructorText.text = inString;            
            self.instructorText.gameObject.SetActive(true);
            self.backPanel.gameObject.SetActive(true);
        }
	}
    public static bool isFlashing
    {
        get{
            // True only while the hint pause is active and an arrow is assigned.
            return Persistent.isPausedForHint && self.flashTarg != null;
        }
    }
	
	public static void hideAll(bool topOnly = false)
	{
		lastString = "...";
		indefinite = false;
		self.instructorText.text = string.Empty;
		self.instructorText.gameObject.SetActive(false);
		self.backPanel.gameObject.SetActive(false);
		if (self.flashTarg != null)
		{
			self.flashTarg.gameObject.SetActive(false);
			self.flashTarg = null;
		}
        if (!MooHud.ingamePanelShowing)
        {
            Persistent.undoHintPause();
        }
	}
	
	public static void hideAllInstruction()
	{
		hideAll(true);
	}
	
	public static void flashIndefinite(string inString, bool accelUpArrow = false, bool yokeArrow = false, bool switchArrow = false, bool radarArrow = false, bool altitude_monitor_arrow = false, bool accelDownArrow = false)
	{
		// indefinite and the hint pause are applied even when flash skips a repeat of the last
		// string.
		flash(inString, accelUpArrow, yokeArrow, switchArrow, radarArrow, altitude_monitor_arrow, accelDownArrow);
		indefinite = true;
        Persistent.doHintPause();
	}
	
    public static void flash(string inString, bool accelUpArrow = false, bool yokeArrow = false, bool switchArrow = false, bool radarArrow = false, bool altitude_monitor_arrow = false, bool accelDownArrow = false)
	{
		if (inString != lastString)
		{
			setText(inString);
			// Each flashArrow call deactivates the previous target, so when several flags are set
			// only the last one, in this order, stays flashing.
			flashArrow(null);
			if (accelUpArrow) flashArrow(self.arrow_accel_up);
			if (yokeArrow) flashArrow(self.arrow_yoke);
			if (switchArrow) flashArrow(self.arrow_switch);
			if (radarArrow) flashArrow(self.arrow_radar);
            if (altitude_monitor_arrow) flashArrow(self.arrow_altitude_monitor);            
			if (accelDownArrow) flashArrow(self.arrow_accel_down);
		}
	}
	
	public static void flashArrow(GameObject go)
	{
		if (self.flashTarg != null)
		{
			self.flashTarg.gameObject.SetActive(false);
		}
		self.flashTarg = go;
		if (go != null)
		{
			go.gameObject.SetActive(true);
		}
	}
}
