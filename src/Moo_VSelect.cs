/*
 * Hangar menu for browsing vehicles: next and prev step a wrapped index, and each change swaps in
 * a preview model loaded from Resources, points the camera at it, records it as the current car
 * and refreshes buttons, labels and trails. popUp clears the level and opens on the highest
 * unlocked car. A tween spins the preview while isShowing is true, and extra lights switch on at
 * timed fixed steps after the menu appears.
 */
using UnityEngine;

public class Moo_VSelect : MooMenu
{

	public GameObject[] loadSpots;
	public GameObject[] displayPlanes;
	public GameObject[] cameraPositions;

	public GameObject btn_play;
	public GameObject btn_debug_play;
	public MooSubText txt_name;
	public MooSubText txt_description;
	public MooSubText txt_capacity;
	
	public MooSubText txt_unavailable;
	public GameObject sub_unavailable;
	
	public GameObject btn_buy;
	public MooSubText txt_cash;
	public GameObject sub_cash;
	
	public GameObject hangar;
	public GameObject extraLight1;
	public GameObject extraLight2;
	public GameObject extraLight3;
	
	private int time1;
	private int time2;
	private int time3;
	public static bool isShowing = false;

	private int m_selectedPlane;
	
	public GameObject flare;
	
	
	private Tweenie currentTween;
	
	private int fixedFrameCount;
	
	/// <summary>
	/// Reads wrap the index into 0..max_cars-1 first; the setter deletes the old preview before
	/// changing m_selectedPlane because deleteCurrentPlane uses the old index.
	/// </summary>
	private int selectedPlane{
		get{
			wrap();
			return m_selectedPlane;
		}
		set{
			deleteCurrentPlane();			
			Resources.UnloadUnusedAssets();

			m_selectedPlane = value;
			wrap();
			
			// The prefab name is planepreview_ plus the index, placed under the load spot's parent
			// with the spot's local position, rotation and scale.
			displayPlanes[m_selectedPlane] = (GameObject)Instantiate(Resources.Load("planepreview_" + m_selectedPlane, typeof(GameObject)));
			displayPlanes[m_selectedPlane].transform.parent = loadSpots[m_selectedPlane].transform.parent;
			displayPlanes[m_selectedPlane].transform.localPosition = loadSpots[m_selectedPlane].transform.localPosition;
			displayPlanes[m_selectedPlane].transform.localRotation = loadSpots[m_selectedPlane].transform.localRotation;
			displayPlanes[m_selectedPlane].transform.localScale = loadSpots[m_selectedPlane].transform.localScale;
			
			CameraFollow2D.self.camPosTarget = cameraPositions[m_selectedPlane];
			CameraFollow2D.self.camLookTarget = displayPlanes[m_selectedPlane].transform;
			
			UpgradeManager.currentCarID = m_selectedPlane;
			showPlane(m_selectedPlane);
		}
	}
	
	void showPlane(int inVal)
	{
		
		if(currentTween != null)
		{
			Destroy(currentTween);
		}
		
		currentTween = Tweenie.makeTweenie();
		// Spins from 0 to 360 at speed 1 through tweenBack; passing rough as false flips the
		// overshoot direction.
		currentTween.tween(0,360,tweenBack,false,1,"",true);

		btn_play.SetActive(isPlaneAvailable);

		
		btn_buy.SetActive(false);
		
		if(btn_debug_play)
		{
			btn_debug_play.SetActive(!isPlaneAvailable && Persistent.debugButtons);
		}
		

		
		sub_unavailable.SetActive(false);
		sub_cash.SetActive(false);
		
		if(!isPlaneAvailable)
		{
		}
		else
		{
			txt_capacity.text = TT.blue("Unlocked!");
		}
		
		txt_name.text = UpgradeManager.currentCar.name;
		txt_description.text = UpgradeManager.currentCar.name;
		
		// Only the selected index among 0 to 4 gets its trails shown; the others are hidden where
		// a preview exists.
		showTrails(0, m_selectedPlane == 0);
		showTrails(1, m_selectedPlane == 1);
		showTrails(2, m_selectedPlane == 2);
		showTrails(3, m_selectedPlane == 3);
		showTrails(4, m_selectedPlane == 4);
	}
	
	
	
	
	void deleteCurrentPlane()
	{
		if(displayPlanes[m_selectedPlane] != null)
			DestroyImmediate(displayPlanes[m_selectedPlane]);
		displayPlanes[m_selectedPlane] = null;
	}

