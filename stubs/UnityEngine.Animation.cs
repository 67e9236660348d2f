// Stand-in for the animation part of the Unity engine: curves and an Animator that only records its parameters.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public struct Keyframe
	{
		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time
		{
			get { return m_Time; }
		}

		public float value
		{
			get { return m_Value; }
		}

		public float inTangent
		{
			get { return m_InTangent; }
		}

		public float outTangent
		{
			get { return m_OutTangent; }
		}
	}

	public class AnimationCurve
	{
		private readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			if (keys != null)
			{
				foreach (Keyframe key in keys)
				{
					Insert(key);
				}
			}
		}

		private int Insert(Keyframe key)
		{
			int index = 0;
			while (index < m_Keys.Count && m_Keys[index].time <= key.time)
			{
				index++;
			}
			m_Keys.Insert(index, key);
			return index;
		}

		// Clamped outside the keys; cubic Hermite between keys using the out tangent of the left
		// key and the in tangent of the right one (an infinite tangent holds the left value).
		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0)
			{
				return 0f;
			}
			if (time <= m_Keys[0].time)
			{
				return m_Keys[0].value;
			}
			if (time >= m_Keys[count - 1].time)
			{
				return m_Keys[count - 1].value;
			}
			int right = 1;
			while (m_Keys[right].time < time)
			{
				right++;
			}
			Keyframe k0 = m_Keys[right - 1];
			Keyframe k1 = m_Keys[right];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
			{
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			}
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
			{
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			}
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}

	// No state machine: parameters are stored and the last trigger is recorded for the host.
	public class Animator : Behaviour
	{
		private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		private readonly HashSet<int> m_Triggers = new HashSet<int>();

		// Hash of the last trigger set, 0 before any.
		public int lastTrigger
		{
			get;
			private set;
		}

		public bool isInitialized
		{
			get { return isActiveAndEnabled; }
		}

		// CRC-32 of the name: stable across runs.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return unchecked((int)~crc);
		}

		public void SetTrigger(int id)
		{
			m_Triggers.Add(id);
			lastTrigger = id;
		}

		public void SetFloat(int id, float value)
		{
			m_Floats[id] = value;
		}
	}
}
