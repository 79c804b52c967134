using UnityEngine;

/// <summary>
/// The ads that the menus show: AdColony's reward video and the AdMob banner.
/// </summary>
public static class Utility {

	private const string adColonyZoneID = "YOUR_ADCOLONY_ZONE_ID";
	private const string admobBannerID = "YOUR_ADMOB_BANNER_ID";

	public static bool IsAdColonyRewardAdAvailable () {
		return AdColony.IsVideoReady (adColonyZoneID);
	}

	// The result comes back through AdColony.OnV4VCResult.
	public static void ShowAdColonyRewardAd () {
		AdColony.ShowVideo (adColonyZoneID);
	}

	public static void ShowAdmobBanner () {
		if (PlayerPrefs.GetInt ("RemoveAds") != 1) {
			AdmobBanner.Show (admobBannerID);
		}
	}

	public static void HideAdmobBanner () {
		AdmobBanner.Hide ();
	}
}
