/*
 * Drops an object a set delay after the motorcycle enters its trigger by releasing all rigidbody
 * constraints. One second after the drop it disables its collider. ResetObject restores position,
 * rotation, velocities, the saved constraints and the collider.
 */
using UnityEngine;

public class CMovable : CObject {
	
	public float dropTime = 0;
	private float dropCounter = 0;
	
	public bool doesDrop = false;
	private bool didDrop = false;
	private bool dropping = false;
	private bool didDisable = false;
	
	/// <summary>
	/// Captured in Start so a reset can put back whatever constraints were set before the drop.
	/// </summary>
	private RigidbodyConstraints defaultConstraints;
	
	public override void Start() {
		base.Start();
		
		if(this.rigidbody!=null) {
			defaultConstraints = this.rigidbody.constraints;
		}
	}
	
	void OnTriggerEnter(Collider obj) {
	
		if(doesDrop && !dropping && !didDrop) {
			if(obj.gameObject.tag == "Motorcycle") {
				dropCounter = dropTime + Time.time;
				dropping = true;
				
				SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true);
				
			}
			
		}
		
	}
	
	public override void Tick() {
		base.Tick();
		
		
		if(dropping && !didDrop) {
			
			if(Time.time > dropCounter) {
				dropping = false;
				didDrop = true;
				this.gameObject.rigidbody.constraints = RigidbodyConstraints.None;	
			}
			
		}
		
		if(didDrop && !didDisable) {
			// dropCounter holds the drop deadline, so this fires one second later. With dropTime 2
			// hit at t=10, the object falls after 12 and its collider turns off after 13.
			if(Time.time > dropCounter + 1) {
				didDisable = true;
				this.collider.enabled = false;
			}
		}
		
	}
	
	public override void ResetObject() {
		base.ResetObject ();
		
		this.transform.position = startPos;
		this.transform.localEulerAngles = startRotation;
		
		if(this.rigidbody != null) {
			this.rigidbody.angularVelocity = Vector3.zero;
		}
		if(this.rigidbody != null) {
			this.rigidbody.velocity = Vector3.zero;	
		}
		if(this.rigidbody != null) {
			this.rigidbody.constraints = defaultConstraints;	
		}
		if(this.collider != null) {
			this.collider.enabled = true;	
		}
		
		didDisable = false;
		dropping = false;
		didDrop = false;
		dropCounter = 0;
		
	}
	
}
