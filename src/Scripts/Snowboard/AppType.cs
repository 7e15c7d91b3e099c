namespace EldaDor
{
	// The product the build is: the free lite product (default) or the full game.
	public enum AppType
	{
		lite,
		full,
	}
}
