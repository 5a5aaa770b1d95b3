/*
 * Waits a fixed number of physics steps after the menu pops up, then tells LevelManager to
 * continue loading.
 */
using UnityEngine;

public class Moo_LoadingScreen:MooMenu {

	public static void show() {
		MooManager.show("moo_loading");
	}

	int downCounter=-1;
	
	public override void didPopUp ()
	{
		downCounter = 50;
	}
	
	void FixedUpdate () {
		if(state == stateType.state_up) {
		downCounter--;
		// This fires once. The counter is set to 50 in didPopUp and reaches -1 after 51 fixed
		// steps in the up state.
		if(downCounter == -1)
			LevelManager.continueLoading();
		}
	}

	public override void safeUpdate ()
	{
	}

	
	
}
