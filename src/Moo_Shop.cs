/*
 * Shop menu holding three arrays of MooUpgradeButton and their heading texts. show opens it by
 * name through MooManager, and its overrides are empty or only call MooMenu. The upgrade buttons
 * refresh their own labels in their own Update.
 */
using UnityEngine;

public class Moo_Shop:MooMenu {
	
	public MooUpgradeButton[] airportButtons;
	public MooUpgradeButton[] airplaneButtons;
	public MooUpgradeButton[] upgradeButtons;
	
	public TextMesh title1;
	public TextMesh heading_airports;
	public TextMesh heading_airplanes;
	public TextMesh heading_upgrades;
	
	public MooSubText totalFare;
	
	public static int open_this_plane_automatically=-1;
	
	public static void show() {
		MooManager.show("moo_shop");
	}

	public override void safeStart ()
	{
	}

	public override void safeUpdate ()
	{

	}

	public override void popUp ()
	{
		base.popUp ();
	}

	

	

	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);

	}

	public void updateButtons() {
		
	}
	
}
