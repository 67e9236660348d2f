/*
 * Wraps Unity Ads rewarded video with a daily allowance, kept in PlayerPrefsElite as the remaining
 * count and the day of year. CheckDay resets the allowance when the day changes, and the count
 * getter saves that reset. ShowRewardedVideo spends one from the allowance before showing. A
 * finished ad calls the reward callback, and any other result calls dismiss.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoAdsHandler : MonoBehaviour
{
	#region Fields

	private const string KEY_ADS_NUMBER = "adsNum";
	private const string KEY_ADS_DAY = "adsDay";
	private const string KEY_ADS_ZONE = "rewardedVideo";
	
	[SerializeField] int m_MaxAdCount = 5;
	private int m_AdCount = 5;
	private int m_LastDay = -1;
	
	#endregion
	
	#region Properties
	
	public int	count
	{
		get { if (!CheckDay()) { PlayerPrefsElite.SetInt(KEY_ADS_NUMBER, m_AdCount); PlayerPrefsElite.SetInt(KEY_ADS_DAY, m_LastDay); } return m_AdCount; }
		private set { m_AdCount = value; PlayerPrefsElite.SetInt(KEY_ADS_NUMBER, m_AdCount); PlayerPrefsElite.SetInt(KEY_ADS_DAY, m_LastDay); }
	}
	
	public int	watchedToday 
	{
		// Reads the in-memory count, so it shows a new day only after CheckDay has run.
		get { return m_MaxAdCount - m_AdCount; }
	}
	
	public bool isAvailable 
	{
		get { return Advertisement.IsReady(); }
	}
	
	#endregion
	
	#region Monos
	
	void Start() 
	{
		m_AdCount = PlayerPrefsElite.VerifyInt(KEY_ADS_NUMBER) ? PlayerPrefsElite.GetInt(KEY_ADS_NUMBER) : m_MaxAdCount;
		m_LastDay = PlayerPrefsElite.VerifyInt(KEY_ADS_DAY) ? PlayerPrefsElite.GetInt(KEY_ADS_DAY) : -1;
		
		CheckDay();
	}
	
	#endregion
	
	#region Public Methods
	
	bool CheckDay() 
	{
		DateTime now = DateTime.Now;
		// Only the day of year is compared, so the same date in another year counts as the same
		// day.
		int		dayOfYear = now.DayOfYear;
		if (dayOfYear != m_LastDay) 
		{
			m_LastDay = dayOfYear;
			m_AdCount = m_MaxAdCount;
			return false;
		}
		return true;
	}
	
	public void	ShowRewardedVideo(Action doReward, Action doDismiss) 
	{
		if (Advertisement.IsReady()) 
		{
			CheckDay();// if the day changed, m_AdCount will reset to its max value
			count--;// the decrement comes after we set up m_MaxAdCount count.

			var options = new ShowOptions();
			options.resultCallback = (result) => {
				if (result == ShowResult.Finished) {
					if (doReward != null) 
						doReward(); //This is where you reward the player
				} else {
					if (doDismiss != null) 
						doDismiss();
				}};
			Advertisement.Show(KEY_ADS_ZONE, options);
		} 
		else 
		{
			// With no ad ready, dismiss runs at once and nothing is spent.
			if (doDismiss != null) 
				doDismiss();
		}
	}
	
	#endregion
}
