namespace EldaDor
{
	// How the multiplayer lobby finds an opponent: on this network or through the online server.
	public enum eMMType
	{
		Local,
		Online,
	}
}
