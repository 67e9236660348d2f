/// <summary>
/// One row of a leaderboard: the player's name, rank and distance in metres.
/// </summary>
public class LeaderboardEntryInfo
{
	public string name;
	public int rank;
	public float distance;
}
