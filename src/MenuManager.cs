using UnityEngine;

public enum MenuState { Menu, Shop, Buy }

/// <summary>
/// The main menu: its SHOP button, the credit screen while buying, and the menu's own objects,
/// hidden while the shop covers them.
/// </summary>
public class MenuManager : MonoBehaviour {

	public static MenuManager me;

	public MenuShopManager menuShopManager;
	public GUISkin skin;
	public GameObject[] disableObjects;
	[HideInInspector] public MenuState menuState = MenuState.Menu;

	void Awake () {
		me = this;
		NotificationManager.Init (skin);
	}

	void Start () {
		Utility.ShowAdmobBanner ();
	}

	void OnGUI () {
		GUI.skin = skin;
		if (menuState == MenuState.Menu) {
			if (GUI.Button (new Rect (Screen.width * 0.4f, Screen.height * 0.45f, Screen.width * 0.2f, Screen.height * 0.1f), "SHOP")) {
				Utility.HideAdmobBanner ();
				menuShopManager.ActivateShop (true);
			}
		} else if (menuState == MenuState.Buy) {
			menuShopManager.DrawBuyGUI ();
		}
	}

	public void ToggleDisableObjects (bool isOn) {
		foreach (GameObject menuObject in disableObjects) {
			menuObject.SetActive (isOn);
		}
	}

	public void LevelUp () {
		PlayerPrefs.SetInt ("Level", PlayerPrefs.GetInt ("Level") + 1);
	}
}
