/*
 * Result menu shown after a level, also used as the level-select screen. It shows the earned cash,
 * the crash reason, a filled or empty icon for each of three stars, and a marker when unplayed
 * levels are available. The static levelSelectOnNextLoad flag, set by showLevelSelect, makes the
 * next popUp open the select panel with the back button hidden. popUp clears the flag, so later
 * showings open the normal panel. Pressing R or Return retries the level.
 */
using UnityEngine;

public class Moo_LevelFailed:MooMenu {
	
	public TextMesh info_cash;
	public TextMesh info_reason;

	public GameObject newLevlAvail;
	
	
	public GameObject star_1_e;
	public GameObject star_2_e;
	public GameObject star_3_e;
	
	public GameObject star_1_d;
	public GameObject star_2_d;
	public GameObject star_3_d;
	
	public GameObject panel_normal;
	public GameObject panel_select;
	
	static Tweenie lastTweenie1=null;
	static Tweenie lastTweenie2;
	public GameObject btn_back;

	/// <summary>
	/// Static so that the static showLevelSelect can set it before show is called.
	/// </summary>
	static bool levelSelectOnNextLoad = false;

	public static void show() {
		MooManager.show("moo_levelfailed");
	}

	public static void showLevelSelect() {
		levelSelectOnNextLoad = true;
		show();
	}



	void showSelect(bool force = false) {
		
		if(force) {
			panel_select.gameObject.SetActive(true);
			panel_normal.gameObject.SetActive(false);
		}
		else {
			// The tweened path slides the normal panel out from 0 to 2000 and the select panel in
			// from -2000 to 0.
			new Tweenie().tweenSprite(0,2000,panel_normal,true,4,"",true);			
			new Tweenie().tweenSprite(-2000,0,panel_select,true,4,"",true);			
		}
	}

	void showNormal(bool force = false) {
		
		panel_normal.gameObject.SetActive(true);
		panel_select.gameObject.SetActive(false);
	}

	
	public override void safeUpdate ()
	{
		if(Input.GetKeyDown(KeyCode.R) || Input.GetKeyDown(KeyCode.Return)) {
			buttonPressed("retry");
		}

		Persistent.checkEscapeKeyForExitScreen();
	}
	public override void popUp ()
	{
		newLevlAvail.SetActive(UpgradeManager.numAvailableUnplayedLevels>0);

		ControlHandler.hideBottomControls();

		info_cash.text = TT.blue(TT.price(ScoreHandler.levelCash));

		info_reason.text = LevelManager.crashReason;

		
		int starsEarned = UpgradeManager.starsForLevel;
		

		
		// Each star shows its earned object once starsEarned reaches its number and its empty
		// object otherwise; 2 stars shows two earned and the third empty.
		star_1_e.SetActive(starsEarned>=1);
		star_1_d.SetActive(starsEarned<1);
		

		star_2_e.SetActive(starsEarned>=2);
		star_2_d.SetActive(starsEarned<2);
	
	star_3_e.SetActive(starsEarned>=3);
		star_3_d.SetActive(starsEarned<3);
	
		
		
		
		
	
		if(levelSelectOnNextLoad) {
			btn_back.SetActive(false);
			
			levelSelectOnNextLoad = false;
			showSelect(true);	
		}
		else {
			btn_back.SetActive(true);
			showNormal(true);
		}
		
		
		
		
		base.popUp ();
	
		
	}

	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		
		if(inString=="back") {
			showNormal(true);
		}

		if(inString=="retry") {
			LevelManager.restartLevel();
		}
		
		if(inString=="changelevel") {
			showSelect(true);
		}
		
		if(inString == "shop") {
			
			MooManager.show ("moo_purchase");
		}
	}
	
}
