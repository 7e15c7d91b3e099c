namespace EldaDor.UI
{
	// The page the pause menu shows: the stick settings, the main pause page, the control settings or the layout editor.
	public enum eIngameOptionState
	{
		Navigation,
		GameSettings,
		AdjustControl,
		AdjustPosition
	}
}
