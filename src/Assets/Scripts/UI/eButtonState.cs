namespace EldaDor.UI
{
	// The look a UIToggleExtension button shows: none set yet, its normal state or its highlighted (hover) state.
	public enum eButtonState
	{
		None,
		Normal,
		Hover
	}
}
