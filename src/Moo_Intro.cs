/*
 * Title menu. show requests an interstitial ad, clears the level and opens this menu. The play
 * button turns off the analogue control flags and opens level select, showing a rating toast on
 * Android. While forceTestLevels is set, every update loads level 0.
 */
using UnityEngine;

public class Moo_Intro:MooMenu {
	
	public GameObject followObj;
	public GameObject lookObj;
	
	public override void safeStart ()
	{
	}

	private void OnGui() {	
	}

	public override void safeUpdate() {
		if(Persistent.forceTestLevels)
			LevelManager.LoadLevel(0);
		
		Persistent.checkEscapeKeyForExitScreen();
	}

	

	private void gogogo() {
		if(Application.platform == RuntimePlatform.Android) {
			NativeTools.doToast("Don't forget to rate the game if you enjoy it!");
		}
		Moo_LevelFailed.showLevelSelect();
	}
	public override void didPopUp ()
	{
		base.didPopUp ();
	}

	public static void show() {
		AdmobAd.Instance().LoadInterstitialAd(true);
		LevelManager.ClearLevel(false);
		MooManager.show("moo_intro");
	}


	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);

		if(inString == "play") {
			
			
			Persistent.analogue = false;
			Persistent.analogue_unlimited = false;
			gogogo();
		}
		
	}

	
	
}
