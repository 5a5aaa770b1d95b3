/*
 * Makes the motorcycle sticky for stickTime seconds when it enters the trigger, then hides for
 * resetTime seconds before reappearing. Tick walks the state from sticking to regenerating to
 * ready. An anti-magnet never shows its mesh but still passes its stickTime to setSticky.
 */
using UnityEngine;

public class CMagnet : CObject {
	
	public enum MagnetState { state_ready, state_sticking, state_regenerating }
	
	public bool isAntiMagnet = false;
	
	private float internalCounter = 0;
	public float stickTime = 1;
	public float resetTime = 5;
	
	private CMagnet.MagnetState _state = CMagnet.MagnetState.state_ready;
	private CMagnet.MagnetState state {
		get { return _state; }
		set {
			_state = value;
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if(obj.gameObject.tag == "Motorcycle" && state == CMagnet.MagnetState.state_ready) {
			internalCounter = stickTime;
			state = CMagnet.MagnetState.state_sticking;
			
			// A stickTime of zero still goes through setSticky but awards no score.
			if(stickTime > 0) {
				ScoreHandler.addSpecialScore(this.gameObject, 5, "Magnetised!", false);
			}
			
			Motorcycle_Controller.setSticky(true, stickTime);
			
			showMesh(false);
			
			SoundHandler.playClip(SoundHandler.self.clip_Magnet, true);
		}
	}
	
	public override void Tick() {
		base.Tick();
		
		if(state == CMagnet.MagnetState.state_sticking) {
			internalCounter-=Time.fixedDeltaTime;
			
			if(internalCounter < 0) {
				internalCounter = resetTime;
				state = CMagnet.MagnetState.state_regenerating;
			}
		}
		
		if(state == CMagnet.MagnetState.state_regenerating) {
			internalCounter-=Time.fixedDeltaTime;
			if(internalCounter < 0) {
				internalCounter = 0;
				state = CMagnet.MagnetState.state_ready;
				showMesh(!isAntiMagnet);
			}
		}
		
	}
	
	/// <summary>
	/// A request to show becomes a show only when this is not an anti-magnet; a request to hide
	/// always hides.
	/// </summary>
	public override void showMesh (bool inVal)
	{
		if(inVal) {
			base.showMesh(!isAntiMagnet);
		} else {
			base.showMesh(false);
		}
	}
	
	public override void ResetObject() {
		base.ResetObject();
		
		state = CMagnet.MagnetState.state_ready;
		showMesh(true);
		internalCounter = 0;
	}
	
}
