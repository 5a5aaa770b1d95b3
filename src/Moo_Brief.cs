/*
 * Shows the level brief. popUp hides the HUD, points the static BriefReader.self at the reader on
 * this object and loads it with the cached brief before the base popup runs. Any button press then
 * loads the level from that brief.
 */
using UnityEngine;
using System.Security;

public class Moo_Brief:MooMenu {

	public static bool shownOneBrief=false;
	
	public static void show() {
		MooManager.show("moo_brief");
	}

	

	public override void popUp ()
	{
		MooHud.hideEverything();
        BriefReader.self = this.GetComponent<BriefReader>();

        BriefReader.setValuesForLevel(LevelManager.briefCache);
	
		BriefReader.self.gameObject.SetActive(true);
		if(!shownOneBrief) shownOneBrief=true;
		
		base.popUp ();

	}
	
	public override void didPopUp ()
	{
		base.didPopUp ();
		
		// Re-activates the reader once the popup has finished, guarded against a null reader.
		if(BriefReader.self != null) {
			BriefReader.self.gameObject.SetActive(true);
		}
		
	}

	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		LevelManager.loadFromBrief();

	}

    public override void safeUpdate()
    {
        
    }
	
}
