// Stand-in for the Google Play classes of the Android Native Plugin (global namespace). A sign-in
// and leaderboard service kept in memory: Connect signs in one local player, "Player"; submitted
// scores are kept per leaderboard (the player's best) and loaded back; friends' scores are only
// those a test adds. Answers come on the next frame, through coroutines on the plugin's singletons.
// Screens it would open are logged and listed in GooglePlayStandIn.opened.

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test hooks and the stand-in service's state. Reset() clears everything; it also runs on
/// EngineLoop.onReset.
/// </summary>
public static class GooglePlayStandIn
{
	public const string PLAYER_NAME = "Player";

	/// <summary>
	/// When set, the next Connect answers failure (SIGN_IN_REQUIRED); the flag is then cleared.
	/// </summary>
	public static bool connectFails = false;

	/// <summary>
	/// One line per screen the plugin would have opened.
	/// </summary>
	public static List<string> opened = new List<string>();

	/// <summary>
	/// Event id to the sum of the values submitted while signed in (1 per call without a value).
	/// </summary>
	public static Dictionary<string, int> events = new Dictionary<string, int>();

	/// <summary>
	/// Every score accepted while signed in, in order.
	/// </summary>
	public static List<(string id, long score)> submitted = new List<(string id, long score)>();

	/// <summary>
	/// Achievement ids unlocked while signed in.
	/// </summary>
	public static List<string> achievements = new List<string>();

	private static Dictionary<string, long> s_Best = new Dictionary<string, long>();
	private static List<GPScore> s_Friends = new List<GPScore>();

	static GooglePlayStandIn()
	{
		EngineLoop.onReset += Reset;
	}

	/// <summary>
	/// A friend's score, shown on every leaderboard.
	/// </summary>
	public static void AddFriendScore(string name, long score)
	{
		s_Friends.Add(new GPScore(score, new GooglePlayerTemplate(name)));
	}

	public static void Reset()
	{
		connectFails = false;
		opened.Clear();
		events.Clear();
		submitted.Clear();
		achievements.Clear();
		s_Best.Clear();
		s_Friends.Clear();
		GooglePlayConnection.ResetStandIn();
		GooglePlayManager.ResetStandIn();
		GP_AppInvitesController.ResetStandIn();
	}

	/// <summary>
	/// Called from the static constructors of the classes with static state, so that Reset is
	/// hooked to EngineLoop.onReset as soon as any of them is used.
	/// </summary>
	internal static void Hook()
	{
	}

	internal static void Open(string what)
	{
		Debug.Log("stand-in: would open " + what);
		opened.Add(what);
	}

	internal static IEnumerator NextFrame(Action action)
	{
		yield return null;
		action();
	}

	internal static bool signedIn
	{
		get { return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED; }
	}

	internal static void KeepScore(string id, long score)
	{
		submitted.Add((id, score));
		long best;
		if (!s_Best.TryGetValue(id, out best) || score > best)
		{
			s_Best[id] = score;
		}
	}

	/// <summary>
	/// The player's best on a leaderboard, 0 if none was submitted.
	/// </summary>
	internal static long BestScore(string id)
	{
		long best;
		s_Best.TryGetValue(id, out best);
		return best;
	}

	internal static bool HasScore(string id)
	{
		return s_Best.ContainsKey(id);
	}

	internal static List<GPScore> Friends()
	{
		return new List<GPScore>(s_Friends);
	}
}

/// <summary>
/// Base of the plugin's singletons: Instance creates the component on a new GameObject when there
/// is none, or when the previous one was destroyed.
/// </summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance;

	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return s_Instance;
		}
	}
}

// ----- Connection -----

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED,
}

