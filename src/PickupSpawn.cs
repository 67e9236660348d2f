/*
 * Spawn marker that places one pickup from PropManager once the player's progress comes within 10
 * units below it.
 */
using UnityEngine;

public class PickupSpawn : MonoBehaviour
{
	private const float LOOK_AHEAD = 10f; // How far ahead of the player should a pickup be spawned

	private Transform m_LocalTransform;
	private bool m_Valid;
	private bool m_Triggered;

	private void OnEnable()
	{
		m_LocalTransform = transform;
		m_Triggered = false;
		m_Valid = PropManager.instance.CheckValidPickupSpawn();
	}

	private void Update()
	{
		if(m_Triggered)
		{
			return;
		}
		PropManager prop = PropManager.instance;
		// An invalid spot still spawns during a frenzy, and that pickup is marked frenzied so it
		// vanishes when the frenzy ends.
		if(!m_Valid && !prop.frenzy)
		{
			return;
		}
		float progress = PlayerController.instance.progress;
		if(progress >= m_LocalTransform.position.y)
		{
			return;
		}
		// Spawns only while progress lies strictly between y-10 and y: with y 50, progress 40
		// returns early and progress 45 spawns.
		if((progress + LOOK_AHEAD) <= m_LocalTransform.position.y)
		{
			return;
		}
		Pickup pickup = prop.FetchPickup();
		if(pickup != null)
		{
			pickup.localTransform.position = m_LocalTransform.position;
			pickup.localTransform.rotation = m_LocalTransform.rotation;
			pickup.frenzied = !m_Valid;
		}
		// Set even when the pool was empty, so each marker tries only once per enable.
		m_Triggered = true;
	}
}
