using UnityEngine;

/// <summary>
/// The full-screen backdrop behind the splash screen.
/// </summary>
public class ScreenBackground : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Background;

	public static ScreenBackground instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	public void Show()
	{
		m_Background.SetActive(true);
	}

	public void Hide()
	{
		m_Background.SetActive(false);
	}
}
