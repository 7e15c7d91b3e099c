namespace EldaDor.LegacyInput
{
	// The Amazon Fire TV remote and game controller: Unity reads them as a HID device (the D-pad as the arrows, select as
	// button A, back as Escape, menu as Menu), so they read as one; the device is told apart by its type.
	public class RRControllerAmazon : RRControllerHIDJoystick
	{
		public override eControllerType Type()
		{
			return eControllerType.Amazon;
		}
	}
}
