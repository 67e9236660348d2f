using System.Collections;
using UnityEngine;

/// <summary>
/// Swells its object and lets it settle back; with loop set it swells again until stopped. Runs
/// in unscaled time so it works while the race is paused.
/// </summary>
public class PulseScaler : MonoBehaviour
{
	[SerializeField]
	private float m_Scale = 1.25f;

	[SerializeField]
	private float m_Duration = 0.25f;

	public bool loop { get; set; }

	public bool pulsing { get; private set; }

	public void Pulse()
	{
		StopAllCoroutines();
		StartCoroutine(Swell());
	}

	public void Stop()
	{
		StopAllCoroutines();
		pulsing = false;
		transform.localScale = Vector3.one;
	}

	private IEnumerator Swell()
	{
		pulsing = true;
		do
		{
			for(float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / m_Duration)
			{
				transform.localScale = Vector3.one * Mathf.Lerp(m_Scale, 1.0f, t);
				yield return null;
			}
		}
		while(loop);
		Stop();
	}
}
