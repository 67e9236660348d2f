/*
 * Closes a run. One frame after showing, it splits the session's coins and gems into this run's
 * takings and the earlier bank, and sets up the advert counter and bonus. Retry, or an advert that
 * ends without reward, counts the takings into the bank; a watched advert first applies the bonus.
 * Once counting ends, or straight away when there is nothing to count, EndRun moves to the
 * new-record panel or the start menu. m_Handled keeps a second press from starting another count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


public class UIPanelGameOver : BaseUIPanel
{
	[SerializeField]
	private Text m_CashText;

	[SerializeField]
	private PulseScaler m_CashPulser;

	[SerializeField]
	private Text m_BankText;

	[SerializeField]
	private PulseScaler m_BankPulser;

	[SerializeField]
	private Text m_GemsText;

	[SerializeField]
	private PulseScaler m_GemsPulser;

	[SerializeField]
	private Text m_GemBankText;

	[SerializeField]
	private PulseScaler m_GemBankPulser;

	[SerializeField]
	private Text m_TimeText;

	[SerializeField]
	private PulseTwister m_TimePulser;

	[SerializeField]
	private Text m_AdBonusText;

	[SerializeField]
	private Text m_AdCountText;

	[SerializeField]
	private PulseTwister m_AdCountPulser;

	[SerializeField]
	private Image m_AdCountImage;

	[SerializeField]
	private Color m_AdCountColourZero;

	[SerializeField]
	private Color m_AdCountColourNon0;

	/// <summary>
	/// Cleared on show and set once a run-ending action starts.
	/// </summary>
	private bool m_Handled = false;
	private bool m_Multiplied = false;

	private int m_AdCount;
	private int m_Coinage;
	private int m_Bank;
	private int m_Gems;
	private int m_GemBank;

	//---------------------------------------------------------------------

	public override UIPanelHandle handle { get { return UIPanelHandle.GameOverMenu; } }

	//---------------------------------------------------------------------

	protected override void OnBackButton()
	{
		OnButtonPressRetry();
	}

	//---------------------------------------------------------------------

	public void OnButtonPressRetry()
	{
		if(!m_Handled)
		{
			// Only coins are checked here: with none, EndRun runs at once, even if gems were won.
			if(m_Coinage > 0)
			{
				GameSession.instance.FinaliseRaceDetails();
				StartCoroutine(RewardCash(false));
			}
			else
			{
				EndRun();
			}

			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
			m_Handled = true;
		}
	}

	//---------------------------------------------------------------------

	public void OnButtonPressAdvert()
	{
		if(!m_Handled)
		{
			if(m_AdCount > 0)
			{
				// The counter shows one fewer as soon as the advert is requested.
				m_AdCountText.text = (m_AdCount - 1).ToString();
				GameSession.instance.ShowAd(DoRewardAd, DoDismissAd, m_Multiplied);
				m_Handled = true;
			}
			else
			{
				// With no adverts left, or none available, only an alert plays, and m_Handled
				// stays clear so the press can be repeated.
				AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Alert);
				m_AdCountPulser.Pulse();
			}
		}
	}

	//---------------------------------------------------------------------

	protected override void OnShow()
	{
		m_Handled = false;
		StartCoroutine(DelayedInit());
	}

	//---------------------------------------------------------------------

	protected override void OnHide()
	{
		m_AdCountPulser.loop = false;
		m_TimePulser.gameObject.SetActive(false);
	}

	//---------------------------------------------------------------------

	private void DoRewardAd()
	{
		StartCoroutine(RewardCash(true));
	}

	//---------------------------------------------------------------------

	private void DoDismissAd()
	{
		// Counts if either coins or gems were won; otherwise the run ends at once.
		if((m_Coinage > 0) || (m_Gems > 0))
		{
			StartCoroutine(RewardCash(false));
		}
		else
		{
			EndRun();
		}
	}

	//---------------------------------------------------------------------

	private IEnumerator DelayedInit()
	{
		yield return null;

		GameSession session = GameSession.instance;

		m_Coinage = session.raceCoinage;
		// The session totals already include this run, so the earlier bank is the difference: 150
		// coins with 30 from the run shows 30 and 120.
		m_Bank = session.coinage - m_Coinage;
		m_CashText.text = m_Coinage.ToString();
		m_BankText.text = m_Bank.ToString();

		m_Gems = session.raceGems;
		m_GemBank = session.gems - m_Gems;
		m_GemsText.text = m_Gems.ToString();
		m_GemBankText.text = m_GemBank.ToString();

		bool loopAdCounter = true;

		m_AdCount = session.adCount;
		if(m_AdCount == 0)
		{
			m_AdCountImage.color = m_AdCountColourZero;
			loopAdCounter = false;
		}
		else
		{
			m_AdCountImage.color = m_AdCountColourNon0;

			// When adverts are left but none is available, the count is forced to zero so the
			// advert button only alerts, and the counter shows "!".
			if(!session.adAvailable)
			{
				// captured m_AdCount by value for T&C purposes.
				m_AdCount = 0;

				m_AdCountText.text = "!";
				loopAdCounter = false;
			}
			else
			{
				m_AdCountText.text = m_AdCount.ToString();
			}
		}

		m_AdCountPulser.loop = loopAdCounter;
		if(loopAdCounter)
		{
			m_AdCountPulser.Pulse();
		}

		const string AD_BONUS_TEXT_MULTIPLY = "2x";
		const string AD_BONUS_TEXT_ADD = "+10";
		const int AD_BONUS_AMOUNT = 10;
		// Doubling is offered from 10 coins and adding 10 below that: 4 coins would become 14 and
		// 25 would become 50, while exactly 10 gives 20 either way.
		if(m_Coinage >= AD_BONUS_AMOUNT)
		{
			// multiply
			m_Multiplied = true;
			m_AdBonusText.text = AD_BONUS_TEXT_MULTIPLY;
		}
		else
		{
			// add 10
			m_Multiplied = false;
			m_AdBonusText.text = AD_BONUS_TEXT_ADD;
		}


		// Progress is shown to one decimal, e.g. 1234.56 shows as 1234.6m; the pulsing marker
		// appears only for a record distance.
		m_TimeText.text = string.Format("{0:F1}m", PlayerController.instance.progress);
		m_TimePulser.gameObject.SetActive(session.isRecordDistance);
	}

	//-------------------------------------------------------------------

	private int m_SourceBank;
	private int m_TargetBank;
	private int m_SourceCoinage;
	private int m_TargetCoinage;
	
	/// <summary>
	/// Waits half a second, applies any advert bonus, counts coins into the bank, then gems, and
	/// then ends the run.
	/// </summary>
	private IEnumerator RewardCash(bool watched)
	{
		yield return new WaitForSeconds(0.5f);

		const int AD_BONUS_AMOUNT = 10;
		if(watched)
		{
			if(m_Multiplied)
			{
				m_Coinage *= 2;
			}
			else
			{
				m_Coinage += AD_BONUS_AMOUNT;
			}
		}

		// Under 8 coins, they move one at a time every 0.25s, so 5 coins take 1.25s; from 8 up,
		// the totals roll together over 2 unscaled seconds.
		if(m_Coinage < 8)
		{
			while(m_Coinage > 0)
			{
				AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Coin);

				m_Coinage--;
				m_Bank++;

				m_CashText.text = m_Coinage.ToString();
				m_BankText.text = m_Bank.ToString();

				m_CashPulser.Pulse();
				m_BankPulser.Pulse();

				yield return new WaitForSeconds(0.25f);
			}
		}
		else
		{
			float lerp = 0.0f;

			m_SourceCoinage = m_Coinage;
			m_TargetCoinage = 0;

			m_SourceBank = m_Bank;
			m_TargetBank = m_Bank  + m_Coinage;

			m_CashPulser.loop = true;
			m_CashPulser.Pulse();

			m_BankPulser.loop = true;
			m_BankPulser.Pulse();

			AudioManager.instance.PlayLoopingEffect(AudioManager.SoundEffect.CoinLoop);

			while(lerp < 1.0f)
			{
				yield return null;

				lerp += Time.unscaledDeltaTime * 0.5f;

				if(lerp >= 1.0f)
				{
					// The last step snaps to the targets, since int truncation of the lerp can
					// leave the pair off: at lerp 0.51 from 30 and 120, coinage is 14 and bank
					// 135.
					m_Coinage = m_TargetCoinage;
					m_Bank = m_TargetBank;
				}
				else
				{
					m_Coinage = (int)Mathf.Lerp(m_SourceCoinage, m_TargetCoinage, lerp);
					m_Bank = (int)Mathf.Lerp(m_SourceBank, m_TargetBank, lerp);
				}

				m_CashText.text = m_Coinage.ToString();
				m_BankText.text = m_Bank.ToString();
			}

			m_CashPulser.Stop();
			m_CashPulser.loop = false;

			m_BankPulser.Stop();
			m_BankPulser.loop = false;

			AudioManager.instance.StopLoopingEffect();
		}

		// Gems always move one at a time, starting half a second after the coins finish.
		if(m_Gems > 0)
		{
			yield return new WaitForSeconds(0.5f);

			while(m_Gems > 0)
			{
				AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Gem);

				m_Gems--;
				m_GemBank++;

				m_GemsText.text = m_Gems.ToString();
				m_GemBankText.text = m_GemBank.ToString();

				m_GemsPulser.Pulse();
				m_GemBankPulser.Pulse();

				yield return new WaitForSeconds(0.25f);
			}
		}

		yield return new WaitForSeconds(0.5f);
		EndRun();
	}
	
	//---------------------------------------------------------------------

	private void EndRun()
	{
		GameSession session = GameSession.instance;

		// The same flag decides at show time whether the record marker is shown.
		if(session.isRecordDistance)
		{
			InterfaceManager.instance.SetState(UIPanelHandle.NewRecord);
		}
		else
		{
			InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
		}
	}
}
