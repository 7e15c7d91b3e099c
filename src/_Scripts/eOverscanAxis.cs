namespace TelneFen.Support
{
	// The screen axes on which an element is kept inside a TV's overscan area (the safe margin of the screen).
	[System.Flags]
	public enum eOverscanAxis
	{
		None = 0,
		X = 1,
		Y = 2,
		Z = 4,
		XY = X | Y
	}
}
