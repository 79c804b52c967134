// Stand-ins for the ad services, which are not reached: AdColony's reward videos (one is always
// ready, and showing it reports it watched) and the AdMob banner (showing and hiding it print a line).
using System;
using UnityEngine;

public static class AdColony {
	public static Action<bool, string, int> OnV4VCResult;

	public static bool IsVideoReady (string zoneID) { return true; }

	public static void ShowVideo (string zoneID) {
		Debug.Log ("Reward video of zone " + zoneID + " watched");
		OnV4VCResult?.Invoke (true, zoneID, 1);
	}
}

public static class AdmobBanner {
	public static bool shown;

	public static void Show (string adUnitID) {
		shown = true;
		Debug.Log ("Banner " + adUnitID + " shown");
	}

	public static void Hide () {
		shown = false;
		Debug.Log ("Banner hidden");
	}
}
