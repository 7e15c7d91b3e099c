namespace EldaDor
{
	// Order matters: the animator gets (int) as its bail type
	public enum eBailType
	{
		None,
		Extreme,
		Fall,
		SlideForward,
		SlideBackward,
	}
}
