/*
 * Short-lived smoke puff drawn from the puff_source pool: makePuff places it and resets its scale,
 * timer and random roll, then each frame shrinks it until, after more than a second, it queues
 * itself for PoolManager.unMake.
 */
using UnityEngine;

public class Puff :Poolable
{
    public float startScale = 1;
    public float outScale = 1;
    public float scaleFactor = 0.98f;
    public float outPos;
    public float outTime;
    Vector3 startPos;
    
    
    public override void resetPoolable()
    {
        base.resetPoolable();
        outScale = startScale;
        outPos = 0;
        outTime = Time.time;
        transform.eulerAngles = new Vector3(0, 0, Random.value * 360);
    }
    
    public static void makePuff(Vector3 inPos)
    {
        GameObject go = PoolManager.make("puff_source");
        go.transform.position = inPos;
        go.GetComponent<Puff>().doPuff(inPos);
    }
    
    public void doPuff(Vector3 inPos)
    {
        resetPoolable();
        startPos = inPos;
    }
    
	void Update ()
    {
        if (Mathf.Abs(Time.time - outTime) > 1)
        {
            PoolManager.unMake(gameObject);
        }
        else
        {
            // Shrinks by scaleFactor times a random 0.9 to 1.0, so with 0.98 each frame keeps
            // about 88 to 98 percent of the previous scale.
            outScale = outScale * scaleFactor * (0.9f + Random.value * 0.1f);
            transform.localScale = Vector3.one * outScale;
        }
    }
}
