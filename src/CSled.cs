/*
 * Swaps the motorcycle's wheels on pickup: a wheels pickup clears Motorcycle_Controller.lavaTime
 * and any other sets it to sledTime. The pickup then hides and, unless resetTime is -1, reappears
 * after counting resetTime down in Tick.
 */
using UnityEngine;

public class CSled : CObject {
	
	public enum CollectableState { state_ready, state_regenerating, state_null }
	
	public float sledTime = 4;
	
	public bool isWheels = false;
	private float internalCounter = 0;
	/// <summary>
	/// -1 means single use: the pickup then sits in state_null until ResetObject.
	/// </summary>
	public float resetTime = -1;
	
	private CSled.CollectableState _state = CSled.CollectableState.state_ready;
	private CSled.CollectableState state {
		get { return _state; }
		set {
			_state = value;
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if(state == CSled.CollectableState.state_ready) {
			
			// Counted down by fixedDeltaTime each Tick, but only while regenerating.
			internalCounter = resetTime;
			
			state = resetTime != -1 ? CSled.CollectableState.state_regenerating : CSled.CollectableState.state_null;
			
			showMesh(false);
			
			if(isWheels) {
				ScoreHandler.addSpecialScore(this.gameObject, 10, "Normal Wheels!", false);
				
				Motorcycle_Controller.lavaTime = 0;

			} else {
				ScoreHandler.addSpecialScore(this.gameObject, 10, "Water Wheels!", false);
			
				Motorcycle_Controller.lavaTime = sledTime;
				
			}
			SoundHandler.playClip(SoundHandler.self.clip_Sled, true);
		}
	}
	
	public override void Tick() {
		base.Tick();
		
		if(state == CSled.CollectableState.state_regenerating) {
			internalCounter-=Time.fixedDeltaTime;
			
			if(internalCounter < 0) {
				internalCounter = 0;
				state = CSled.CollectableState.state_ready;
				showMesh(true);
			}
		}
		
	}
	
	public override void ResetObject() {
		base.ResetObject();
		
		state = CSled.CollectableState.state_ready;
		showMesh(true);
		internalCounter = 0;
	}
	
}
