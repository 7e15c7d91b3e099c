using System;

namespace TelneFen
{
	// Something hashes are dispatched to (the network, the replay); received hashes go out to every listener
	public abstract class RRNetworkHashDispatcherInterface
	{
		public static event Action<RRNetworkHash> EventHashtableReceived;

		public abstract void DispatchHash(RRNetworkHash aNetworkHash, bool isReliable);

		public static void OnHashtableReceived(RRNetworkHash aNetworkHash)
		{
			if (EventHashtableReceived != null)
			{
				EventHashtableReceived(aNetworkHash);
			}
		}
	}
}
