/// <summary>
/// Game service events, in the order of GameServices_Google's EVENT_IDS.
/// </summary>
public enum EventHandle
{
	BoughtPowerup_Food,
	BoughtPowerup_ChewToys,
	BoughtPowerup_Trainers,
	BoughtPowerup_Shield,
	BoughtPowerup_Turbo,
	BoughtPowerup_CoinFrenzy,
	BoughtPowerup_ItemFrenzy,
	BoughtCoins,
	BoughtGems
}
