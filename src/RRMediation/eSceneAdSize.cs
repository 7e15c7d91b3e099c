namespace RRMediation
{
	// The ad a screen has room for: full screen, a medium rectangle, or a banner of a size.
	public enum eSceneAdSize
	{
		FULLSCREEN,
		MEDIUM_RECTANGLE,
		_640x100,
		_728x90,
		_468x60
	}
}
