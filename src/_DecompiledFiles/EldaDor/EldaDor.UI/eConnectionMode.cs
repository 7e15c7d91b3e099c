namespace EldaDor.UI
{
	// Whether a multiplayer game is open to anyone or private to a named host.
	public enum eConnectionMode
	{
		Public,
		Private
	}
}
