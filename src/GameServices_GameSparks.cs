/*
 * Inert IGameServices implementation in which every capability and state reports false or zero and
 * every method body is empty.
 */
using System;
using System.Collections.Generic;

public class GameServices_GameSparks : IGameServices
{
	public bool supported { get { return false; } }

	public bool supportsInvites { get { return false; } }

	public bool supportsCloudSave { get { return false; } }

	public bool loggedIn { get { return false; } }

	public bool defaultLoginOnStart { get { return false; } }

	public DeferredBool ready { get { return DeferredBool.False; } }

	public float bestDistance { get { return 0f; } }

	public void Initialise(GameServicesManager manager) {}

	/// <summary>
	/// This method and GetRivalScores take callbacks but never invoke them, so callers relying on a
	/// reply get none from this implementation.
	/// </summary>
	public void Login(Action<bool, string> onComplete) {}

	public void Logout() {}

	public void ResetAccount() {}

	public void ShowAchievements() {}

	public void ReportAchievement(AchievementHandle handle) {}

	public void ShowLeaderboard(bool social) {}

	public void ReportDistance(float distance) {}

	public void GetRivalScores(Action<List<RivalScore>> callback) {}

	public void ReportEvent(EventHandle id) {}

	public void ReportEvent(EventHandle id, int value) {}

	public void OpenRatingPage() {}

	public void InviteFriends() {}

	public void SaveToCloud() {}

	public void LoadFromCloud() {}
}
