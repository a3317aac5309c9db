/*
 * Keeps the daily reminder in step with the notification setting: scheduled while it is on,
 * cancelled while it is off. This build has no device notification centre, so the schedule is
 * held in isScheduled and written to the log.
 */
using UnityEngine;

public class LocalNotification
{
	public static bool isScheduled;

	public static void setup()
	{
		isScheduled = Common.notifState;
		Debug.Log(isScheduled ? "daily reminder scheduled" : "daily reminder cancelled");
	}
}
