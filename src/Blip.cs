/*
 * Pooled floating text that rises and shrinks for one second after doBlip, then returns itself to
 * the pool.
 */
using UnityEngine;

public class Blip : Poolable
{
	public float outPos;
	public float outTime;
	public float outScale = 1;
	private Vector3 startPos;
	
	public MooSubText myText;
	
	public override void resetPoolable ()
	{
		base.resetPoolable ();
		outScale = 0.2f;
		outPos = 0;
		outTime = Time.time;
	}
	
	public void doBlip(string inString)
	{
		resetPoolable();
		startPos = transform.localPosition;
		
		myText.text = inString;
	}
	
	void Update()
	{
		
		if(Mathf.Abs(Time.time - outTime)>1)
		{
			PoolManager.unMake (gameObject);
			return;
		}
			
		// Eases toward 1.5 by a sixth of the remaining gap each frame: 0.25, then about 0.46.
		outPos += (1.5f- outPos)/6;
		
		transform.localPosition = new Vector3(startPos.x,startPos.y+outPos,startPos.z);
		
		
		outScale*=.99f;
		
		transform.localScale = Vector3.one*outScale;
		
		
	}
	
}
