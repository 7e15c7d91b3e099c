namespace EldaDor.LegacyInput
{
	// What touched the screen when RRInput_Old reports a touch: the mouse button or a finger.
	public enum eTouchType
	{
		Mouse,
		Touch
	}
}
