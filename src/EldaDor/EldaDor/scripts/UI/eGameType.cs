namespace EldaDor
{
	public enum eGameType
	{
		Singleplayer,
		Multiplayer,
	}
}
