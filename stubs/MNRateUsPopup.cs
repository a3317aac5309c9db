// Stand-in for the native rate-us popup: Show prints the popup and the player dismisses it.
using System;
using System.Collections.Generic;

public class MNRateUsPopup
{
	readonly string title, message;
	readonly List<Action> dismissListeners = new List<Action>();

	public MNRateUsPopup(string title, string message, string rate, string decline, string remind)
	{
		this.title = title;
		this.message = message;
	}

	public void SetAppleId(string appleId) {}
	public void SetAndroidAppUrl(string url) {}
	public void AddDeclineListener(Action listener) {}
	public void AddRemindListener(Action listener) {}
	public void AddRateUsListener(Action listener) {}
	public void AddDismissListener(Action listener) { dismissListeners.Add(listener); }

	public void Show()
	{
		Console.WriteLine("popup " + title + ": " + message);
		foreach (var listener in dismissListeners) listener();
	}
}
