// Stands in for the Unity engine: keyboard, pad, mouse and touch input, fed by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return, Z, KeypadEnter,
		Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3,
		Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3,
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3];
		static string typed = "";
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joysticks = new string[0];

		/// <summary>Host: holds a key down or lets it go; frames see it from the next one on.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		/// <summary>Host: holds mouse button 0 (left), 1 (right) or 2 (middle) down or lets it go.</summary>
		public static void SetMouseButton(int button, bool down) { buttons[button] = down; }
		/// <summary>Host: characters typed before the next frame; that frame reads them as inputString.</summary>
		public static void Type(string characters) { typed += characters; }
		/// <summary>Host: sets an axis of the input manager (from -1 to 1); it stays until set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		/// <summary>Host: the names of the connected pads, in joystick order.</summary>
		public static void SetJoysticks(params string[] names) { joysticks = names; }

		internal static void NextFrame()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
			inputString = typed;
			typed = "";
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		/// <summary>True in the frame the key was let go.</summary>
		public static bool GetKeyUp(KeyCode key) { return before.Contains(key) && !now.Contains(key); }
		/// <summary>True in the frame the key went down.</summary>
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static float GetAxis(string axisName) { float value; return axes.TryGetValue(axisName, out value) ? value : 0; }
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
		public static bool GetMouseButton(int button) { return buttons[button]; }

		/// <summary>Pixels from the bottom left; the host sets it.</summary>
		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; private set; } = "";
		public static Touch[] touches { get; set; } = new Touch[0];
	}
}
