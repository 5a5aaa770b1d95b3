/*
 * Teleports the motorcycle from a start portal to its target portal. On entry, the start portal
 * moves the bike to the target, turns it to the target's rotation, picks an exit velocity and
 * optionally sets a boost. It also hands the heading and velocity to the target, which reapplies
 * them on its next Tick and grows from zero scale before hiding again. The start portal waits one
 * second before it can fire again.
 */
using UnityEngine;

public class CPortal : CObject {
	
	public enum CollectableState { state_ready, state_regenerating, state_null }

	public const float TARG_SCALE = 1.5f;

	public bool isStart = false;
	
	public CPortal target;
	
	private Vector3 cachedVelocity = Vector3.zero;
	private Vector3 cachedAngle = Vector3.zero;

	private float resetTime = 0;
	
	private CPortal.CollectableState state = CPortal.CollectableState.state_ready;
	
	/// <summary>
	/// Scale of a target portal during its appear animation, eased toward TARG_SCALE.
	/// </summary>
	private float outScale = 0;
	
	public float forcedExitSpeed;
	public float minimum_forcedExitSpeed;
	
	private bool reapply_heading_on_next_frame = false;
	
	public float boostTime = 1;
	public float boostMultiplier = 1;
	
	public override void Start () {
		base.Start ();
		
		if(!isStart) {
			hidePortal();
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if(isStart && state == CPortal.CollectableState.state_ready) {
			
			ScoreHandler.addSpecialScore(this.gameObject, 10, "Portaled!", false);
			
			state = CPortal.CollectableState.state_regenerating;
			
			resetTime = Time.time + 1;
						
			Motorcycle_Controller.self.body.transform.localPosition = target.transform.localPosition;
			
			cachedAngle = target.transform.eulerAngles;
			Motorcycle_Controller.self.body.transform.eulerAngles = cachedAngle;
			
			var bikeSpeed = Motorcycle_Controller.self.body.velocity.magnitude;
			
			// A fixed forcedExitSpeed wins first; otherwise a slower bike is raised to
			// minimum_forcedExitSpeed; otherwise the bike keeps its own speed. For example, with a
			// minimum of 10, a bike at 6 leaves at 10 and a bike at 14 keeps 14.
			if(target.forcedExitSpeed !=0 ) { 
				cachedVelocity = target.transform.right * target.forcedExitSpeed;
			} else if(target.minimum_forcedExitSpeed!=0 && bikeSpeed<target.minimum_forcedExitSpeed) {
				cachedVelocity = target.transform.right * target.minimum_forcedExitSpeed;
			} else {
				cachedVelocity = target.transform.right * bikeSpeed;
			}
			
			Motorcycle_Controller.self.body.velocity = cachedVelocity;
			Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;
			
			target.animate();
			
			//trigger boost
			if(target.boostTime!=0 && target.boostMultiplier !=0) {
				Motorcycle_Controller.boostTime = target.boostTime;
				Motorcycle_Controller.boostMultiplier = target.boostMultiplier;
			}
			
			// The target writes the same heading and velocity again on its next Tick after this
			// teleport.
			target.reapply_heading_on_next_frame = true;
			target.cachedAngle = cachedAngle;
			target.cachedVelocity = cachedVelocity;
			
			SoundHandler.playClip(SoundHandler.self.clip_Portal, true);
			
		}
	}
	
	public void animate() {
		hidePortal();
		state = CPortal.CollectableState.state_regenerating;
	}
	
	private void hidePortal() {
		outScale = 0;
		
		this.transform.localScale = Vector3.zero;
	}
	
	public override void Tick() {
		base.Tick();
		
		if(isStart) {
			if(state == CPortal.CollectableState.state_regenerating) {
				if(Time.time > resetTime) {
					state = CPortal.CollectableState.state_ready;
					showMesh(true);
				}
			}
			
		} else {
			if(state == CPortal.CollectableState.state_regenerating) {
				
				if(reapply_heading_on_next_frame) {
					reapply_heading_on_next_frame = false;
					Motorcycle_Controller.self.body.transform.eulerAngles = cachedAngle;
					Motorcycle_Controller.self.body.velocity = cachedVelocity;
					Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;
				}
				
				// Each Tick closes a tenth of the gap to 1.5: 0.15, 0.285, 0.4065 and so on. Past
				// 1.485, about 44 ticks in, the portal hides, so the line after this sets its
				// scale back to zero.
				outScale += (TARG_SCALE-outScale)/10;
				
				if(outScale > 1.485f) {
					outScale = TARG_SCALE;
					hidePortal();
					state = CPortal.CollectableState.state_ready;
				}
				
				this.transform.localScale = Vector3.one * outScale;
			}
		}
	}
	
	public override void ResetObject() {
		base.ResetObject();
		
		state = CPortal.CollectableState.state_ready;
		
		
		if(!isStart) {
			hidePortal();
		}
	}
	
}