	public void showTrails(int index, bool inVisible)
	{
				
		if(index >= 0 && index < displayPlanes.Length)
		{
			if(displayPlanes[index] != null)
			{
				Transform shell = displayPlanes[index].transform;
	
				foreach(Transform child in shell)
				{
					foreach(Transform grandchild in child)
					{
						// Case-insensitive match, checked only on grandchildren two levels below
						// the preview root.
						if(grandchild.name.ToLower().IndexOf("trail") > -1)
						{
							grandchild.gameObject.SetActive(inVisible);
						}
					}
					
				}
			}
		}
		else
		{
			Debug.LogError("Moo_VSelect.showTrails: Invalid index on displayPlanes[]: val=" + index);
		}
	}

	void tweenBack(float inVal)
	{
		if(isShowing)
		{
			// Goes through the getter, so the index is wrapped; the preview yaw is offset by -30
			// degrees.
			displayPlanes[selectedPlane].transform.localEulerAngles = new Vector3(0,inVal - 30.0f,0);
		}
		else
		{
			// After popDown clears isShowing, the next callback destroys the tween.
			if(currentTween != null)
			{
				Destroy(currentTween);
			}
		}
		
	}
	
	private string b(string inString)
	{
		
		return TT.blue(inString);
		
	}
	
	private string bp(int inVal)
	{
		return b("$" + TT.price(inVal));
	}
	
	private bool isPlaneAvailable{
		get{
			return UpgradeManager.isCarUnlocked(selectedPlane);
		}
	}
	
	void wrap()
	{
		if(m_selectedPlane < 0)
		{
			// Example with five cars: prev from 0 gives -1, wrapped to 4; next from 4 gives 5,
			// wrapped to 0.
			m_selectedPlane = UpgradeManager.max_cars - 1;
		}
		if(m_selectedPlane >= UpgradeManager.max_cars)
		{
			m_selectedPlane = 0;
		}
	}
	
	public static void show()
	{	
		MooManager.show("moo_vselect");
	}
	
	public override void popUp()
	{
		flare.gameObject.SetActive(false);
		LevelManager.ClearLevel(false);
		
		isShowing = true;
		CameraFollow2D.self.menumode = false;
		
		hangar.SetActive(true);
		
		// Setting the property loads the preview and sets the camera targets before the base popUp
		// runs.
		selectedPlane = UpgradeManager.highestUnlockedCarID;
		
		CameraFollow2D.self.doChase(true);

		base.popUp();
	}
	
	public override void didPopUp()
	{
		base.didPopUp();
		fixedFrameCount = 0;
		 time1 = 5;
		 time2 = 10;
		 time3 = 30;
	}
	
	public override void popDown(bool forced)
	{
		base.popDown(forced);
		isShowing = false;
		CameraFollow2D.self.menumode = true;
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed(inString);
		if(inString == "next")
		{
			// Runs the getter, then the setter with the value one higher.
			selectedPlane ++;	
		}
		
		if(inString == "prev")
		{
			selectedPlane --;
		}
		
		if(inString == "play")
		{
			Moo_LevelSelectSimple.show();
		}
		
		if(inString == "back")
		{
			Moo_Intro.show();
		}
		
		if(inString == "shop" || inString == "buy")
		{
			MooManager.self.showMenu("moo_purchase",false,"moo_vselect");
		}
	}
	
	public void messageBoxComplete()
	{
		MooManager.self.showMenu("moo_vselect",true);
	}
	
	public override void safeUpdate ()
	{
		
	}
	
	public override void safeFixedUpdate ()
	{
		// Counted in fixed steps from didPopUp: extraLight2 at 5, extraLight3 at 10, extraLight1
		// at 30.
		if(fixedFrameCount == time1)
		extraLight2.gameObject.SetActive(true);
		if(fixedFrameCount == time2)
		extraLight3.gameObject.SetActive(true);
		if(fixedFrameCount == time3)
		extraLight1.gameObject.SetActive(true);
		fixedFrameCount ++;
	}
	
}
