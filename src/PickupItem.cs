/*
 * Power-up pickup that plays the pickup sound and passes its serialized power-up to the session.
 */
using UnityEngine;

public class PickupItem : Pickup
{
	[SerializeField]
	private Powerup m_PowerUp;

	protected override void HandlePickup()
	{
		AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Pickup);
		GameSession.instance.CollectPowerUp(m_PowerUp);
	}
}
