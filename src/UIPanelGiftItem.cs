/*
 * Presents a gift powerup. ShowGift stores the powerup and switches to this panel, and OnShow
 * shows its icon and description. The back button or Cancel then returns to the start menu once,
 * with m_Handled blocking repeats until the next show.
 */
using UnityEngine;
using UnityEngine.UI;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


public class UIPanelGiftItem : BaseUIPanel
{
	[SerializeField]
	private Text m_DescriptionText;

	[SerializeField]
	private IconSwitcher m_Icons;

	private Powerup m_Powerup;
	private bool m_Handled = false;

	//---------------------------------------------------------------------

	public override UIPanelHandle handle { get{ return UIPanelHandle.GiftItem; } }

	//---------------------------------------------------------------------

	public void ShowGift(Powerup powerup)
	{
		// Stored before the state change so OnShow can read it.
		m_Powerup = powerup;
		InterfaceManager.instance.SetState(UIPanelHandle.GiftItem);
	}

	//---------------------------------------------------------------------

	protected override void OnShow()															
	{
		m_Handled = false;

		// Icons start at powerup value 1, so value 1 selects icon 0.
		m_Icons.SelectIconInstant((int)m_Powerup - 1);

		m_DescriptionText.text = PowerupManager.instance.GetDescription(m_Powerup);
	}

	//---------------------------------------------------------------------

	protected override void OnHide()
	{
		// nothing to do
	}

	//---------------------------------------------------------------------

	protected override void OnBackButton()
	{
		if(!m_Handled)
		{
			// The back button behaves exactly like Cancel.
			InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
			m_Handled = true;
		}
	}

	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
	// buttons

	//---------------------------------------------------------------------

	public void OnCancelButtonPress()
	{
		if(!m_Handled)
		{
			InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
			m_Handled = true;
		}
	}

	//---------------------------------------------------------------------
	//---------------------------------------------------------------------
}
