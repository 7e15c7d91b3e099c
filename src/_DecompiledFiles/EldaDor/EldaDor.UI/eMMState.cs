namespace EldaDor.UI
{
	// The multiplayer lobby's choice: none yet, hosting a game or joining one.
	public enum eMMState
	{
		none,
		host,
		join
	}
}
