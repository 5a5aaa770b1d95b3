/*
 * In-app purchase screen built on a state machine. Assigning panelState runs handleSwitching,
 * which shows either the overlay or the click guard, sets the three texts and, for the two waiting
 * states, starts the IABHandler billing check or inventory query. popUp counts and logs the
 * opening, then picks the starting state from what IABHandler already knows. safeUpdate polls
 * IABHandler every frame to move from a waiting state to available, not available or error, and
 * from pending to complete or failed. buttonPressed treats the multibutton as back or dismiss
 * depending on the state, and treats any other name pressed while available as a SKU to buy.
 */
using UnityEngine;

public class Moo_Purchase:MooMenu {
	
	public TextMesh multiButton_text;
	public enum panelStateType {
		state_startup,
		state_waiting_billingsupported,
		state_waiting_queryinventory,
		state_notavailable,
		state_available,
		state_pending,
		state_canceled,
		state_failed_purchase,
		state_complete,
		state_error_querying

	};
	/// <summary>
	/// Only assignments through panelState run handleSwitching; writing or reading _panelState
	/// directly does not.
	/// </summary>
	private panelStateType _panelState;
	public GameObject overpanel;
	public TextMesh titleText;
	public TextMesh infoText;
	
	private void setTexts(string buttonTitle,string inTitle,string inInfo) {
		titleText.text = inTitle;
		infoText.text = inInfo;
		multiButton_text.text = buttonTitle;
	}

		/// <summary>
		/// Setting the state also switches panels and texts, and some states start store calls;
		/// _panelState holds the bare value without them.
		/// </summary>
		private panelStateType panelState {
		get { return _panelState; }
		set { 
		
			_panelState=value;
			handleSwitching(value);
			
			
		}
	}

	private void showClickGuard() {
		overpanel.SetActive(false);
		clickGuard.SetActive(true);
	}

	private void showOverpanel() {
		overpanel.SetActive(true);
		clickGuard.SetActive(false);
	}

	/// <summary>
	/// Startup and available show the click guard with the overlay hidden; every other state shows
	/// the overlay panel with its own texts.
	/// </summary>
	private void handleSwitching(panelStateType inVal) {
		if(inVal == panelStateType.state_startup) {
			showClickGuard();
			
		}
		if(inVal == panelStateType.state_waiting_billingsupported) {
			showOverpanel();
			IABHandler.checkBillingSupported();
			setTexts("Cancel","Just a sec!","Checking if billing is supported...");

		}
		if(inVal == panelStateType.state_waiting_queryinventory) {
			IABHandler.queryInventory(false);
			showOverpanel();
			setTexts("Cancel","Just a sec!","Checking your previous purchases...");

		}
		
		if(inVal == panelStateType.state_notavailable) {
			showOverpanel();
			setTexts("OK!","Billing disabled!","You may not purchase upgrades.");

		}
		
		if(inVal == panelStateType.state_available) {
			showClickGuard();
			setTexts("blank","blank","blank");
		}
		if(inVal == panelStateType.state_pending) {
			showOverpanel();
			setTexts("Cancel","Just a sec!","Contacting the store...");

		}
		if(inVal == panelStateType.state_canceled) {
			showOverpanel();
			setTexts("OK","Canceled!","You have not been charged!");
			
		}
		if(inVal == panelStateType.state_failed_purchase) {
			showOverpanel();
			setTexts("OK!","Error!","You have not been charged! \nUpdate the game/google play and try again!");

		}
		if(inVal == panelStateType.state_complete) {
			showOverpanel();
			setTexts("Thanks!","Thankyou!","Thanks for your purchase!\n We hope you enjoy it "+TT.blue("=)"));

		}
		
		if(inVal == panelStateType.state_error_querying) {
			showOverpanel();
			setTexts("OK!","Couldn't connect!","Please ensure it's up to date, and that\n you have a working internet connection!");

		}
		
	}


