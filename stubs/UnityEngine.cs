// Stand-in for the Unity engine (UnityEngine), which cannot run here: it holds the scene's objects,
// runs their frames (Start, Update, OnGUI, end-of-frame coroutines), keeps PlayerPrefs in
// PlayerPrefs.json in the working folder and, as the renderer, writes blank PNG screenshots. Only
// what the game's scripts, the start and the tests call. The GUI is in UnityGUI.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

	public class Object {
		public string name;

		// Unity destroys at the end of the frame; here the object leaves the scene at once.
		public static void Destroy (Object target) {
			(target as GameObject)?.Remove ();
		}

		// There is one scene and no scene load, so every object already stays.
		public static void DontDestroyOnLoad (Object target) { }
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> scene = new List<GameObject> ();
		internal List<MonoBehaviour> components = new List<MonoBehaviour> ();

		public bool activeSelf { get; private set; } = true;

		public GameObject (string name = "New Game Object") {
			this.name = name;
			scene.Add (this);
		}

		/// <summary>Awake and OnEnable run at once on an active object, else on its activation.</summary>
		public T AddComponent<T> () where T : MonoBehaviour, new () {
			T component = new T { gameObject = this };
			components.Add (component);
			if (activeSelf) component.Enable ();
			return component;
		}

		public T GetComponent<T> () where T : MonoBehaviour {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public void SetActive (bool value) {
			if (value == activeSelf) return;
			activeSelf = value;
			foreach (MonoBehaviour component in components.ToList ()) {
				if (value) component.Enable ();
				else component.Call ("OnDisable");
			}
		}

		internal void Remove () {
			if (!scene.Remove (this)) return;
			foreach (MonoBehaviour component in components) {
				if (activeSelf) component.Call ("OnDisable");
				if (component.awake) component.Call ("OnDestroy");
			}
		}
	}

	public class MonoBehaviour : Object {
		public GameObject gameObject;
		internal bool awake, started;

		internal void Enable () {
			if (!awake) {
				awake = true;
				Call ("Awake");
			}
			Call ("OnEnable");
		}

		/// <summary>Calls the message if this behaviour has it; like Unity, logs what it throws.</summary>
		internal void Call (string message, params object[] args) {
			MethodInfo method = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				method?.Invoke (this, args);
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException);
			}
		}

		/// <summary>Runs to the first yield; a WaitForEndOfFrame resumes after the frame's OnGUI.</summary>
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ()) Engine.endOfFrame.Add (routine);
		}
	}

	public class WaitForEndOfFrame { }

	/// <summary>
	/// Not Unity's: what the start and the tests use to do the engine's part. A frame adds 1/60 s,
	/// starts new behaviours, updates them, runs OnGUI (twice when a click is pending: once to
	/// deliver it, once to draw the picture), resumes end-of-frame coroutines, then clears the presses.
	/// </summary>
	public static class Engine {
		internal static int frame;
		internal static readonly List<IEnumerator> endOfFrame = new List<IEnumerator> ();

		/// <summary>The text lines that the last frame's GUI drew.</summary>
		public static readonly List<string> picture = new List<string> ();

		public static void Frame () {
			frame++;
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (!behaviour.started) {
					behaviour.started = true;
					behaviour.Call ("Start");
				}
			}
			Send ("Update");
			if (GUI.click != null) {
				Send ("OnGUI");
				if (GUI.click != null) Debug.Log ("Nothing enabled to click shows: " + GUI.click);
				GUI.click = null;
			}
			picture.Clear ();
			Send ("OnGUI");
			List<IEnumerator> routines = endOfFrame.ToList ();
			endOfFrame.Clear ();
			foreach (IEnumerator routine in routines) {
				if (routine.MoveNext ()) endOfFrame.Add (routine);
			}
			Input.Clear ();
		}

		/// <summary>Clicks, in the next frame, the n-th enabled control that shows the text.</summary>
		public static void Click (string text, int n = 1) {
			GUI.click = text;
			GUI.clickCount = n;
		}

		/// <summary>Sends a message, such as OnApplicationPause(true), to every behaviour that has it.</summary>
		public static void Send (string message, params object[] args) {
			foreach (MonoBehaviour behaviour in Behaviours ()) behaviour.Call (message, args);
		}

		// The behaviours of active objects still in the scene, checked as each is reached.
		static IEnumerable<MonoBehaviour> Behaviours () {
			foreach (GameObject gameObject in GameObject.scene.ToList ()) {
				foreach (MonoBehaviour behaviour in gameObject.components.ToList ()) {
					if (gameObject.activeSelf && GameObject.scene.Contains (gameObject)) yield return behaviour;
				}
			}
		}
	}

	public static class Time {
		public static float time { get { return Engine.frame / 60f; } }
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum KeyCode { Z }

	/// <summary>A press is down in the frame after it, then cleared.</summary>
	public static class Input {
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		static readonly HashSet<int> mouseButtons = new HashSet<int> ();

		public static void PressKey (KeyCode key) { keys.Add (key); }
		public static void PressMouseButton (int button) { mouseButtons.Add (button); }
		public static bool GetKeyDown (KeyCode key) { return keys.Contains (key); }
		public static bool GetMouseButtonDown (int button) { return mouseButtons.Contains (button); }

		internal static void Clear () {
			keys.Clear ();
			mouseButtons.Clear ();
		}
	}

	/// <summary>Kept in PlayerPrefs.json in the working folder, written at each change.</summary>
	public static class PlayerPrefs {
		public class Store {
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int> ();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string> ();
		}
		const string path = "PlayerPrefs.json";
		static Store store;

		static Store Prefs {
			get {
				if (store == null) store = File.Exists (path) ? JsonSerializer.Deserialize<Store> (File.ReadAllText (path)) : new Store ();
				return store;
			}
		}

		public static bool HasKey (string key) { return Prefs.Ints.ContainsKey (key) || Prefs.Strings.ContainsKey (key); }
		public static int GetInt (string key, int defaultValue = 0) { return Prefs.Ints.TryGetValue (key, out int value) ? value : defaultValue; }
		public static string GetString (string key) { return Prefs.Strings.TryGetValue (key, out string value) ? value : ""; }

		public static void SetInt (string key, int value) {
			Prefs.Strings.Remove (key);
			Prefs.Ints[key] = value;
			Save ();
		}

		public static void SetString (string key, string value) {
			Prefs.Ints.Remove (key);
			Prefs.Strings[key] = value;
			Save ();
		}

		public static void DeleteKey (string key) {
			Prefs.Ints.Remove (key);
			Prefs.Strings.Remove (key);
			Save ();
		}

		static void Save () { File.WriteAllText (path, JsonSerializer.Serialize (Prefs)); }
	}

	public static class Application {
		/// <summary>The renderer's part: a blank (black) PNG of the screen's size at exactly that path.</summary>
		public static void CaptureScreenshot (string filename) {
			MemoryStream pixels = new MemoryStream ();
			using (ZLibStream zlib = new ZLibStream (pixels, CompressionLevel.Optimal, true)) {
				byte[] row = new byte[1 + Screen.width * 3];
				for (int y = 0; y < Screen.height; y++) zlib.Write (row);
			}
			using (FileStream png = File.Create (filename)) {
				png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				WriteChunk (png, "IHDR", BigEndian (Screen.width).Concat (BigEndian (Screen.height)).Concat (new byte[] { 8, 2, 0, 0, 0 }).ToArray ());
				WriteChunk (png, "IDAT", pixels.ToArray ());
				WriteChunk (png, "IEND", new byte[0]);
			}
		}

		static void WriteChunk (Stream png, string type, byte[] data) {
			byte[] typeAndData = Encoding.ASCII.GetBytes (type).Concat (data).ToArray ();
			png.Write (BigEndian (data.Length));
			png.Write (typeAndData);
			png.Write (BigEndian ((int)Crc32.HashToUInt32 (typeAndData)));
		}

		static byte[] BigEndian (int value) {
			byte[] bytes = BitConverter.GetBytes (value);
			if (BitConverter.IsLittleEndian) Array.Reverse (bytes);
			return bytes;
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Random {
		static readonly System.Random generator = new System.Random ();
		public static int Range (int min, int max) { return generator.Next (min, max); }
	}

	public static class Mathf {
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero { get { return new Vector2 (); } }
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero { get { return new Vector3 (); } }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Rect (Rect source) : this (source.x, source.y, source.width, source.height) { }
	}

	public class Texture2D : Object { }

	public class AudioClip : Object { }

	public class AudioSource {
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume) {
			Console.WriteLine ("Sound " + clip?.name + " plays");
		}
	}

	public class Transform {
		public Vector3 position;
	}

	public class Camera : Object {
		public static readonly Camera main = new Camera ();
		public Transform transform = new Transform ();
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class TextAsset : Object {
		public string text;
	}

	/// <summary>Loads, as a TextAsset, the file of that name in Resources/ beside the program.</summary>
	public static class Resources {
		public static Object Load (string path) {
			string file = Directory.GetFiles (Path.Combine (AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault ();
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText (file) };
		}
	}
}
