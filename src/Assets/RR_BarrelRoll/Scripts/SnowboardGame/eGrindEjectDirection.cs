namespace EldaDor
{
	public enum eGrindEjectDirection
	{
		None,
		Left,
		Right,
		Up,
	}
}
