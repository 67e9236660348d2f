/*
 * Places a pooled building at a vertical start and horizontal center, and returns it to its pool
 * once it sits more than DISTANCE_CUTOFF below the player's rigidbody.
 */
using UnityEngine;

[RequireComponent(typeof(PooledObject))]
public class Building : MonoBehaviour
{
	private const float DISTANCE_CUTOFF = 25.0f;
	
	[SerializeField] private float m_Size;
	[SerializeField] private float m_OffsetRange;
	private PooledObject m_PooledObject;
	private Transform m_LocalTransform;
	
	public float size { get { return m_Size; } }
	
	public Transform localTransform { get { return m_LocalTransform; } }
	
	private void Awake()
	{
		m_PooledObject = GetComponent<PooledObject>();
		m_LocalTransform = transform;
	}
	
	private void Update()
	{
		float deletePosition = PlayerController.instance.rigidBody.position.y - DISTANCE_CUTOFF;
		
		// With the player at y 100 the cutoff is 75, so a building at y 74 is returned.
		if(deletePosition > m_LocalTransform.position.y)
		{
			m_PooledObject.ReturnToPool();
		}
	}
	
	public void Position(float start, float center)
	{
		Vector3 newPos = new Vector3(center, start, 0.0f);
		
		// The random shift is halved, so x ends within half of m_OffsetRange either side of
		// center.
		if(m_OffsetRange > 0.0f)
		{
			// This will move the object left or right
			newPos.x += Random.Range(-m_OffsetRange, m_OffsetRange) / 2.0f;
		}
		
		m_LocalTransform.position = newPos;
	}
}
