/*
 * Timed power-up that makes the player ignore penalties while enabled and restores them on
 * disable, with life giving the fraction of its lifetime remaining.
 */
using UnityEngine;


public class PowerupTrainers : PowerupBase 
{
	[SerializeField] private float m_Lifetime;
	private float m_PowerUpTimer;
	private float m_PowerUpInverseDuration;

	public override void TriggerDown()
	{
		base.TriggerDown();
		GameSession.instance.SelectPowerUp(Powerup.None);
	}
	
	private void Awake()
	{
		id = Powerup.Trainers;
	}
	
	private void OnEnable()
	{
		m_PowerUpTimer = m_Lifetime;
		m_PowerUpInverseDuration = 1.0f / m_PowerUpTimer;
		PlayerController.instance.ignorePenalties = true;
	}
	
	private void OnDisable()
	{
		if(PlayerController.instance != null)
		{
			PlayerController.instance.ignorePenalties = false;
		}
	}
	
	private void Update()
	{
		// With a 4 second lifetime, after about 1 second of frames life reads about 0.75.
		life = m_PowerUpTimer * m_PowerUpInverseDuration;
		m_PowerUpTimer -= Time.deltaTime;
	}
}
