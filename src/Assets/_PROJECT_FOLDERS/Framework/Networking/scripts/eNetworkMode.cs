namespace TelneFen
{
	// What this device is in a network game: not networked, a joined client, or the hosting server
	public enum eNetworkMode
	{
		None,
		Client,
		Server
	}
}
