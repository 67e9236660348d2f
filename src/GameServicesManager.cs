using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds this platform's game services backend and passes every call on to it.
/// </summary>
public class GameServicesManager : MonoBehaviour
{
	[SerializeField]
	private GameServicesUI m_UI;

	private IGameServices m_Services;
	private DeferredBool m_LastReady = DeferredBool.False;

	public static GameServicesManager instance { get; private set; }

	public GameServicesUI ui { get { return m_UI; } }

	/// <summary>
	/// True while the backend has not yet said whether it is ready.
	/// </summary>
	public bool blocking { get { return m_Services.ready == DeferredBool.Pending; } }

	public bool supported { get { return m_Services.supported; } }
	public bool supportsInvites { get { return m_Services.supportsInvites; } }
	public bool loggedIn { get { return m_Services.loggedIn; } }
	public DeferredBool ready { get { return m_Services.ready; } }
	public float bestDistance { get { return m_Services.bestDistance; } }

	private void Awake()
	{
		instance = this;
		// This host is an Android phone.
		m_Services = new GameServices_Google();
		m_Services.Initialise(this);
	}

	private void Start()
	{
		if(m_Services.defaultLoginOnStart)
		{
			Login(null);
		}
	}

	private void Update()
	{
		// Once the backend has loaded its best distance, a better one than the saved one is kept.
		DeferredBool ready = m_Services.ready;
		if(ready == DeferredBool.True && m_LastReady != DeferredBool.True)
		{
			GameSession.instance.UpdateBestDistance(m_Services.bestDistance);
		}
		m_LastReady = ready;
	}

	public void Login(Action<bool, string> onComplete)
	{
		m_Services.Login(onComplete);
	}

	public void Logout()
	{
		m_Services.Logout();
	}

	public void ResetAccount()
	{
		m_Services.ResetAccount();
	}

	public void ShowAchievements()
	{
		m_Services.ShowAchievements();
	}

	public void ReportAchievement(AchievementHandle handle)
	{
		m_Services.ReportAchievement(handle);
	}

	public void ShowLeaderboard(bool social)
	{
		m_Services.ShowLeaderboard(social);
	}

	public void ReportDistance(float distance)
	{
		if(m_Services.loggedIn)
		{
			m_Services.ReportDistance(distance);
		}
	}

	public void GetRivalScores(Action<List<RivalScore>> callback)
	{
		m_Services.GetRivalScores(callback);
	}

	public void ReportEvent(EventHandle id)
	{
		m_Services.ReportEvent(id);
	}

	public void ReportEvent(EventHandle id, int value)
	{
		m_Services.ReportEvent(id, value);
	}

	public void OpenRatingPage()
	{
		m_Services.OpenRatingPage();
	}

	public void InviteFriends()
	{
		m_Services.InviteFriends();
	}
}
