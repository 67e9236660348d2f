/*
 * Shows only the icon for the held powerup whenever this object is enabled, and hides them all on
 * disable.
 */
using UnityEngine;

public class UseItemButtonIcons : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_Icons;

	//---------------------------------------------------------------------

	private void OnEnable()
	{
		// A value of 0 gives -1, which matches no icon, so all icons stay hidden.
		int selection = ((int)GameSession.instance.inventory) - 1;

		for(int i = 0; i < m_Icons.Length; i++)
		{
			m_Icons[i].SetActive(i == selection);
		}
	}

	//---------------------------------------------------------------------

	private void OnDisable()
	{
		for(int i = 0; i < m_Icons.Length; i++)
		{
			m_Icons[i].SetActive(false);
		}
	}

	//---------------------------------------------------------------------
}
