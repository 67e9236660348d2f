/*
 * Adds one to the session wave when the player's progress passes 4.5 units above this object's y
 * position.
 */
using UnityEngine;

public class WaveEvent : MonoBehaviour 
{
	private Transform	m_LocalTransform;
	private bool		m_Triggered;

	void OnEnable() 
	{
		// Re-enabling lets the object trigger again.
		m_Triggered = false;
	}

	void Awake() 
	{
		m_LocalTransform = transform;
	}

	void Update() 
	{
		if (!m_Triggered) 
		{
			float possition = PlayerController.instance.progress;
			if ( possition >  m_LocalTransform.position.y + 4.5F)
			{
				m_Triggered = true;
				GameSession.instance.wave++;
			}
		}
	}
}
