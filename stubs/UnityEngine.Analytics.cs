// Stand-in for the analytics part of the Unity engine (UnityEngine.Analytics): events are logged, not sent.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform
	}

	public static class Analytics
	{
		// Logged through Debug.Log as "Analytics: name {key=value, ...}".
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			StringBuilder text = new StringBuilder("Analytics: ").Append(customEventName).Append(" {");
			if (eventData != null)
			{
				bool first = true;
				foreach (KeyValuePair<string, object> entry in eventData)
				{
					if (!first)
					{
						text.Append(", ");
					}
					first = false;
					text.Append(entry.Key).Append('=').Append(entry.Value);
				}
			}
			text.Append('}');
			Debug.Log(text.ToString());
			return AnalyticsResult.Ok;
		}
	}
}
