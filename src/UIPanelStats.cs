/*
 * Shows the running race on the HUD each frame, reading the player and session singletons in
 * Update, so both must exist before this component updates. PauseRace freezes time and hands the
 * choice to a dialog. Both answers restore time and clear the panel state; only Yes also disables
 * the player and stops the session timer. ShowBeatRival shows a timed message about a beaten
 * friend.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race HUD: distance, the race's coins and gems, stamina, shield and the active power-up;
/// it also pauses the race with a dialog and tells of beaten rivals.
/// </summary>
public class UIPanelStats : MonoBehaviour
{
	[SerializeField]
	private Text m_DistanceText;
	[SerializeField]
	private Text m_CoinsText;
	[SerializeField]
	private Text m_GemsText;
	[SerializeField]
	private Image m_StaminaBar;
	[SerializeField]
	private GameObject m_StaminaHalo;
	[SerializeField]
	private GameObject m_ShieldGroup;
	[SerializeField]
	private Text m_ShieldText;
	[SerializeField]
	private GameObject m_PowerupGroup;
	[SerializeField]
	private Image m_PowerupLifeBar;
	[SerializeField]
	private Text m_PowerupCountText;
	[SerializeField]
	private GameObject m_BeatRivalGroup;
	[SerializeField]
	private Text m_BeatRivalText;
	[SerializeField]
	private float m_BeatRivalDuration = 3f;

	public static UIPanelStats instance { get; private set; }

	public bool boostStamina
	{
		set { m_StaminaHalo.SetActive(value); }
	}

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		PlayerController player = PlayerController.instance;
		GameSession session = GameSession.instance;

		// F1 keeps one decimal: a progress of 12.34 shows as "12.3m".
		m_DistanceText.text = string.Format("{0:F1}m", player.progress);
		m_CoinsText.text = session.raceCoinage.ToString();
		m_GemsText.text = session.raceGems.ToString();
		m_StaminaBar.fillAmount = player.stamina;

		// A shield count of zero hides the group instead of showing 0.
		m_ShieldGroup.SetActive(player.shieldCount > 0);
		m_ShieldText.text = player.shieldCount.ToString();

		PowerupBase active = session.powerups.active;
		m_PowerupGroup.SetActive(active != null);
		// Filled only while a power-up is active; otherwise the hidden group keeps its last
		// values.
		if(active != null)
		{
			m_PowerupLifeBar.fillAmount = active.life;
			m_PowerupCountText.text = active.GetCount().ToString();
		}
	}

	/// <summary>
	/// Stops time and asks whether to end the run; Yes ends it, No runs on.
	/// </summary>
	public void PauseRace(string message)
	{
		// Skips a second pause while time is already stopped, so only one dialog opens.
		if(Time.timeScale > 0f)
		{
			Time.timeScale = 0f;
			UIPanelDialog.ShowDialog(message, OnPauseYes, OnPauseNo, UIPanelDialog.YesIcon.Tick, UIPanelDialog.NoIcon.Cross);
		}
	}

	private void OnPauseYes()
	{
		Time.timeScale = 1f;
		InterfaceManager.instance.SetState(UIPanelHandle.None);
		PlayerController.instance.Disable();
		GameSession.instance.StopTimer();
	}

	private void OnPauseNo()
	{
		Time.timeScale = 1f;
		InterfaceManager.instance.SetState(UIPanelHandle.None);
	}

	public void ShowBeatRival(string playerName, int rank)
	{
		m_BeatRivalText.text = string.Format("You beat {0}, #{1} of your friends!", playerName, rank);
		// Stopping the running coroutine gives a new message the full duration. WaitForSeconds
		// counts scaled time, so the message stays up while the race is paused.
		StopAllCoroutines();
		StartCoroutine(ShowBeatRivalGroup());
	}

	private IEnumerator ShowBeatRivalGroup()
	{
		m_BeatRivalGroup.SetActive(true);
		yield return new WaitForSeconds(m_BeatRivalDuration);
		m_BeatRivalGroup.SetActive(false);
	}
}
