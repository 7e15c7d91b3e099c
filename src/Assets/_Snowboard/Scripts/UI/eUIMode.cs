namespace EldaDor.UI
{
	// The HUD's mode: riding with the controls, or editing the control layout from the pause menu.
	public enum eUIMode
	{
		normal,
		edit
	}
}
