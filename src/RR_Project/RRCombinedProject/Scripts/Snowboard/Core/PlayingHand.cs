namespace EldaDor
{
	// Saved as 0 = right, 1 = left (SnowboardEditModeHandler.SaveHandSettings).
	public enum PlayingHand
	{
		R,
		L,
	}
}
