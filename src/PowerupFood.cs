/*
 * Timed power-up that sets the player's boostStamina flag while enabled and clears it on disable,
 * giving the remaining time as a 0-to-1 fraction in life.
 */
using UnityEngine;


public class PowerupFood : PowerupBase 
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
		id = Powerup.Food;
	}
	
	private void OnEnable()
	{
		m_PowerUpTimer = m_Lifetime;
		// The reciprocal lets Update scale by multiplication; a lifetime of 0 makes it infinity.
		m_PowerUpInverseDuration = 1.0f / m_PowerUpTimer;
		PlayerController.instance.boostStamina = true;
	}
	
	private void OnDisable()
	{
		// The flag is only cleared if the player instance still exists.
		if(PlayerController.instance != null)
		{
			PlayerController.instance.boostStamina = false;
		}
	}
	
	private void Update()
	{
		life = m_PowerUpTimer * m_PowerUpInverseDuration;
		m_PowerUpTimer -= Time.deltaTime;
	}
}
