using System.Collections;
using UnityEngine;

/// <summary>
/// Twists its object about z and back; with loop set it twists again until stopped. Runs in
/// unscaled time so it works while the race is paused.
/// </summary>
public class PulseTwister : MonoBehaviour
{
	[SerializeField]
	private float m_Angle = 15.0f;

	[SerializeField]
	private float m_Duration = 0.5f;

	public bool loop { get; set; }

	public bool pulsing { get; private set; }

	public void Pulse()
	{
		StopAllCoroutines();
		StartCoroutine(Twist());
	}

	public void Stop()
	{
		StopAllCoroutines();
		pulsing = false;
		transform.localRotation = Quaternion.identity;
	}

	private IEnumerator Twist()
	{
		pulsing = true;
		do
		{
			for(float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / m_Duration)
			{
				transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Sin(t * Mathf.PI * 2.0f) * m_Angle);
				yield return null;
			}
		}
		while(loop);
		Stop();
	}
}
