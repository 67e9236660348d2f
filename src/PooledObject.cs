/*
 * Lets an object return itself to the pool that handed it out, or simply deactivate when no pool
 * has been set.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
	public ObjectPool pool
	{
		get;
		set;
	}

	public void ReturnToPool()
	{
		if(pool == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			pool.ReturnToPool(gameObject);
		}
	}
}
