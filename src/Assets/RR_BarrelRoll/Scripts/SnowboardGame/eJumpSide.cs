namespace EldaDor
{
	public enum eJumpSide
	{
		None,
		Frontside,
		Backside,
	}
}
