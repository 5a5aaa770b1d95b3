/*
 * Models one wheel as five WheelColliders, created as children on Awake and spaced along the
 * wheel's length, and drives a decorative wheel, sled, shaft and skid trail from what they report.
 * A caller is expected to call tick each frame and then lateTick. tick samples ground hits on
 * every other call, picks the collider with the shortest travel, and smooths that travel over
 * three samples to place the visible wheel. Torque and friction setters apply to every collider,
 * while the RPM and torque getters read only the collider chosen by the latest sample. setLava
 * swaps layers and visuals, and explode detaches the visible wheel and disables every collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class Suspension : MonoBehaviour {
	public int myId = 0;
	
	private bool broken = false;

	public GameObject suspensionShaft;
	public float suspensionShaftScale = 1.0f;
	/// <summary>
	/// Divisor applied to the smoothed travel before it becomes the visible wheel offset. Nothing
	/// in this class changes it from 1.
	/// </summary>
	private float worldScaleAdjustment = 1.0f;
	public float susWeight = 1.0f;
	public float springVal = 10000;
	/// <summary>
	/// tick compares springVal with this value to detect a change, then reapplies the spring to
	/// every collider.
	/// </summary>
	private float lastSpringVal = 10000;

	public float dampVal = 10.0f;
	public GameObject vanitySled;
	public GameObject vanityObject;
	public GameObject susBar;
	public float susBarMultiplier = 0.2f;
	public float susBarMinAngle = -8;
	public float susBarMaxAngle = -60;

	private Vector3 vanityStartPosition;
	
	private float totalRotation = 0.0f;
	public float wheelRadius = 0.4f;
	
	public float fakeRadius = 0.4f;
	public float maxTravel = 1.3f;
	public bool grounded = false;
	public bool grounded2 = false;
	public float travelDistance;
	public List<WheelCollider> colliderArray;
	/// <summary>
	/// One slot per collider built in init. A collider with no ground hit is recorded as 66.
	/// </summary>
	public List<float> travelValues = new List<float>{0.0f,0.0f,0.0f,0.0f,0.0f};
	
	public float slipValue = 0;
	public float shortestTravel;
	public int shortestTravelIndex;
	public float adjustedTravel;
	/// <summary>
	/// Rolling window of the last three adjustedTravel values, averaged in tick to smooth the
	/// visible wheel.
	/// </summary>
	public List<float> travelStream = new List<float>{0.0f,0.0f,0.0f};
	
	public bool flipDecorativeWheel = false;
	
	public static Suspension debugItem;
	
	/// <summary>
	/// Static and false here, so the skid trail logic in tick runs only if this is set true.
	/// </summary>
	static bool enableSkidding = false;
	public TrailRenderer skidz;
	
	
	public ParticleSystem lavaParticle;
	public ParticleSystem sparkParticle;

	/// <summary>
	/// Compared with the hit collider's layer index to set isOnLava.
	/// </summary>
	int lavaLayer = 4;
	bool isLavaMode = false;
	bool isOnLava = false;
	bool lastOnLava = false;
	/// <summary>
	/// Null colliders are skipped. The lava particle is only turned off here; tick turns it on when
	/// contact begins.
	/// </summary>
	public void setLava( bool lavaMode )
	{
		int targetLayer = LayerMask.NameToLayer("Motorcycle");
		if( lavaMode )
		{
			targetLayer = LayerMask.NameToLayer("WaterWheels");
		}	

		foreach( WheelCollider col in colliderArray )
		{
			if( col != null )
				col.gameObject.layer = targetLayer;
		}
		
		if( vanityObject )
		{
			vanityObject.SetActive( !lavaMode );
		}
		
		if( vanitySled )
		{
			vanitySled.SetActive( lavaMode );
		}
		
		isLavaMode = lavaMode;
		if( !lavaMode && lavaParticle != null )
		{
			lavaParticle.gameObject.SetActive( false );
		}
	}
	
	public void Start () {
	}
	
	public void Awake () {
		// vanityObject must already be assigned, because init reads its local position.
		init( this.wheelRadius, vanityObject );
	}
	public void init( float _inRadius,GameObject _vanityObject ) {
	
		vanityObject = _vanityObject;
		wheelRadius = _inRadius;
		vanityStartPosition = vanityObject.transform.localPosition;
		
		// Five contacts with z offsets -r, -r/2, 0, r/2, r and heights r, 0.2r, 0, 0.2r, r. For r
		// = 0.4 that gives z = -0.4, -0.2, 0, 0.2, 0.4 and y = 0.4, 0.08, 0, 0.08, 0.4.
		susBubble(0, -_inRadius ,_inRadius);	
		susBubble(1, (-_inRadius) / 2 ,_inRadius * 0.2f);	
		susBubble(2, 0 ,0 );
		susBubble(3, _inRadius /2,_inRadius * 0.2f );	
		susBubble(4, _inRadius ,_inRadius );
		// Static, so the most recently initialised instance overwrites it.
		debugItem = this;
		
		lastSpringVal = springVal;
	}

	/// <summary>
	/// Colliders are appended in call order, so each list index lines up with the matching
	/// travelValues slot.
	/// </summary>
	public void susBubble( int index , float zShift , float yShift ) {
		if(colliderArray == null) {
			colliderArray = new List<WheelCollider>();
		}
		GameObject sub = new GameObject("sub" + index);
		sub.transform.parent = this.transform;
		
		sub.transform.localPosition = new Vector3(0, yShift, zShift);
		sub.transform.localEulerAngles = new Vector3(0,0,0);
		
		WheelCollider wheelCollider = sub.AddComponent( typeof( WheelCollider)  ) as WheelCollider;
		sub.layer = LayerMask.NameToLayer("Motorcycle");
		JointSpring spring = new JointSpring();
		// Scaled by 10% per upgrade level: springVal 10000 at level 3 gives 13000. tick reapplies
		// the unscaled springVal and dampVal whenever springVal changes.
		spring.spring = springVal * ( 1 + UpgradeManager.currentSuspensionID * .1f);
		spring.damper = dampVal * ( 1 + UpgradeManager.currentSuspensionID * .1f);
		wheelCollider.suspensionSpring = spring;
		// The collider uses fakeRadius. wheelRadius only offsets the measured travel.
		wheelCollider.radius = fakeRadius;
		wheelCollider.suspensionDistance = maxTravel;
		wheelCollider.mass = susWeight;
		
		colliderArray.Add(wheelCollider);
	}
	
	//get current suspension extenders lengths, add them to the array, grab the shortest
	public void getTravelValues() {
		if(colliderArray != null) {

			// 1000 makes any real hit shorter. The fallback index is the middle collider: floor(5
			// * 0.5) = 2.
			shortestTravel = 1000;
			shortestTravelIndex = Mathf.FloorToInt(colliderArray.Count *.5f);
			WheelHit hit = new WheelHit();
			bool anyGrounded = false;
			isOnLava = false;
			for( int i = 0; i < colliderArray.Count; i++ )
			{
				float curTravel = 66;
				bool hitGround = colliderArray[i].GetGroundHit(out hit);
				if( hitGround )
				{
					anyGrounded = true;
					// Distance from the collider's centre to the contact, measured along the
					// body's up axis.
					curTravel = Vector3.Dot(colliderArray[i].transform.position - hit.point, transform.up);
					if( curTravel < shortestTravel ) {				
						shortestTravel = curTravel;	
						shortestTravelIndex = i;
						// Slip is taken only from the collider with the shortest travel.
						slipValue = hit.sidewaysSlip;
					}
				}
				if( i < travelValues.Count )
				{
					travelValues[i] = curTravel;
				}
					
					
				// Contact on the lava layer by any collider marks the whole wheel as on lava.
				if( hit.collider != null && hit.collider.gameObject != null && hit.collider.gameObject.layer == lavaLayer )
					isOnLava = true;
				// Ends holding the normal from the last collider checked. tick uses its x
				// component to tilt the sled.
				lastNormal = hit.normal;
			}
			
			if( !anyGrounded )
			{
				shortestTravelIndex = Mathf.FloorToInt(colliderArray.Count *0.5f);
				// When airborne, adjustedTravel works out to exactly maxTravel, which is full
				// extension.
				shortestTravel = (maxTravel + wheelRadius);
			}
					
			// Removes the wheel radius so the value measures extension rather than distance to the
			// contact.
			adjustedTravel = shortestTravel - wheelRadius;
			mGrounded = anyGrounded;
		}
	}
	
	bool mGrounded = false;
	float mSteerAngle = 0.0f;
	
	public bool getGrounded() {
		return mGrounded;
	}
	
	public bool getLavad() {
		return isOnLava;
	}
	
	public void setSteerAngle(float inVal) {
		mSteerAngle = inVal;
	}
	
	public float getSteerAngle() {
		return mSteerAngle;
	}
	
	public float getSidewaysSlip() {
		return slipValue;
	}
	
	public void setMotorTorque( float inVal ) {
		if(colliderArray!=null) {
			for(int i=0; i<colliderArray.Count; i++) {
				colliderArray[i].motorTorque = inVal;
			}
		}
	}
	
	public float getRPM() {
		if(colliderArray!=null) {		
			// Reads only the collider picked by the latest ground sample.
			return colliderArray[shortestTravelIndex].rpm;
		}
		return 0;
	}
	
	public float getMotorTorque() {
		if(colliderArray!=null) {		
			return colliderArray[shortestTravelIndex].motorTorque;
		}
		return 0;
	}
	
	public void setBrakeTorque( float inVal ) {
		if(colliderArray!=null) {
			for(int i=0; i<colliderArray.Count; i++) {
				colliderArray[i].brakeTorque = inVal;
			}
						
		}
	}
	
	public float getBrakeTorque() {
		if(colliderArray!=null) {
			
			return colliderArray[shortestTravelIndex].brakeTorque;
		}
		return 0;
	}
	
	public float getTravel() {
		return adjustedTravel;
	}
	
	float averageTravel = 0;
	public float getTravelAverage() {
		return averageTravel;
	}
	
	public void setSidewaysStiffness(float inVal, bool front) {
		if(colliderArray!=null) {
			for(int i=0;i<colliderArray.Count;i++) {
				WheelFrictionCurve w = colliderArray[i].sidewaysFriction;
				// Stiffness is floored at 0.02 for the front wheel and 0.01 for the rear, so an
				// input of 0 at the front becomes 0.02.
				float min = 0.01f * ( front ? 2 : 1);
				w.stiffness = inVal < min ? min : inVal;
				colliderArray[i].sidewaysFriction = w;
			}
		}
	}
	
	public bool tOnce = false;
	public void tick () {
		if( springVal != lastSpringVal )
		{
			foreach( WheelCollider wheelCollider in colliderArray )
			{
				JointSpring spring = new JointSpring();
				spring.spring = springVal;
				spring.damper = dampVal;
				wheelCollider.suspensionSpring = spring;
				wheelCollider.suspensionDistance = maxTravel;
				wheelCollider.mass = susWeight;
			}
			
		}	
		lastSpringVal = springVal;
		
		// Ground sampling runs on alternate ticks. Ticks in between reuse the previous sample.
		if( !tOnce )
		getTravelValues();
		
		tOnce = !tOnce;
		// Steering is applied as yaw on this object, which carries all the colliders.
		this.gameObject.transform.localEulerAngles = new Vector3( 0 , mSteerAngle , 0  ); 
		
		if( vanityObject != null && !broken )
		{
			// With samples 0.2, 0.3 and 0.4 the average is 0.3, and the wheel is placed 0.3 below
			// its origin.
			travelStream.RemoveAt( 0 );
			travelStream.Add( adjustedTravel );
			float avgTravel = 0;
			for( int i = 0; i < travelStream.Count; i++ )
			{
				avgTravel += travelStream[i];
			}
			avgTravel /= travelStream.Count;
			averageTravel = avgTravel;
			cachedWheelPosition = avgTravel / worldScaleAdjustment;
			vanityObject.transform.localPosition = Vector3.zero - new Vector3( 0, cachedWheelPosition, 0 );
			if( vanitySled )
			{
				vanitySled.transform.localPosition = vanityObject.transform.localPosition;
			}
			
			if( skidz != null && enableSkidding )
			{
				float slip = Mathf.Abs( getSidewaysSlip() );
				// Hysteresis: skidding starts above slip 1.5 and stops below 0.55. Stopping starts
				// a 30-tick countdown; at 10 the trail time drops to 0.1 so it fades, and at -1
				// the countdown is idle.
				if( skiddingOn )
				{
					if( slip < 0.55 )
					{
						skiddingOn = false;
						skidStopCount = 30;
					}
				}
				else if( slip > 1.5f )
				{
					skiddingOn = true;
					skidz.time = 2.0f;
				}
				
				if( skidStopCount > -1 )
				{
					skidStopCount--;
					if( skidStopCount == 10 )
					{
						skidz.time = 0.1f;
					}
				}
				
				bool hideSkid = false;
				if( !getGrounded() || !skiddingOn )
				{
					hideSkid = true;
				}
				
				if( skiddingOn || ( !skiddingOn && skidStopCount == -1 ) )
				{
					if( !hideSkid )
					{
						skidz.transform.parent = this.transform;
						skidz.transform.localPosition = Vector3.zero - new Vector3( 0, avgTravel / worldScaleAdjustment + 0.4f, 0 );
						skidz.enabled = true;
					}
					else
					{
						// A hidden trail is unparented and moved 100 units below the wheel.
						skidz.transform.parent = null;
						skidz.transform.localPosition = transform.position + new Vector3( 0, -100, 0 );
						skidz.enabled = false;
					}
				}
				// This final assignment overrides the enable state set above.
				skidz.enabled = ( skiddingOn || skidStopCount > -1 ) && enableSkidding;
			}
		}
		
		if( vanityObject != null && !broken )
		{
			float rpm = colliderArray[shortestTravelIndex].rpm;
			// rpm * 6 converts revolutions per minute into degrees per second, since 360 / 60 = 6.
			float rotationStep = rpm * 6 * Time.deltaTime;
			totalRotation += rotationStep;
			vanityObject.transform.localEulerAngles = new Vector3( totalRotation, 0, 0 );
			if( flipDecorativeWheel )
			{
				vanityObject.transform.localEulerAngles = new Vector3( -totalRotation, 180, 0 );
			}
			
			if( vanitySled && isLavaMode )
			{
				// Eases one tenth of the way per tick toward normal.x * 90. With x = 0.2 the
				// target is 18, so from 0 the angle moves to 1.8.
				vanitySledTargetAngle += ( lastNormal.x * 90 - vanitySledTargetAngle ) / 10;
				vanitySled.transform.eulerAngles = new Vector3( vanitySledTargetAngle, 90, 0 );
			}
		}
		
		if( vanitySled != null && lavaParticle != null && sparkParticle != null )
		{
			// Entering lava shows lava particles and hides sparks. Leaving lava hides lava
			// particles, and sparks return once the wheel is grounded off lava.
			if( isOnLava && !lastOnLava )
			{
				lavaParticle.gameObject.SetActive( true );
				sparkParticle.gameObject.SetActive( false );
			}
			if( lastOnLava && !isOnLava )
			{
				lavaParticle.gameObject.SetActive( false );
			}
			if( getGrounded() && !isOnLava && !sparkParticle.gameObject.activeInHierarchy )
			{
				sparkParticle.gameObject.SetActive( true );
			}
			lastOnLava = isOnLava;
		}
	}
	
	private bool suspension_alternate_frame = false;
	/// <summary>
	/// Aims susBar at the fork, then adds the wheel's spin as roll. The shaft updates on alternate
	/// calls using the position cached by tick.
	/// </summary>
	public void lateTick( GameObject forkObject ) {
		if( susBar )
		{
			susBar.transform.LookAt( forkObject.transform );
			susBar.transform.localEulerAngles += new Vector3( 0, 0, flipDecorativeWheel ? -totalRotation : totalRotation );
		}
		
		suspension_alternate_frame = !suspension_alternate_frame;
		if( suspension_alternate_frame
			&& suspensionShaft != null
			&& !broken )
		{
			float localX = suspensionShaft.transform.localPosition.x;
			float localY = -cachedWheelPosition;
			float localZ = 0;
			suspensionShaft.transform.localPosition = new Vector3( localX, localY, localZ );
			
			float naturalHeight = 0.8f;//this is the height of the shaft when the tire is all the way up
			float naturalLowest = 1.04f;
			// With naturalHeight 0.8 and naturalLowest 1.04, a position of 0.24 gives scale 1.0
			// and a position of 0 gives about 0.77, before multiplying by suspensionShaftScale.
			float travelStateScale = ( naturalHeight + cachedWheelPosition) / naturalLowest;
			travelStateScale *= suspensionShaftScale;
			suspensionShaft.transform.localScale = new Vector3( travelStateScale, travelStateScale, travelStateScale );
		}
	}
	
	public void explode() {
		
		// Setting broken stops tick and lateTick from moving the visible wheel and shaft.
		broken = true;
		vanityObject.transform.parent = null;
		vanityObject.collider.isTrigger = false;
		if( vanityObject.rigidbody == null )
		{
			vanityObject.AddComponent<Rigidbody>();
		}
		// Adds a Rigidbody only if one is missing, then gives it a random spin.
		vanityObject.rigidbody.angularVelocity = new Vector3( Random.value, Random.value, Random.value );
		foreach( WheelCollider col in colliderArray )
		{
			col.enabled= false;
		}
	}
	
	public void FixedUpdate () {
		
	}
	
	/// <summary>
	/// Written by tick and read by lateTick for the shaft's position and scale.
	/// </summary>
	float cachedWheelPosition = 0;
	float vanitySledTargetAngle = 0;
	bool skiddingOn = false;
	/// <summary>
	/// A value of -1 means no skid-stop countdown is running.
	/// </summary>
	int skidStopCount = -1;
	Vector3 lastNormal = Vector3.up;
}
