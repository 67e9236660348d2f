// Stand-in for the PlayerPrefsElite secure-prefs plugin. No encryption: values go straight to
// UnityEngine.PlayerPrefs, and a marker key beside each value records that it was set here, with
// which type, which is what the Verify methods check.

using UnityEngine;

public static class PlayerPrefsElite
{
	private const string MARKER_PREFIX = "PlayerPrefsElite.set.";

	private const string TYPE_INT = "int";
	private const string TYPE_FLOAT = "float";
	private const string TYPE_BOOLEAN = "bool";

	private static void Mark(string key, string type)
	{
		PlayerPrefs.SetString(MARKER_PREFIX + key, type);
	}

	private static bool Verify(string key, string type)
	{
		return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(MARKER_PREFIX + key) == type;
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		Mark(key, TYPE_INT);
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static bool VerifyInt(string key)
	{
		return Verify(key, TYPE_INT);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		Mark(key, TYPE_FLOAT);
	}

	public static float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}

	public static bool VerifyFloat(string key)
	{
		return Verify(key, TYPE_FLOAT);
	}

	/// <summary>
	/// Stored as the int 1 or 0.
	/// </summary>
	public static void SetBoolean(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		Mark(key, TYPE_BOOLEAN);
	}

	public static bool GetBoolean(string key)
	{
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static bool VerifyBoolean(string key)
	{
		return Verify(key, TYPE_BOOLEAN);
	}
}
