/*
 * Animates one float from a start value to an end value, passes each step to a callback, and then
 * destroys its own GameObject. makeTweenie creates the object and tween starts it; tweenSprite
 * routes the values through setPos to move or scale a GameObject. Update eases in along a quarter
 * cosine, then settles with a decaying swing around the end value.
 */
using UnityEngine;

public class Tweenie : MonoBehaviour {
	
	private float startPos;
	private float endPos;
	
	public delegate void callBackMethod(float outParam);
	public callBackMethod callBack = null;
	
	public float initialDistance = 0;
	public float counter = 0;
	public float velo = 0;
	public bool ticked = false;
	
	public bool finished = false;
	public float outPos;
	public bool disabled;
	
	public bool spriteMode;
	public GameObject tweenable;
	
	public string mTag = "";
	public bool scaleMode = false;
	
	public float sf = 10;
	public bool playSound;
	
	private bool instant = false;

	public static Tweenie makeTweenie()
	{
		GameObject go = new GameObject();
		go.AddComponent("Tweenie");
		
		Tweenie t = go.GetComponent<Tweenie> ();
		go.name = "Tweener";
		
		
		return t;
	}
	
	float speed = 4;
	public bool xMode = true;
	public int sign = 1;
	void Start () {
	
	}
	
	void Update () {
		
		
		
		if(callBack == null
			&& tweenable == null)
		{	
			disable();
		}
		if(spriteMode
			&& tweenable == null)
		{
			disable ();
		}
		
		if(!finished)
		{
			if(!ticked)
			{
				counter += speed;
				
				if(counter > 90)
				{
					ticked = true;
					counter = 90;
					velo = 10*speed;
				}
				// Counter 0 gives startPos and 90 gives endPos; at speed 4 the counter passes 90
				// on the 23rd frame and is clamped.
				outPos = endPos - Mathf.Cos(counter * Mathf.Deg2Rad) * initialDistance;
				if(instant)
				{
					outPos = endPos;
				}
			}
			else
			{
				counter += 2 * speed;
				
				velo *= 0.94f;
				// The swing starts at 10*speed and decays 6% per frame; the counter goes from 90
				// to 450 in 45 frames at speed 4.
				outPos = endPos + Mathf.Cos(counter * Mathf.Deg2Rad) * velo*sign;
				if(instant)
				{
					outPos = endPos;
				}
				
				if(counter >= 90*5)
				{
					counter = 90*5;
					finished = true;
				}
				
				
			}
			
			if(callBack != null)
			{
				callBack(outPos);
			}else{
				disable();
			}
			
		}
		else
		{
			disable();
		}
		
	}
	
	/// <summary>
	/// Does not stop the current Update; later frames are skipped and the object is destroyed after
	/// 0.2 seconds.
	/// </summary>
	public void disable()
	{
		if(this != null)
		{
			enabled = false;
			Destroy(gameObject, 0.2f);
		}
	}
	
	public void setPos(float inVal)
	{
		if(tweenable != null)
		{
			if(!scaleMode)
			{
				if(xMode)
				{
					tweenable.transform.localPosition = new Vector3(inVal, tweenable.transform.localPosition.y,tweenable.transform.localPosition.z);
				}else{
					tweenable.transform.localPosition = 
						new Vector3(
							Mathf.Floor(tweenable.transform.localPosition.x),
							Mathf.Floor(inVal),
							tweenable.transform.localPosition.z);
				}
			}else{
				
				// With the default sf of 10, a value of 50 gives a scale of 5.
				tweenable.transform.localScale = new Vector3(inVal/sf,inVal/sf,inVal/sf);
				
			}
		}else{
			disable ();
		}
	}
	
	public Tweenie tweenSprite(float _startPos, float _endPos, 
		GameObject _tweenable, bool _rough = true, float _speed = 4, string _tag = "", bool _enabled = true)
	{
		spriteMode = true;
		tweenable = _tweenable;
		tween(_startPos,_endPos,setPos,_rough,_speed,_tag,_enabled);
		return this;
	}
	
	public void tween(float _startPos, float _endPos, 
		callBackMethod _callBack, bool _rough = true, float _speed = 4, string _tag = "",
		bool _enabled = true)
	{
		startPos = _startPos;
		endPos = _endPos;
		speed = _speed;
		callBack = _callBack;
		mTag=_tag;
		
		initialDistance = endPos - startPos;
		velo = 0;
		counter = 0;
		
		// sign is -1 for a falling tween, and it flips again when _rough is false.
		if(initialDistance < 0)
		{
			sign = -1;
		}else{
			sign = 1;
		}
		
		if(!_rough)
		{
			sign *= -1;
		}
		
		ticked = false;
		finished = false;
		
		// Disabled at once when _enabled is false.
		if(!_enabled)
		{
			disable();	
		}
	}

	
}
