/*
 * Breaks when the motorcycle enters its trigger: it hides its renderer, disables its collider,
 * scores, plays one of two smash sounds at random and spawns a puff. ResetObject restores it.
 */
using UnityEngine;

public class CSmashable : CObject {
	
	[HideInInspector]
	public bool smashed = false;
	
	public int smashValue = 2;
	
	void OnTriggerEnter(Collider obj) {
		
		if(obj.gameObject.tag == "Motorcycle" && !smashed) {
			
			setSubEnabled(false);
			
			ScoreHandler.addScore(this.gameObject, smashValue, "Smash!", false);
			
			if(UnityEngine.Random.value > 0.5f) {
				SoundHandler.playClip(SoundHandler.self.clip_Smashed_1, true);
			} else {
				SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true);
			}
			
			Puff.makePuff(this.transform.position + Vector3.up * 0.5f);
			
		}
		
	}
	
	/// <summary>
	/// Passing false both hides the object and marks it smashed, so later entries are ignored until
	/// reset.
	/// </summary>
	public void setSubEnabled(bool inVal) {
		smashed = !inVal;
		if(this.renderer!=null) {
			this.renderer.enabled = inVal;
		}
		if(collider!=null) {
			this.collider.enabled = inVal;
		}
	}
	
	public override void ResetObject() {
		base.ResetObject();
		
		setSubEnabled(true);
	}
	
}
