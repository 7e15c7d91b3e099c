using System.Collections;
using System.Collections.Generic;

namespace RRPlugin
{
	// The plug-in layer's settings for this product (the lite game on Android): what it sells, which services it uses, the ad networks' settings.
	// An EXP bundle's store id ends in the EXP it gives.
	public class PluginDatabase
	{
		private static PluginDatabase sInstance = null;

		public static PluginDatabase Instance
		{
			get
			{
				if (sInstance == null)
					sInstance = new PluginDatabase();
				return sInstance;
			}
		}

		// In the order of IAPKeys.ProductKeys.
		public readonly List<ProductDefinition> IAPProducts = new List<ProductDefinition>
		{
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_POSEUR, "exp_500"),
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_AMATEUR, "exp_1000"),
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_NOVICE, "exp_3000"),
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_SEMI_PRO, "exp_5000"),
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_PRO, "exp_10000"),
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_MASTER, "exp_15000"),
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_LEGEND, "exp_25000"),
			new ProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_HALL_OF_FAME, "exp_50000"),
			new ProductDefinition(IAPKeys.ProductKeys.ITEM_DOUBLEEXPGEN, "item_double_exp"),
			new ProductDefinition(IAPKeys.ProductKeys.ITEM_QUADEXPGEN, "item_quad_exp"),
			new ProductDefinition(IAPKeys.ProductKeys.ITEM_UNLIMITED_EXP, "item_unlimited_exp"),
			new ProductDefinition(IAPKeys.ProductKeys.ITEM_UNLOCK_ALL_LOCATIONS, "item_unlock_all_locations"),
			new ProductDefinition(IAPKeys.ProductKeys.UNLOCK_ALL_BOARDS, "item_unlock_all_boards"),
			new ProductDefinition(IAPKeys.ProductKeys.UNLOCK_ALL_RIDERS, "item_unlock_all_riders"),
			new ProductDefinition(IAPKeys.ProductKeys.FullGame, "full_game")
		};

		public readonly bool FacebookEnabled = true;
		public readonly bool TwitterEnabled = true;
		public readonly bool MailEnabled = true;
		public readonly bool FyberEnabled = true;

		public readonly TwitterDefinition Twitter = new TwitterDefinition("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

		public readonly string UnityCrashPUID_Lite = "YOUR_UNITY_CRASH_PROJECT_ID";

		// Where the mediation's network order comes from on a live device.
		public readonly string MediationURL = "https://mediation.example/snowpartylite/mediation.json";

		// "RewardAmount": the EXP a watched reward video gives.
		public readonly Hashtable AdMobDataHashtable = new Hashtable
		{
			{ "AppId", "YOUR_ADMOB_APP_ID" },
			{ "BannerId", "YOUR_ADMOB_BANNER_ID" },
			{ "InterstitialId", "YOUR_ADMOB_INTERSTITIAL_ID" },
			{ "RewardedVideoId", "YOUR_ADMOB_REWARDED_VIDEO_ID" },
			{ "RewardAmount", 100 }
		};

		public readonly Hashtable FyberDataHashtable = new Hashtable
		{
			{ "AppId", "YOUR_FYBER_APP_ID" },
			{ "SecurityToken", "YOUR_FYBER_SECURITY_TOKEN" },
			{ "RewardAmount", 100 }
		};

		public readonly Hashtable MoPubDataHashtable = new Hashtable
		{
			{ "BannerId", "YOUR_MOPUB_BANNER_ID" },
			{ "InterstitialId", "YOUR_MOPUB_INTERSTITIAL_ID" }
		};

		public readonly Hashtable AmazonDataHashtable = new Hashtable
		{
			{ "AppKey", "YOUR_AMAZON_APP_KEY" }
		};

		public ProductDefinition GetProductDefinition(IAPKeys.ProductKeys aKey)
		{
			return IAPProducts.Find(product => product.Key == aKey);
		}
	}
}
