/*
 * Level-passed menu. popUp adds one to the persisted num_levels_completed count and shows the
 * static explosive and target counters. It then zeroes the counters, so the next level starts
 * counting from zero.
 */
using UnityEngine;

public class Moo_LevelPassedSimple:MooMenu {

	/// <summary>
	/// These are static, so other code can add to the counts before the menu is shown.
	/// </summary>
	public static int explosivesDeployed=0;
	public static int targetsDestroyed=0;
	
	public TextMesh text_numbombs;
	public TextMesh text_numtargets;
	
	public static void show() {
		MooManager.show("moo_levelpassedsimple");
	}

	int num_levels_completed;

	public override void popUp ()
	{
		num_levels_completed = PlayerPrefs.GetInt("num_levels_completed",0);
		num_levels_completed++;
		PlayerPrefs.SetInt("num_levels_completed",num_levels_completed);

		text_numbombs.text = TT.blue("x"+explosivesDeployed);
		text_numtargets.text = TT.blue("x"+targetsDestroyed);
		explosivesDeployed = 0;
		targetsDestroyed = 0;
		
		base.popUp ();
	}

	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		
		if(inString == "nextlevel") {
		}
		
		if(inString == "shop") {
			
			MooManager.self.showMenu("moo_purchase",true,"");
		}
	}
	
	public void messageBoxCallbackNewPlane() {
		Moo_VSelect.show();
	}

	public override void safeUpdate ()
	{
	}
	
	
}
