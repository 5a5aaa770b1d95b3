/*
 * Awards coins or stars when something enters its trigger and hides its mesh. If a reset time is
 * set, Tick counts it down until the pickup shows again and can be collected once more.
 */
using UnityEngine;

public class CCollectable : CObject {
	
	public enum CollectableState { state_ready, state_regenerating, state_null }
	
	public int coinValue = 1;

	public bool isStar = false;
	private float internalCounter = 0;
	/// <summary>
	/// -1 means the pickup can be collected once: it goes to state_null and stays hidden until
	/// ResetObject.
	/// </summary>
	public float resetTime = -1;
	
	private CCollectable.CollectableState _state = CCollectable.CollectableState.state_ready;
	private CCollectable.CollectableState state {
		get { return _state; }
		set {
			_state = value;
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if(state == CCollectable.CollectableState.state_ready) {
			
			// Counted down by fixedDeltaTime each Tick while regenerating. For example, resetTime
			// 2 with a 0.02 fixed step needs roughly 100 ticks before the pickup reappears.
			internalCounter = resetTime;
			
			state = resetTime != -1 ? CCollectable.CollectableState.state_regenerating : CCollectable.CollectableState.state_null;
			
			showMesh(false);
			
			if(isStar) {
				UpgradeManager.addStarForLevel(coinValue);
				// A star scores the current level index plus one, times ten, so the first level
				// gives 10.
				ScoreHandler.addSpecialScore(this.gameObject, (LevelManager.currentLevelID+1)*10, "Star "+TT.blue(coinValue.ToString())+"/"+TT.blue("3"), false);
				SoundHandler.playClip(SoundHandler.self.clip_Completed, true);
			} else {
				ScoreHandler.addScore(this.gameObject, coinValue, "Coin!", false);
				SoundHandler.playClip(SoundHandler.self.clip_Collected, true);
			}
			
			
		}
	}
	
	public override void Tick() {
		base.Tick();
		
		if(state == CCollectable.CollectableState.state_regenerating) {
			internalCounter-=Time.fixedDeltaTime;
			
			if(internalCounter < 0) {
				internalCounter = 0;
				state = CCollectable.CollectableState.state_ready;
				showMesh(true);
			}
		}
		
	}
	
	public override void ResetObject() {
		base.ResetObject();
		
		state = CCollectable.CollectableState.state_ready;
		showMesh(true);
		internalCounter = 0;
	}
	
}
