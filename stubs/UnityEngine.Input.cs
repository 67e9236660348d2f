// Stand-in for the input part of the Unity engine: axes, keys and the gyroscope, all set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	// Values as in Unity.
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319
	}

	public class Gyroscope
	{
		public bool enabled
		{
			get;
			set;
		}

		// Set by the host.
		public Quaternion attitude
		{
			get;
			set;
		} = Quaternion.identity;
	}

	public static class Input
	{
		private static readonly Dictionary<string, float> m_Axes = new Dictionary<string, float>();
		private static readonly HashSet<KeyCode> m_KeysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> m_KeysHeld = new HashSet<KeyCode>();
		private static readonly Gyroscope m_Gyro = new Gyroscope();

		public static Gyroscope gyro
		{
			get { return m_Gyro; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return m_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return m_KeysDown.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return m_KeysHeld.Contains(key) || m_KeysDown.Contains(key);
		}

		// Host side: the axis keeps this value until set again.
		public static void SetAxis(string axisName, float value)
		{
			m_Axes[axisName] = value;
		}

		// Host side: GetKeyDown (and GetKey) are true for the next frame only.
		public static void PressKey(KeyCode key)
		{
			m_KeysDown.Add(key);
		}

		// Host side: GetKey stays true while held.
		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
			{
				m_KeysHeld.Add(key);
			}
			else
			{
				m_KeysHeld.Remove(key);
			}
		}

		internal static void EndFrame()
		{
			m_KeysDown.Clear();
		}

		internal static void ResetState()
		{
			m_Axes.Clear();
			m_KeysDown.Clear();
			m_KeysHeld.Clear();
			m_Gyro.enabled = false;
			m_Gyro.attitude = Quaternion.identity;
		}
	}
}
