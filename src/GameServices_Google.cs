/*
 * Connects the game to Google Play services through a native plugin's singletons and static
 * events. Initialise subscribes handlers to connection, score, leaderboard, achievement and invite
 * events. Login stores its callback and starts a connection, and on success the connection handler
 * asks for leaderboards and achievements, whose handlers set the two load flags that ready
 * combines. Distances travel as long scores in hundredths of a metre: ReportDistance multiplies by
 * 100 and submits only new bests, while bestDistance and rival scores divide back. The login and
 * rival-score callbacks are kept in fields and cleared after their first call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameServices_Google : IGameServices
{
	/// <summary>
	/// The one leaderboard used for submitting, showing and reading scores.
	/// </summary>
	private const string LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER";

	private Action<bool, string> m_OnLoginComplete;
	private Action<List<RivalScore>> m_RivalsProcessor;

	/// <summary>
	/// Indexed by the integer value of AchievementHandle, so the order must match that enum; an
	/// index of 7 or more throws IndexOutOfRangeException.
	/// </summary>
	private readonly string[] ACHIEVEMENT_IDS = new string[] {
		"ACHIEVEMENT_ID_PLACEHOLDER_1",
		"ACHIEVEMENT_ID_PLACEHOLDER_2",
		"ACHIEVEMENT_ID_PLACEHOLDER_3",
		"ACHIEVEMENT_ID_PLACEHOLDER_4",
		"ACHIEVEMENT_ID_PLACEHOLDER_5",
		"ACHIEVEMENT_ID_PLACEHOLDER_6",
		"ACHIEVEMENT_ID_PLACEHOLDER_7" };

	/// <summary>
	/// Indexed by the integer value of EventHandle in both ReportEvent overloads; fourteen entries,
	/// so only values 0 to 13 are valid.
	/// </summary>
	private readonly string[] EVENT_IDS = new string[] {
		"EVENT_ID_PLACEHOLDER_1",
		"EVENT_ID_PLACEHOLDER_2",
		"EVENT_ID_PLACEHOLDER_3",
		"EVENT_ID_PLACEHOLDER_4",
		"EVENT_ID_PLACEHOLDER_5",
		"EVENT_ID_PLACEHOLDER_6",
		"EVENT_ID_PLACEHOLDER_7",
		"EVENT_ID_PLACEHOLDER_8",
		"EVENT_ID_PLACEHOLDER_9",
		"EVENT_ID_PLACEHOLDER_10",
		"EVENT_ID_PLACEHOLDER_11",
		"EVENT_ID_PLACEHOLDER_12",
		"EVENT_ID_PLACEHOLDER_13",
		"EVENT_ID_PLACEHOLDER_14" };

	/// <summary>
	/// Best score in hundredths of a metre, as stored on the leaderboard; 12.34 m is kept as 1234.
	/// </summary>
	private long m_BestDistance = 0;

	/// <summary>
	/// Both start Pending and are set back to Pending on each successful connection; the load
	/// handlers move them to True or False.
	/// </summary>
	private DeferredBool m_LoadedBestDistance = DeferredBool.Pending;
	private DeferredBool m_LoadedAchievements = DeferredBool.Pending;

	public bool supported { get { return true; } }

	/// <summary>
	/// Invites and cloud save are reported as available exactly when the connection state is
	/// connected.
	/// </summary>
	public bool supportsInvites { get { return loggedIn; } }

	public bool supportsCloudSave { get { return loggedIn; } }

	public bool loggedIn { get { return (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED); } }

	public bool defaultLoginOnStart { get { return false; } }

	public DeferredBool ready
	{
		get
		{
			// The order of checks matters: logged out gives False whatever the flags; otherwise
			// any Pending flag gives Pending; otherwise any False flag gives False; True only when
			// both loads succeeded.
			if(!loggedIn)
			{
				return DeferredBool.False;
			}
			else if(m_LoadedBestDistance == DeferredBool.Pending || m_LoadedAchievements == DeferredBool.Pending)
			{
				return DeferredBool.Pending;
			}
			else if(m_LoadedBestDistance == DeferredBool.False || m_LoadedAchievements == DeferredBool.False)
			{
				return DeferredBool.False;
			}
			return DeferredBool.True;
		}
	}

	/// <summary>
	/// Converts stored hundredths back to metres: 1234 becomes 12.34.
	/// </summary>
	public float bestDistance { get { return m_BestDistance * 0.01f; } }

	public void Initialise(GameServicesManager manager)
	{
		// These handlers are only removed here for invite retrieval, so Initialise should run once
		// per instance; a second call would attach each handler again and run it twice per event.
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		GooglePlayManager.ActionScoreSubmited += ActionScoreSubmitted;
		GooglePlayManager.ActionLeaderboardsLoaded += ActionLeaderboardsLoaded;
		GooglePlayManager.ActionAchievementsLoaded += ActionAchievementsLoaded;
		GP_AppInvitesController.ActionAppInviteRetrieved += ActionAppInviteRetrieved;

		// Asks for any pending app invitation; ActionAppInviteRetrieved logs the answer and then
		// unsubscribes itself.
		SA_Singleton<GP_AppInvitesController>.Instance.GetInvitation(true);
	}

	public void Login(Action<bool, string> onComplete)
	{
		// Only the latest callback is kept; a second Login before the result arrives replaces the
		// first, which is then never called.
		m_OnLoginComplete = onComplete;
		SA_Singleton<GooglePlayConnection>.Instance.Connect();
	}

	public void Logout()
	{
		SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
	}

	public void ResetAccount()
	{
		SA_Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount();
	}

	public void ShowAchievements()
	{
		SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
	}

	public void ReportAchievement(AchievementHandle handle)
	{
		SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(ACHIEVEMENT_IDS[(int)handle]);
	}

	public void ShowLeaderboard(bool social)
	{
		// social isn't used here; the native UI is shown for the single board.
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(LEADERBOARD_ID);
	}

	public void ReportDistance(float distance)
	{
		// The cast truncates to hundredths: 12.345 m becomes 1234. The cached best is raised
		// before submitting, and ActionScoreSubmitted only logs failures, so the cache keeps the
		// new best even if the submission fails.
		long score = (long)(distance * 100);
		if(score > m_BestDistance)
		{
			m_BestDistance = score;
			SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(LEADERBOARD_ID, score);
		}
	}

	public void GetRivalScores(Action<List<RivalScore>> callback)
	{
		m_RivalsProcessor = callback;
		// The handler is added per request and removes itself on the first result; a later request
		// replaces m_RivalsProcessor. The request is for all-time friends scores centred on the
		// player, with a count argument of 100.
		GooglePlayManager.ActionScoresListLoaded += OnFriendScoresLoaded;
		SA_Singleton<GooglePlayManager>.Instance.LoadPlayerCenteredScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS, 100);
	}

	public void ReportEvent(EventHandle id)
	{
		string eid = EVENT_IDS[(int)id];
		SA_Singleton<GooglePlayEvents>.Instance.SumbitEvent(eid);
	}

	public void ReportEvent(EventHandle id, int value)
	{
		string eid = EVENT_IDS[(int)id];
		SA_Singleton<GooglePlayEvents>.Instance.SumbitEvent(eid, value);
	}

	public void OpenRatingPage()
	{
		AndroidNativeUtility.OpenAppRatingPage("market://details?id=com.galledex.zrunner");
	}

	public void InviteFriends()
	{
		GP_AppInviteBuilder builder = new GP_AppInviteBuilder("Invite your friends");
		// {0:F1} rounds to one decimal place, so a best distance of 42.37 appears as 42.4m in the
		// message.
		builder.SetMessage(string.Format("You don't have to out run the zombies; just your friends! I reached {0:F1}m. How far can you run?", GameSession.instance.bestDistance));
		builder.SetCallToActionText("Get it on Google Play");

		// Subscribed per invite dialog and removed by ActionAppInvitesSent when its first result
		// arrives.
		GP_AppInvitesController.ActionAppInvitesSent += ActionAppInvitesSent;
		SA_Singleton<GP_AppInvitesController>.Instance.StartInvitationDialog(builder);
	}

	private void ActionAppInviteRetrieved(GP_RetrieveAppInviteResult result)
	{
		// Removes itself first, so only the first retrieval result is handled.
		GP_AppInvitesController.ActionAppInviteRetrieved -= ActionAppInviteRetrieved;

		if(result.IsSucceeded)
		{
			Debug.Log("Invitation Retrieved");
			
			GP_AppInvite invite = result.AppInvite;
			Debug.Log("Invitation Id: " + invite.Id);
			Debug.Log("Invitation Deep Link: " + invite.DeepLink);
			Debug.Log("Is Opened From PlayStore: " + invite.IsOpenedFromPlayStore);
		}
		else
		{
			Debug.Log("No invitation data found");
		}
	}

	private void ActionAppInvitesSent(GP_SendAppInvitesResult result)
	{
		GP_AppInvitesController.ActionAppInvitesSent -= ActionAppInvitesSent;

		if(result.IsSucceeded)
		{
			Debug.Log("Invitation was sent to " + result.InvitationIds.Length + " people");
		}
		else
		{
			Debug.Log("App invite failed" + result.Message);
		}
	}

	private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if(result.IsSuccess)
		{
			Debug.Log("Connected to Google Play Services");
			// Marked Pending before the loads are asked for, so ready is Pending until the load
			// handlers report, even when they answer at once.
			m_LoadedAchievements = DeferredBool.Pending;
			m_LoadedBestDistance = DeferredBool.Pending;
			SA_Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
			SA_Singleton<GooglePlayManager>.Instance.LoadAchievements();
			// The stored callback runs once and is cleared; a connection result with no pending
			// Login only logs.
			if(m_OnLoginComplete != null)
			{
				m_OnLoginComplete(true, string.Empty);
				m_OnLoginComplete = null;
			}
		}
		else
		{
			// The result code is passed to the callback as its text form.
			string code = result.code.ToString();
			Debug.Log("Connection to Google Play Services failed with code: " + code);
			if(m_OnLoginComplete != null)
			{
				m_OnLoginComplete(false, code);
				m_OnLoginComplete = null;
			}
		}
	}

	private void ActionLeaderboardsLoaded(GooglePlayResult result)
	{
		if(result.IsSucceeded)
		{
			// We received the Leaderboards from the Google Account
			
			GPLeaderBoard leaderBoard = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(LEADERBOARD_ID);
			// A leaderboard that loads without the player's own score still counts as a failed
			// load, so ready becomes False even though logged in.
			if(leaderBoard.CurrentPlayerScoreLoaded)
			{
				// This overwrites any value that ReportDistance cached earlier. Best becomes the
				// higher of the global and friends all-time scores; with 1500 global and 1620
				// friends, m_BestDistance ends at 1620.
				m_BestDistance = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore;
				
				long friendBest = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS).LongScore;
				if(friendBest > m_BestDistance)
				{
					m_BestDistance = friendBest;
				}

				m_LoadedBestDistance = DeferredBool.True;
			}
			else
			{
				m_LoadedBestDistance = DeferredBool.False;
			}
		}
		else
		{
			Debug.Log("Failed to load leaderboard");

			m_LoadedBestDistance = DeferredBool.False;
		}
	}

	private void ActionAchievementsLoaded(GooglePlayResult result)
	{
		if(result.IsSucceeded)
		{
			m_LoadedAchievements = DeferredBool.True;
		}
		else
		{
			Debug.Log("Failed to load achievements");
			
			m_LoadedAchievements = DeferredBool.False;
		}
	}

	private void ActionScoreSubmitted(GP_LeaderboardResult result)
	{
		if(!result.IsSucceeded)
		{
			Debug.LogError("Failed to submit score");
		}
	}

	private void OnFriendScoresLoaded(GooglePlayResult result)
	{
		// Unsubscribes first, so one subscription serves exactly one response.
		GooglePlayManager.ActionScoresListLoaded -= OnFriendScoresLoaded;
		if(result.IsSucceeded)
		{
			GPLeaderBoard board = SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(LEADERBOARD_ID);
			List<GPScore> scores = board.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);
			
			List<RivalScore> rivalScores = new List<RivalScore>(scores.Count);
			for(int n = 0; n < scores.Count; n ++)
			{
				RivalScore rivalScore = new RivalScore();
				rivalScore.name = scores[n].Player.name;
				// Long scores in hundredths become metres: 2550 gives 25.5.
				rivalScore.distance = scores[n].LongScore / 100f;
				rivalScores.Add(rivalScore);
			}
			if(m_RivalsProcessor != null)
			{
				m_RivalsProcessor(rivalScores);
				m_RivalsProcessor = null;
			}
		}
		else if(m_RivalsProcessor != null)
		{
			m_RivalsProcessor(null);
			m_RivalsProcessor = null;
		}
	}
}
