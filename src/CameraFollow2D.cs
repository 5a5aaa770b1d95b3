/*
 * Drives the camera from LateUpdate in one of two modes. In menu mode, while a level is playing,
 * it eases toward camPosTarget and looks at camLookTarget. Otherwise it chases a point orbiting
 * camPosTarget at chaseDistance, and while tracking it turns mouse drags into orbitOffset and
 * faces camLookTarget. The single instance lives in the static self, which the static helpers use
 * and cleanup clears.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollow2D : MonoBehaviour {
	
	public static bool allowOrbit = false;
	
	public Transform camLookTarget;
	
	public GameObject camPosTarget;
	
	[HideInInspector]
	public bool menumode = true;
	public static CameraFollow2D self;
	
	public static Vector3 startPos = Vector3.zero;
	public static Vector3 startAngle = Vector3.zero;
	
	public static void cleanup() {
		if(self!=null) {
			self = null;
		}
	}

	static float targX = 0;
	static float targY = 0;
	static float targZ = 0;

	static float followX = 0;
	static float followY = 0;
	static float followZ = 0;

	public static float orbitOffset = 0;

	public static float chaseDistance = 3;
	public static bool autoResetCam = false;
	
	public static float camChaseHeight = 0;
	
	private float lerpYaw = 0;
	private float lerpPitch = 0;

	public bool isTracking() {
		return camLookTarget!=null && ( (LevelManager.playing && Motorcycle_Controller.goodToGo) || Moo_VSelect.isShowing)  ;
	}
	
	public bool isFollowing() {
		return Motorcycle_Controller.goodToGo || Moo_VSelect.isShowing;
	}
	
	void Start () {
		startPos = this.transform.position;
		startAngle = this.transform.localEulerAngles;
		
		if(self!=null) {
			Debug.LogError ("Don't dupe CameraFollow2D - "+this.name);
		}
		
		self = this;
	}
	
	bool mouseDown = false;
	bool lastMouseDown = false;
	float lastX = 0;
	
	/// <summary>
	/// Each drag step sets this to 4, and it counts down only on frames with the button up. A
	/// release resets orbitOffset only when this is -1, so the release ending a drag keeps the new
	/// orbit while a later plain tap clears it.
	/// </summary>
	int drag_lifted_countdown = -1;
	/// <summary>
	/// Set to 50 by each drag step and counted down in doChase. When it reaches -1 and autoResetCam
	/// is on, orbitOffset is cleared.
	/// </summary>
	public static int orbitAutoResetCountdown = -1;
	
	void LateUpdate () {
		if(menumode) {
			oldUpdate();
		} else {
			
			if(isFollowing()) {
				doChase();
			}
			
			if(isTracking()) {
				
				if(allowOrbit) {
					checkOrbit();
				
				}
			
				doTracking();
			}
			
		}
	}
	
	public void oldUpdate() {
				
		if(camLookTarget!=null && camPosTarget!=null && LevelManager.playing) {
			
			
			float dt = Time.deltaTime;
			float chaseFast = 3.0f * 1.2f;

			targX = camPosTarget.transform.position.x;
			targY = camPosTarget.transform.position.y;
			targZ = camPosTarget.transform.position.z;
			

			// Each axis closes dt*3.6 of its gap per frame, about 6% at 60 fps.
			followX += (targX - followX) * dt * chaseFast;
			followY += (targY - followY) * dt * chaseFast;
			followZ += (targZ - followZ) * dt * chaseFast;

			if(followY < -7) {
				followY = -7;
			}
			
			if(targY < -7) {
				targY = -7;
			}
			

			this.transform.position = new Vector3(followX, followY, followZ);
			
			this.transform.LookAt(camLookTarget);
			

				
		}
	}

	public void checkOrbit() {
		//check for tap and dag
		mouseDown = Input.GetMouseButton(0);

		// Presses in the lower half of the screen are not treated as held.
		if(Input.mousePosition.y < Screen.height*0.5f || Input.mousePosition.y > Screen.height*65) {
			mouseDown = false;
		}
		
		//if mouse isn't down and drag_lifted_countdown is positive, countdown
		if(!mouseDown && drag_lifted_countdown>-1) {
			drag_lifted_countdown--;
		}
		
		if(!mouseDown && lastMouseDown && drag_lifted_countdown==-1) {
			orbitOffset = 0;
		}

		if(mouseDown && lastMouseDown) {

			float rotateBy  = Input.mousePosition.x - lastX;

			// Moves of 4 pixels or less per frame are ignored; a larger move turns the orbit by half
			// a degree per pixel moved, the opposite way.
			if(Mathf.Abs(rotateBy) > 4) {
				orbitOffset += rotateBy * -0.5f;
				orbitAutoResetCountdown = 50;

				drag_lifted_countdown = 4;
			}
		}

		if(mouseDown) {
			lastX = Input.mousePosition.x;
		}
		
		lastMouseDown = mouseDown;
	}
	
	//main tracker
	public void doTracking() {
		
		var v1 = this.transform.position;
		var v2 = camLookTarget.position;
		
		var diff = v1 - v2;
		
		// 57.29578 converts radians to degrees. A camera straight behind the target along negative
		// Z gives atan2 of -90, hence a yaw of 0, facing positive Z.
		var angle = Mathf.Atan2(diff.z, diff.x) * 57.29578f * -1 - 90;
		
		var angle2 = Mathf.Atan2(diff.y, diff.magnitude) * 180f / Mathf.PI;

		// Shifts the angle by a full turn so it differs from the current yaw by at most 180
		// degrees.
		if(angle - lerpYaw > 180) {
			angle-=360;
		}
		if(angle - lerpYaw < -180) {
			angle+=360;
		}
		
		lerpYaw += (angle-lerpYaw)*Time.deltaTime*2;
		lerpPitch += (angle2-lerpPitch)*Time.deltaTime*2;

		lerpYaw = angle;
		
		this.transform.localEulerAngles = new Vector3(lerpPitch, lerpYaw, 0);
	}
	
	float overrideChaseDistance() {
		
		if(LevelManager.playing) {
			
			return Motorcycle_Controller.self.chaseOverride;
			
		}
		
		return 3;
		
	}
	
	public void doChase(bool instant = false) {
		
		if(camLookTarget!=null) {
		
			if(orbitAutoResetCountdown > -1) {
				orbitAutoResetCountdown-=1;
				if(orbitAutoResetCountdown==-1) {
					if(autoResetCam) {
						orbitOffset = 0;
					}
					orbitAutoResetCountdown = -1;
				}
			}
			



			var targetPos = camPosTarget.transform.position;
			
			if(instant) {
				this.transform.position = targetPos;
			} else {
				
				
				var angleAddition = 25f;
				
			// With target yaw 0 and no offset this is -65 degrees, placing the camera at about
			// 0.42 and -0.91 times chaseDistance on X and Z.
			var angleA = -camPosTarget.transform.eulerAngles.y - 90 + orbitOffset + angleAddition;
			
				var degToRad = 0.01745329f;
				
				var mult = 1f;
				
				// Takes Motorcycle_Controller's chaseOverride while playing, or 3 otherwise.
				chaseDistance = overrideChaseDistance();
				
				
					var offsetPos = new Vector3(Mathf.Cos(angleA*degToRad)*chaseDistance*mult, camChaseHeight, Mathf.Sin(angleA*degToRad)*chaseDistance*mult);
				
					
				//zoom offset
				var zoomOffset = new Vector3(0,0,-Motorcycle_Controller.zoomDist);
				
				//check moo here
				if(Moo_VSelect.isShowing ) {
					offsetPos = Vector3.zero;
				}
				
				var actualPos = targetPos + offsetPos + zoomOffset;
			
				// Closes 3.5*deltaTime of the gap per frame, about 6% at 60 fps; the height is
				// then held at 12 or more.
				this.transform.position += (actualPos - this.transform.position) * 3.5f * Time.deltaTime;
				
				//down cap camera
				if(this.transform.position.y < 12) {
					this.transform.position = new Vector3(this.transform.position.x, 12, this.transform.position.z);
				}
				
			}
			
		}
		
	}
	
	public static void instantUpdate() {
		if(self!=null) {
			if(self.camPosTarget!=null) {
				// Jumps 10 units behind camPosTarget along its forward axis, with no easing.
				self.transform.position = self.camPosTarget.transform.position + self.camPosTarget.transform.forward * -10;
			}
			
			if(self.camLookTarget!=null) {
				self.transform.LookAt(self.camLookTarget.transform);
			}
			
		}
	}
	
	public static void gotoIntroPosition() {
		// Also resets the follow values, so oldUpdate eases out from the intro position rather
		// than from a stale point.
		if(self != null && self.menumode) {
			self.gameObject.transform.position = new Vector3(startPos.x, startPos.y, startPos.z);
			self.gameObject.transform.localEulerAngles = startAngle;
			targX = startPos.x;
			targY = startPos.y;
			targZ = startPos.z;
			followX = targX;
			followY = targY;
			followZ = targZ;
		}
	}
	
}
