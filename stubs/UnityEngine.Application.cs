// Stand-in for the application and screen part of the Unity engine; the host sets the screen and watches for Quit.
using System;

namespace UnityEngine
{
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
