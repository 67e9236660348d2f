/*
 * Gem pickup that plays the gem sound and adds one to the race's gem count.
 */
using UnityEngine;

public class Gem : Pickup
{
	protected override void HandlePickup()
	{
		AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Gem);
		GameSession.instance.raceGems ++;
	}
}
