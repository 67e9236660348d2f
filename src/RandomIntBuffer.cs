/*
 * Fills m_Count random ints in Awake and hands them out in a repeating cycle. The int overload of
 * Random.Range excludes m_Max, so values run from m_Min to m_Max-1.
 */
using UnityEngine;

public class RandomIntBuffer : MonoBehaviour
{
	[SerializeField]
	private int m_Min;

	[SerializeField]
	private int m_Max;

	private int[] m_Buffer;

	[SerializeField]
	private int m_Count = 100;

	private int m_Index = -1;

	private void Awake()
	{
		m_Buffer = new int[m_Count];
		for(int n = 0; n < m_Count; n ++)
		{
			m_Buffer[n] = Random.Range(m_Min, m_Max);
		}
	}

	public int GetValue()
	{
		// The index starts at -1, so the first call returns element 0; after element m_Count-1 the
		// index wraps back to 0.
		m_Index ++;
		if(m_Index >= m_Count)
		{
			m_Index -= m_Count;
		}
		return m_Buffer[m_Index];
	}
}
