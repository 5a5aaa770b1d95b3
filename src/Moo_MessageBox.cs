/*
 * Reusable dialog that holds one callback per button. prepareOKBox or prepareYesNoBox sets the
 * title and body, stores the given callbacks, clears the rest and shows only the matching buttons.
 * A press pops the box down and then runs the stored callback for that button.
 */
using UnityEngine;

public class Moo_MessageBox:MooMenu {

	public okFunction current_ok_function=null;
	public noFunction current_no_function=null;
	public yesFunction current_yes_function=null;

	public MooButton btn_yes;
	public MooButton btn_no;
	public MooButton btn_ok;
	
	public MooSubText titleMesh;
	public MooSubText bodyMesh;
	
	public delegate void yesFunction();

	public delegate void noFunction();
	
	public delegate void okFunction();

	public override void safeUpdate ()
	{
	
	}

	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		popDown(false);
		
		if(inString=="yes") {
			current_yes_function();
		}
		if(inString=="no") {
			current_no_function();
		}
		if(inString=="ok") {
			current_ok_function();
		}
	}
	
	public void prepareOKBox(string inTitle,string inMessage,okFunction inOKFunction) {
		// Callbacks an OK box does not use are cleared, so a yes/no pair set earlier is not kept.
		current_no_function = null;
		current_yes_function = null;
		current_ok_function = inOKFunction;
		
		
		titleMesh.text = inTitle;
		bodyMesh.text  = inMessage;
		
		btn_no.gameObject.SetActive(false);
		btn_yes.gameObject.SetActive(false);
		btn_ok.gameObject.SetActive(true);
		
	}
	
	public void prepareYesNoBox(string inTitle,string inMessage,noFunction inNoFunction,yesFunction inYesFunction) {
		current_no_function = inNoFunction;
		current_yes_function = inYesFunction;
		current_ok_function = null;
		
		titleMesh.text = inTitle;
		bodyMesh.text  = inMessage;
		
		btn_no.gameObject.SetActive(true);
		btn_yes.gameObject.SetActive(true);
		btn_ok.gameObject.SetActive(false);
		
	}
	
	

}
