/*
 * Dropped chew toy that shows its region and source children only while deployed and returns
 * itself to its pool once the player is far past it. Both children are hidden on disable, so every
 * reuse starts hidden until SetDistraction is called.
 */
using UnityEngine;

[RequireComponent(typeof(PooledObject))]
public class ChewToyDrop : MonoBehaviour
{
	private const float DISTANCE_CUTOFF = 25f; // Distance out of the camera view to remove Obstacles and Pickups

	[SerializeField]
	private GameObject m_Region;
	[SerializeField]
	private GameObject m_Source;

	private PooledObject m_PooledObject;
	private Transform m_LocalTransform;

	public Transform localTransform { get { return m_LocalTransform; } }

	private void Awake()
	{
		m_LocalTransform = transform;
		m_PooledObject = GetComponent<PooledObject>();
	}

	private void OnDisable()
	{
		m_Region.SetActive(false);
		m_Source.SetActive(false);
	}

	public void SetDistraction()
	{
		m_Region.SetActive(true);
		m_Source.SetActive(true);
	}

	private void Update()
	{
		// Worked example: with progress 100, track is 75, so a drop at y 74 goes back to the pool
		// while one at y 76 stays.
		float track = PlayerController.instance.progress - DISTANCE_CUTOFF;
		if(track > m_LocalTransform.position.y)
		{
			m_PooledObject.ReturnToPool();
		}
	}
}
