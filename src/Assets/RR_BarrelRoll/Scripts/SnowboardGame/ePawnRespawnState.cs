namespace EldaDor
{
	public enum ePawnRespawnState
	{
		None,
		Respawning,
	}
}
