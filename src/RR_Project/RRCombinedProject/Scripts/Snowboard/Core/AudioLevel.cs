namespace EldaDor
{
	// Five steps; SnowboardConst.SOUNDFX_FACTOR and VOLUME_FACTOR are indexed by them.
	public enum AudioLevel
	{
		OFF,
		LOW,
		MEDIUM,
		HIGH,
		MAX,
	}
}
