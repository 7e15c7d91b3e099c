namespace EldaDor
{
	public enum eReorientDirection
	{
		Left,
		Right,
	}
}
