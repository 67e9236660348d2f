// Stand-in for Unity Ads (namespace UnityEngine.Advertisements). It shows no real ads: a shown ad
// reports its result through the callback at once.

using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		/// <summary>
		/// Called with the result once the ad has closed.
		/// </summary>
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Test hooks: a test may change these; they return to the defaults on EngineLoop.onReset.
		public static bool standInReady = true;
		public static ShowResult standInResult = ShowResult.Finished;

		static Advertisement()
		{
			EngineLoop.onReset += ResetStandIn;
		}

		private static void ResetStandIn()
		{
			standInReady = true;
			standInResult = ShowResult.Finished;
		}

		public static bool IsReady()
		{
			return standInReady;
		}

		/// <summary>
		/// Shows an ad of the given zone. When no ad is ready the callback gets Failed.
		/// </summary>
		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result;
			if (standInReady)
			{
				Debug.Log("stand-in: ad shown (zone " + zoneId + ")");
				result = standInResult;
			}
			else
			{
				Debug.Log("stand-in: no ad ready (zone " + zoneId + ")");
				result = ShowResult.Failed;
			}

			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(result);
			}
		}
	}
}
