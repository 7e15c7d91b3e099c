namespace EldaDor.UI
{
	// What moving the controller highlight onto (or off) a button does: only highlight it, or also press it.
	public enum NavigationAction
	{
		HighLightItem,
		SelectItem
	}
}