public enum GP_ConnectionResultCode
{
	SUCCESS,
	SIGN_IN_REQUIRED,
	NETWORK_ERROR,
	INTERNAL_ERROR,
	CANCELED,
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code { get; private set; }

	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }

	public GooglePlayConnectionResult(GP_ConnectionResultCode code)
	{
		this.code = code;
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

	static GooglePlayConnection()
	{
		GooglePlayStandIn.Hook();
	}

	internal static void ResetStandIn()
	{
		ActionConnectionResultReceived = null;
		State = GPConnectionState.STATE_DISCONNECTED;
	}

	/// <summary>
	/// Signs the local player in; the result comes on the next frame. A Connect while one is
	/// pending is ignored.
	/// </summary>
	public void Connect()
	{
		if (State == GPConnectionState.STATE_CONNECTING)
		{
			return;
		}
		bool fail = GooglePlayStandIn.connectFails;
		GooglePlayStandIn.connectFails = false;
		State = GPConnectionState.STATE_CONNECTING;
		StartCoroutine(GooglePlayStandIn.NextFrame(() => FinishConnect(fail)));
	}

	private void FinishConnect(bool fail)
	{
		GP_ConnectionResultCode code;
		if (State != GPConnectionState.STATE_CONNECTING)
		{
			// Disconnected while the sign-in was pending.
			code = GP_ConnectionResultCode.CANCELED;
		}
		else if (fail)
		{
			code = GP_ConnectionResultCode.SIGN_IN_REQUIRED;
			State = GPConnectionState.STATE_DISCONNECTED;
		}
		else
		{
			code = GP_ConnectionResultCode.SUCCESS;
			State = GPConnectionState.STATE_CONNECTED;
			Debug.Log("stand-in: signed in as " + GooglePlayStandIn.PLAYER_NAME);
		}

		if (ActionConnectionResultReceived != null)
		{
			ActionConnectionResultReceived(new GooglePlayConnectionResult(code));
		}
	}

	/// <summary>
	/// Signs out at once; the player's loaded leaderboards are forgotten.
	/// </summary>
	public void Disconnect()
	{
		State = GPConnectionState.STATE_DISCONNECTED;
		GooglePlayManager.ForgetLoaded();
	}
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
	/// <summary>
	/// Forgets the signed-in account, which signs the player out.
	/// </summary>
	public void ClearDefaultAccount()
	{
		Debug.Log("stand-in: default account cleared");
		SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
	}
}

// ----- Results -----

public class GooglePlayResult
{
	public bool IsSucceeded { get; private set; }
	public string Message { get; private set; }

	public GooglePlayResult(bool succeeded, string message)
	{
		IsSucceeded = succeeded;
		Message = message;
	}
}

public class GP_LeaderboardResult : GooglePlayResult
{
	public string LeaderboardId { get; private set; }

	public GP_LeaderboardResult(string leaderboardId, bool succeeded, string message) : base(succeeded, message)
	{
		LeaderboardId = leaderboardId;
	}
}

// ----- Leaderboards and achievements -----

public enum GPBoardTimeSpan
{
	ALL_TIME,
	TODAY,
	WEEK,
}

public enum GPCollectionType
{
	GLOBAL,
	FRIENDS,
}

public class GooglePlayerTemplate
{
	public string name { get; private set; }

	public GooglePlayerTemplate(string name)
	{
		this.name = name;
	}
}

public class GPScore
{
	public long LongScore { get; private set; }
	public GooglePlayerTemplate Player { get; private set; }

	public GPScore(long score, GooglePlayerTemplate player)
	{
		LongScore = score;
		Player = player;
	}
}

/// <summary>
/// One leaderboard as last loaded. All scores were submitted during this run, so every time span
/// holds the same scores.
/// </summary>
public class GPLeaderBoard
{
	private GPScore m_PlayerScore;
	private Dictionary<GPCollectionType, List<GPScore>> m_Lists = new Dictionary<GPCollectionType, List<GPScore>>();

	public string Id { get; private set; }

	public bool CurrentPlayerScoreLoaded { get { return m_PlayerScore != null; } }

	public GPLeaderBoard(string id)
	{
		Id = id;
	}