	public override void popUp ()
	{
		
		base.popUp ();

		int val = PlayerPrefs.GetInt("shopTimesOpened",0);
		val++;
		PlayerPrefs.SetInt("shopTimesOpened",val);
		GoogleAnalytics.LogEvent("Shop: Times Opened:"+val);
		
		// A received callback with billing supported, no query running and a last query that
		// succeeded gives state_available. A query still running gives
		// state_waiting_queryinventory. With no callback yet, the check is started and the state
		// waits on it.
		if(IABHandler.gotBillingSupportedCallback) {
			if(IABHandler.isBillingSupported) {
				if(!IABHandler.query_in_progress) {
					if(IABHandler.last_query_succeeded) {
						panelState = panelStateType.state_available;
					}
					else {
						panelState = panelStateType.state_notavailable;
					}
				}
				else 
					panelState = panelStateType.state_waiting_queryinventory;
			}
			else {
				panelState = panelStateType.state_notavailable;
			}
		}
		else {
			IABHandler.checkBillingSupported();
			panelState = panelStateType.state_waiting_billingsupported;
		}
	}


	public override void safeUpdate ()
	{
		// In the editor, holding C forces the available state on every frame.
		if(Persistent.inEditor && Input.GetKey("c")) {
			panelState = panelStateType.state_available;
		}

		// Each transition below assigns through the setter, so moving to waiting_queryinventory
		// also starts the inventory query.
		if(panelState == panelStateType.state_waiting_billingsupported &&IABHandler.gotBillingSupportedCallback) {
			if(IABHandler.isBillingSupported) {

				panelState = panelStateType.state_waiting_queryinventory;
			}
			else {
				panelState= panelStateType.state_notavailable;
			}
		}
		
		if(panelState == panelStateType.state_waiting_queryinventory && !IABHandler.query_in_progress) {
			if(IABHandler.last_query_succeeded) {
				panelState = panelStateType.state_available;
			}
			else {
				panelState= panelStateType.state_error_querying;
			}
		}
		
		// This runs on every frame while billing is unavailable.
		if(panelState == panelStateType.state_notavailable) {
			IABHandler.clearBillingSupported();
		}
		
		if(panelState == panelStateType.state_available) {

		}
		
		// clearPendingPurchase is called before leaving pending in both the success case and the
		// error case.
		if(panelState == panelStateType.state_pending) {
			if(IABHandler.did_purchase_succeed) {
				Debug.Log ("it did succeed");
				IABHandler.clearPendingPurchase();
				panelState = panelStateType.state_complete;
			}
			if(IABHandler.did_purchase_error) {
				Debug.Log("it did error");
				IABHandler.clearPendingPurchase();
				panelState = panelStateType.state_failed_purchase;
			}
		}
		
	}
	
	
	
	public override void safeStart ()
	{
	}

	public override void buttonPressed (string inString)
	{
		
		// back returns to whichever menu was shown before this one.
		if(inString == "back") {
			MooManager.self.showLastMenu();
		}
		else if(inString=="multibutton") {
			// Each check reads the state as it stands. Failed and complete states dismiss to
			// available, while the waiting, not-available, pending, canceled and error states
			// leave the screen.
			if(_panelState == panelStateType.state_waiting_billingsupported) {
				buttonPressed("back");
			}
			if(_panelState == panelStateType.state_waiting_queryinventory) {
				buttonPressed("back");
			}
			if(_panelState == panelStateType.state_notavailable) {
				buttonPressed("back");
			}
			if(_panelState == panelStateType.state_available) {
				Debug.Log ("how the heck did you push that button?");
			}
			if(_panelState == panelStateType.state_pending) {
				buttonPressed("back");
			}
			if(_panelState == panelStateType.state_canceled) {
				buttonPressed("back");
			}
			if(_panelState == panelStateType.state_failed_purchase) {
				panelState = panelStateType.state_available;
			}
			if(_panelState == panelStateType.state_complete) {
				panelState = panelStateType.state_available;
			}
			if(_panelState == panelStateType.state_error_querying) {
				buttonPressed("back");
			}
		}
		else if(_panelState == panelStateType.state_available) {
			// The state moves to pending before purchaseSKU is called, and safeUpdate then watches
			// for the result.
			panelState = panelStateType.state_pending;
			GoogleAnalytics.LogEvent("Attempted Purchase: "+inString);
			IABHandler.purchaseSKU(inString);
		}
		
	}
	
}
