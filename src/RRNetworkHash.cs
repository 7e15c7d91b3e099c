using System.Collections;

namespace TelneFen
{
	// One labelled message of replicated data, sent over the network or recorded for the replay
	public class RRNetworkHash
	{
		public float Time;
		public string Label;
		public Hashtable Data;
		public float TravelTime;
		public int Frame;
		public bool WasSent = false;

		public RRNetworkHash(float aTime, string aLabel, Hashtable aData, float aTravelTime, int aFrame)
		{
			Time = aTime;
			Label = aLabel;
			Data = aData;
			TravelTime = aTravelTime;
			Frame = aFrame;
		}
	}
}
