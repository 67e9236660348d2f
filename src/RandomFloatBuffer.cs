/*
 * Fills m_Count random floats between m_Min and m_Max in Awake and hands them out in a repeating
 * cycle, so the sequence repeats every m_Count calls.
 */
using UnityEngine;

public class RandomFloatBuffer : MonoBehaviour
{
	[SerializeField]
	private float m_Min;

	[SerializeField]
	private float m_Max;

	private float[] m_Buffer;

	[SerializeField]
	private int m_Count = 100;

	private int m_Index = -1;

	private void Awake()
	{
		m_Buffer = new float[m_Count];
		for(int n = 0; n < m_Count; n ++)
		{
			m_Buffer[n] = Random.Range(m_Min, m_Max);
		}
	}

	public float GetValue()
	{
		// The index starts at -1, so the first call returns element 0, and the call after the last
		// element wraps back to 0.
		m_Index ++;
		if(m_Index >= m_Count)
		{
			m_Index -= m_Count;
		}
		return m_Buffer[m_Index];
	}
}
