namespace EldaDor
{
	public enum SensitivityLevel
	{
		LOWEST,
		LOW,
		MEDIUM,
		HIGH,
		MAX,
		MAX_COUNT,
	}
}
