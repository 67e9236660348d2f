// Stand-in for the input part of the Unity engine: axes, keys and the gyroscope, all set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	// Values as in Unity.
	public enum KeyCode
	{
		None = 0,
		Escape = 27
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
		private static readonly Gyroscope m_Gyro = new Gyroscope();

		public static Gyroscope gyro
		{
			get { return m_Gyro; }
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return m_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return m_KeysDown.Contains(key);
		}

		// Host side: the axis keeps this value until set again.
		public static void SetAxis(string axisName, float value)
		{
			m_Axes[axisName] = value;
		}

		// Host side: GetKeyDown is true for the next frame only.
		public static void PressKey(KeyCode key)
		{
			m_KeysDown.Add(key);
		}

		internal static void EndFrame()
		{
			m_KeysDown.Clear();
		}

		internal static void ResetState()
		{
			m_Axes.Clear();
			m_KeysDown.Clear();
			m_Gyro.enabled = false;
			m_Gyro.attitude = Quaternion.identity;
		}
	}
}
