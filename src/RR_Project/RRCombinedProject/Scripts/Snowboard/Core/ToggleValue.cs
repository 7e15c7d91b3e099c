namespace EldaDor
{
	// OFF first: the pause menu's stick position states are AUTO (unlocked), LOCKED.
	public enum ToggleValue
	{
		OFF,
		ON,
		MAX_COUNT,
	}
}
