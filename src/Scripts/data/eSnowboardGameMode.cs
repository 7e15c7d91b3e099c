namespace EldaDor
{
	// Order matters: the multiplayer lobby steps through the modes with +1/-1 and sends (int) to the server.
	public enum eSnowboardGameMode
	{
		None,
		Tutorial,
		Freestyle,
		BigAir,
		Halfpipe,
		Boardercross,
		Any,
	}
}
