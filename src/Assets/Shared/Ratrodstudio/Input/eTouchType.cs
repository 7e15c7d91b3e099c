namespace EldaDor.LegacyInput
{
	// What touched the screen when DallaLia_Old reports a touch: the mouse button or a finger.
	public enum eTouchType
	{
		Mouse,
		Touch
	}
}
