/*
 * Gives the motorcycle a timed boost when it enters the trigger by copying boostTime and
 * boostMultiplier into Motorcycle_Controller's static fields. It then hides and counts down
 * through boosting and regenerating in Tick before showing again.
 */
using UnityEngine;

public class CMissile : CObject {
	
	public enum MissileState { state_ready, state_boosting, state_regenerating }
	
	private float internalCounter = 0;
	public float boostTime = 1;
	public float resetTime = 5;
	public float boostMultiplier = 1;
	
	private CMissile.MissileState _state = CMissile.MissileState.state_ready;
	private CMissile.MissileState state {
		get { return _state; }
		set {
			_state = value;
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if(obj.gameObject.tag == "Motorcycle" && state == CMissile.MissileState.state_ready) {
			internalCounter = boostTime;
			// Overwrites any boost values already set with this missile's own.
			Motorcycle_Controller.boostTime = boostTime;
			Motorcycle_Controller.boostMultiplier = boostMultiplier;
			state = CMissile.MissileState.state_boosting;
			ScoreHandler.addSpecialScore(this.gameObject, 5, "Boosted!", false);
			showMesh(false);
			
			SoundHandler.playClip(SoundHandler.self.clip_Rocket, true);
		}
	}
	
	public override void Tick() {
		base.Tick();
		
		if(state == CMissile.MissileState.state_boosting) {
			internalCounter-=Time.fixedDeltaTime;
			
			if(internalCounter < 0) {
				// The same counter is reused for the cooldown. With boostTime 1 and resetTime 5,
				// the missile is ready again about six seconds of fixed steps after pickup.
				internalCounter = resetTime;
				state = CMissile.MissileState.state_regenerating;
			}
		}
		
		if(state == CMissile.MissileState.state_regenerating) {
			internalCounter-=Time.fixedDeltaTime;
			
			if(internalCounter < 0) {
				internalCounter = 0;
				state = CMissile.MissileState.state_ready;
				showMesh(true);
			}
		}
		
	}
	
	public override void ResetObject() {
		base.ResetObject();
		
		state = CMissile.MissileState.state_ready;
		showMesh(true);
		internalCounter = 0;
	}
	
}
