// Stand-in for the device's notifications (the Etcetera plug-in for Android): the schedule is kept
// in memory and each notification printed. The start can open one (openNotification), which is then
// reported once as the notification that opened the game.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroidManager {
	public static Action<string> notificationReceivedEvent;
}

public static class EtceteraAndroid {
	static readonly Dictionary<int, string> scheduled = new Dictionary<int, string> ();
	static int lastID;
	static string opener;

	/// <summary>Returns the notification's new id.</summary>
	public static int scheduleNotification (int delaySeconds, string text, string title, string ticker, string extraData, int requestCode) {
		scheduled[++lastID] = extraData;
		Debug.Log ("Notification " + lastID + " in " + delaySeconds + " s: " + title + " - " + text);
		return lastID;
	}

	public static void cancelNotification (int notificationID) {
		scheduled.Remove (notificationID);
	}

	public static void checkForNotifications () {
		string extraData = opener;
		opener = null;
		if (extraData != null) EtceteraAndroidManager.notificationReceivedEvent?.Invoke (extraData);
	}

	/// <summary>Not the plug-in's: the user opens a scheduled notification; false if none has that id.</summary>
	public static bool openNotification (int notificationID) {
		if (!scheduled.Remove (notificationID, out string extraData)) return false;
		opener = extraData;
		return true;
	}
}
