namespace TelneFen
{
	public enum eConnectionState
	{
		Disconnected,
		Connecting,
		Connected
	}
}
