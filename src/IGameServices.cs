/*
 * Declares what each game services backend provides; GameServicesManager creates one, calls
 * Initialise with itself, then forwards its calls and properties to it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A game services backend: sign-in, leaderboard, achievements, rivals, events, rating, invites.
/// </summary>
public interface IGameServices
{
	bool supported { get; }
	bool supportsInvites { get; }
	bool supportsCloudSave { get; }
	bool loggedIn { get; }
	bool defaultLoginOnStart { get; }
	/// <summary>
	/// GameServicesManager reports blocking while this is Pending and, when it turns True, passes
	/// bestDistance to GameSession.
	/// </summary>
	DeferredBool ready { get; }
	float bestDistance { get; }

	void Initialise(GameServicesManager manager);
	void Login(Action<bool, string> onComplete);
	void Logout();
	void ResetAccount();
	void ShowAchievements();
	void ReportAchievement(AchievementHandle handle);
	void ShowLeaderboard(bool social);
	void ReportDistance(float distance);
	void GetRivalScores(Action<List<RivalScore>> callback);
	void ReportEvent(EventHandle id);
	void ReportEvent(EventHandle id, int value);
	void OpenRatingPage();
	void InviteFriends();
}
