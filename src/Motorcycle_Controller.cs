/*
 * Drives a four-wheeled vehicle body on each physics step from ControlHandler input. Key states
 * become a target speed and steering angle, and followed values chase those targets before being
 * handed to the four Suspension objects as motor torque, steer angle, brake torque and sideways
 * stiffness. Around that it applies roll and skid correction, boost force, sticky gravity, fan
 * hovering and upside-down crash detection, and it scores landings, airtime and flips from wheel
 * contact timing. Static members reach the live instance through self, which Start assigns, so
 * static setters such as lavaTime and setSticky leave the vehicle untouched while self is null.
 * Update ticks the suspensions and places the visual forks between the wheel pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Motorcycle_Controller : MonoBehaviour
{
    /// <summary>
    /// When true, which is the default, left, right and handbrake input are masked off in
    /// FixedUpdate, so only throttle and reverse have any effect.
    /// </summary>
    public bool disableSteering = true;
	public bool m_debugLeaning;
	/// <summary>
	/// Target center-of-mass height. FixedUpdate writes it into the rigidbody on any step where the
	/// y differs, replacing the -0.15 that saveStartPos sets.
	/// </summary>
	public float m_center_y;
	public Vector3 start_position = Vector3.zero;
	public bool m_doRollSuspension = true;
	/// <summary>
	/// Steering limit at rest. FixedUpdate subtracts speed times m_steerLimitSpeed from it and
	/// never lets the result fall below 2.
	/// </summary>
	public float m_steerMax;
	public float m_steerLimitSpeed = 0.6f;
	/// <summary>
	/// Roll correction acts only when the left and right suspension travel sums differ by more than
	/// this amount.
	/// </summary>
	public float m_rollCorrectionCutOff = 0.5f;
	public float m_rollCorrectionForce = 3000f;
	public float m_rollCorrectionFrontBrakeFactor = 10f;
	public float m_rollCorrectionSkidFactor = 0.4f;
	/// <summary>
	/// Divides the travel difference before it scales m_rollCorrectionForce, so larger values
	/// soften the corrective push.
	/// </summary>
	public float m_rollCorrectionDenominator = 1f;
	/// <summary>
	/// Anti-skid lowers every slide target by (forward speed / m_speedSkidCutoff) *
	/// m_speedSkidFactor.
	/// </summary>
	public float m_speedSkidFactor = 0.25f;
	public float m_speedSkidCutoff = 10f;
	public float m_quatCorrectionFactor = 10f;
	/// <summary>
	/// Above this speed, multiplied by the speed upgrade factor, motor torque on all four wheels is
	/// set to zero.
	/// </summary>
	public float m_maxEngineMagnitude = 8f;
	public float m_speedMax = 10f;
	public bool m_useRollCorrection = true;
	public bool m_useSkidCorrection = true;
	public bool m_useQuatRollCorrection = true;
	public bool m_sticky;
	public float m_stickyFactor = 1f;
	/// <summary>
	/// Gravity multiplier used in sticky mode while any wheel is grounded; m_stickyFactor applies
	/// while airborne.
	/// </summary>
	public float m_sticktFactorOnGround = 1.4474f;
    /// <summary>
    /// Only addFuel caps this at getMaxFuel; setFuel stores whatever value it receives.
    /// </summary>
    private float fuel = 100f;

    /// <summary>
    /// Per-wheel sideways stiffness targets. FixedUpdate resets them to 0.95 at the start of every
    /// step, then lowers them through roll correction, anti-skid and the handbrake.
    /// </summary>
    public float slideFactorFRtarg = 0.99f;
    public float slideFactorFLtarg = 0.99f;
    public float slideFactorRLtarg = 0.99f;
    public float slideFactorRRtarg = 0.99f;
    /// <summary>
    /// Smoothed stiffness values that actually reach the suspensions. smoothTowards moves them
    /// toward the targets on each physics step.
    /// </summary>
    public float slideFactorFR = 0.099f;
    public float slideFactorFL = 0.099f;
    public float slideFactorRL = 0.099f;
    public float slideFactorRR = 0.099f;
	
	//instances
	public static Motorcycle_Controller self;
	
	
	//vars
	public static bool onRoof = true;
	/// <summary>
	/// Write-only. Any stored value, zero included, switches the boost emitter on; FixedUpdate
	/// counts _boostTime down and switches the emitter off once it runs out.
	/// </summary>
	public static float boostTime{
		set{
			_boostTime = value;
			if(self!=null) self.emitter_boost.gameObject.SetActive(true);
		}
	}
	
	private static float _boostTime;
	private static float _lavaTime;
	
	public static float lavaTime
	{
		get{
			return _lavaTime;
			
		}
		set{
			// Captures the old state so that a crossing between zero and positive can be detected.
			// Every write pushes the lava flag to all four suspensions, but wheel puffs fire only
			// on a crossing, for example 0 to 3 or 3 to 0.
			bool lastFlag = _lavaTime>0;
			_lavaTime = value;
			if(self!=null)
			{
				bool currentFlag = _lavaTime>0;
				self.suspensionFL.setLava(currentFlag);
				self.suspensionFR.setLava(currentFlag);
				self.suspensionRL.setLava(currentFlag);
				self.suspensionRR.setLava(currentFlag);
				
				if(lastFlag == true && currentFlag==false || lastFlag==false && currentFlag==true)
				{
					self.puffWheels();
				}
			}
		}
	}
	
	/// <summary>
	/// Scales the boost force applied in FixedUpdate.
	/// </summary>
	public static float boostMultiplier = 1f; 

	private Transform parentTransform;
	private Transform dummyTransform;

    //physics
    public Suspension suspensionFR;
    public Suspension suspensionFL;
    public Suspension suspensionRR;
    public Suspension suspensionRL;

    public GameObject cabin;
    public GameObject forkRear;
    public GameObject forkFront;
    
    
    //audio
    public AudioSource source_fans;
    public AudioSource source_engine;
    /// <summary>
    /// Recomputed on every physics step from wheel RPM and written to the engine audio pitch.
    /// </summary>
    public float enginePitch;
	
	//physics states
    private float targSpeed;
    /// <summary>
    /// The targ values come from input on each step; the follow values chase them, and only the
    /// follow values reach the suspensions.
    /// </summary>
    private float targSteer;
    private float followSpeed;
    private float followSteer;
    public bool accelDown;
    public bool revDown;
    public bool rotLeftDown;
    public bool rotRightDown;
    public bool handbrakeDown;
    public bool brakeDown;
	
	//lights
    public Light brakeLight1, brakeLight2;

    /// <summary>
    /// Handed to the camera in Start as the position target.
    /// </summary>
    public GameObject camTargPos;

    public Vector3 initialSpawnLocation;
    public Vector3 initialSpawnRotation;

    public GameObject baseGround;

    public static float timeLeft;

    private static bool crash;
    private static bool finished;
    private static bool doingTimeout;

    private float zoomStandard = 10f;
    /// <summary>
    /// Rewritten on every physics step as a base of 10 plus a term proportional to forward speed.
    /// </summary>
    public static float zoomDist = 10f;

    public ParticleSystem sparker;
    public ParticleSystem emitter_boost;
	public ParticleSystem emitter_magnet;

    private bool paused=false;

    public bool fastCam = false;

    private static int timeoutCount = -1;

    /// <summary>
    /// Set in Start. Jump tracking is armed only after three seconds have passed since then.
    /// </summary>
    private float car_start_time = 0f;

    public static bool isControllable = true;


    /// <summary>
    /// Enables air tilt from throttle and reverse, and the periodic yaw reset while grounded.
    /// </summary>
    public bool enforceRotation = true;
    public float chaseOverride = 8f;

    public static float altitude;

    public static int bestCar = 3;
    public static int numCars = 4;
    public static int currentCar = 0;

    public Vector3 apple;

    /// <summary>
    /// Kept under the vehicle in x and z on each physics step; its own y is left alone.
    /// </summary>
    public GameObject heavything;

    /// <summary>
    /// Grounded state of each wheel from the previous step, used to puff only on the step a wheel
    /// touches down.
    /// </summary>
    private bool lastFL = false;
    private bool lastFR = false;
    private bool lastRL = false;
    private bool lastRR = false;

    //score stuff
    private float frontAirTime;
    /// <summary>
    /// Stored as negative elapsed time since lastTimeOnGround while waiting for that end of the
    /// vehicle to land. Scoring uses absolute values.
    /// </summary>
    private float rearAirTime;
    /// <summary>
    /// Updated only on steps where both the front and the rear are in contact.
    /// </summary>
    private float lastTimeOnGround;
    /// <summary>
    /// Average airtime from the previous step, so each airtime bonus fires once, when its threshold
    /// is crossed.
    /// </summary>
    private float lastAvgAirTime;
    private bool lastOnGround;
    private bool waitingForBoth;
    private bool waitingForFront;
    private bool waitingForRear;
    /// <summary>
    /// Roll angle plus 180, recorded on every step that is not a full jump, and compared on landing
    /// to detect a flip.
    /// </summary>
    private float lastGroundAngle;

    public bool onGround = true;

    private int fixedFrameCount;

    public bool pre_slide_flag = false;

    /// <summary>
    /// Consecutive physics steps spent with roll between 70 and 290 degrees.
    /// </summary>
    public int upsideDownCount;

    /// <summary>
    /// Fans currently acting on the vehicle. Any entry turns gravity off in FixedUpdate.
    /// </summary>
    private List<CFan> registeredFans = new List<CFan>();

    public static float verticalSpeed
    {
        get
        {
            if (self != null)
            {
                // Velocity expressed in the vehicle's local frame, so a steep ramp still reports
                // climb along the body's up axis. Returns 0 when there is no instance.
                return self.transform.InverseTransformDirection(self.body.velocity).y;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Runs after Awake, so the spawn pose saved there already exists. Static flags are reset here
    /// because they outlive any single instance.
    /// </summary>
    void Start(){

		car_start_time = Time.time;
		resetGameFlags();
		
		source_engine.Play();
		
        // Before this assignment, static setters that check self change no suspension, emitter or
        // audio.
        self = this;
		
		

        // Falls back to a scene lookup by name when nothing was assigned in the Inspector.
        if(heavything==null)
        {
            heavything = GameObject.Find("heavycube");
        }
       

        // On the listed runtime platforms only, the base ground collider is raised by 0.1.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
        	if(baseGround!=null)
        	{
       			baseGround.collider.transform.position += new Vector3(0f,0.1f,0f);
       		}
        }



		LevelManager.RegisterBikeDidLoad();
		
		// Points the camera at this body and snaps it there at once, so it does not sweep in from
		// its previous target.
		if(CameraFollow2D.self!=null)
		{
			CameraFollow2D.self.camLookTarget = body.transform;
        	CameraFollow2D.self.camPosTarget = camTargPos.gameObject;
        	CameraFollow2D.orbitOffset = 0f;
        	CameraFollow2D.instantUpdate();
		}

        
    }

    /// <summary>
    /// Fuel is set to a flat 100, not to getMaxFuel. Sticky mode and the fast camera are also
    /// switched off.
    /// </summary>
    public static void levelStarted()
    {
        if (self != null)
        {
            self.setFuel(100);
            setSticky(false);
            self.fastCam = false;
        }
    }

    void Awake()
    {

        saveStartPos();
    }
	
	
	public static void cleanup()
	{
		if(self!=null)
		{
			Motorcycle_Controller.setSticky(false);
			self.fastCam = false;
		}
	}

    /// <summary>
    /// Restores the saved spawn pose first, then turnOver lifts the body by 0.5 and clears its
    /// rotation and velocity.
    /// </summary>
    public void gotoSafeSpot()
    {
        resetPosition();
        turnOver();
    }

    public static bool goodToGo
    {
        get
        {
            // All five conditions must hold; finishing, crashing or a timeout each block control.
            return isControllable && !hasFinished && !hasCrashed && !doingTimeout && LevelManager.playing;
        }
    }

    public bool isGoodToGo()
    {
        return goodToGo;
    }

    /// <summary>
    /// Writes the backing fields directly, so unlike the property setters it triggers no lava
    /// update, wheel puff or emitter change.
    /// </summary>
    private static void resetGameFlags()
    {
        crash = false;
        finished = false;
        doingTimeout = false;

        timeoutCount = -1;

        _lavaTime = 0f;
        _boostTime = 0f;
        Motorcycle_Controller.boostMultiplier = 1f;
        isControllable = true;
        onRoof = false;
    }

    public static void setCrashed()
    {
        
		// Goes through the lavaTime setter, so the wheels leave lava state, and they puff if lava
		// had been active.
		lavaTime = 0f;
        crash = true;
		if(self!=null)
		{
			self.suspensionFL.explode();
			self.suspensionFR.explode();
			self.suspensionRL.explode();
			self.suspensionRR.explode();
			self.source_engine.Stop();
			self.source_fans.Stop();
		}
    }



    /// <summary>
    /// Leaves crash false, but clearing isControllable alone is enough to make goodToGo and
    /// playableState false.
    /// </summary>
    public static void setFinished()
    {
        

        finished = true;
        isControllable = false;
    }

    public static bool hasFinished
    {
        get
        {
            return finished;
        }
    }

    public static bool hasCrashed
    {
        get
        {
            return crash;
        }
    }

    public static bool isDoingTimeout
    {
        get
        {
            return doingTimeout;
        }
    }

    public static bool isSticky
    {
        get
        {
            // False with no instance, so callers need no null check of their own.
            if (self == null) return false;
            return self.m_sticky;
        }
    }

    public float enginePercent
    {
        get
        {
            // Signed fraction of top speed. For example, followSpeed 5 with m_speedMax 10 gives
            // 0.5; reversing at -10 gives -1.
            return followSpeed / m_speedMax;
        }
    }

	public Rigidbody body{
		get{
			return rigidbody;
		}
	}
    
    /// <summary>
    /// A fan already in the list is logged and not added again, so one fan counts once toward the
    /// hover check in FixedUpdate.
    /// </summary>
    public void addFan(CFan inFan)
    {
        

        if(registeredFans.IndexOf(inFan) == -1){
            registeredFans.Add(inFan);
        }else{
            Debug.Log("Duplicate register attempt "+inFan.name);
        }



    }

    /// <summary>
    /// Removing an unknown fan only logs a message; the list is left unchanged.
    /// </summary>
    public void removeFan(CFan inFan)
    {
        if(registeredFans.IndexOf(inFan) == -1){
            
            Debug.Log("Attempt to remove nonexistent fan "+inFan.name);
          
        }else{
            registeredFans.Remove(inFan);
        }
    }

    void clearFans()
    {
        registeredFans.Clear();
        registeredFans = new List<CFan>();
    }

    void dumpFanList()
    {
        foreach(CFan fan in registeredFans)
        {
            fan.name += "_me";
            Debug.Log("Fan active: "+fan);
        }
    }

    private int num_fans_operating_on_car
    {
        get
        {
            return registeredFans.Count;
        }
    }

    /// <summary>
    /// Mutes both audio sources and sets paused. unpause restores the volumes to 1, not to any
    /// earlier level.
    /// </summary>
    static public void pause()
    {
        Persistent.doHintPause();
        if(self!=null)
        {
           
            self.paused = true;
            self.source_engine.volume = 0f;
            self.source_fans.volume = 0f;
        }
    }

    static public void unpause()
    {
        Persistent.undoHintPause();
        if (self != null)
        {
            self.paused = false;
            self.source_engine.volume = 1f;
            self.source_fans.volume = 1f;
        }
    }

    public float getMaxFuel()
    {
        // Grows by 4 per skin index. For example, skin 3 gives 112.
        return 100 + currentSkin * 4;
    }

    public float getFuelPercent()
    {
        // Percentage of the skin-dependent maximum. For example, fuel 56 with skin 3 gives 56 /
        // 112 * 100 = 50.
        return ((fuel/getMaxFuel())*100);

    }

    public float getFuel()
    {
        return fuel;
    }

    public void setFuel(float inFuel)
    {
        fuel = inFuel;
    }

    public void addFuel(float inFuel)
    {
        // Clamped only at the top, so a negative amount can take fuel below zero.
        fuel += inFuel;
        if(fuel>getMaxFuel()) fuel = getMaxFuel();
    }

    /// <summary>
    /// Toggles sticky mode together with the spark and magnet effects. When inTime is omitted it
    /// defaults to 2 seconds.
    /// </summary>
    public static void setSticky(bool inSticky,float inTime = 2f)
    {
        if (self != null)
        {
            self.m_sticky = inSticky;
			self.sparker.enableEmission = inSticky;
            self.sparker.gameObject.SetActive(inSticky);
            if (self.m_sticky)
            {
                // Only enabling sets an end time, so the old end time stays after disabling.
                // FixedUpdate checks it only while sticky is on.
                m_stickyEndTime = Time.time + inTime;
            }
			self.emitter_magnet.gameObject.SetActive(inSticky);
        }
    }

    /// <summary>
    /// Static and initialised to -1. FixedUpdate treats any value above -1 as an end time.
    /// </summary>
    public static float m_stickyEndTime = -1;


    /// <summary>
    /// Suspensions tick first, so the wheel visuals are in place before the forks are set between
    /// them. lateTick then runs with the forks already placed.
    /// </summary>
    void Update()
    {
        suspensionFL.tick();
        suspensionFR.tick();
        suspensionRL.tick();
        suspensionRR.tick();

        // The rear fork sits at the midpoint of the two rear wheel visuals.
        Vector3 forkRearPos = (suspensionRL.vanityObject.transform.position + suspensionRR.vanityObject.transform.position) * 0.5f;
        forkRear.transform.position = forkRearPos;

        // Pitches the fork along the line from the fork to the cabin, using the y and z offsets in
        // local space. atan2 returns radians, which are converted to degrees below.
        float angle = Mathf.Atan2(cabin.transform.localPosition.y - forkRear.transform.localPosition.y, cabin.transform.localPosition.z - forkRear.transform.localPosition.z);
        float rollAngle = 0f;
        // Roll is always 0, so the fork only pitches.
        forkRear.transform.localEulerAngles = new Vector3(-angle * Mathf.Rad2Deg, 0f, rollAngle * Mathf.Rad2Deg);

        if (forkFront != null)
        {
            Vector3 forkFrontPos = (suspensionFL.vanityObject.transform.position + suspensionFR.vanityObject.transform.position) * 0.5f;
            forkFront.transform.position = forkFrontPos;

            // The front fork angle is taken from the cabin to the fork, the reverse direction from
            // the rear fork.
            angle = Mathf.Atan2(forkFront.transform.localPosition.y - cabin.transform.localPosition.y, forkFront.transform.localPosition.z - cabin.transform.localPosition.z);
            forkFront.transform.localEulerAngles = new Vector3(-angle * Mathf.Rad2Deg, 0f, rollAngle * Mathf.Rad2Deg);
        }


        suspensionRL.lateTick(forkRear);
        suspensionRR.lateTick(forkRear);

        if (forkFront)
        {
            suspensionFL.lateTick(forkFront);
            suspensionFR.lateTick(forkFront);
        }

        // The exit screen key is checked only while a level is playing.
        if (LevelManager.playing)
        {
            Persistent.checkEscapeKeyForExitScreen();
        }
    }

    /// <summary>
    /// Puffs at each selected wheel's visual. With no arguments all four wheels puff, as the
    /// lavaTime setter uses it.
    /// </summary>
    void puffWheels(bool fl = true , bool fr = true, bool rl = true ,bool rr = true)
    {
            if (fl)
            {
                Puff.makePuff(suspensionFL.vanityObject.transform.position);
            }
            if (fr)
            {
                Puff.makePuff(suspensionFR.vanityObject.transform.position);
            }

            if (rl)
            {
                Puff.makePuff(suspensionRL.vanityObject.transform.position);
            }
            if (rr)
            {
                Puff.makePuff(suspensionRR.vanityObject.transform.position);
            }
    }

    void FixedUpdate()
    {
		// Each upgrade level adds 10 percent. For example, speed ID 3 gives 1.3, so the torque
		// cut-off becomes m_maxEngineMagnitude * 1.3.
		float speedUp    = 1f + UpgradeManager.currentSpeedID*0.1f;
		float torqueUp   = 1f + UpgradeManager.currentTorqueID*0.1f;
		float suspensionUp = 1f + UpgradeManager.currentSuspensionID*0.1f;
		float tiltUp     = 1f + UpgradeManager.currentTiltID*0.1f;
		
        if(heavything!=null)
        {
            heavything.transform.position = new Vector3(gameObject.transform.position.x,heavything.transform.position.y, transform.position.z);
        }
		
		// Input is read in the physics step. Left, right and handbrake are masked by
		// disableSteering.
		accelDown = ControlHandler.upDown;
		revDown = ControlHandler.downDown;
		rotLeftDown = ControlHandler.leftDown && !disableSteering;
		rotRightDown = ControlHandler.rightDown && !disableSteering;
		handbrakeDown = (ControlHandler.throttleDown || ControlHandler.brakeDown) && !disableSteering;


        float brakeTorqueFL = 0f;
        float brakeTorqueFR = 0f;
        float brakeTorqueRL = 0f;
        float brakeTorqueRR = 0f;

        // Targets restart at 0.95 on every step, so the reductions below never build up across
        // steps.
        slideFactorFRtarg = 0.95f;
        slideFactorFLtarg = 0.95f;
        slideFactorRLtarg = 0.95f;
        slideFactorRRtarg = 0.95f;

        float speed = rigidbody.velocity.magnitude;

        // Steering narrows with speed. With m_steerMax 20 and m_steerLimitSpeed 0.6, speed 10
        // gives 14, while speed 40 gives -4, which is clamped to 2.
        float lTargSteerMax = m_steerMax - speed * m_steerLimitSpeed;

        if (lTargSteerMax < 2f) lTargSteerMax = 2f;

        if (rotRightDown)
        {
            targSteer = lTargSteerMax;
        }
        else if (rotLeftDown)
        {
            targSteer = -1f * lTargSteerMax;
        }
        else
        {
            targSteer = 0f;
        }

        float velx = body.velocity.x;

        float speedMaxBounds = 1f;

        bool lavaState = isOnLava;

        // While lava time is running but no wheel is on lava, forward target speed drops to a
        // tenth.
        if (lavaTime > 0f)
        {
            if (!lavaState)
            {
                speedMaxBounds = 0.1f;
            }
        }


        if (accelDown)
        {
                // The forward target doubles while world x velocity is negative. For example,
                // m_speedMax 10 with velx -1 gives a target of 20, or 2 under the lava slowdown.
                float af = velx < 0f ? 2f : 1f;

                targSpeed = m_speedMax * af * speedMaxBounds;
        }
        else if (revDown)
        {
            targSpeed = -m_speedMax;
        }
        else
        {
            targSpeed = 0f;
        }
        
		
		// Editor-only keys move the body to fixed x positions or start a one-second boost.
		if(Persistent.inEditor && Input.GetKey(KeyCode.T))
		{
			body.transform.localPosition = new Vector3(177.4f,body.transform.localPosition.y,body.transform.localPosition.z);
		}
		if (Persistent.inEditor && Input.GetKey(KeyCode.Y))
		{
			body.transform.localPosition = new Vector3(388.4f, body.transform.localPosition.y, body.transform.localPosition.z);
		}
		if (Persistent.inEditor && Input.GetKey(KeyCode.U))
		{
			body.transform.localPosition = new Vector3(512.4f, body.transform.localPosition.y, body.transform.localPosition.z);
		}
		if (Persistent.inEditor && Input.GetKey(KeyCode.I))
		{
			body.transform.localPosition = new Vector3(628.4f, body.transform.localPosition.y, body.transform.localPosition.z);
		}
		if (Persistent.inEditor && Input.GetKey(KeyCode.O))
		{
			body.transform.localPosition = new Vector3(738.4f, body.transform.localPosition.y + 2f, body.transform.localPosition.z);
		}
		if (Persistent.inEditor && Input.GetKey(KeyCode.P))
		{
			body.transform.localPosition = new Vector3(938.4f, body.transform.localPosition.y, body.transform.localPosition.z);
		}
		if(Persistent.inEditor && Input.GetKey(KeyCode.H))
		{
			_boostTime = 1f;
		}

        if(_boostTime>0f){
			// Pushes along the body's right axis. At a fixedDeltaTime of 0.02 that is 4000 per
			// step, times boostMultiplier.
			body.AddForce(body.transform.right * Time.fixedDeltaTime * 200000f*boostMultiplier);
		}

        // Airborne only: throttle spins z angular velocity positive while it is below 1, and
        // reverse spins it negative while it is above -1, each scaled by tiltUp.
        if (enforceRotation && !isGrounded)
        {
            if(accelDown)
            {
                if(rigidbody.angularVelocity.z<1)
                {
					rigidbody.angularVelocity += new Vector3(0,0,0.0483329999f*tiltUp);
                }
            }
            if(revDown)
            {
                if (rigidbody.angularVelocity.z > -1)
                {
					rigidbody.angularVelocity += new Vector3(0, 0, -0.48333f*tiltUp);
                }
            }
        }

        // Steering eases in over about six steps and returns faster when released.
        followSteer += (targSteer - followSteer) / ((targSteer != 0) ? 6f : 1.3f);

		float accelBase = 7f;
		// Following slows to a divisor of 7 / torqueUp, but switches to 0.5 / torqueUp when the
		// signs differ or the target is negative. Mathf.Sign(0) is 1, so zero counts as positive.
		// A divisor below 1 moves past the target: followSpeed -3 heading for 0 becomes 3 in one
		// step.
		if(Mathf.Sign(followSpeed)!=Mathf.Sign(targSpeed) || targSpeed < 0)
		{
			accelBase = 0.5f;
		}
		
		
		//physics
        followSpeed += (targSpeed - followSpeed) / (accelBase / torqueUp);

        // Reverse skips the easing entirely, and followSpeed jumps straight to -m_speedMax.
        if (revDown)
        {
            followSpeed = targSpeed;
        }


        // Above the limit, every wheel gets zero torque rather than a reduced amount.
        bool maxedEngine = (rigidbody.velocity.magnitude > (m_maxEngineMagnitude*speedUp));

        if (!maxedEngine)
        {
            suspensionRL.setMotorTorque(followSpeed);
            suspensionRR.setMotorTorque(followSpeed);
            suspensionFL.setMotorTorque(followSpeed);
            suspensionFR.setMotorTorque(followSpeed);
        }
        else
        {
            suspensionRL.setMotorTorque(0f);
            suspensionRR.setMotorTorque(0f);
            suspensionFL.setMotorTorque(0f);
            suspensionFR.setMotorTorque(0f);
        }

        // Only the front wheels steer; the rear steer angles are held at 0.
        suspensionFL.setSteerAngle(followSteer);
        suspensionFR.setSteerAngle(followSteer);
        suspensionRL.setSteerAngle(0f);
        suspensionRR.setSteerAngle(0f);

        // Sampled once here so that onGround and lastOnGround share one reading for the whole
        // step.
        bool lastGroundFlag = isGrounded;
        onGround = lastGroundFlag;
        
        //roll correction
        float leftTravel = suspensionFL.getTravel() + suspensionRL.getTravel();
        float rightTravel = suspensionFR.getTravel() + suspensionRR.getTravel();
        // Example: left 0.2 and right 1.0 give a difference of 0.8. Above the 0.5 cut-off that
        // becomes a force of 3000 * 0.8 / 1 = 2400.
        float travelDiff = Mathf.Abs(leftTravel - rightTravel);


        if(m_useRollCorrection)
        {
            if (travelDiff > m_rollCorrectionCutOff)
            {

                // The side with less travel is treated as the lean. The opposite side is braked
                // and pushed down, and the leaning side's slide targets are lowered.
                bool leaningLeft = leftTravel < rightTravel;

                float lFixForce = m_rollCorrectionForce * (travelDiff / m_rollCorrectionDenominator);

                if (leaningLeft)
                {
                    if (m_debugLeaning)
                    {
                        Debug.Log("leaning left");
                    }
                    brakeTorqueFR += m_rollCorrectionFrontBrakeFactor;
                    brakeTorqueRR += m_rollCorrectionFrontBrakeFactor;

                    slideFactorFLtarg -= m_rollCorrectionSkidFactor;
                    slideFactorRLtarg -= m_rollCorrectionSkidFactor;

                    rigidbody.AddForceAtPosition(Vector3.up * -lFixForce, suspensionFR.transform.position);
                    rigidbody.AddForceAtPosition(Vector3.up * -lFixForce, suspensionRR.transform.position);

                }
                else
                {
                    if (m_debugLeaning)
                    {
                        Debug.Log("leaning right");
                    }
                    brakeTorqueFL += m_rollCorrectionFrontBrakeFactor;
                    brakeTorqueRL += m_rollCorrectionFrontBrakeFactor;

                    slideFactorFRtarg -= m_rollCorrectionSkidFactor;
                    slideFactorRRtarg -= m_rollCorrectionSkidFactor;

                    rigidbody.AddForceAtPosition(Vector3.up * -lFixForce, suspensionFL.transform.position);
                    rigidbody.AddForceAtPosition(Vector3.up * -lFixForce, suspensionRL.transform.position);
                }


            }
        }

        // getRoll returns radians, and that value is fed back as spin about the body's forward
        // axis, scaled by m_quatCorrectionFactor.
        if (m_useQuatRollCorrection)
        {
            float rollBikeAmount = getRoll();
            rigidbody.angularVelocity += Quaternion.identity * (rigidbody.transform.forward * rollBikeAmount * m_quatCorrectionFactor);
        }

        //roll correction

        //anti skid
        float speedZ = transform.InverseTransformDirection(rigidbody.velocity).z;

        // Anti-skid applies only while moving forward in the body's own frame.
        bool isMovingForward = (speedZ > 0f);

        if (m_useSkidCorrection && isMovingForward)
        {


            // Example: a forward speed of 20 gives (20 / 10) * 0.25 = 0.5, so each target falls
            // from 0.95 to 0.45.
            float slideFactor = (speedZ / m_speedSkidCutoff) * m_speedSkidFactor;
            slideFactorFLtarg -= slideFactor;
            slideFactorFRtarg -= slideFactor;
            slideFactorRLtarg -= slideFactor;
            slideFactorRRtarg -= slideFactor;
        }

        //anti skid


        //center of mass
        if (rigidbody.centerOfMass.y != m_center_y)
        {
            // Only y is replaced; the rigidbody's x and z center of mass are kept.
            rigidbody.centerOfMass = new Vector3(rigidbody.centerOfMass.x, m_center_y, rigidbody.centerOfMass.z);
        }

        if (revDown && followSpeed > 0)
        {
            brakeDown = true;
        }
        else
        {
            brakeDown = false;
        }

        // The brake loads the front wheels and the handbrake loads the rear; both add to any roll
        // correction braking.
        if (brakeDown)
        {
            brakeTorqueFL += 30f;
            brakeTorqueFR += 30f;
        }

        if (handbrakeDown)
        {
            brakeTorqueRL += 30f;
            brakeTorqueRR += 30f;
            // Subtracting 0.98 from 0.95 leaves -0.03 before any other reduction is applied.
            slideFactorFLtarg -= 0.98f;
            slideFactorFRtarg -= 0.98f;
            slideFactorRLtarg -= 0.98f;
            slideFactorRRtarg -= 0.98f;
        }

        if (m_sticky)
        {
            float gravityFactor = m_stickyFactor;
            if (onGround)
            {
                gravityFactor = m_sticktFactorOnGround;
            }
            // Physics.gravity is global and affects every rigidbody. In sticky mode it points
            // along the body's down axis, for example 9.8 * 1.4474 on the ground.
            Physics.gravity = transform.up * -1f * gravityFactor * 9.8f;
        }
		else
		{
			// Gravity is restored only when y differs, so a sticky gravity with y already at -9.8
			// but a nonzero x or z would be kept.
			if(Physics.gravity.y != -9.8f)
			{
				Physics.gravity = new Vector3(0,-9.8f,0);
			}
		}

        // Brake torque is applied only after every contribution for this step has been summed.
        suspensionFL.setBrakeTorque(brakeTorqueFL);
        suspensionFR.setBrakeTorque(brakeTorqueFR);
        suspensionRL.setBrakeTorque(brakeTorqueRL);
        suspensionRR.setBrakeTorque(brakeTorqueRR);


        // Rising toward a target takes a tenth of the gap per step, falling takes half. See
        // smoothTowards.
        slideFactorFL = smoothTowards(slideFactorFLtarg, slideFactorFL);
        slideFactorFR = smoothTowards(slideFactorFRtarg, slideFactorFR);
        slideFactorRL = smoothTowards(slideFactorRLtarg, slideFactorRL);
        slideFactorRR = smoothTowards(slideFactorRRtarg, slideFactorRR);

        // The bool passed here is true for the front wheels and false for the rear wheels.
        suspensionFL.setSidewaysStiffness(slideFactorFL, true);
        suspensionFR.setSidewaysStiffness(slideFactorFR, true);
        suspensionRL.setSidewaysStiffness(slideFactorRL, false);
        suspensionRR.setSidewaysStiffness(slideFactorRR, false);



        // Both brake lights mirror the same condition, which includes holding reverse.
        brakeLight1.enabled = brakeDown || handbrakeDown || revDown;
        brakeLight2.enabled = brakeDown || handbrakeDown || revDown;

        if (!m_sticky)
        {
            // Outside sticky mode, roll between 70 and 290 degrees counts as upside down. On the
            // 41st consecutive step, if onRoof is set and a level is playing, the level crashes.
            if (getRollDegrees() > 70f && getRollDegrees() < 290f)
            {
                upsideDownCount++;
                if (onRoof && upsideDownCount>40 && LevelManager.playing)
                {
                    LevelManager.LevelCrash("You flipped the truck!");
                }
            }
            else
            {
                upsideDownCount = 0;
            }
        }


        // On every tenth physics step, a grounded body with enforceRotation has its local y angle
        // forced to 0, keeping it in its plane.
        if(fixedFrameCount%10==0)
        {
           if(enforceRotation && isGrounded)
           {
                body.transform.localEulerAngles = new Vector3(body.transform.localEulerAngles.x,0,body.transform.localEulerAngles.z);
           }
        }

			
		float lSpeedZ = Mathf.Abs(speedZ);
			// Example: a forward speed of 9 gives 10 + 9 * 0.4444, which is about 14.
			zoomDist = zoomStandard + (lSpeedZ * 0.4444f);

        // Decrements the backing field directly; the emitter is turned off only when the time runs
        // out.
        if (_boostTime > 0f)
        {
			
            _boostTime -= Time.fixedDeltaTime;
            if (_boostTime <= 0)
            {
				
                _boostTime = 0f;

                emitter_boost.gameObject.SetActive(false);
            }
        }
        // The countdown bypasses the setter. At expiry, lavaTime = 0 runs the setter with
        // _lavaTime already at or below 0, so the wheels leave lava state but no puff fires.
        if (_lavaTime > 0f)
        {
            _lavaTime -= Time.fixedDeltaTime;
            if (_lavaTime <= 0)
            {
                lavaTime = 0f;

            }
        }

        // Measured from Start, and used below to delay jump tracking for three seconds.
        float total_car_time = Time.time - car_start_time;

        // An end counts as in contact when either of its two wheels is grounded.
        bool front_contact = suspensionFL.getGrounded() || suspensionFR.getGrounded();
        bool rear_contact = suspensionRL.getGrounded() || suspensionRR.getGrounded();
        

        if (waitingForFront)
        {
            // Elapsed time is negated while waiting, so later code takes absolute values.
            frontAirTime = (Time.time - lastTimeOnGround)*-1f;
        }

        if (waitingForRear)
        {
            rearAirTime = (Time.time - lastTimeOnGround) * -1f;
        }

        // Landing is judged against waiting flags left over from the previous step, because they
        // are cleared only further down.
        bool landed_flag = false;

        if (front_contact && waitingForFront && !waitingForRear)
        {
            landed_flag = true;
        }
        if (rear_contact && waitingForRear && !waitingForFront)
        {
            landed_flag = true;
        }

        if (front_contact && waitingForFront && rear_contact && waitingForRear)
        {
            landed_flag = true;
        }

        if (landed_flag){
            
            float diff = Mathf.Abs(frontAirTime-rearAirTime);
            // A landing scores only when both ends were airborne for times within 0.04 seconds of
            // each other.
            if(diff < 0.04f)
            {
                
                float avg = Mathf.Abs(frontAirTime+rearAirTime)*0.5f;

                // The bounds are exclusive: an average of exactly 1, 2 or 3 seconds matches no
                // band and scores nothing.
                if(avg > 1f && avg <  2f){
                    ScoreHandler.addSpecialScore(null, 5, "landing!", false);
                }
                if (avg > 2f && avg < 3f)
                {
                    ScoreHandler.addSpecialScore(null, 10, "landing!", false);
                    
                }
                if (avg > 3f)
                {
                    ScoreHandler.addSpecialScore(null, 20, "landing!", false);
                }
            }
        }

        if (onGround && waitingForBoth)
        {
            // Example: a takeoff roll of 5 stores 185. Landing at a roll of 280 gives 460, a
            // difference of 275, which is over 270 and scores a flip.
            float diff = Mathf.Abs(lastGroundAngle - (transform.localEulerAngles.z + 180));
            if (diff > 270)
            {
                ScoreHandler.addSpecialScore(null, 20, "Flip! "+diff+"d", false);
            }
            waitingForBoth = false;
        }
        // While both ends are airborne, each bonus fires once as the average crosses 2, 4, 6, 8 or
        // 10 seconds. lastAvgAirTime holds the previous value.
        if (waitingForFront && waitingForRear)
        {
            float avgAirTime = Mathf.Abs(frontAirTime +rearAirTime)*0.5f;
            
            if (avgAirTime > 2f && lastAvgAirTime <= 2f)
            {
                ScoreHandler.addSpecialScore(null,5,"airtime",false);
            }
            if (avgAirTime > 4f && lastAvgAirTime <= 4f)
            {
                
                ScoreHandler.addSpecialScore(null, 10, "airtime", false);
               
            }
            if (avgAirTime > 6f && lastAvgAirTime <= 6f)
            {
                ScoreHandler.addSpecialScore(null, 20, "airtime", false);
            }
			if(avgAirTime>8f && lastAvgAirTime <= 8f){
				ScoreHandler.addSpecialScore(null, 40, "airtime", false);
			}

			if(avgAirTime>10f && lastAvgAirTime <= 10f){
				ScoreHandler.addSpecialScore(null, 50, "airtime", false);
			}

            lastAvgAirTime = avgAirTime;
        }
        else
        {
            // On any step that is not a full jump, the crossing baseline resets and the current
            // roll is stored for the flip check.
            lastAvgAirTime = 0f;
            lastGroundAngle = transform.localEulerAngles.z + 180;
        }


        // Flags clear only after scoring has read them. lastTimeOnGround moves only when both ends
        // touch.
        if (front_contact){
        	waitingForFront = false;
        } 
        if(rear_contact){ waitingForRear = false;}
        if(front_contact && rear_contact){
            lastTimeOnGround = Time.time;
        }

        // After the three-second delay, both ends leaving the ground starts the airtime wait, and
        // any airborne step arms the flip check.
        if (total_car_time > 3f)
        {
            if (!front_contact && !rear_contact)
            {
                waitingForFront = true;
                waitingForRear = true;
            }

            if (!onGround)
            {
                waitingForBoth = true;
            }
        }

        
        

        //sticky operation
        if (m_sticky)
        {
            // Sticky mode switches off once the current time passes m_stickyEndTime.
            if (m_stickyEndTime > -1)
            {
                if (Time.time > m_stickyEndTime)
                {
                    setSticky(false);
                }
            }
        }

        if (LevelManager.playing)
        {
            // While any fan is registered, gravity is off and velocity keeps 98 percent per step;
            // the fan sound runs only during that time.
            if (num_fans_operating_on_car > 0)
            {
                body.useGravity = false;
                body.velocity = body.velocity * 0.98f;
                if (!source_fans.isPlaying)
                {
                    source_fans.Play();
                }
            }
            else
            {
                body.useGravity = true;
                if (source_fans.isPlaying)
                {
                    source_fans.Stop();
                }
            }
        }



        // Example: an RPM sum of 500 across all wheels gives a pitch of 1 + 0.5 = 1.5. Reverse RPM
        // raises it the same way because of Abs.
        enginePitch = 1f + Mathf.Abs((suspensionFL.getRPM() + suspensionFR.getRPM() + suspensionRL.getRPM() + suspensionRR.getRPM())*0.001f);
        source_engine.pitch = enginePitch;
		
		
		bool fl = suspensionFL.getGrounded();
		bool fr = suspensionFR.getGrounded();
		bool rl = suspensionRL.getGrounded();
		bool rr = suspensionRR.getGrounded();
		
		// Puffs only on the step a wheel goes from airborne to grounded.
		if(fl && !lastFL) puffWheels(true,false,false,false);
		if(fr && !lastFR) puffWheels(false,true,false,false);
		if(rl && !lastRL) puffWheels(false,false,true,false);
		if(rr && !lastRR) puffWheels(false,false,false,true);
		
		lastFL = fl;
		lastFR = fr;
		lastRL = rl;
		lastRR = rr;

        lastOnGround = lastGroundFlag;


        fixedFrameCount++;
    }


    public static bool playableState
    {
        get
        {
            // True when the level ID is above 0, an instance exists, play is running and the
            // truck has neither crashed nor finished and is controllable.
            if (LevelManager.currentLevelID > 0 && self != null && LevelManager.playing)
            {
                bool active =  !crash && !finished && isControllable;
                return active;
            }
            else
            {
                return false;
            }
        }
    }

    public bool isAllGrounded
    {
        get
        {
            // True only when all four wheels report grounded.
            return suspensionFL.getGrounded() && suspensionFR.getGrounded() && suspensionRL.getGrounded() && suspensionRR.getGrounded();
        }
    }

    public bool isGrounded
    {
        get
        {
            // True when any one wheel is grounded. FixedUpdate uses this as onGround.
            return suspensionFL.getGrounded() || suspensionFR.getGrounded() || suspensionRL.getGrounded() || suspensionRR.getGrounded();
        }
    }

    public bool isOnLava
    {
        get
        {
			// True when any wheel reports lava contact.
			return suspensionFL.getLavad() || suspensionFR.getLavad() || suspensionRL.getLavad() || suspensionRR.getLavad();
        }
    }

    public float fixAngle(float inAngle)
    {

        return 0f;
    }

    //pitch, yaw and roll calls
    float getPitch()
    {
        Quaternion q = rigidbody.rotation;
        // Computed from the rigidbody rotation quaternion; the result is in radians.
        float pitch = Mathf.Atan2(2 * (q.y * q.z + q.w * q.x), q.w * q.w - q.x * q.x - q.y * q.y + q.z * q.z);
        return pitch;
    }

    float getYaw()
    {
        Quaternion q = rigidbody.rotation;
        // Asin of the quaternion term gives radians limited to -π/2 to π/2.
        float yaw = Mathf.Asin(-2 * (q.x * q.z - q.w * q.y));
        return yaw;
    }

    float getRoll()
    {
        Quaternion q = rigidbody.rotation;
        // Result in radians, from -π to π; roll correction in FixedUpdate feeds it back directly.
        float roll = Mathf.Atan2(2 * (q.x * q.y + q.w * q.z), q.w * q.w + q.x * q.x - q.y * q.y - q.z * q.z);
        return roll;
    }

    //smoothing call
    public float smoothTowards(float targ, float actual)
    {
        float outNum = actual;
        // Approaches a higher target slowly and a lower one fast. For example, 0.099 toward 0.95
        // becomes 0.1841, while 0.9 toward 0.45 becomes 0.675.
        if (targ >= actual)
        {
            outNum += (targ - actual) / 10f;

        }
        else
        {
            outNum += (targ - actual) / 2f;
        }
        return outNum;
    }

    public float getSidewaysSlip()
    {
        // Reports only the front-left suspension's slip.
        return suspensionFL.getSidewaysSlip();
    }
    public void setLocalRotationSpeed(Vector3 inVec)
    {
        // Assigns inVec directly as the world-space angular velocity. getLocalRotationSpeed
        // returns it converted into local space.
        rigidbody.angularVelocity = inVec;
    }

    public Vector3 getLocalRotationSpeed()
    {
        Vector3 newVec = rigidbody.transform.InverseTransformDirection(rigidbody.angularVelocity);
        return newVec;
    }

    public float getRollDegrees()
    {
        // Reads the local z Euler angle and folds it into the 0 to 360 range.
        float valz = rigidbody.transform.localEulerAngles.z;

        while (valz < 0f)valz += 360f;
        while (valz > 360)valz -= 360;

        return valz;
    }

    public void setRollDegrees(float inDegrees)
    {
        // Rotates by the difference from the current roll. For example, a roll of 200 with a
        // target of 0 adds -200.
        addRollDegrees(-getRollDegrees() + inDegrees);
    }

    public void addRollDegrees(float inDegrees)
    {
        Quaternion newrot = Quaternion.AngleAxis(inDegrees, Vector3.forward);
        Quaternion myRot = rigidbody.rotation;
        // Multiplying on the right applies the extra roll about the body's own forward axis.
        rigidbody.transform.eulerAngles = (myRot * newrot).eulerAngles;
    }
	
	public void inNoFlyZone(){
	}
	
	
	public void outNoFlyZone(){
	}

	
    void OnGUI()
    {
        // Key shortcuts: R reloads the current level, and digits 0 to 7 pick a skin, which also
        // changes the maximum fuel.
        if (Event.current.type == EventType.KeyDown)
        {
			
			if(Event.current.keyCode == KeyCode.R){
				LevelManager.LoadLevel(LevelManager.currentLevelID);
			}
			
            if (Event.current.keyCode == KeyCode.Alpha0)
            {
                setSkin(0);
            }
            if (Event.current.keyCode == KeyCode.Alpha1)
            {
                setSkin(1);
            }
            if (Event.current.keyCode == KeyCode.Alpha2)
            {
                setSkin(2);
            }
            if (Event.current.keyCode == KeyCode.Alpha3)
            {
                setSkin(3);
            }
            if (Event.current.keyCode == KeyCode.Alpha4)
            {
                setSkin(4);
            }
            if (Event.current.keyCode == KeyCode.Alpha5)
            {
                setSkin(5);
            }
            if (Event.current.keyCode == KeyCode.Alpha6)
            {
                setSkin(6);
            }
            if (Event.current.keyCode == KeyCode.Alpha7)
            {
                setSkin(7);
            }
        }
    }

    public void turnOver(){
		
		// Picks a roll of 0 when the vehicle is upside down and 180 otherwise, before the steps
		// below lift it by 0.5, clear its local rotation and stop it.
		if(getRollDegrees()>90f && getRollDegrees() < 270f){
			setRollDegrees(0f);
		}else{
			setRollDegrees(180);
		}
		
        gameObject.rigidbody.transform.localPosition = gameObject.rigidbody.transform.localPosition + new Vector3(0, 0.5f, 0f);
		gameObject.rigidbody.transform.localEulerAngles = new Vector3(0,0,0);
        killVelocity();
    }

    /// <summary>
    /// Called from Awake, so the pose cached here is the one the vehicle had when the scene loaded.
    /// </summary>
    public void saveStartPos()
    {

        Rigidbody bike = rigidbody;
        initialSpawnLocation = bike.transform.localPosition + new Vector3(0, 0, 0);
        initialSpawnRotation = bike.transform.localEulerAngles + new Vector3(0, 0, 0);

        // FixedUpdate replaces this y with m_center_y whenever the two differ.
        bike.centerOfMass = new Vector3(0f, -0.15f, 0f);
    }

    public void resetPosition()
    {
        // Restores the cached pose, stops all motion and removes every rigidbody constraint,
        // undoing lockPosition.
        rigidbody.transform.localPosition = initialSpawnLocation;
        rigidbody.transform.localEulerAngles = initialSpawnRotation;
        killVelocity();
        rigidbody.constraints = 0;
    }

    public void lockPosition()
    {
        // Only x and z position are frozen; the body can still move vertically and rotate.
        rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
    }

    public void unlockPosition()
    {
        rigidbody.constraints = 0;
    }

    public void killVelocity()
    {
        // Zeroes both linear and angular velocity.
        rigidbody.velocity = new Vector3();
        rigidbody.angularVelocity = new Vector3();
    }
    public void setSkin(int inVal){
        Debug.Log("speedupgrade "+inVal);
        // Only the index is stored; getMaxFuel reads it, so fuel capacity changes immediately.
        currentSkin = inVal;
    }

    public int currentSkin=0;
}
