/*
 * Steers from the horizontal gamepad axis, with the response blended between an arcsine curve and
 * the raw value by a weight chosen from the gamepad sensitivity setting.
 */
using UnityEngine;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


public class InputHUDGamepad : InputHUDBase
{
	[SerializeField]
	private GameObject m_ItemButton;

	[SerializeField]
	private float[] m_LinearCtrlWeight;

	private int m_Sensitivity = 0;
	private float m_InverseTurnLimit;

	//---------------------------------------------------------------------

	public override void Activate()
	{
		// 2/π maps the ±π/2 range of Asin to ±1; e.g. raw 0.5 gives Asin 0.524, times 0.637 =
		// 0.333, and a weight of 0.5 then gives 0.417, about 37.5 degrees.
		m_InverseTurnLimit = 1.0f / (Mathf.PI * 0.5f);
		// Must be a valid index into m_LinearCtrlWeight, which CheckInput reads every frame.
		m_Sensitivity = GameSession.instance.sensitivityGamepad;

		base.Activate();
	}

	//---------------------------------------------------------------------

	protected override void CheckInput()
	{
		// Negated, so pushing right yields a negative turn.
		float raw = -Input.GetAxis("Horizontal");
		float circ = Mathf.Asin(raw) * m_InverseTurnLimit;
		// The weight for the gamepad sensitivity setting blends the curved and linear responses; a
		// weight of 1 is purely linear.
		float weighted = Mathf.Lerp(circ, raw, m_LinearCtrlWeight[m_Sensitivity]);

		HandleTurn(weighted);	
		
		base.CheckInput();
	}

	//---------------------------------------------------------------------

	protected override void SetItemButtonState(bool enabled)
	{
		m_ItemButton.SetActive(enabled);
	}

	//---------------------------------------------------------------------
}
