/*
 * Pooled road segment that carries its length and a list of building runs for each side. It
 * returns to its pool once the player's progress is more than DISTANCE_CUTOFF past its y position.
 * The run lists are plain data exposed through the public properties.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

[RequireComponent(typeof(PooledObject))]
[fiInspectorOnly]
public class RoadSection : MonoBehaviour
{
	private const float DISTANCE_CUTOFF = 25.0f;
	
	[SerializeField] private int m_Length = 20;
	[SerializeField] private List<BuildingRun> m_BuildingsLeft;
	[SerializeField] private List<BuildingRun> m_BuildingsRight;
	private PooledObject m_PooledObject;
	private Transform m_LocalTransform;
	
	public List<BuildingRun> buildingsLeft { get { return m_BuildingsLeft; } }
	
	public List<BuildingRun> buildingsRight { get { return m_BuildingsRight; } }
	
	public int length { get { return m_Length; } }
	
	public Transform localTransform { get { return m_LocalTransform; } }
	
	private void Awake()
	{
		m_LocalTransform = transform;
		m_PooledObject = GetComponent<PooledObject>();
	}
	
	private void Update()
	{
		float deletePosition = PlayerController.instance.progress - DISTANCE_CUTOFF;
		
		// This compares against progress rather than the rigidbody's y, and reads transform
		// directly instead of the cached m_LocalTransform.
		if(deletePosition > transform.position.y)
		{
			m_PooledObject.ReturnToPool();
		}
	}
	
	[System.Serializable]
	public struct BuildingRun
	{
		public int start;
		public int length;
		public bool startCorner;
		public bool endCorner;
	}
}
