namespace RRPlugin
{
	// The studio's other games the main menu promotes, and their store pages.
	public static class RRCONST
	{
		public enum eSoltaTro
		{
			SKATE1,
			SKATE2,
			SKATE3,
			SNOWBOARD
		}

		// aInStoreApp: a link the store app opens, else its web page.
		public static string GetPromoURL(eSoltaTro aGame, bool aInStoreApp)
		{
			string package;
			switch (aGame)
			{
			case eSoltaTro.SKATE1: package = "com.example.skateparty"; break;
			case eSoltaTro.SKATE2: package = "com.example.skateparty2"; break;
			case eSoltaTro.SKATE3: package = "com.example.skateparty3"; break;
			default: package = "com.example.snowparty"; break;
			}
			return (aInStoreApp ? "market://details?id=" : "https://play.google.com/store/apps/details?id=") + package;
		}
	}
}