	/// <summary>
	/// The player's best, or null before the leaderboards were loaded.
	/// </summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return m_PlayerScore;
	}

	/// <summary>
	/// The scores last loaded by LoadPlayerCenteredScores, best first (empty before).
	/// </summary>
	public List<GPScore> GetScoresList(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		List<GPScore> list;
		if (m_Lists.TryGetValue(collection, out list))
		{
			return new List<GPScore>(list);
		}
		return new List<GPScore>();
	}

	internal void SetPlayerScore(GPScore score)
	{
		m_PlayerScore = score;
	}

	internal void SetScoresList(GPCollectionType collection, List<GPScore> scores)
	{
		m_Lists[collection] = scores;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;
	public static event Action<GooglePlayResult> ActionScoresListLoaded;

	private const string NOT_SIGNED_IN = "not signed in";

	private static Dictionary<string, GPLeaderBoard> s_Boards = new Dictionary<string, GPLeaderBoard>();
	private static bool s_BoardsLoaded = false;

	static GooglePlayManager()
	{
		GooglePlayStandIn.Hook();
	}

	internal static void ResetStandIn()
	{
		ActionScoreSubmited = null;
		ActionLeaderboardsLoaded = null;
		ActionAchievementsLoaded = null;
		ActionScoresListLoaded = null;
		ForgetLoaded();
	}

	internal static void ForgetLoaded()
	{
		s_Boards.Clear();
		s_BoardsLoaded = false;
	}

	public void ShowAchievementsUI()
	{
		GooglePlayStandIn.Open("achievements");
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		GooglePlayStandIn.Open("leaderboard " + leaderboardId);
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (!GooglePlayStandIn.signedIn)
		{
			Debug.Log("stand-in: not signed in, achievement not unlocked: " + achievementId);
			return;
		}
		if (!GooglePlayStandIn.achievements.Contains(achievementId))
		{
			GooglePlayStandIn.achievements.Add(achievementId);
		}
	}

	/// <summary>
	/// Keeps the score while signed in; ActionScoreSubmited answers on the next frame.
	/// </summary>
	public void SubmitScoreById(string leaderboardId, long score)
	{
		bool signedIn = GooglePlayStandIn.signedIn;
		if (signedIn)
		{
			GooglePlayStandIn.KeepScore(leaderboardId, score);
		}
		GP_LeaderboardResult result = new GP_LeaderboardResult(leaderboardId, signedIn, signedIn ? string.Empty : NOT_SIGNED_IN);
		StartCoroutine(GooglePlayStandIn.NextFrame(() =>
		{
			if (ActionScoreSubmited != null)
			{
				ActionScoreSubmited(result);
			}
		}));
	}

	/// <summary>
	/// Loads the player's best on every leaderboard; ActionLeaderboardsLoaded answers on the next
	/// frame.
	/// </summary>
	public void LoadLeaderBoards()
	{
		StartCoroutine(GooglePlayStandIn.NextFrame(() =>
		{
			bool signedIn = GooglePlayStandIn.signedIn;
			if (signedIn)
			{
				s_BoardsLoaded = true;
				foreach (GPLeaderBoard board in s_Boards.Values)
				{
					LoadPlayerScore(board);
				}
			}
			if (ActionLeaderboardsLoaded != null)
			{
				ActionLeaderboardsLoaded(new GooglePlayResult(signedIn, signedIn ? string.Empty : NOT_SIGNED_IN));
			}
		}));
	}

	public void LoadAchievements()
	{
		StartCoroutine(GooglePlayStandIn.NextFrame(() =>
		{
			bool signedIn = GooglePlayStandIn.signedIn;
			if (ActionAchievementsLoaded != null)
			{
				ActionAchievementsLoaded(new GooglePlayResult(signedIn, signedIn ? string.Empty : NOT_SIGNED_IN));
			}
		}));
	}

	/// <summary>
	/// Loads up to maxResults scores around the player's: friends' scores for FRIENDS, friends' and
	/// the player's own for GLOBAL. ActionScoresListLoaded answers on the next frame.
	/// </summary>
	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		StartCoroutine(GooglePlayStandIn.NextFrame(() =>
		{
			bool signedIn = GooglePlayStandIn.signedIn;
			if (signedIn)
			{
				List<GPScore> scores = GooglePlayStandIn.Friends();
				GPScore own = null;
				if (collection == GPCollectionType.GLOBAL && GooglePlayStandIn.HasScore(leaderboardId))
				{
					own = new GPScore(GooglePlayStandIn.BestScore(leaderboardId), new GooglePlayerTemplate(GooglePlayStandIn.PLAYER_NAME));
					scores.Add(own);
				}
				scores.Sort((a, b) => b.LongScore.CompareTo(a.LongScore));

				int count = Math.Min(Math.Max(maxResults, 0), scores.Count);
				int start = 0;
				if (own != null)
				{
					start = Math.Max(0, Math.Min(scores.IndexOf(own) - count / 2, scores.Count - count));
				}
				GetLeaderBoard(leaderboardId).SetScoresList(collection, scores.GetRange(start, count));
			}
			if (ActionScoresListLoaded != null)
			{
				ActionScoresListLoaded(new GooglePlayResult(signedIn, signedIn ? string.Empty : NOT_SIGNED_IN));
			}
		}));
	}

	/// <summary>
	/// The leaderboard with this id, as last loaded.
	/// </summary>
	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard board;
		if (!s_Boards.TryGetValue(leaderboardId, out board))
		{
			board = new GPLeaderBoard(leaderboardId);
			if (s_BoardsLoaded)
			{
				LoadPlayerScore(board);
			}
			s_Boards.Add(leaderboardId, board);
		}
		return board;
	}

	private static void LoadPlayerScore(GPLeaderBoard board)
	{
		board.SetPlayerScore(new GPScore(GooglePlayStandIn.BestScore(board.Id), new GooglePlayerTemplate(GooglePlayStandIn.PLAYER_NAME)));
	}
}

