namespace EldaDor
{
	public enum GameState
	{
		UI,
	}
}
