/*
 * Speed boost that sets the player's boostSpeed flag while enabled and counts its lifetime down
 * only on frames where the player is dashing. Disabling clears the flag and selects Powerup.None
 * in GameSession.
 */
using UnityEngine;


public class PowerupTurbo : PowerupBase 
{
	[SerializeField] private float m_Lifetime;
	private float m_PowerUpTimer;
	private float m_PowerUpInverseDuration;
	private PlayerController player;

	public override void TriggerDown()
	{
		base.TriggerDown();
		GameSession.instance.SelectPowerUp(Powerup.None);
	}
	
	private void Awake()
	{
		id = Powerup.Turbo;
	}
	
	private void OnEnable()
	{
		m_PowerUpTimer = m_Lifetime;
		m_PowerUpInverseDuration = 1.0f / m_PowerUpTimer;
		player = PlayerController.instance;
		player.boostSpeed = true;
	}
	
	private void OnDisable()
	{
		GameSession.instance.SelectPowerUp(Powerup.None);
		player.boostSpeed = false;
	}
	
	private void Update()
	{
		// Time spent not dashing is not consumed, so a 3 second lifetime lasts 3 seconds of
		// dashing.
		if(player.dashing)
		{
			life = m_PowerUpTimer * m_PowerUpInverseDuration;
			m_PowerUpTimer -= Time.deltaTime;
		}
	}
}