// ----- Events -----

public class GooglePlayEvents : SA_Singleton<GooglePlayEvents>
{
	public void SumbitEvent(string eventId)
	{
		SumbitEvent(eventId, 1);
	}

	/// <summary>
	/// Adds the value to the event's sum while signed in.
	/// </summary>
	public void SumbitEvent(string eventId, int count)
	{
		if (!GooglePlayStandIn.signedIn)
		{
			Debug.Log("stand-in: not signed in, event not submitted: " + eventId);
			return;
		}
		int sum;
		GooglePlayStandIn.events.TryGetValue(eventId, out sum);
		GooglePlayStandIn.events[eventId] = sum + count;
	}
}

// ----- App invites -----

public class GP_AppInvite
{
	public string Id { get; private set; }
	public string DeepLink { get; private set; }
	public bool IsOpenedFromPlayStore { get; private set; }
}

public class GP_RetrieveAppInviteResult : GooglePlayResult
{
	/// <summary>
	/// Null when there is no invitation.
	/// </summary>
	public GP_AppInvite AppInvite { get; private set; }

	public GP_RetrieveAppInviteResult(GP_AppInvite invite, string message) : base(invite != null, message)
	{
		AppInvite = invite;
	}
}

public class GP_SendAppInvitesResult : GooglePlayResult
{
	public string[] InvitationIds { get; private set; }

	public GP_SendAppInvitesResult(bool succeeded, string[] invitationIds, string message) : base(succeeded, message)
	{
		InvitationIds = invitationIds;
	}
}

public class GP_AppInviteBuilder
{
	public string Title { get; private set; }
	public string Message { get; private set; }
	public string CallToActionText { get; private set; }

	public GP_AppInviteBuilder(string title)
	{
		Title = title;
	}

	public void SetMessage(string message)
	{
		Message = message;
	}

	public void SetCallToActionText(string text)
	{
		CallToActionText = text;
	}
}

public class GP_AppInvitesController : SA_Singleton<GP_AppInvitesController>
{
	public static event Action<GP_RetrieveAppInviteResult> ActionAppInviteRetrieved;
	public static event Action<GP_SendAppInvitesResult> ActionAppInvitesSent;

	static GP_AppInvitesController()
	{
		GooglePlayStandIn.Hook();
	}

	internal static void ResetStandIn()
	{
		ActionAppInviteRetrieved = null;
		ActionAppInvitesSent = null;
	}

	/// <summary>
	/// The app was not opened from an invitation: answers on the next frame with no invitation.
	/// </summary>
	public void GetInvitation(bool autoLaunchDeepLink)
	{
		StartCoroutine(GooglePlayStandIn.NextFrame(() =>
		{
			if (ActionAppInviteRetrieved != null)
			{
				ActionAppInviteRetrieved(new GP_RetrieveAppInviteResult(null, "no invitation"));
			}
		}));
	}

	/// <summary>
	/// Would open the invitation dialog; it answers on the next frame as sent, to nobody.
	/// </summary>
	public void StartInvitationDialog(GP_AppInviteBuilder builder)
	{
		GooglePlayStandIn.Open("invitation dialog \"" + builder.Title + "\": " + builder.Message + " [" + builder.CallToActionText + "]");
		StartCoroutine(GooglePlayStandIn.NextFrame(() =>
		{
			if (ActionAppInvitesSent != null)
			{
				ActionAppInvitesSent(new GP_SendAppInvitesResult(true, new string[0], string.Empty));
			}
		}));
	}
}

// ----- Utility -----

public static class AndroidNativeUtility
{
	public static void OpenAppRatingPage(string url)
	{
		GooglePlayStandIn.Open("rating page " + url);
	}
}
