using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part of loading the game's one scene, then reads commands from
/// standard input, runs a frame for each (wait: many) and prints that frame's GUI lines.
/// </summary>
public static class Scene {

	const string usage = "Commands: (empty line) | click TEXT [N] | key Z | mouse 1 | wait SECONDS | pause | resume | quit | open ID | ping MS | player ID MS";

	static void Main () {
		Build ();
		string command;
		while ((command = Console.ReadLine ()) != null) {
			try {
				Console.WriteLine (string.Join ("\n", Command (command)));
			} catch (FormatException) {
				Console.WriteLine (usage);
			}
			if (command.Trim () == "quit") break;
		}
	}

	/// <summary>
	/// The scene: a room joined as player 1, the level (multiplayer) with its connection status,
	/// network and ping managers, and the menu with its shop and screenshot key. Each object's
	/// fields are set before it is activated, as a scene file sets them.
	/// </summary>
	public static void Build () {
		PhotonNetwork.JoinRoom (1);

		GameObject level = new GameObject ("Level");
		level.SetActive (false);
		LevelManager levelManager = level.AddComponent<LevelManager> ();
		levelManager.connectionManager = level.AddComponent<ConnectionManager> ();
		level.AddComponent<PhotonView> ();
		level.AddComponent<NetworkManager> ();
		level.AddComponent<PingManager> ();
		level.SetActive (true);

		GameObject menu = new GameObject ("Menu");
		menu.SetActive (false);
		GUISkin skin = new GUISkin { customStyles = new[] { new GUIStyle (), new GUIStyle () } };
		WeaponAttributes weapons = WeaponAttributes.Load (false, string.Empty);
		MenuShopManager shop = menu.AddComponent<MenuShopManager> ();
		shop.primaryWeapons = Objects ("Primary weapon", weapons.PrimaryWeapons.Count);
		shop.secondaryWeapons = Objects ("Secondary weapon", weapons.SecondaryWeapons.Count);
		shop.miscBuyables = Objects ("Item", 7);
		shop.gunContainer = new GameObject ("Guns");
		shop.itemsContainer = new GameObject ("Items");
		shop.skin = skin;
		shop.background = new GUITexture ();
		shop.progressBar = new Texture2D { name = "progressBar" };
		shop.progressBarPossible = new Texture2D { name = "progressBarPossible" };
		shop.progressBarBg = new Texture2D { name = "progressBarBg" };
		shop.videoTex = new Texture2D { name = "video" };
		shop.primaryWeaponTextures = weapons.PrimaryWeapons.Select (weapon => new Texture2D { name = weapon.Name }).ToArray ();
		shop.secondaryWeaponTextures = weapons.SecondaryWeapons.Select (weapon => new Texture2D { name = weapon.Name }).ToArray ();
		shop.buySound = new AudioClip { name = "buy" };
		MenuManager menuManager = menu.AddComponent<MenuManager> ();
		menuManager.menuShopManager = shop;
		menuManager.skin = skin;
		menuManager.disableObjects = Objects ("Menu title", 1);
		shop.menuManager = menuManager;
		menu.AddComponent<ScreenshotManager> ();
		menu.SetActive (true);
	}

	static GameObject[] Objects (string name, int count) {
		return Enumerable.Range (1, count).Select (i => new GameObject (name + " " + i)).ToArray ();
	}

	/// <summary>Does the command, runs its frames and returns the last frame's lines.</summary>
	public static List<string> Command (string command) {
		string[] words = command.Trim ().Split (' ');
		int frames = 1;
		switch (words[0]) {
			case "":
				break;
			case "click":
				string text = command.Trim ().Substring ("click ".Length);
				int space = text.LastIndexOf (' ');
				int n;
				if (space > 0 && int.TryParse (text.Substring (space + 1), out n)) {
					text = text.Substring (0, space);
				} else {
					n = 1;
				}
				Engine.Click (text, n);
				break;
			case "key":
				Input.PressKey (Enum.Parse<KeyCode> (words[1]));
				break;
			case "mouse":
				Input.PressMouseButton (int.Parse (words[1]));
				break;
			case "wait":
				frames = (int)(float.Parse (words[1], CultureInfo.InvariantCulture) * 60);
				break;
			case "pause":
				Engine.Send ("OnApplicationPause", true);
				break;
			case "resume":
				Engine.Send ("OnApplicationPause", false);
				break;
			case "quit":
				Engine.Send ("OnApplicationQuit");
				break;
			case "open":
				if (!EtceteraAndroid.openNotification (int.Parse (words[1]))) Console.WriteLine ("No notification " + words[1] + " is scheduled");
				break;
			case "ping":
				PhotonNetwork.roundTrip = int.Parse (words[1]);
				break;
			case "player":
				PhotonNetwork.ReceiveRPC (int.Parse (words[1]), "SendPingData", int.Parse (words[1]), float.Parse (words[2], CultureInfo.InvariantCulture));
				break;
			default:
				throw new FormatException (usage);
		}
		for (int i = 0; i < frames; i++) {
			Engine.Frame ();
		}
		return new List<string> { "-- " + Time.time.ToString ("0.00", CultureInfo.InvariantCulture) + " s" }.Concat (Engine.picture).ToList ();
	}
}
