/*
 * Base for level objects. Start registers the object with LevelDetails and records the start
 * position and rotation that subclasses use on reset. Update can bob and sway it, and the virtual
 * Tick, ResetObject, Activate and Deactivate hooks let subclasses add behaviour.
 */
using UnityEngine;

public class CObject : MonoBehaviour {
	
	[HideInInspector]
	public bool active = true;
	
	protected Vector3 startPos = Vector3.zero;
	protected Vector3 startRotation = Vector3.zero;
	
	public bool spins = false;
	private float spinVal = 0;
	
	public bool mustDestroyOnClear = false;
	
	public virtual void Start() {
		LevelDetails.RegisterObject(this);
		startPos = this.gameObject.transform.position;
		startRotation = this.gameObject.transform.localEulerAngles;
	}
	
	public virtual void Update() {
		
		if(spins) {
			spinVal+=Time.deltaTime;
			
			// Bobs between 0 and 0.25 above the start height and swings up to 50 degrees either
			// way about Y, at two different rates.
			this.gameObject.transform.localPosition = startPos + new Vector3(0, Mathf.Abs(Mathf.Sin(spinVal*2.1f))*0.25f,0);
			this.gameObject.transform.localEulerAngles = startRotation + new Vector3(0, Mathf.Sin(spinVal*2.4486f)*50,0);
		}
		
	}
	
	public virtual void ResetObject() {
		
	}
	
	public virtual void Tick() {
		
	}
	
	/// <summary>
	/// Guarded by the active flag so DidActivate runs only on a real change.
	/// </summary>
	public virtual void Activate() {
		if(!active) {
			active = true;
			this.gameObject.SetActive(true);
			DidActivate();
		}
	}
	
	public virtual void DidActivate() {
	
	}
	
	public virtual void Deactivate() {
		if(active) {
			active = false;
			this.gameObject.SetActive(false);
			DidDeactivate();
		}
	}
	
	public virtual void DidDeactivate() {
		
	}

	public virtual void showMesh(bool inVal) {
		if(this.renderer!=null) {
			this.renderer.enabled = inVal;
		}
	}
	
}
