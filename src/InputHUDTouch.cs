/*
 * Steers from a horizontal finger slide. A touch in the slide region records its start x and
 * pointer id, drags by that same finger set a turn value from the distance moved, and lifting that
 * finger returns the value to zero. Each frame, CheckInput shapes the value through the
 * sensitivity curve into HandleTurn and the tilt gauge. Activate fits the region and drag scale to
 * the screen, and Deactivate and OnDisable clear any slide under way.
 */
using UnityEngine;
using UnityEngine.EventSystems;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


public class InputHUDTouch : InputHUDBase, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	[SerializeField]
	private RectTransform m_SliderTransform;

	[SerializeField]
	private GameObject m_DashShortButton;
	[SerializeField]
	private GameObject m_DashFullButton;

	[SerializeField]
	private GameObject m_ItemButton;
	
	[SerializeField]
	private Transform m_TiltGauge;

	[SerializeField]
	private AnimationCurve[] m_SensitivityCurves;

	private bool m_Sliding;
	private int m_SlidingID;
	private float m_SliderLeft = 120.0f;
	private float m_SliderTop = 200.0f;
	private float m_TurnValue;
	private float m_SliderStart;
	private float m_InputScale;
	
	private AnimationCurve m_SensitivityCurve;

	//---------------------------------------------------------------------

	public override void Activate()
	{
		base.Activate();

		// Bounds are set for a 480-wide screen and scaled, e.g. at 960 wide the left bound is 240
		// and the top 400.
		float resScale = Screen.width / 480.0f;
		m_SliderTop = 200.0f * resScale;
		m_SliderLeft = 120.0f * resScale;

		m_SensitivityCurve = m_SensitivityCurves[GameSession.instance.sensitivityTouch];

		float dpi = Screen.dpi;
		// A dpi under 10 is treated as unknown, so full lock takes a drag of 30% of the screen
		// width.
		if(dpi < 10.0f)
		{
			m_InputScale = 1.0f / (0.3f * Screen.width);
		}
		else
		{
			float screenWidth = Screen.width;

			float dpiBasedWidth = 0.3f * screenWidth;

			// Take the smallest
			float modifiedWidth = Mathf.Min(dpiBasedWidth, dpi);

			// Full lock takes the shorter of 30% of the width or one inch; e.g. 1080 wide at 440
			// dpi gives 324 pixels, so a 162 pixel drag is 0.5.
			m_InputScale = 1.0f / modifiedWidth;
		}
	}

	//---------------------------------------------------------------------

	public override void Deactivate()
	{
		base.Deactivate();

		m_Sliding = false;
		m_SlidingID = 0;
		m_TurnValue = 0.0f;
	}

	//---------------------------------------------------------------------

	protected override void CheckInput()
	{
		float sign = (m_TurnValue >= 0.0f) ?  1.0f : -1.0f;
		// As with tilt steering, only the magnitude goes through the curve and the sign is
		// restored, so both directions respond alike.
		float turn = m_SensitivityCurve.Evaluate(Mathf.Abs(m_TurnValue)) * sign;
		HandleTurn(turn);
		m_TiltGauge.localScale = new Vector3(-turn, 1.0f, 1.0f);

		base.CheckInput();
	}

	//---------------------------------------------------------------------

	public void OnPointerDown(PointerEventData data)
	{
		if(running && !m_Sliding)
		{
			Vector2 position = data.pointerCurrentRaycast.screenPosition;

			// Only touches right of the left bound and below the top bound start a slide, leaving
			// other areas for buttons; a second finger leaves the slide under way to the first.
			if((position.x >= m_SliderLeft) && (position.y <= m_SliderTop))
			{
				m_Sliding = true;
				m_SlidingID = data.pointerId;
				m_SliderStart = position.x;
				m_TurnValue = 0.0f;
			}
		}
	}

	//---------------------------------------------------------------------

	public void OnDrag(PointerEventData data)
	{
		if(running && m_Sliding)
		{
			if(data.pointerId == m_SlidingID)
			{
				Vector2 pos = data.pointerCurrentRaycast.screenPosition;
				// A finger moving left of its start gives a positive value.
				float raw = m_SliderStart - pos.x;
				m_TurnValue = Mathf.Clamp(raw * m_InputScale, -1.0f, 1.0f);
			}
		}
	}

	//---------------------------------------------------------------------

	public void OnPointerUp(PointerEventData data)
	{
		// Not gated on running, so a slide still ends if the finger lifts after the HUD has
		// stopped.
		if(m_Sliding)
		{
			if(data.pointerId == m_SlidingID)
			{
				m_Sliding = false;
				m_SlidingID = 0;
				m_TurnValue = 0.0f;
			}
		}
	}

	//---------------------------------------------------------------------

	protected override void SetItemButtonState(bool enabled)
	{
		m_ItemButton.gameObject.SetActive(enabled);
		m_DashShortButton.gameObject.SetActive(enabled);
		m_DashFullButton.gameObject.SetActive(!enabled);
	}

	//---------------------------------------------------------------------

	private void OnDisable()
	{
		// Hiding the object, as SetFocus does, also clears any slide under way, so the old turn
		// value is not kept.
		m_Sliding = false;
		m_SlidingID = 0;
		m_TurnValue = 0.0f;
	}

	//---------------------------------------------------------------------
}
