/*
 * Shield power-up whose strength is a hit count set on the player and drained over time; life is
 * the shield as a fraction of the full count.
 */
using UnityEngine;


public class PowerupShield : PowerupBase 
{
	[SerializeField] private int m_HitCount;
	[SerializeField] private float m_Duration;
	private float m_InverseCount;
	private float m_InverseDuration;

	private PlayerController player;

	public override void TriggerDown()
	{
		base.TriggerDown();
		GameSession.instance.SelectPowerUp(Powerup.None);
	}
	
	private void Awake()
	{
		id = Powerup.Shield;
		m_InverseCount = 1.0f / m_HitCount;
		// Drain rate in hits per second: 3 hits over 6 seconds drains 0.5 per second.
		m_InverseDuration = m_HitCount / m_Duration;
	}
	
	private void OnEnable()
	{
		player = PlayerController.instance;
		player.shield = m_HitCount - 0.01f;
	}
	
	private void OnDisable()
	{
		player.shield = 0.0f;
	}
	
	private void Update()
	{
		player.shield -= Time.deltaTime * m_InverseDuration;
		// Clamping keeps life within 0 to 1 even as the shield value drops below zero.
		life = Mathf.Clamp(player.shield * m_InverseCount, 0.0f, 1.0f);
	}
}
