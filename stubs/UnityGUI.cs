// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI and its skins): each control adds a
// text line to the frame's picture (Engine.picture), disabled ones and the selected grid cell
// marked; a button or grid cell that the start clicked answers in that frame, when enabled.
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine {

	public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft, MiddleCenter }

	public class GUIStyle {
		public int fontSize;
		public TextAnchor alignment;

		public static readonly GUIStyle none = new GUIStyle ();
	}

	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle (), button = new GUIStyle (), box = new GUIStyle ();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUIContent {
		public string text;
		public Texture2D image;

		public GUIContent (string text, Texture2D image) {
			this.text = text;
			this.image = image;
		}
	}

	public class GUITexture {
		public Rect pixelInset;
		public bool enabled;
	}

	public static class GUI {
		static readonly GUISkin defaultSkin = new GUISkin ();
		static GUISkin current;
		static bool disabled;
		internal static string click;
		internal static int clickCount;

		/// <summary>Null stands for the default skin, as in Unity.</summary>
		public static GUISkin skin {
			get { return current ?? defaultSkin; }
			set { current = value; }
		}
		public static int depth;
		public static bool enabled {
			get { return !disabled; }
			set { disabled = !value; }
		}

		public static void Box (Rect position, string text) { Draw ("Box", text); }
		/// <summary>
		/// The style argument is ignored in this stub, while Unity draws the box with that style.
		/// </summary>
		public static void Box (Rect position, string text, GUIStyle style) { Draw ("Box", text); }
		public static void Label (Rect position, string text) { Draw ("Label", text); }
		public static void DrawTexture (Rect position, Texture2D image) { Draw ("Texture", image?.name + " " + position.width.ToString ("0")); }

		public static bool Button (Rect position, string text) {
			Draw ("Button", text);
			return Clicked (text);
		}

		public static bool Button (Rect position, GUIContent content) { return Button (position, content.text); }

		/// <summary>
		/// xCount is ignored here, while Unity lays the cells out xCount to a row.
		/// </summary>
		public static int SelectionGrid (Rect position, int selected, string[] texts, int xCount) {
			Draw ("Grid", string.Join (" | ", texts.Select ((text, i) => i == selected ? ">" + text + "<" : text)));
			for (int i = 0; i < texts.Length; i++) {
				if (Clicked (texts[i])) return i;
			}
			return selected;
		}

		/// <summary>
		/// This stub returns the given scroll position unchanged, while Unity returns it as moved
		/// by the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView (Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) {
			return scrollPosition;
		}

		public static void EndScrollView () { }

		static void Draw (string control, string text) {
			Engine.picture.Add ("[" + control + (enabled ? "" : ", disabled") + "] " + Regex.Replace (text, @"\s*\n\s*", " "));
		}

		static bool Clicked (string text) {
			if (!enabled || click == null || text.Trim () != click.Trim () || --clickCount > 0) return false;
			click = null;
			return true;
		}
	}
}
