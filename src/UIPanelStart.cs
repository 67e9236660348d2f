using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Panel for the UI start menu
/// </summary>
public class UIPanelStart : BaseUIPanel
{
	[SerializeField] private Text m_CashText;
	[SerializeField] private Text m_GemsText;
	[SerializeField] private GameObject m_GiftButton;
	[SerializeField] private GameObject m_StoreButtonFull;
	[SerializeField] private GameObject m_StoreButtonShort;
	[SerializeField] private PulseTwister m_GiftPulser;
	[SerializeField] private PulseTwister m_StorePulserFull;
	[SerializeField] private PulseTwister m_StorePulserShort;
	[SerializeField] private PulseScaler m_CashPulser;
	[SerializeField] private PulseScaler m_GemsPulser;
	[SerializeField] private UIPanelGiftItem m_GiftPanel;
	[SerializeField] private GameObject m_GroupEPFace;
	[SerializeField] private GameObject m_GroupEPNoFace;
	[SerializeField] private GameObject m_GroupNoEP;
	[SerializeField] private GameObject m_GroupServices;
	[SerializeField] private GameObject m_GroupServicesAuto;
	[SerializeField] private GameObject m_GroupNoServices;
	[SerializeField] private Text m_RecordTextServices;
	[SerializeField] private Text m_RecordTextServicesAuto;
	[SerializeField] private Text m_RecordTextNoServices;
	[SerializeField] private GameObject[] m_FaceCamButtons;
	[SerializeField] private GameObject m_RateAppButton;

	/// <summary>
	/// Guards against double taps: once one action is accepted, further presses are ignored until
	/// OnShow clears it when the panel is shown again.
	/// </summary>
	private bool m_Handled;
	private int m_Coinage;
	private int m_Gems;
	private int m_SourceCoinage;
	private int m_TargetCoinage;
	private Text m_RecordText;

	/// <summary>
	/// See <see cref="BaseUIPanel.handle"/> for documentation.
	/// </summary>
	public override UIPanelHandle handle
	{
		get
		{
			return UIPanelHandle.StartMenu;
		}
	}
	
	/// <summary>
	/// See <see cref="BaseUIPanel.OnBackButton"/> for documentation.
	/// </summary>
	protected override void OnBackButton()
	{
		// The quit dialog is shown only once per showing. Choosing No sets the state back to
		// StartMenu, which clears the flag again.
		if (!m_Handled)
		{
			UIPanelDialog.ShowDialog("Are you sure you want to quit?", OnExitConfirmYes, OnExitConfirmNo, UIPanelDialog.YesIcon.Tick, UIPanelDialog.NoIcon.Cross);
			m_Handled = true;
		}
	}

	/// <summary>
	/// Occurs when the exit confirmation is 'YES'.
	/// </summary>
	private void OnExitConfirmYes()
	{
		Application.Quit();
	}

	/// <summary>
	/// Occurs when the exit confirmation is 'NO'.
	/// </summary>
	private void OnExitConfirmNo()
	{
		InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
	}

	/// <summary>
	/// Callback for when the run button is pressed.
	/// </summary>
	public void OnButtonPressRun()
	{
		if (!m_Handled)
		{
			m_Handled = true;
			// Goes to item selection only when at least one powerup is available; otherwise the
			// race starts straight away.
			if (GameSession.instance.powerups.GetTotalAvailablePowerups() > 0)
			{
				InterfaceManager.instance.SetState(UIPanelHandle.ItemSelectMenu);
			}
			else
			{
				GameSession.instance.StartRace();
			}
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		}
	}

	/// <summary>
	/// Callback for when the quit button is pressed.
	/// </summary>
	public void OnButtonPressQuit()
	{
		if (!m_Handled)
		{
			m_Handled = true;
			UIPanelDialog.ShowDialog("Are you sure you want to quit?", OnExitConfirmYes, OnExitConfirmNo, UIPanelDialog.YesIcon.Tick, UIPanelDialog.NoIcon.Cross);
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		}
	}

	/// <summary>
	/// Callback for when the settings button is pressed.
	/// </summary>
	public void OnButtonPressSettings()
	{
		if (!m_Handled)
		{
			m_Handled = true;
			InterfaceManager.instance.SetState(UIPanelHandle.SettingsMenu);
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		}
	}

