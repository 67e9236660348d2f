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

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("warning: " + Format(message));
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("error: " + Format(message));
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("exception: " + exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		private static string Format(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
