/*
 * Final level-passed menu opened by show; button presses reach only the base handler.
 */
using UnityEngine;

public class Moo_LevelPassed_Last:MooMenu {
	
	public static void show() {
		MooManager.show("moo_levelpassed_last");
	}


	public override void safeUpdate ()
	{
	}


	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
	}
	
	
}
