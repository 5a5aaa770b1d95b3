/*
 * A base button that polls its MooClick each frame. On a click, strings starting with "global_" go
 * to ControlHandler, and any other string goes up the parent chain to the first object with a
 * MooMenu. The press sound plays after routing.
 */
using UnityEngine;
using System;


[RequireComponent (typeof (MooClick))]
public class MooButton : MonoBehaviour
{
	public string myString;
	[HideInInspector]
    public string functionString = "buttonPressed";
	public bool hideIngamePanel = false;
	public bool isDebug = false;
	public MooClick myClick;

	public virtual void Start(){
		// Debug buttons are destroyed unless Persistent.debugButtons is set; without a MooClick,
		// Update never fires.
		if(isDebug && !Persistent.debugButtons)
			Destroy(gameObject);
		else
			myClick = GetComponent<MooClick>();
	}

	public virtual void Update(){
		if(myClick != null && myClick.clicked() ){
			performClick();
		}
	}

    public virtual void FixedUpdate(){}

	public virtual void performClick(){
		if(hideIngamePanel)
			MooHud.hideIngamePanel();
		// IndexOf returning 0 means the string starts with "global_".
		if(myString.IndexOf("global_") == 0){
            ControlHandler.buttonPressed(myString);
        }
        else
			sendUpwards(gameObject, myString);
        SoundHandler.playClip(SoundHandler.self.clip_ButtonPress, true, 1.0f);
	}
	
	/// <summary>
	/// -666 is the default and means the string is sent. The recursive call omits intVal, so only
	/// the string travels upward to functionString on the first MooMenu found.
	/// </summary>
	void sendUpwards(GameObject go, string buttonString, int intVal = -666){
		if(go != null){
			if(go.GetComponent<MooMenu>()){
				if(intVal == -666)
					go.SendMessage(functionString, buttonString, SendMessageOptions.DontRequireReceiver);
				else
					go.SendMessage(functionString, intVal, SendMessageOptions.DontRequireReceiver);
			}
			else{
				if(go.transform.parent != null)
                    sendUpwards(go.transform.parent.gameObject, buttonString);
				else
					Debug.Log("message went nowhere: " + buttonString);
			}
		}
	}
}
