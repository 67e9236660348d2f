// Stand-in for the application and screen part of the Unity engine; the host sets the screen and watches for Quit.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public static class Application
	{
		// Raised by Quit; the host ends its run on it.
		public static event Action quitting;

		public static bool quitRequested
		{
			get;
			private set;
		}

		public static bool isShowingSplashScreen
		{
			get { return false; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		// The game is a phone game: Android unless the host says otherwise.
		public static RuntimePlatform platform
		{
			get;
			set;
		} = RuntimePlatform.Android;

		public static void Quit()
		{
			quitRequested = true;
			Action handler = quitting;
			if (handler != null)
			{
				handler();
			}
		}

		internal static void ResetState()
		{
			quitRequested = false;
			platform = RuntimePlatform.Android;
		}
	}

	// Sizes in pixels, set by the host.
	public static class Screen
	{
		public static int width
		{
			get;
			set;
		} = 720;

		public static int height
		{
			get;
			set;
		} = 1280;

		public static float dpi
		{
			get;
			set;
		} = 320f;

		internal static void ResetState()
		{
			width = 720;
			height = 1280;
			dpi = 320f;
		}
	}
}
