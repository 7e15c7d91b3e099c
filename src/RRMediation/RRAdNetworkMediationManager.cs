using System;

namespace RRMediation
{
	// The ad networks' own house ads: one may sell a product of the game (its store id). No network here shows house ads.
	public static class RRAdNetworkMediationManager
	{
		public static event Action<string> houseAdIAPSuccess;
	}
}
