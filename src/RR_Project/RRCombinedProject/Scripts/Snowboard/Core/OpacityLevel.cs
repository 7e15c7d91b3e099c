namespace EldaDor
{
	// The HUD buttons' alpha is ((int)level + 1) / 4.
	public enum OpacityLevel
	{
		LOW,
		MED,
		HIGH,
		MAX,
		MAX_COUNT,
	}
}
