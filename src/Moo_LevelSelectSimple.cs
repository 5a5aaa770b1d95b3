/*
 * Level-select menu. levelPress loads the level at the given index, freeplay shows the brief for
 * level 0, and back opens Moo_VSelect.
 */
using UnityEngine;

public class Moo_LevelSelectSimple:MooMenu {
	
	public static void show() {
		MooManager.show("moo_levelselectsimple");
	}
	
	public override void safeUpdate ()
	{
		
	}

	public override void popUp ()
	{
		base.popUp ();
	}

	public override void didPopUp ()
	{
		base.didPopUp ();
	}

	public void fillButtons() {
			
	}

	
	public void levelPress(int inValue) {
		
		
		LevelManager.LoadLevel(inValue);
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		if(inString=="freeplay") {
			LevelManager.ShowBrief(0); //go to 0!
		}
		
		if(inString == "back") {
			
			Moo_VSelect.show();
		}
	}
	
	
	
}
