using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one icon of a set; SelectIcon pops the new one in, SelectIconInstant just switches.
/// </summary>
public class IconSwitcher : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_Icons;

	[SerializeField]
	private float m_PopDuration = 0.2f;

	public int count { get { return m_Icons.Length; } }

	public void SelectIconInstant(int index)
	{
		StopAllCoroutines();
		for(int i = 0; i < m_Icons.Length; i++)
		{
			m_Icons[i].SetActive(i == index);
			m_Icons[i].transform.localScale = Vector3.one;
		}
	}

	public void SelectIcon(int index)
	{
		SelectIconInstant(index);
		StartCoroutine(PopIn(m_Icons[index].transform));
	}

	private IEnumerator PopIn(Transform icon)
	{
		for(float t = 0.0f; t < 1.0f; t += Time.unscaledDeltaTime / m_PopDuration)
		{
			icon.localScale = Vector3.one * t;
			yield return null;
		}
		icon.localScale = Vector3.one;
	}
}
