// Stand-in for the Unity engine: Input (keys, touches, mouse, joystick names as the host sets them), KeyCode, Touch.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only a few of Unity's key codes are defined, each at Unity's number.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32, P = 112,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15
	}

	/// <summary>
	/// Carries only position; Unity's Touch also has fingerId, phase, deltaPosition and more.
	/// </summary>
	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		internal static Touch[] nextTouches = new Touch[0];
		internal static Vector3 nextMousePosition;
		internal static bool nextMouse0;
		internal static string[] joystickNames = new string[0];
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Touch[] touchList = new Touch[0];
		static bool mouse0, mouse0Up;

		public static bool multiTouchEnabled = true;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		public static Touch[] touches => (Touch[])touchList.Clone();
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 can report a release here; Unity also tracks buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonUp(int button) => button == 0 && mouse0Up;

		public static string[] GetJoystickNames() => (string[])joystickNames.Clone();

		// The state the host set becomes this frame's; down/up are the changes since the last frame.
		internal static void BeginFrame()
		{
			foreach (var k in nextKeys) if (!held.Contains(k)) down.Add(k);
			foreach (var k in held) if (!nextKeys.Contains(k)) up.Add(k);
			held = new HashSet<KeyCode>(nextKeys);
			touchList = nextTouches;
			mousePosition = nextMousePosition;
			mouse0Up = !nextMouse0 && mouse0;
			mouse0 = nextMouse0;
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			mouse0Up = false;
		}

		internal static void Reset()
		{
			nextKeys = new HashSet<KeyCode>();
			nextTouches = touchList = new Touch[0];
			nextMousePosition = Vector3.zero;
			mousePosition = Vector3.zero;
			nextMouse0 = mouse0 = false;
			joystickNames = new string[0];
			held.Clear();
			EndFrame();
			multiTouchEnabled = true;
		}
	}
}
