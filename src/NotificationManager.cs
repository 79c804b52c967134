/*
 * Schedules five delayed Android local notifications when the app pauses or quits, and cancels
 * them when it resumes, remembering each scheduled id in PlayerPrefs along with a rising counter.
 * When the plugin's received event returns a notification, its "counter:id" payload is parsed. A
 * payload whose counter is above LastNotification credits coins and raises a reward popup drawn in
 * OnGUI. Init creates the single persistent instance and stores the skin that OnGUI uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour {

	private bool isRewardAvailable = false;
	private static bool instantiated = false;

	private float screenWidth;
	private float screenHeight;
	private float gridWidth;
	private float gridHeight;
	private int coinToGive = -1;
	private static GUISkin skin = null;
	private static Dictionary<string, int> notificationIds;

	void Awake() {
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		// The layout grid is 1/40 of the width by 1/20 of the height, taken once here; an 800x480
		// screen gives cells of 20 by 24 pixels.
		gridWidth = screenWidth * 0.025f;
		gridHeight = screenHeight * 0.05f;
		
		isRewardAvailable = false;
		coinToGive = -1;
		// The counter starts at 1 and LastNotification at 0, so the first scheduled notification
		// already counts as newer than any handled one.
		if(!PlayerPrefs.HasKey("NotificationID")) PlayerPrefs.SetInt("NotificationID", 1);
		if(!PlayerPrefs.HasKey("LastNotification")) PlayerPrefs.SetInt("LastNotification", 0);
	}

	public static void Init(GUISkin skinToUse) {
		// A static flag guards creation, so later calls do nothing and only the first skin is
		// kept.
		if(!instantiated) {
			instantiated = true;
			GameObject managerObject = new GameObject();
			managerObject.AddComponent<NotificationManager>();
			DontDestroyOnLoad(managerObject);
			skin = skinToUse;
		}
	}

	public static string RandomNotificationTitle() {
		return Strings.NotificationTitles[Random.Range(0, Strings.NotificationTitles.Length)];
	}

	void OnEnable() {
		EtceteraAndroidManager.notificationReceivedEvent += HandleNotificationEvent;
	}
	void OnDisable() {
		EtceteraAndroidManager.notificationReceivedEvent -= HandleNotificationEvent;
	}
	void OnDestroy() {
		EtceteraAndroidManager.notificationReceivedEvent -= HandleNotificationEvent;
	}

	/// <summary>
	/// Pausing schedules the notifications; resuming cancels any still pending and asks the plugin
	/// to check for delivered ones, which may raise the received event.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if(pause) RegisterNotification();
		else {
			UnregisterNotification();
			EtceteraAndroid.checkForNotifications();
		}
	}
	void OnApplicationQuit() {
		RegisterNotification();
	}

	void HandleNotificationEvent(string eventData) {
		if(eventData != null) {
			// The payload is built in SetNotification; "7:NotificationOneWeek" gives counter 7 and
			// 4000 coins.
			string[] dataParts = eventData.Split(':');
			int notificationCounter = int.Parse(dataParts[0]);
			string notificationID = dataParts[1];
			// Only counters newer than the last handled one pay out, so a notification delivered
			// again is not paid twice.
			if(notificationCounter > PlayerPrefs.GetInt("LastNotification")) {
				coinToGive = -1;
				switch(notificationID) {
					case "NotificationOneDay": {
						coinToGive = 300;
						} break;
					case "NotificationThreeDays": {
						coinToGive = 1000;
						} break;
					case "NotificationOneWeek": {
						coinToGive = 4000;
						} break;
					case "NotificationTwoWeeks": {
						coinToGive = 10000;
						} break;
					case "NotificationOneMonth": {
						coinToGive = 20000;
						} break;
					default: {
						coinToGive = -1;
						} break;
				}
				if(coinToGive != -1) isRewardAvailable = true;
				// Unknown ids pay nothing; LastNotification is advanced either way.
				if(coinToGive != -1) PlayerPrefs.SetInt("Coins", coinToGive + PlayerPrefs.GetInt("Coins"));
				PlayerPrefs.SetInt("LastNotification", notificationCounter);
				// Coin displays are refreshed in whichever of the two managers currently exists.
				if(LevelManager.me != null ) LevelManager.me.UpdateCoins();
				if(MenuManager.me != null) MenuManager.me.menuShopManager.UpdateCoins();
			}
		}
	}

	//RegisterNotification after 1 day, 3 days, 1 week, 2 weeks, 1 month
	private static void RegisterNotification() {
		// Delays are in seconds: 86400 is one day, and 2592000 is thirty days.
		SetNotification(86400	, "NotificationOneDay"		, 300);
		SetNotification(259200	, "NotificationThreeDays"	, 1000);
		SetNotification(604800	, "NotificationOneWeek"		, 4000);
		SetNotification(1296000	, "NotificationTwoWeeks"	, 10000);
		SetNotification(2592000	, "NotificationOneMonth"	, 20000);
	}
	public static void SetNotification(int delay, string id, int rewardAmount) {
		// The key named by the id holds the plugin's scheduled id. While that key is present the
		// id is not scheduled again, so repeated pauses do not duplicate it.
		if(!PlayerPrefs.HasKey(id)) {
			int notificationCounter = PlayerPrefs.GetInt("NotificationID");
			int scheduledID = EtceteraAndroid.scheduleNotification(delay, "Tap to get ©" + rewardAmount + " against zombies!", RandomNotificationTitle(), "Call of Battlefield!", notificationCounter + ":" + id, -1);
			PlayerPrefs.SetInt(id, scheduledID);
			PlayerPrefs.SetInt("NotificationID", notificationCounter + 1);
		}
	}
	private static void UnregisterNotification() {
		UnsetNotification("NotificationOneDay");
		UnsetNotification("NotificationThreeDays");
		UnsetNotification("NotificationOneWeek");
		UnsetNotification("NotificationTwoWeeks");
		UnsetNotification("NotificationOneMonth");
	}
	public static void UnsetNotification(string id) {
		// A default of -1 means nothing is scheduled. Deleting the key lets the next pause
		// schedule this id again.
		int scheduledID = PlayerPrefs.GetInt(id, -1);
		if(scheduledID != -1) {
			PlayerPrefs.DeleteKey(id);
			EtceteraAndroid.cancelNotification(scheduledID);
		}
	}

	void OnGUI() {
		// The negative depth draws the popup over other OnGUI output, and the depth is restored
		// afterwards.
		GUI.depth = -10;
		GUI.skin = skin;
		if(isRewardAvailable) {
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontSize = Mathf.FloorToInt(gridHeight * 2);
			GUI.skin.button.fontSize = Mathf.FloorToInt(gridHeight * 2);
			// The box spans 30 by 16 cells, which is 75% of the width and 80% of the height,
			// starting 12.5% from the left and 10% from the top.
			GUI.Box(new Rect(gridWidth * 5, gridHeight * 2, gridWidth  * 30, gridHeight * 16), string.Empty);
			GUI.Label(new Rect(gridWidth * 7, gridHeight * 4, gridWidth  * 26, gridHeight * 8),
				"WE MISSED YOU! HERE IS \n\n©" + coinToGive + "\n\n TO GET YOU BACK ON YOUR FEET!");
			// The coins were already credited in HandleNotificationEvent, so OK only hides the
			// popup.
			if(GUI.Button(new Rect(gridWidth * 15, gridHeight * 14, gridWidth * 10, gridHeight * 3), "OK")) {
				isRewardAvailable = false;
				coinToGive = -1;
			}
		}
		GUI.depth = 0;
	}
}
