/// <summary>
/// The power-ups; icon indices are the value minus one, so None has no icon.
/// </summary>
public enum Powerup
{
	None,
	Food,
	ChewToy,
	Trainers,
	Shield,
	Turbo,
	CoinFrenzy,
	ItemFrenzy
}
