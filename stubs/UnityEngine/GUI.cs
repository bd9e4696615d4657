// Stand-in for UnityEngine's immediate-mode GUI (IMGUI): nothing is drawn; buttons answer clicks the host queues by caption.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin current;
		static readonly List<string> clicks = new List<string>();
		static List<string> drawing = new List<string>();
		public static Color backgroundColor = Color.white;
		public static GUISkin skin { get => current ?? defaultSkin; set => current = value; }
		// Captions and texts drawn on screen in the last finished OnGUI pass, in drawing order (for the host to read).
		public static IReadOnlyList<string> shown { get; private set; } = new List<string>();

		public static void QueueClick(string caption) => clicks.Add(caption);

		internal static void EndPass()
		{
			clicks.Clear();
			shown = drawing;
			drawing = new List<string>();
		}

		// A queued click is taken by the first button drawn on screen with its caption.
		internal static bool Clicked(string caption, Rect at = default) => Draw(at, caption) && clicks.Remove(caption);

		// Only what lies on the screen is seen (and can be hit).
		static bool Draw(Rect r, string text)
		{
			if (r.x >= Screen.width || r.y >= Screen.height || r.x + r.width < 0 || r.y + r.height < 0) return false;
			drawing.Add(text);
			return true;
		}

		public static bool Button(Rect position, string text) => Clicked(text, position);
		public static bool RepeatButton(Rect position, string text) => Clicked(text, position);
		public static void Label(Rect position, string text) => Draw(position, text);
		public static void Label(Rect position, string text, GUIStyle style) => Draw(position, text);
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) => Draw(position, text);
		internal static void Reset() { clicks.Clear(); drawing.Clear(); shown = new List<string>(); current = null; backgroundColor = Color.white; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void Label(string text) => GUI.Label(default, text);
		public static void Label(string text, GUIStyle style) => GUI.Label(default, text);
		public static bool Button(string text) => GUI.Clicked(text);
	}
}
