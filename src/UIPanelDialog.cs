/*
 * Shows a modal message with a Yes button and, optionally, a No button, each with a selectable
 * icon. ShowDialog stores the request in static fields and asks the interface manager to switch to
 * this panel. OnShow lays out the buttons from those fields, a press runs the matching callback
 * once, and OnHide resets the fields to their defaults. Moving on from the dialog is left to the
 * callbacks.
 */
using System;
using FullInspector;
using UnityEngine;
using UnityEngine.UI;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


[fiInspectorOnly]
public class UIPanelDialog : BaseUIPanel
{
	public enum NoIcon
	{
		Cross
	}

	//---------------------------------------------------------------------

	public enum YesIcon
	{
		Tick, Star
	}

	[SerializeField]
	private Text m_Description;

	[SerializeField]
	private GameObject m_YesButtonFull;

	[SerializeField]
	private GameObject m_YesButtonShort;

	[SerializeField]
	private GameObject m_NoButton;

	[SerializeField]
	private GameObject[] m_YesObjects;

	[SerializeField]
	private GameObject[] m_NoObjects;

	/// <summary>
	/// Static, so a request can be stored by callers that hold no reference to the panel.
	/// </summary>
	private static string s_Message;
	private static Action s_OnYes;
	private static Action s_OnNo;
	private static YesIcon s_IconYes = YesIcon.Tick;
	private static NoIcon s_IconNo = NoIcon.Cross;

	/// <summary>
	/// Set by the first press so that repeated presses do nothing until the next show.
	/// </summary>
	private bool m_Handled = false;

	//---------------------------------------------------------------------

	public override UIPanelHandle handle { get { return UIPanelHandle.DialogPopup; } }

	//---------------------------------------------------------------------

	protected override void OnShow()
	{
		m_Handled = false;
		m_Description.text = s_Message;

		// With no No callback, a single full-width Yes is shown and the icon objects are left as
		// they were.
		if(s_OnNo == null)
		{
			m_YesButtonShort.SetActive(false);
			m_YesButtonFull.SetActive(true);
			m_NoButton.SetActive(false);
		}
		else
		{
			m_YesButtonShort.SetActive(true);
			m_YesButtonFull.SetActive(false);
			m_NoButton.SetActive(true);

			for(int i = 0; i < m_YesObjects.Length; i++)
			{
				// Icons are picked by enum value, so the array order must match: Tick is 0 and
				// Star is 1.
				m_YesObjects[i].SetActive(i == (int)s_IconYes);
			}

			for(int i = 0; i < m_NoObjects.Length; i++)
			{
				m_NoObjects[i].SetActive(i == (int)s_IconNo);
			}
		}		
	}

	//---------------------------------------------------------------------

	protected override void OnHide()
	{
		// Runs before the reset, so it hides the icons that were shown.
		m_YesObjects[(int)s_IconYes].SetActive(false);
		// Each array must hold an entry for every icon value in use, since these lookups index
		// them directly.
		m_NoObjects[(int)s_IconNo].SetActive(false);

		s_Message = string.Empty;
		s_OnYes = null;
		s_OnNo = null;
		s_IconYes = YesIcon.Tick;
		s_IconNo = NoIcon.Cross;
	}

	//---------------------------------------------------------------------

	protected override void OnBackButton()
	{
		// Back acts as No. Without a No callback the one button only closes the dialog (each such
		// caller's Yes returns to its panel), so back presses that; marking it handled alone
		// would leave the dialog up with its button dead.
		if(s_OnNo == null)
		{
			OnButtonPressYes();
		}
		else
		{
			OnButtonPressNo();
		}
	}


	//---------------------------------------------------------------------
	//---------------------------------------------------------------------


	public static void ShowDialog(string message, Action onYes)
	{
		// Single-button form, with no No callback and the default icons.
		ShowDialog(message, onYes, null, YesIcon.Tick, NoIcon.Cross);
	}

	//---------------------------------------------------------------------

	public static void ShowDialog(string message, Action onYes, Action onNo, YesIcon iconYes, NoIcon iconNo)
	{
		s_Message = message;
		s_OnYes = onYes;
		s_OnNo = onNo;
		s_IconYes = iconYes;
		s_IconNo = iconNo;

		// The fields are filled before this call so they are in place when OnShow reads them.
		InterfaceManager.instance.SetState(UIPanelHandle.DialogPopup);
	}


	//---------------------------------------------------------------------
	//---------------------------------------------------------------------

	public void OnButtonPressYes()
	{
		if(!m_Handled)
		{
			m_Handled = true;
			if(s_OnYes != null)
			{
				// The callback runs before the sound, and the panel stays shown unless the
				// callback changes state.
				s_OnYes();
			}

			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		}
	}

	//---------------------------------------------------------------------

	public void OnButtonPressNo()
	{
		if(!m_Handled)
		{
			m_Handled = true;
			if(s_OnNo != null)
			{
				s_OnNo();
			}

			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		}
	}

	//---------------------------------------------------------------------
}
