namespace EldaDor
{
	public enum eUnitType
	{
		METRIC,
		IMPERIAL,
	}
}
