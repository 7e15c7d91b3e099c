namespace EldaDor.LegacyInput
{
	// The Sony Xperia Play's slide-out game keys: Unity reads its D-pad as the arrows, its face buttons as pad buttons and
	// back as Escape, so it reads as a HID device; its touch pads are read by RRInput_Old.LeftStick/RightStick.
	public class RRControllerXperia : RRControllerHIDJoystick
	{
		public override eControllerType Type()
		{
			return eControllerType.Xperia;
		}
	}
}
