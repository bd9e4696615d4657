// Stand-in for UnityEngine.Input: the host presses and releases keys and mouse buttons and sets the mouse position and acceleration.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only these key codes exist here, with Unity's values; Unity's KeyCode has many more members.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32, A = 97, D = 100, E = 101, S = 115, W = 119, X = 120,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftControl = 306
	}

	// A press or release is seen by GetKeyDown/GetKeyUp during the next frame only.
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();

		/// <summary>
		/// Both are settable here so the host can drive them; Unity's Input.mousePosition and
		/// Input.acceleration are read-only.
		/// </summary>
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static bool GetMouseButton(int button) => buttons.Contains(button);
		public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
		public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);

		public static void PressKey(KeyCode key) { if (keys.Add(key)) keysDown.Add(key); }
		public static void ReleaseKey(KeyCode key) { if (keys.Remove(key)) keysUp.Add(key); }
		public static void PressMouseButton(int button) { if (buttons.Add(button)) buttonsDown.Add(button); }
		public static void ReleaseMouseButton(int button) { if (buttons.Remove(button)) buttonsUp.Add(button); }

		internal static void EndFrame() { keysDown.Clear(); keysUp.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); }
		internal static void Reset()
		{
			EndFrame(); keys.Clear(); buttons.Clear();
			mousePosition = Vector3.zero; acceleration = Vector3.zero;
		}
	}
}
