/*
 * Coin pickup that plays the coin sound and adds one to the race's coin count.
 */
using UnityEngine;

public class Coin : Pickup
{
	protected override void HandlePickup()
	{
		AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Coin);
		GameSession.instance.raceCoinage ++;
	}
}
