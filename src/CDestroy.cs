/*
 * Removes its own game object whenever level objects are reset.
 */
using UnityEngine;

public class CDestroy : CObject {
	
	public override void ResetObject() {
		base.ResetObject();
		
		Destroy(this.gameObject);
		
	}
	
}
