/*
 * Drives one upgrade button. A click either applies the upgrade directly or opens the info menu,
 * and a quarter-second poll keeps the level and price labels in step with the car, cash and
 * upgrade level. handleClick picks one of three paths from the inherited isDebug and
 * hideIngamePanel flags, then forces a label refresh so the change shows at once. updateValues
 * caches the last car ID, cash and upgrade index, so the text is rebuilt only when one of them
 * moves.
 */
using UnityEngine;

/// <summary>
/// Upgrade button for one upgrade type (0 speed, 1 torque, 2 suspension, 3 tilt), showing current
/// level out of 9 and the next tier's price.
/// </summary>
public class MooUpgradeButton:MooButton {

	public MooSubText myText;
	public MooSubText priceText;
	public int type; 
	private float lastUpdateTime=0.0f;

	private string defaultValue="defaultValue";
	/// <summary>
	/// Starting these at -1 makes the first updateValues call see a change and fill the labels.
	/// </summary>
	private int lastUpgradeIndex=-1;
	private int lastCarID=-1;
	private int lastCash=-1;

	public override void Start () {
		base.Start ();
	}
		
	private void findMyText() {
	}
	
	public override void performClick () {
		handleClick();
	}

	void handleClick() {

		if(isDebug) {
			// Holding shift resets this type's upgrade count on the current car to zero; otherwise
			// the next tier is bought.
			if(Persistent.shiftDown) {
				if(type==0) UpgradeManager.currentCar.speedUps=0;
				if(type==1) UpgradeManager.currentCar.torqueUps=0;
				if(type==2) UpgradeManager.currentCar.suspensionUps=0;
				if(type==3) UpgradeManager.currentCar.tiltUps=0;
			}
			else {
				UpgradeManager.buyNextUpgrade(type,false);
			}
			
			Persistent.Toast("button only here\nin debug mode");
			
			
		}
		else if(hideIngamePanel) {
			
			
			// On this path the buy happens right here, with a success or failure sound and flash,
			// and the in-game panel is hidden either way.
			if (UpgradeManager.isUpgradeAffordable (type))
			{
				UpgradeManager.buyNextUpgrade (type, false);
				SoundHandler.playClip(SoundHandler.self.clip_Completed,true,1);
				Instructor.flash("Upgraded!",false,false,false,false,false,false);
			}
			else
			{
				SoundHandler.playClip(SoundHandler.self.clip_Failed,true,1);
				Instructor.flash("Not enough cash!",false,false,false,false,false,false);
			}
			
			MooHud.hideIngamePanel();
		}
		else {
			// The info menu gets the next tier, so current level 3 opens it on tier 4;
			// moo_levelfailed is passed as the menu to return to.
			Moo_InfoMenu.setTypeAndTier(type,UpgradeManager.currentUpgradeID(type)+1);
			MooManager.self.showMenu("moo_infomenu",false,"moo_levelfailed");
		}
		updateValues(true);
	}

	public override void Update ()
	{
		base.Update ();



		// Throttles the change check to four times a second instead of every frame.
		if(Time.time>lastUpdateTime+0.25f) {
			lastUpdateTime = Time.time;
			updateValues();
		}

		
	}

	private void updateValues(bool force = false) {
		int tempID = UpgradeManager.currentCarID;
		int tempCash = ScoreHandler.totalCash;
		int tempUpgradeIndex = UpgradeManager.currentUpgradeID(type);
		bool needsUpdate = force;
		if(tempID != lastCarID) needsUpdate = true;
		if(ScoreHandler.totalCash != lastCash) needsUpdate = true;
		if(tempUpgradeIndex != lastUpgradeIndex) needsUpdate = true;
		
		if(needsUpdate) {
			// The level shown is the current upgrade index, out of max_tier.
			myText.text = TT.blue(tempUpgradeIndex.ToString())+"/"+TT.blue(UpgradeManager.max_tier.ToString());
			bool affordCheck = UpgradeManager.isUpgradeAffordable (type);
			// The cost is for the next tier. At index 3 the price shown is tier 4's, drawn red
			// when it cannot be afforded.
			int theCost = UpgradeManager.upgradeCostForCar(UpgradeManager.currentCar, tempUpgradeIndex+1);
		       	if(affordCheck) {
				priceText.text = "$"+TT.price(theCost);
			}
			else {
				priceText.text = "$"+TT.red(TT.price(theCost));
			}
		}
		// The caches are written even when nothing was redrawn, so the next poll compares against
		// current values.
		lastCarID = tempID; lastCash = tempCash; lastUpgradeIndex = tempUpgradeIndex;
	}
	
	
}
