/*
 * Chew-toy power-up with a fixed number of uses. Each trigger press drops a pooled chew toy at the
 * player's position, uses up one charge, and lowers life by one charge's share.
 */
using UnityEngine;

public class PowerupChewToy : PowerupBase
{
	[SerializeField]
	private int m_Count;

	private float m_InverseCount;
	private float m_CurrentCount = 100f;

	private void Awake()
	{
		id = Powerup.ChewToy;
		m_CurrentCount = m_Count;
		// With m_Count 5, each use cuts life by 0.2; the fifth use brings life to zero, and the
		// base class then deactivates the power-up.
		m_InverseCount = 1f / m_CurrentCount;
	}

	private void OnDisable()
	{
		GameSession.instance.SelectPowerUp(Powerup.None);
		// Disabling clears the selected power-up and refills the charges for the next activation.
		m_CurrentCount = m_Count;
	}

	/// <summary>
	/// Caps the shown count at m_Count.
	/// </summary>
	public override int GetCount() { return ((int)m_CurrentCount) > m_Count ? m_Count : ((int)m_CurrentCount); }

	public override void TriggerDown()
	{
		base.TriggerDown();
		
		ChewToyDrop drop = ChewToyPool.instance.FetchFromPool<ChewToyDrop>();
		drop.localTransform.position = PlayerController.instance.localTransform.position;
		drop.SetDistraction();
		
		m_CurrentCount --;

		life = m_CurrentCount * m_InverseCount;
	}
}
