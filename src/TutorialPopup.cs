using System.Collections;
using UnityEngine;

/// <summary>
/// A steering tutorial per controller, shown at the start of a race until it has been seen once.
/// </summary>
public class TutorialPopup : MonoBehaviour
{
	private const string KEY_SEEN = "tutorialSeen";

	/// <summary>
	/// Indexed by GameSession.Controller.
	/// </summary>
	[SerializeField]
	private GameObject[] m_Popups;
	[SerializeField]
	private float m_Duration = 4f;

	public static TutorialPopup instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	public void ShowControllerTutorial(GameSession.Controller controller)
	{
		string key = KEY_SEEN + controller;
		if(!(PlayerPrefsElite.VerifyBoolean(key) && PlayerPrefsElite.GetBoolean(key)))
		{
			PlayerPrefsElite.SetBoolean(key, true);
			StopAllCoroutines();
			StartCoroutine(ShowPopup(m_Popups[(int)controller]));
		}
	}

	public void ResetControllerTutorial(GameSession.Controller controller)
	{
		PlayerPrefsElite.SetBoolean(KEY_SEEN + controller, false);
	}

	private IEnumerator ShowPopup(GameObject popup)
	{
		popup.SetActive(true);
		yield return new WaitForSeconds(m_Duration);
		popup.SetActive(false);
	}
}
