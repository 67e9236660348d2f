// Stand-in for the PlayerPrefs part of the Unity engine, kept in a text file so later runs see earlier values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// File format, one entry a line: a type letter (i, f or s), a tab, the key, a tab, the value;
	// backslash, tab, carriage return and newline are escaped as \\, \t, \r and \n.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		private static string m_FilePath = "player.prefs";
		private static bool m_Loaded;

		// Relative paths are taken from the current directory. Changing it reloads on next use.
		public static string filePath
		{
			get { return m_FilePath; }
			set
			{
				m_FilePath = value;
				m_Loaded = false;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value = Get(key);
			return value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value = Get(key);
			return value is float ? (float)value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value = Get(key) as string;
			return value ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void Save()
		{
			Load();
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> entry in m_Values)
			{
				string type;
				string value;
				if (entry.Value is int)
				{
					type = "i";
					value = ((int)entry.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (entry.Value is float)
				{
					type = "f";
					value = ((float)entry.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "s";
					value = (string)entry.Value;
				}
				text.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string directory = Path.GetDirectoryName(Path.GetFullPath(m_FilePath));
			if (!string.IsNullOrEmpty(directory))
			{
				Directory.CreateDirectory(directory);
			}
			File.WriteAllText(m_FilePath, text.ToString());
		}

		internal static void ResetCache()
		{
			m_Values.Clear();
			m_Loaded = false;
		}

		private static object Get(string key)
		{
			Load();
			object value;
			return key != null && m_Values.TryGetValue(key, out value) ? value : null;
		}

		private static void Set(string key, object value)
		{
			Load();
			m_Values[key] = value;
			// Each set rewrites the whole file, unlike Unity, which keeps changes in memory until
			// Save or quit.
			Save();
		}

		private static void Load()
		{
			if (m_Loaded)
			{
				return;
			}
			m_Loaded = true;
			m_Values.Clear();
			if (!File.Exists(m_FilePath))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(m_FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i":
						int i;
						if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
						{
							m_Values[key] = i;
						}
						break;
					case "f":
						float f;
						if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
						{
							m_Values[key] = f;
						}
						break;
					case "s":
						m_Values[key] = value;
						break;
				}
			}
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		private static string Unescape(string text)
		{
			StringBuilder result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					i++;
					switch (text[i])
					{
						case 'n': result.Append('\n'); break;
						case 'r': result.Append('\r'); break;
						case 't': result.Append('\t'); break;
						default: result.Append(text[i]); break;
					}
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}
	}
}
