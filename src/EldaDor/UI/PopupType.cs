namespace EldaDor.UI
{
	// The kind of popup PopUpController shows: none, a message to close, a question to answer or a text to enter.
	public enum PopupType
	{
		NoPopUp,
		InfoPopup,
		QueryPopUp,
		InputPopup
	}
}
