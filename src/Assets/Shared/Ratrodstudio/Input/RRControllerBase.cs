namespace EldaDor.LegacyInput
{
	// An input device that RRInput_Old reads each frame (a keyboard, a game pad, a TV remote): its keys and axes, whether it
	// has been used, and the menu events it raises for every listener (start, select, navigation, OK, cancel, the device's
	// own back and menu keys, the device coming and going, focus).
	public abstract class RRControllerBase
	{
		public delegate void RRControllerBasicEvent();
		public delegate void RRControllerBoolEvent(bool aState);
		public delegate void RRControllerInputEvent(eTouchType aTouchType);
		public delegate void RRControllerEvent(ref eInputEvent aEvent);
		public delegate void RRControllerNavEvent(RRInput_Old.eInputNavigation aDirection, ref eInputEvent aEvent);

		public static event RRControllerEvent onStart;
		public static event RRControllerEvent onSelect;
		public static event RRControllerNavEvent onNavigation;
		public static event RRControllerEvent onOk;
		public static event RRControllerEvent onCancel;
		public static event RRControllerEvent onActive;
		public static event RRControllerEvent onInactive;
		public static event RRControllerEvent onDeviceMenu;
		public static event RRControllerEvent onDeviceBack;
		public static event RRControllerBoolEvent onFocusChange;

		private bool m_hadActivity = false;
		private int m_joystickSlot = 0;
		private string m_joystickUnityName = string.Empty;

		// The joystick number the device reads (0: any).
		public int JoystickSlot
		{
			get { return m_joystickSlot; }
			protected set { m_joystickSlot = value; }
		}

		// The name Unity gives the joystick ("joystick N by NAME"), empty for none.
		public string JoystickUnityName
		{
			get { return m_joystickUnityName; }
			protected set { m_joystickUnityName = value; }
		}

		public abstract eControllerType Type();

		public virtual string Name()
		{
			return Type().ToString();
		}

		// Reads the device for this frame and raises its events.
		public abstract void Update();

		// Any key or axis used this frame.
		public abstract bool HasActivity();

		// Any key pressed this frame.
		public abstract bool HasKeyActivity();

		public abstract bool IsAvailable();

		public abstract bool GetKey(RRInput_Old.eKey aKey);

		public abstract bool GetKeyUp(RRInput_Old.eKey aKey);

		public abstract float GetAxis(RRInput_Old.eAxis aAxis);

		// Whether the device has been used since the player last touched the screen.
		public bool HadActivity()
		{
			return m_hadActivity;
		}

		public void SetActivityState(bool aHadActivity)
		{
			m_hadActivity = aHadActivity;
		}

		// Called when the game switches between menus and riding; a device that reads differently in each overrides it.
		public virtual void OnGameInputModeChanged(RRInput_Old.eGameInputMode aPrevious, RRInput_Old.eGameInputMode aCurrent)
		{
		}

		// Whether the device steers by tilting it (as a TV remote held sideways does).
		public virtual bool UsesTiltControls()
		{
			return false;
		}

		protected void SendStart()
		{
			Send(onStart);
		}

		protected void SendSelect()
		{
			Send(onSelect);
		}

		protected void SendNavigation(RRInput_Old.eInputNavigation aDirection)
		{
			RRControllerNavEvent handlers = onNavigation;
			if (handlers != null)
			{
				eInputEvent evt = new eInputEvent();
				handlers(aDirection, ref evt);
			}
		}

		protected void SendOk()
		{
			Send(onOk);
		}

		protected void SendCancel()
		{
			Send(onCancel);
		}

		protected void SendDeviceMenu()
		{
			Send(onDeviceMenu);
		}

		protected void SendDeviceBack()
		{
			Send(onDeviceBack);
		}

		// One event for all listeners in the order they bound: each sees what the ones before it did to it.
		private static void Send(RRControllerEvent aHandlers)
		{
			if (aHandlers != null)
			{
				eInputEvent evt = new eInputEvent();
				aHandlers(ref evt);
			}
		}
	}
}
