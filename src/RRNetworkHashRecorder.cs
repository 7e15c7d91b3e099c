using System.Collections.Generic;

namespace TelneFen
{
	// Keeps the hashes of a run, in the order they were sent, for the replay
	public class RRNetworkHashRecorder
	{
		List<RRNetworkHash> m_networkHashes = new List<RRNetworkHash>();

		// Frames the replay runs between (0 = from the first / to the last recorded hash)
		public int ReplayStartFrame = 0;
		public int ReplayEndFrame = 0;

		// When set, only hashes whose label holds this text are recorded
		public string HashLabelFilter = null;

		internal List<RRNetworkHash> NetworkHashes
		{
			get { return m_networkHashes; }
		}

		public void AddNetworkHash(RRNetworkHash aNetworkHash)
		{
			if (!string.IsNullOrEmpty(HashLabelFilter) && (aNetworkHash.Label == null || !aNetworkHash.Label.Contains(HashLabelFilter)))
			{
				return;
			}
			m_networkHashes.Add(aNetworkHash);
		}

		public void Clear()
		{
			m_networkHashes.Clear();
			ReplayStartFrame = 0;
			ReplayEndFrame = 0;
			HashLabelFilter = null;
		}
	}
}