	/// <summary>
	/// Callback for when the store button is pressed.
	/// </summary>
	public void OnButtonPressStore()
	{
		if (!m_Handled)
		{
			m_Handled = true;
			InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu);
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		}
	}

	/// <summary>
	/// Callback for when the gift button is pressed.
	/// </summary>
	public void OnButtonPressGift()
	{
		if (!m_Handled)
		{
			m_Handled = true;
			m_GiftPulser.gameObject.SetActive(false);

			int giftValue;
			GiftType type = GameSession.instance.RetrieveGift(out giftValue);
			switch (type)
			{
				case GiftType.Coins: StartCoroutine(RewardCoins(giftValue)); break;
				case GiftType.Gems: StartCoroutine(RewardGems(giftValue)); break;
				// For powerups the gift value carries the Powerup enum value, not an amount.
				// m_Handled stays set, and no refresh is started here.
				case GiftType.Powerup: m_GiftPanel.ShowGift((Powerup)giftValue); break;
				// Any other gift type only refreshes the panel, which clears m_Handled through
				// OnShow.
				default: StartCoroutine(RefreshUI()); break;
			}

			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		}
	}

	/// <summary>
	/// Callback for when the watch replays (Everyplay) button is pressed.
	/// </summary>
	public void OnButtonPressWatchReplays()
	{
		// m_Handled is only checked here, not set, so the menu stays usable after the Everyplay
		// service is shown.
		if (!m_Handled)
		{
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
			EveryplayManager.instance.ShowService();
		}
	}

	/// <summary>
	/// Callback for when the view achievements button is pressed.
	/// </summary>
	public void OnButtonPressAchievements()
	{
		GameServicesManager.instance.ShowAchievements();
	}

	/// <summary>
	/// Callback for when the view leaderboard button is pressed.
	/// </summary>
	public void OnButtonPressLeaderboard()
	{
		GameServicesManager.instance.ShowLeaderboard(false);
	}

	/// <summary>
	/// Callback for when the game services (leaderboard and achievements) button is pressed.
	/// </summary>
	public void OnButtonPressGameServices()
	{
		InterfaceManager.instance.SetState(UIPanelHandle.ScoresRoot);
	}

	/// <summary>
	/// Callback for when the rate game button is pressed.
	/// </summary>
	public void OnButtonPressRateGame()
	{
		GameServicesManager.instance.OpenRatingPage();
	}

	/// <summary>
	/// Callback for when the Everyplay face cam setting toggle is pressed.
	/// </summary>
	public void OnTogglePressFaceCam()
	{
		if (!m_Handled)
		{
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
			EveryplayManager em = EveryplayManager.instance;
			
			em.CycleFaceCamSetting();
			int index = (int)em.faceCamSetting;
			// Assumes exactly three face cam buttons, indexed by the faceCamSetting enum value.
			// The button matching the new setting is shown and selected, and the others are
			// hidden.
			for (int i = 0; i < 3; i++)
			{
				if (i == index)
				{
					m_FaceCamButtons[i].SetActive(true);
					m_FaceCamButtons[i].GetComponent<GeoButton>().Select();
				}
				else
				{
					m_FaceCamButtons[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// See <see="BaseUIPanel.OnShow"/> for documentation.
	/// </summary>
	protected override void OnShow()
	{
		m_Handled = false;
		// Subscribed on every show and removed in OnHide, so show and hide must stay paired or the
		// handler would run more than once.
		Everyplay.FaceCamRecordingPermission += OnFaceCamPermission;

		GameSession gs = GameSession.instance;
		m_Coinage = gs.coinage;
		m_Gems = gs.gems;

		m_CashText.text = m_Coinage.ToString();
		m_GemsText.text = m_Gems.ToString();

		// The store buttons pulse once the player has at least 100 coins or any gems.
		bool storePulse = (m_Coinage >= 100 || m_Gems > 0);
		m_StorePulserShort.gameObject.SetActive(storePulse);
		m_StorePulserFull.gameObject.SetActive(storePulse);

		bool giftAvailable = gs.giftAvailable;
		m_GiftButton.SetActive(giftAvailable);
		m_GiftPulser.gameObject.SetActive(giftAvailable);

		// The short store button shares the row with the gift button. The full-width one is used
		// when no gift is offered.
		m_StoreButtonShort.SetActive(giftAvailable);
		m_StoreButtonFull.SetActive(!giftAvailable);

		EveryplayManager em = EveryplayManager.instance;
		if (em.everyplayEnabled && em.supported)
		{
			if (em.faceCamSupported)
			{
				int setting = (int)em.faceCamSetting;
				for (int i = 0; i < 3; i++)
				{
					m_FaceCamButtons[i].SetActive(i == setting);
				}

				m_GroupEPNoFace.SetActive(false);
				m_GroupNoEP.SetActive(false);
				m_GroupEPFace.SetActive(true);
			}
			else
			{
				m_GroupEPFace.SetActive(false);
				m_GroupNoEP.SetActive(false);
				m_GroupEPNoFace.SetActive(true);
			}
		}
		else
		{
			m_GroupEPFace.SetActive(false);
			m_GroupEPNoFace.SetActive(false);
			m_GroupNoEP.SetActive(true);
		}

		// The services group is always chosen here, so m_RecordText always points at
		// m_RecordTextServices.
		m_GroupNoServices.SetActive(false);
		m_GroupServicesAuto.SetActive(false);
		m_GroupServices.SetActive(true);
		m_RecordText = m_RecordTextServices;

		// "F1" formats the best distance with one decimal, for example 123.45 becomes "123.5m".
		m_RecordText.text = string.Format("{0}m", gs.bestDistance.ToString("F1"));
		// The rate button appears only after more than 10 races.
		m_RateAppButton.SetActive(gs.raceCount > 10);
	}

	/// <summary>
	/// See <see="BaseUIPanel.OnHide"/> for documentation.
	/// </summary>
	protected override void OnHide()
	{
		Everyplay.FaceCamRecordingPermission -= OnFaceCamPermission;
	}

	/// <summary>
	/// Rewards the player coins.
	/// </summary>
	/// <returns>The coins.</returns>
	/// <param name="value">Value.</param>
	private IEnumerator RewardCoins(int value)
	{
		float lerp = 0;
		m_SourceCoinage = m_Coinage;
		m_TargetCoinage = m_Coinage + value;

		m_CashPulser.loop = true;
		m_CashPulser.Pulse();
		AudioManager.instance.PlayLoopingEffect(AudioManager.SoundEffect.CoinLoop);
		while (lerp < 1f)
		{
			yield return null;
			// Unscaled time keeps the count running while timeScale is zero; the 0.5 rate makes
			// the count take about two seconds whatever the gift size.
			lerp += Time.unscaledDeltaTime * 0.5f;
			if (lerp >= 1f)
			{
				m_Coinage = m_TargetCoinage;
			}
			else
			{
				// The int cast truncates, so the shown value lags the lerp. For example, source
				// 200, target 300 and lerp 0.499 give 249. The branch above makes sure the exact
				// target is shown at the end.
				m_Coinage = (int)Mathf.Lerp(m_SourceCoinage, m_TargetCoinage, lerp);
			}
			m_CashText.text = m_Coinage.ToString();
		}
		m_CashPulser.Stop();
		m_CashPulser.loop = false;
		AudioManager.instance.StopLoopingEffect();

		// Switching to None and back to StartMenu after half a second re-runs OnShow, which
		// reloads coins and gems from GameSession and hides the gift button, so the values
		// animated here are replaced by the stored ones.
		InterfaceManager.instance.SetState(UIPanelHandle.None);
		yield return new WaitForSeconds(0.5f);
		InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
	}

	/// <summary>
	/// Rewards the player gems.
	/// </summary>
	/// <returns>The gems.</returns>
	/// <param name="value">Value.</param>
	private IEnumerator RewardGems(int value)
	{
		// A value of zero or less skips the loop and goes straight to the refresh below. Each gem
		// takes 0.25 seconds, so 8 gems take 2 seconds before the refresh.
		while(value > 0)
		{
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Gem);
			value--;
			m_Gems++;
			m_GemsText.text = m_Gems.ToString();
			m_GemsPulser.Pulse();
			yield return new WaitForSeconds(0.25f);
		}

		InterfaceManager.instance.SetState(UIPanelHandle.None);
		yield return new WaitForSeconds(0.5f);
		InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
	}

	/// <summary>
	/// Refreshes the UI for the main start menu.
	/// </summary>
	/// <returns>The UI.</returns>
	private IEnumerator RefreshUI()
	{
		InterfaceManager.instance.SetState(UIPanelHandle.None);
		yield return new WaitForSeconds(0.5f);
		InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
	}

	/// <summary>
	/// Occurs when receiving a retrival of Everyplay face cam permission state.
	/// </summary>
	/// <param name="granted">If set to <c>true</c> granted.</param>
	private void OnFaceCamPermission(bool granted)
	{
		StartCoroutine(CheckUIGeo());
	}

	/// <summary>
	/// Checks the UI geometry.
	/// </summary>
	/// <returns>The UI geo.</returns>
	private IEnumerator CheckUIGeo()
	{
		// Waits one frame before reading faceCamSetting, so the setting can update after the
		// permission callback.
		yield return null;
		int index = (int)EveryplayManager.instance.faceCamSetting;
		for (int i = 0; i < 3; i++)
		{
			m_FaceCamButtons[i].SetActive(i == index);
		}
	}
}
