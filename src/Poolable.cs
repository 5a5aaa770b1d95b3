/*
 * Base for pooled components; PoolManager.make calls resetPoolable when it hands one out, and here
 * it does nothing.
 */
using UnityEngine;

public class Poolable : MonoBehaviour 
{
    public virtual void resetPoolable()
    {
    }
}
