/// <summary>
/// Kind of gift reward; for None, RetrieveGift adds nothing.
/// </summary>
public enum GiftType
{
	None,
	Coins,
	Gems,
	Powerup
}
