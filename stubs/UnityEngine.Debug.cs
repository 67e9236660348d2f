// Stand-in for the logging part of the Unity engine: Debug writes to the console.
using System;

namespace UnityEngine
{
	// Log goes to stdout prefixed "log: "; warnings, errors and exceptions go to stderr.
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine("log: " + Format(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("error: " + Format(message));
		}

		private static string Format(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
