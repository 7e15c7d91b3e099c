namespace EldaDor.UI
{
	// The prefix of a toggle button's state name while the controller highlight is on it ("HOVERON", "HOVEROFF").
	public enum eNavigationState
	{
		HOVER
	}
}
