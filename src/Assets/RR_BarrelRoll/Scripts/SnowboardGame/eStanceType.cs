namespace EldaDor
{
	public enum eStanceType
	{
		Regular,
		Goofy,
	}
}
