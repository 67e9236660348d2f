/*
 * Slides a UI panel between its anchored origin, which counts as visible, and an inactive offset.
 * Initialise caches the RectTransform and snaps to one end, and it must run before Show or Hide,
 * which restart the slide from wherever the panel currently is.
 */
using System.Collections;
using UnityEngine;


//---------------------------------------------------------------------
//---------------------------------------------------------------------


public class PanelContents : MonoBehaviour
{
	[SerializeField]
	private Vector2 m_InactivePosition;

	private float m_Visibility;

	private RectTransform m_RectTransform;

	//---------------------------------------------------------------------

	public void Initialise(bool visible)
	{
		m_RectTransform = transform as RectTransform;

		if(visible)
		{
			m_Visibility = 1.0f;
			m_RectTransform.anchoredPosition = Vector2.zero;
		}
		else
		{
			m_Visibility = 0.0f;
			m_RectTransform.anchoredPosition = m_InactivePosition;
		}
	}

	//---------------------------------------------------------------------

	public void Show()
	{
		StopAllCoroutines();
		StartCoroutine(Animate(true));
	}

	//---------------------------------------------------------------------

	public void Hide()
	{
		StopAllCoroutines();
		StartCoroutine(Animate(false));
	}

	//---------------------------------------------------------------------

	private IEnumerator Animate(bool visible)
	{
		float target = visible ? 1.0f : 0.0f;
		// Visibility changes by 2 per unscaled second, so a full slide takes 0.5s even while time
		// is paused; starting from 0.6, a hide takes 0.3s.
		float multiplier = 2.0f;
		if(target < m_Visibility)
		{
			multiplier *= -1;
		}

		while(m_Visibility != target)
		{
			yield return null;

			// Clamp01 lands exactly on 0 or 1, which is what ends the loop's exact equality test.
			m_Visibility = Mathf.Clamp01(m_Visibility + (Time.unscaledDeltaTime * multiplier));
			m_RectTransform.anchoredPosition = Vector2.Lerp(m_InactivePosition, Vector2.zero, m_Visibility);
		}
	}

	//---------------------------------------------------------------------
}
