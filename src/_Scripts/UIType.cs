namespace EldaDor
{
	public enum UIType
	{
		UIIphone5,
		UIIphone5Retina,
		UIIpad,
		UIIpadRetina,
		UIOther,
	}
}
