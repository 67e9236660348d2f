/*
 * Timed power-up that turns PropManager's frenzy flag on while enabled and off when disabled, and
 * reports the fraction of time left in life.
 */
using UnityEngine;


public class PowerupCoinFrenzy : PowerupBase 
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
		id = Powerup.CoinFrenzy;
	}
	
	private void OnEnable()
	{
		m_PowerUpTimer = m_Lifetime;
		m_PowerUpInverseDuration = 1.0f / m_PowerUpTimer;
		PropManager.instance.frenzy = true;
	}
	
	private void OnDisable()
	{
		if(PropManager.instance != null)
		{
			PropManager.instance.frenzy = false;
		}
	}
	
	private void Update()
	{
		// life is read before the decrement: with a 5 second lifetime, 2.5 seconds in it reads
		// 0.5.
		life = m_PowerUpTimer * m_PowerUpInverseDuration;
		m_PowerUpTimer -= Time.deltaTime;
	}
}
