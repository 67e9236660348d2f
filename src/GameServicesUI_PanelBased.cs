/*
 * Shows game-service results through the game's own UI panels. Leaderboard entries or achievement
 * flags are loaded into serialized panels, and then the interface manager switches to the matching
 * panel state.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameServicesUI_PanelBased : GameServicesUI
{
	[SerializeField]
	private UIPanelScoresLogin m_LoginPanel;
	[SerializeField]
	private UIPanelScoresCreateUser m_CreateUserPanel;
	[SerializeField]
	private UIPanelScoresLeaderboard m_LeaderboardPanel;
	[SerializeField]
	private UIPanelScoresAchievements m_AchievementsPanel;

	public override void ShowLeaderboard (List<LeaderboardEntryInfo> entries, bool social)
	{
		m_LeaderboardPanel.InitialiseEntries(entries);
		m_LeaderboardPanel.social = social;
		// The leaderboard state is set only when it isn't already current, so refreshing entries
		// while the panel is showing doesn't call SetState again.
		if(InterfaceManager.instance.state != UIPanelHandle.ScoresLeaderboard)
		{
			InterfaceManager.instance.SetState(UIPanelHandle.ScoresLeaderboard);
		}
	}

	public override void ShowAchievements (bool[] completed)
	{
		m_AchievementsPanel.InitialiseEntries(completed);
		InterfaceManager.instance.SetState(UIPanelHandle.ScoresAchievements);
	}
}
