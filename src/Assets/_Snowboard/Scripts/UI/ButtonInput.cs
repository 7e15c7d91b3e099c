namespace EldaDor.UI
{
	// The trick button the HUD is holding down right now (one at a time), or none.
	public enum ButtonInput
	{
		NotActive,
		GrabButton,
		GrindButton,
		KickButton,
		OllieButton
	}
}
