namespace EldaDor
{
	// Order matters: the animator gets (int) as its win/lose animation
	public enum eWinLoseReaction
	{
		None,
		WinExcellent,
		WinGood,
		WinDecent,
		LoseNotBad,
		LoseMediocre,
		LoseBad,
	}
}
