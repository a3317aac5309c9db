/*
 * Sends a named game event to Unity Analytics.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsUtil
{
	public static void sendData(string _eventName)
	{
		Analytics.CustomEvent(_eventName, new Dictionary<string, object> { { "gameCount", Common.gameCount } });
	}
}
