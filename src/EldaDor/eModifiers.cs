namespace EldaDor
{
	// Each value is a bit of SnowboardPlayerInfo's modifier bits
	public enum eModifiers
	{
		BigHead,
	}
}
