// Stand-in for UnityEngine's Input, touches and the on-screen keyboard: what the host's commands set, read by the game.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F9 = 290,
		Menu = 319,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
		JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
		JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static readonly Dictionary<string, KeyCode> s_keyNames = KeyNames();
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_acceleration = new Vector3(0f, 0f, -1f);
		static Vector3 s_mousePosition;

		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKey(KeyCode key)
		{
			return s_held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_up.Contains(key);
		}

		public static bool GetKey(string name)
		{
			return GetKey(KeyFromName(name));
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyFromName(name));
		}

		public static bool GetKeyUp(string name)
		{
			return GetKeyUp(KeyFromName(name));
		}

		public static float GetAxis(string axisName)
		{
			return s_axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		// Any key held, or a finger down.
		public static bool anyKey
		{
			get { return s_held.Count > 0 || GetMouseButton(0); }
		}

		public static Vector3 acceleration
		{
			get { return s_acceleration; }
		}

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])s_touches.Clone(); }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		// The mouse is the first finger, as on a phone.
		public static Vector3 mousePosition
		{
			get { return s_touches.Length > 0 ? (Vector3)s_touches[0].position : s_mousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_touches.Length > 0 && s_touches[0].phase != TouchPhase.Ended && s_touches[0].phase != TouchPhase.Canceled;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_touches.Length > 0 && (s_touches[0].phase == TouchPhase.Ended || s_touches[0].phase == TouchPhase.Canceled);
		}

		// Host: the key is held from now on and reads as pressed this frame.
		public static void HostKeyDown(KeyCode key)
		{
			if (s_held.Add(key))
				s_down.Add(key);
		}

		// Host: the key is released and reads as released this frame.
		public static void HostKeyUp(KeyCode key)
		{
			if (s_held.Remove(key))
				s_up.Add(key);
		}

		public static void HostSetAxis(string name, float value)
		{
			s_axes[name] = value;
		}

		public static void HostSetAcceleration(Vector3 value)
		{
			s_acceleration = value;
		}

		// Host: the fingers on the screen from now on; after each frame Began/Moved become Stationary and Ended/Canceled ones lift.
		// A finger that moved reports its move since the frame before as its deltaPosition, as Unity does.
		public static void HostSetTouches(Touch[] value)
		{
			Touch[] touches = value == null ? new Touch[0] : (Touch[])value.Clone();
			for (int i = 0; i < touches.Length; i++)
				foreach (Touch before in s_touches)
					if (touches[i].phase == TouchPhase.Moved && before.fingerId == touches[i].fingerId)
						touches[i].deltaPosition = touches[i].position - before.position;
			s_touches = touches;
		}

		// A fresh start for a test: no key held, no axis, no finger, the phone lying flat.
		internal static void Clear()
		{
			s_held.Clear();
			s_down.Clear();
			s_up.Clear();
			s_axes.Clear();
			s_touches = new Touch[0];
			s_acceleration = new Vector3(0f, 0f, -1f);
		}

		internal static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
			if (s_touches.Length > 0)
				s_mousePosition = s_touches[0].position;
			List<Touch> next = new List<Touch>();
			foreach (Touch t in s_touches)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					continue;
				Touch still = t;
				still.phase = TouchPhase.Stationary;
				still.deltaPosition = Vector2.zero;
				next.Add(still);
			}
			s_touches = next.ToArray();
		}

		static Dictionary<string, KeyCode> KeyNames()
		{
			Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>
			{
				{ "backspace", KeyCode.Backspace },
				{ "return", KeyCode.Return },
				{ "escape", KeyCode.Escape },
				{ "space", KeyCode.Space },
				{ "up", KeyCode.UpArrow },
				{ "down", KeyCode.DownArrow },
				{ "right", KeyCode.RightArrow },
				{ "left", KeyCode.LeftArrow },
				{ "f9", KeyCode.F9 },
				{ "menu", KeyCode.Menu }
			};
			for (char c = 'a'; c <= 'z'; c++)
				names[c.ToString()] = KeyCode.A + (c - 'a');
			for (char c = '0'; c <= '9'; c++)
				names[c.ToString()] = KeyCode.Alpha0 + (c - '0');
			return names;
		}

		static KeyCode KeyFromName(string name)
		{
			if (name == null || !s_keyNames.TryGetValue(name.ToLowerInvariant(), out KeyCode key))
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			return key;
		}
	}

	public static class AndroidInput
	{
		public static bool secondaryTouchEnabled
		{
			get { return false; }
		}

		public static int secondaryTouchWidth
		{
			get { return 0; }
		}

		public static int secondaryTouchHeight
		{
			get { return 0; }
		}

		public static int touchCountSecondary
		{
			get { return 0; }
		}

		public static Touch GetSecondaryTouch(int index)
		{
			return new Touch();
		}
	}

	public enum TouchScreenKeyboardType
	{
		ASCIICapable = 1
	}

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_last;

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			s_last = new TouchScreenKeyboard { text = text ?? "", active = true };
			return s_last;
		}

		// Host: types the text into the last opened keyboard and presses Done.
		public static void HostType(string text)
		{
			if (s_last == null)
				return;
			s_last.text = text;
			s_last.done = true;
			s_last.active = false;
		}
	}
}
