/*
 * Pushes the motorcycle while its body is inside the fan's trigger. Trigger enter and exit events
 * keep a count of the body collider, and FixedUpdate moves the fan from ready to fanning for
 * onTime seconds, then to regenerating for resetTime seconds. While fanning with the car inside,
 * the fan adds an acceleration that weakens with distance. The fan is registered with
 * Motorcycle_Controller on activation and unregistered when the car leaves, fanning ends, or the
 * object resets or deactivates.
 */
using UnityEngine;

public class CFan : CObject {
	
	public enum FanState { ready, fanning, regenerating }
	
	public FanState state = FanState.ready;
	/// <summary>
	/// Shared by all fans so that each one gets a distinct name suffix in Start.
	/// </summary>
	private static int totalFans = 0;
	
	public float onTime = 5;
	public float resetTime = 5;
	public float maxDistance = 7;
	
	public ParticleSystem windParticles;
	public GameObject spinnyBit;
	
	public float _fanningTimer = 0;
	public float _resettingTimer = 0;
	
	private int cachedCarLayer;
	
	private bool _carInside = false;
	private bool _isRegistered = false;
	private bool _fanSpinning = false;
	
	/// <summary>
	/// Registration changes only on a real transition, so addFan and removeFan run once per change
	/// rather than every frame.
	/// </summary>
	private void setRegistered(bool inVal) {
		if(_isRegistered && !inVal) {
			_isRegistered = inVal;
			Motorcycle_Controller.self.removeFan(this);
		}
		if(!_isRegistered && inVal) {
			_isRegistered = inVal;
			Motorcycle_Controller.self.addFan(this);
		}
	}
	
	public int _numInside = 0;
	private int numInside {
		get { return _numInside; }
		// Clamped at zero so an exit without a matching enter cannot go negative. Dropping from a
		// positive count to zero clears the inside flag and unregisters the fan.
		set { 
			
			bool wasEmpty = _numInside == 0;
			
			_numInside = value;
			if(_numInside<0) { _numInside = 0; }
			if(_numInside==0 && !wasEmpty) {
				_carInside = false;
				setRegistered(false);
			}
			if(_numInside>0 && wasEmpty) {
				_carInside = true;
			}
		}
	}
	
	void OnTriggerEnter(Collider obj) {
		if(LevelManager.playing) {
			if(obj.collider.gameObject!=null) {
				if( obj.collider.gameObject.name == "p_body_fskin" ) {
					numInside++;
				}
			}
		}
	}
	void OnTriggerExit(Collider obj) {
		if(LevelManager.playing) {
			if(obj.collider.gameObject!=null) {
				if( obj.collider.gameObject.name == "p_body_fskin" ) {
					numInside--;
				}
			}
		}
	}
	
	public override void Start ()
	{
		base.Start();
		
		this.name = this.name+"_"+totalFans;
		totalFans++;
		
		cachedCarLayer = LayerMask.NameToLayer("Motorcycle");
		
		if(windParticles) {
			windParticles.gameObject.SetActive(false);
		}
		
	}
	
	void FixedUpdate() {
		
		if(state == FanState.ready && _carInside == true) {
			
			setRegistered(true);
			
			_fanSpinning = true;
			// Both deadlines are absolute Time.time values. With onTime 5 and resetTime 5 starting
			// at t=10, fanning ends after 15 and the fan is ready again after 20.
			_fanningTimer = onTime+Time.time;
			_resettingTimer = _fanningTimer+resetTime;
			state = FanState.fanning;
			if(windParticles) {
				windParticles.gameObject.SetActive(true);
			}
		}

		if(state == FanState.fanning && _carInside==true) {
			var distance = (Motorcycle_Controller.self.transform.position-this.transform.position).magnitude;
			//scale this distance to be 0 to 1;
			var multiplier = distance / maxDistance;
			
			if(multiplier<0) { multiplier = 0; }
			if(multiplier>1) { multiplier = 1; }
			
			// The push runs from 20 at the fan's centre down to 2 at maxDistance or beyond. At
			// half of maxDistance the multiplier is 0.45, giving (1-0.45)*20 = 11.
			multiplier *= 0.9f;
			
			Motorcycle_Controller.self.body.AddForce(this.transform.right * (1-multiplier) * 20, ForceMode.Acceleration);
		}
		
		if(state == FanState.fanning) {
	
			if(Time.time > _fanningTimer) {
				state = FanState.regenerating;
				setRegistered(false);
				
				_fanSpinning = false;
				if(windParticles) {
					windParticles.gameObject.SetActive(false);
				}
			}
		}
		
		if(state == FanState.regenerating) {
			
			if(Time.time > _resettingTimer) {
				
				state = FanState.ready;
				
			}
		}
		
	}
	
	public override void Update() {
		base.Update();
		
		if(spinnyBit && _fanSpinning == true) {
			spinnyBit.transform.localEulerAngles += new Vector3(20,0,0);
		}
		
	}
	
	void doReset() {
		
		state = FanState.ready;
		_carInside = false;
		_fanSpinning = false;
		_fanningTimer = 0;
		_resettingTimer = 0;
		_numInside = 0;
		
		setRegistered(false);
		
		if(windParticles) {
			windParticles.gameObject.SetActive(false);
		}
	}
	
	public override void ResetObject() {
		base.ResetObject ();
		
		doReset();
	}
	
	public override void Deactivate() {
		base.Deactivate ();
		
		doReset();
		
	}
	
}
