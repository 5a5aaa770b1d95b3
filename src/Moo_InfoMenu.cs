/*
 * Detail panel for one upgrade type and tier, which are set beforehand through the static
 * setTypeAndTier. popUp sets the title, shows only the preview and description objects that match
 * the type, and writes a cost line. The buy button appears only when the upgrade is not maxed and
 * is affordable. Both back and buy return to the level-failed menu, and buy first applies the next
 * upgrade.
 */
using UnityEngine;

public class Moo_InfoMenu:MooMenu {
	
	public MooSubText text_title;
	public MooSubText text_cost;

	public GameObject preview0;
	public GameObject preview1;
	public GameObject preview2;
	public GameObject preview3;
	
	public GameObject description0;
	public GameObject description1;
	public GameObject description2;
	public GameObject description3;

	public MooButton btn_buy;
	public MooButton btn_back;

	public Renderer previewRenderer;

	/// <summary>
	/// These are static, so they keep their values between the setTypeAndTier call and the later
	/// popUp.
	/// </summary>
	static int type=0;
	static int tier=0;

	public override void safeUpdate ()
	{

	}

	public static void setTypeAndTier(int inType,int inTier) {
		type = inType;
		tier = inTier;
	}

	public override void popUp ()
	{
		
		base.popUp ();
		
		if(type == 0)text_title.text = "Engine Speed";
		if(type == 1)text_title.text = "Power & Fuel";
		if(type == 2)text_title.text = "Suspension";
		if(type == 3)text_title.text = "Tilt Control";
		
		preview0.SetActive(type==0);
		preview1.SetActive(type==1);
		preview2.SetActive(type==2);
		preview3.SetActive(type==3);
		
		description0.SetActive(type==0);
		description1.SetActive(type==1);
		description2.SetActive(type==2);
		description3.SetActive(type==3);
		
		
		bool showButton = false;
		// A maxed upgrade shows no price. Otherwise the cost of tier is shown in blue when
		// affordable and in red when not.
		if(UpgradeManager.isUpgradeMaxed(type)) {
			showButton=false;
			text_cost.text = TT.red("Fully upgraded!");
		}
		else {
			bool canDo = UpgradeManager.isUpgradeAffordable (type);
			
			if(canDo) {
				showButton = true;
				text_cost.text = "Cost: "+TT.blue("$")+TT.blue(TT.price(UpgradeManager.upgradeCostForCar(UpgradeManager.currentCar,tier)));
				
			}
			else {
				showButton = false;
				text_cost.text = "Cost: "+TT.blue("$")+TT.red(TT.price(UpgradeManager.upgradeCostForCar(UpgradeManager.currentCar,tier)));
				
			}
		}
		
		btn_buy.gameObject.SetActive(showButton);

	}

	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		if(inString=="back") {
			Moo_LevelFailed.show();
		}
		if(inString=="buy") {
			SoundHandler.playClip(SoundHandler.self.clip_Completed,true,1);
			UpgradeManager.buyNextUpgrade(type,false);
			
			Moo_LevelFailed.show();
		}
	}
	
	public void messageBoxComplete() {
		MooManager.self.showMenu("moo_shop",true,"");
	}

	
	
}
