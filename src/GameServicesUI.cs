using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows scores in the game's own panels, for backends that have no views of their own.
/// </summary>
public abstract class GameServicesUI : MonoBehaviour
{
	public abstract void ShowLeaderboard(List<LeaderboardEntryInfo> entries, bool social);

	public abstract void ShowAchievements(bool[] completed);
}
