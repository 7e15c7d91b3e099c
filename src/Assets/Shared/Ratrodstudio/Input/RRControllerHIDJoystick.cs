using UnityEngine;

namespace EldaDor.LegacyInput
{
	// The HID device: the keyboard and any game pad that Unity reads as keys (KeyCode.JoystickButtonN, numbered as Android
	// numbers a pad's buttons) and the Horizontal/Vertical axes.
	// Menus: the arrows or the stick move, Return or A is OK, Backspace or B cancels, Escape is the device's back key,
	// Menu its menu key, Start and Select the pad's.
	// Riding: eKey.Action0..Action3 are left, up, right, down; Action4 jumps (Space, A), Action5 grabs rear (Z, X button),
	// Action6 grinds (X, B), Action7 grabs front (C, Y); eAxis.Axis0/Axis1 are the stick.
	public class RRControllerHIDJoystick : RRControllerBase
	{
		private const float AXIS_DEAD_ZONE = 0.2f;
		private const float AXIS_NAVIGATION_THRESHOLD = 0.5f;
		private const string AXIS_HORIZONTAL = "Horizontal";
		private const string AXIS_VERTICAL = "Vertical";

		private static readonly KeyCode[] OK_KEYS = { KeyCode.Return, KeyCode.JoystickButton0 };
		private static readonly KeyCode[] CANCEL_KEYS = { KeyCode.Backspace, KeyCode.JoystickButton1 };
		private static readonly KeyCode[] START_KEYS = { KeyCode.JoystickButton10 };
		private static readonly KeyCode[] SELECT_KEYS = { KeyCode.JoystickButton11 };

		private static readonly KeyCode[][] ACTION_KEYS = new KeyCode[(int)RRInput_Old.eKey.Qty][]
		{
			new KeyCode[] { KeyCode.LeftArrow },
			new KeyCode[] { KeyCode.UpArrow },
			new KeyCode[] { KeyCode.RightArrow },
			new KeyCode[] { KeyCode.DownArrow },
			new KeyCode[] { KeyCode.Space, KeyCode.JoystickButton0 },
			new KeyCode[] { KeyCode.Z, KeyCode.JoystickButton2 },
			new KeyCode[] { KeyCode.X, KeyCode.JoystickButton1 },
			new KeyCode[] { KeyCode.C, KeyCode.JoystickButton3 },
			new KeyCode[0], new KeyCode[0], new KeyCode[0], new KeyCode[0], new KeyCode[0],
			new KeyCode[0], new KeyCode[0], new KeyCode[0], new KeyCode[0]
		};

		private static readonly KeyCode[] NAVIGATION_KEYS = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };

		private Vector2 m_lastStick = Vector2.zero;
		private Vector2 m_stick = Vector2.zero;
		private bool m_keyActivity = false;

		public override eControllerType Type()
		{
			return eControllerType.HIDJoystick;
		}

		public override bool IsAvailable()
		{
			return true;
		}

		public override void Update()
		{
			m_lastStick = m_stick;
			m_stick = new Vector2(Input.GetAxis(AXIS_HORIZONTAL), Input.GetAxis(AXIS_VERTICAL));

			m_keyActivity = AnyDown(OK_KEYS) || AnyDown(CANCEL_KEYS) || AnyDown(START_KEYS) || AnyDown(SELECT_KEYS)
				|| Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu);
			for (int i = 0; i < ACTION_KEYS.Length && !m_keyActivity; ++i)
			{
				m_keyActivity = AnyDown(ACTION_KEYS[i]);
			}

			for (int i = 0; i < NAVIGATION_KEYS.Length; ++i)
			{
				if (Input.GetKeyDown(NAVIGATION_KEYS[i]))
				{
					SendNavigation((RRInput_Old.eInputNavigation)i);
				}
			}
			if (m_stick.y >= AXIS_NAVIGATION_THRESHOLD && m_lastStick.y < AXIS_NAVIGATION_THRESHOLD)
			{
				SendNavigation(RRInput_Old.eInputNavigation.Up);
			}
			if (m_stick.y <= -AXIS_NAVIGATION_THRESHOLD && m_lastStick.y > -AXIS_NAVIGATION_THRESHOLD)
			{
				SendNavigation(RRInput_Old.eInputNavigation.Down);
			}
			if (m_stick.x <= -AXIS_NAVIGATION_THRESHOLD && m_lastStick.x > -AXIS_NAVIGATION_THRESHOLD)
			{
				SendNavigation(RRInput_Old.eInputNavigation.Left);
			}
			if (m_stick.x >= AXIS_NAVIGATION_THRESHOLD && m_lastStick.x < AXIS_NAVIGATION_THRESHOLD)
			{
				SendNavigation(RRInput_Old.eInputNavigation.Right);
			}

			if (AnyDown(OK_KEYS))
			{
				SendOk();
			}
			if (AnyDown(CANCEL_KEYS))
			{
				SendCancel();
			}
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				SendDeviceBack();
			}
			if (Input.GetKeyDown(KeyCode.Menu))
			{
				SendDeviceMenu();
			}
			if (AnyDown(START_KEYS))
			{
				SendStart();
			}
			if (AnyDown(SELECT_KEYS))
			{
				SendSelect();
			}
		}

		public override bool HasActivity()
		{
			return m_keyActivity || m_stick.magnitude > AXIS_DEAD_ZONE;
		}

		public override bool HasKeyActivity()
		{
			return m_keyActivity;
		}

		public override bool GetKey(RRInput_Old.eKey aKey)
		{
			foreach (KeyCode key in ACTION_KEYS[(int)aKey])
			{
				if (Input.GetKey(key))
				{
					return true;
				}
			}
			return false;
		}

		public override bool GetKeyUp(RRInput_Old.eKey aKey)
		{
			foreach (KeyCode key in ACTION_KEYS[(int)aKey])
			{
				if (Input.GetKeyUp(key))
				{
					return true;
				}
			}
			return false;
		}

		public override float GetAxis(RRInput_Old.eAxis aAxis)
		{
			float value = 0f;
			if (aAxis == RRInput_Old.eAxis.Axis0)
			{
				value = m_stick.x;
			}
			else if (aAxis == RRInput_Old.eAxis.Axis1)
			{
				value = m_stick.y;
			}
			return Mathf.Abs(value) > AXIS_DEAD_ZONE ? value : 0f;
		}

		private static bool AnyDown(KeyCode[] aKeys)
		{
			foreach (KeyCode key in aKeys)
			{
				if (Input.GetKeyDown(key))
				{
					return true;
				}
			}
			return false;
		}
	}
}
