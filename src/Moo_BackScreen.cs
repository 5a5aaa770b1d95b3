/*
 * Exit-confirmation screen that fills three advert buttons with different adverts and either quits
 * the app or returns to the game. Once the adverts are flagged as downloaded, safeUpdate picks at
 * most one advert per frame and passes earlier picks to getRandomSlot as exclusions. After all
 * three are found it sets each button's texture and link once. popUp clears the picks, so every
 * showing draws a new set.
 */
using UnityEngine;

public class Moo_BackScreen:MooMenu {
	
	public MooAdvertButton btn1,btn2,btn3;
	private bool advert1Done=false;
	private bool advert2Done=false;
	private bool advert3Done=false;
	private bool allAdvertsDone=false;
	
	private string advert1String="";
	private string advert2String="";
	private string advert3String="";
	
	public override void safeStart ()
	{
	}

	public override void safeUpdate ()
	{
		if(!allAdvertsDone && BackScreenConnect.has_downloaded_adverts) {
			
			//get 3 different adverts.
			if(!advert1Done) {
				advert1String = BackScreenConnect.getRandomSlot("!","!");
				// An empty result leaves the flag false, so the same slot is tried again on the
				// next frame.
				if(advert1String != "") advert1Done=true;
			}
			else if(!advert2Done) {
				advert2String = BackScreenConnect.getRandomSlot(advert1String,"!");
				if(advert2String != "") advert2Done=true;
			}
			else if(!advert3Done) {
				advert3String = BackScreenConnect.getRandomSlot(advert1String,advert2String);
				if(advert3String != "") advert3Done=true;
			}
			
			// allAdvertsDone stops any further lookups until popUp resets it.
			if(advert1Done && advert2Done && advert3Done) {
				allAdvertsDone = true;
				IASAdvert advert1 = BackScreenConnect.advertFromID(advert1String);
				btn1.setTexture(advert1.getTexture());
				btn1.setCurrentURL(advert1.getLinkURL());
				IASAdvert advert2 = BackScreenConnect.advertFromID(advert2String);
				btn2.setTexture(advert2.getTexture());
				btn2.setCurrentURL(advert2.getLinkURL());
				IASAdvert advert3 = BackScreenConnect.advertFromID(advert3String);
				btn3.setTexture(advert3.getTexture());
				btn3.setCurrentURL(advert3.getLinkURL());
			}
			
			
		}
		
	}
	
	public override void popUp ()
	{
		
		base.popUp ();
		
		advert1Done = false;
		advert2Done = false;
		advert3Done = false;
		advert1String = "";
		advert2String = "";
		advert3String = "";
		allAdvertsDone=false;
	}

	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		// yes logs the play count and quits; no logs it and hides this screen.
		if(inString=="yes") {
			GoogleAnalytics.LogEvent("User exited from back screen. Gameplays: "+LevelManager.numPlays);
			
			
			
			Application.Quit();
		}
		if(inString=="no") {
			GoogleAnalytics.LogEvent("User returned to game from backscreen. Gameplays: "+LevelManager.numPlays);
			Persistent.hideBackScreen();
		}
	}
	
	
}
