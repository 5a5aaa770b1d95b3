/*
 * Launches the motorcycle when a non-wheel collider enters its trigger. It sets the bike's
 * velocity along launchAngle, or toward targetObject, at forcedExitSpeed. It then slides the
 * flipper out along its right axis and keeps its box collider a trigger for one second before
 * returning to the start position.
 */
using UnityEngine;

public class CFlipper : CObject {

	public enum CollectableState { state_ready, state_regenerating, state_null }
	
	public const float TARG_SCALE = 1.5f;
	
	/// <summary>
	/// Each Tick the extension closes a quarter of the remaining gap to this value: 0.5, then
	/// 0.875, then about 1.16.
	/// </summary>
	private const float maxExtensionDistance = 2f;
	
	public bool fixPosition;
	
	public bool isHinged = true;
	
	private CFlipper.CollectableState state = CFlipper.CollectableState.state_ready;
	
	public GameObject targetObject;
	
	private float resetTime = 0;
	public float launchAngle;
	public float forcedExitSpeed;
	
	private float extensionDistance = 0f;
	private float lastExtensionDistance = 0f;
	
	private BoxCollider solidCollider;
	
	private Vector3 launchDirection;
	
	private bool reapply_heading_on_next_frame = false;
	
	public override void Start () {
		base.Start ();
		
		solidCollider = this.GetComponent<BoxCollider>();
	}
	
	void OnTriggerEnter(Collider obj) {
		// Colliders whose name contains "wheel" are ignored here.
		if(state == CFlipper.CollectableState.state_ready && obj.name.IndexOf("wheel")==-1 ) {
			
			ScoreHandler.addSpecialScore(this.gameObject, 10, "Flipper!", false);
			
			state = CFlipper.CollectableState.state_regenerating;
			
			resetTime = Time.time + 1;
			
			if(fixPosition) {
				Motorcycle_Controller.self.body.transform.localPosition = this.transform.position + this.transform.right * 0.4f;
			}
			
			// launchAngle is in degrees in the XY plane: 0 launches along positive X and 90
			// straight up.
			launchDirection = new Vector3(Mathf.Cos(Mathf.Deg2Rad*launchAngle), Mathf.Sin(Mathf.Deg2Rad*launchAngle), 0) ;
			
			if(targetObject!=null) {
				launchDirection = (targetObject.transform.position - Motorcycle_Controller.self.body.transform.position).normalized;
			}
			
			Motorcycle_Controller.self.body.velocity = launchDirection * forcedExitSpeed;
			Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;
			
			// The box stays a trigger until Tick passes resetTime, so it does not collide while
			// extended.
			this.solidCollider.isTrigger = true;
			
			//play sound
			SoundHandler.playClip(SoundHandler.self.clip_Kicker, true);
		}
	}

	public override void Tick ()
	{
		base.Tick ();
		
		if( state == CFlipper.CollectableState.state_regenerating ) {
			
			if(reapply_heading_on_next_frame) {
				reapply_heading_on_next_frame = false;
				Motorcycle_Controller.self.body.velocity = launchDirection*forcedExitSpeed;
				Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;
			}
			
			extensionDistance += (maxExtensionDistance-extensionDistance)/4;
					
			if(Time.time > resetTime) {
				state = CFlipper.CollectableState.state_ready;
				extensionDistance = 0;
				
				this.solidCollider.isTrigger = false;
			}
		}
		
		// The transform is rewritten only when the extension changed, so a resting flipper is left
		// untouched.
		if(extensionDistance != lastExtensionDistance) {
			this.transform.position = startPos + (this.transform.right*extensionDistance);
		}
		
		lastExtensionDistance = extensionDistance;

	}
	
	public override void ResetObject() {
		base.ResetObject();
		
		state = CFlipper.CollectableState.state_ready;
		
		this.transform.position = startPos;
		
		extensionDistance = 0;
		
		this.solidCollider.isTrigger = false;
	}
	
}
