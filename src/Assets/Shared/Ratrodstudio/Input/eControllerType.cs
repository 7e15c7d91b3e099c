namespace EldaDor.LegacyInput
{
	// The kinds of input device; a device's Name() is its type's name, so RRInput_Old can find one by either.
	public enum eControllerType
	{
		HIDJoystick,
		Amazon,
		Xperia,
		TVOSRemote
	}
}
