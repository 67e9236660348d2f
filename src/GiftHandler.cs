/*
 * Tracks race-count milestones for gifts and hands out the gift for the next milestone, saving the
 * last claimed milestone in PlayerPrefsElite. CheckGiftAvailable works out the pending milestone
 * and its index when none is set. RetrieveGift needs that pending pair: it reads the value table,
 * saves progress and clears the pair so the next check recomputes it.
 */
using UnityEngine;
using System;

public class GiftHandler : MonoBehaviour
{
	#region Fields

	private const string KEY_PREVIOUS_GIFT = "giftPrev";
	
	private int m_PreviousGift;
	private int m_NextGiftRace;
	private int m_NextIndex = -1;
	
	private int[] m_GiftRaces = new int[] {1, 2, 3, 4, 5, 6, 7, 12, 22, 42, 72, 112};               // <<- Gift Number
	private int[] m_GiftValues = new int[] {-1, -2, -3, -4, -5, 100, 0, 80, 70, 60, 50};            // <<- Type: Powerup: [-value]; Coin: [+value]; Gems: [0]

	#endregion
	
	void Start() 
	{
		m_PreviousGift = PlayerPrefsElite.VerifyInt(KEY_PREVIOUS_GIFT)
			? PlayerPrefsElite.GetInt(KEY_PREVIOUS_GIFT) : -1;
	}
	
	#region Public Methods

	void GetNextRaceGift() 
	{
		if (m_PreviousGift == -1) 
		{
			m_NextIndex = 0;
			m_NextGiftRace = m_GiftRaces[0];
		} 
		else 
		{
			int race = 0;
			// Finds the first milestone above the previous one. Past the table it keeps adding 50
			// to 112, so a previous gift of 112 gives index 12 and race 162.
			for (int i = 0, length = m_GiftRaces.Length; true; i++) 
			{
				if (i < length) race = m_GiftRaces[i];
				else race = race + 50;
				if (race > m_PreviousGift) 
				{
					m_NextGiftRace = race;
					m_NextIndex = i;
					break;
				}
			}
		}
	}

	public bool CheckGiftAvailable(int raceCount) 
	{
		if (m_NextGiftRace == -1 || m_NextIndex == -1) 
			GetNextRaceGift();

		if (raceCount >= m_NextGiftRace) 
		    return true;

		return false;
	}
	
	public GiftType RetrieveGift(int raceCount, out int value) 
	{
		if (m_NextIndex == -1 || m_NextGiftRace == -1) 
		{
			Debug.LogError("Attempting to retrieve gift without checking first");
			value = 0;
			return GiftType.None;
		}
		else if (raceCount < m_NextGiftRace) 
		{
			Debug.LogError("Attempting to retrieve gift before unlocking");
			value = 0;
			return GiftType.None;
		}
		
		// Retrieve the gift
		int v = m_GiftValues[Mathf.Clamp(m_NextIndex, 0, m_GiftValues.Length - 1)];
		
		// Update previous receiving
		m_PreviousGift = m_NextGiftRace;
		PlayerPrefsElite.SetInt(KEY_PREVIOUS_GIFT, m_PreviousGift);
		
		m_NextGiftRace = -1;
		m_NextIndex = -1;

		// A negative entry becomes a powerup of count -v and a positive entry becomes coins. Zero
		// always gives 2 gems.
		if (v < 0) 
		{ 
			value = -v;
			return GiftType.Powerup;
		}
		else if (v > 0) 
		{
			value = v;
			return GiftType.Coins;
		}
		else 
		{
			value = 2;
			return GiftType.Gems;
		}
	}

	#endregion
}
