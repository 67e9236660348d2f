/*
 * Timed power-up that raises both itemsBoost and frenzy on PropManager for its duration and lowers
 * them together on disable, while life reports the fraction of time left.
 */
using UnityEngine;


public class PowerupItemFrenzy : PowerupBase 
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
		id = Powerup.ItemFrenzy;
	}
	
	private void OnEnable()
	{
		m_PowerUpTimer = m_Lifetime;
		m_PowerUpInverseDuration = 1.0f / m_PowerUpTimer;
		
		PropManager.instance.itemsBoost = true;
		PropManager.instance.frenzy = true;
	}
	
	private void OnDisable()
	{
		if(PropManager.instance != null)
		{
			PropManager.instance.itemsBoost = false;
			PropManager.instance.frenzy = false;
		}
	}
	
	private void Update()
	{
		// life is taken before the decrement, so the first frame after enabling reads exactly 1.
		life = m_PowerUpTimer * m_PowerUpInverseDuration;
		m_PowerUpTimer -= Time.deltaTime;
	}
}
