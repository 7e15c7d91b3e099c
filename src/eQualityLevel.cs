namespace TelneFen
{
	// Quality steps of the device settings, lowest first (compared with < and >=)
	public enum eQualityLevel
	{
		Min = 0,
		Low,
		Med,
		High,
		Ultra
	}
}
