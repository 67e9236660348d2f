/*
 * Pooled prop that records its vertical placement and returns itself to the pool once the player's
 * progress is more than DISTANCE_CUTOFF past it.
 */
using UnityEngine;

[RequireComponent(typeof(PooledObject))]
public class Prop : MonoBehaviour
{
	private const float DISTANCE_CUTOFF = 20.0f;
	
	private PooledObject m_PooledObject;
	private float position;
	
	private void Awake()
	{
		m_PooledObject = GetComponent<PooledObject>();
	}
	
	public void SetPosition(Vector3 pos, Quaternion rot)
	{
		Transform local = transform;
		local.position = pos;
		local.rotation = rot;
		// Update compares against this cached y, not the live transform.
		position = pos.y;
	}
	
	private void Update()
	{
		float deletePosition = PlayerController.instance.progress - DISTANCE_CUTOFF;
		
		if(deletePosition > position)
		{
			m_PooledObject.ReturnToPool();
		}
	}
}
