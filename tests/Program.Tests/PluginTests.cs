using System;
using System.IO;
using EldaDor;
using EldaDor.UI;
using PlatformServices;
using RRMediation;
using RRPlugin;
using TelneFen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// The plug-in layer as the game's plug-in handler and analytics helper use it, over the service stand-ins.
	public class PluginTests : IDisposable
	{
		readonly SnowboardPlayerProfile m_profile = new SnowboardPlayerProfile();

		public PluginTests()
		{
			PlayerLoop.Reset();
			new RRPlayerInfo("rider", false, false, false, m_profile);
		}

		public void Dispose()
		{
			SnowboardConst.APP_TYPE = AppType.lite;
			SnowboardConst.AppTypeLite = AppType.lite;
			RRMediationController.IsFullVersion = false;
		}

		static string Log(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}

		static int Count(string text, string part)
		{
			return text.Split(part).Length - 1;
		}

		static string ProductKey(IAPKeys.ProductKeys key)
		{
			return PluginDatabase.Instance.GetProductDefinition(key).ProductKey;
		}

		// A plug-in handler set up as the intro screens do it, its listeners bound on its first frame.
		static SnowboardPluginHandler StartHandler()
		{
			new GameObject().AddComponent<PopUpController>();
			SnowboardPluginHandler handler = SnowboardPluginHandler.GetInstance;
			handler.Initialize();
			PlayerLoop.Frames(2);
			return handler;
		}

		[Fact]
		public void InitializeSetsUpThePluginsAndAsksForAReviewOnce()
		{
			PlayerPrefs.SetInt(SnowboardConst.KEY_APP_RUN_COUNT, SnowboardConst.SHOW_POP_UP_AFTER);
			PlayerPrefs.SetInt(SnowboardConst.KEY_RATE_IT_SHOWN, 0);

			string log = Log(() => StartHandler());

			Assert.True(RRMediationController.IsVaild());
			Assert.True(RRPlugins.GetInstance().IAP.HasInitialized());
			Assert.True(RRPlugins.GetInstance().IAP.HasProductList);
			Assert.Contains("Ads: AdMob started", log);
			Assert.Contains("Analytics: DeviceClassGroup {DeviceClass=", log);
			Assert.Equal(1, Count(log, "Review prompt:"));
			Assert.Equal(1, PlayerPrefs.GetInt(SnowboardConst.KEY_RATE_IT_SHOWN, 0));

			// The next run of the game does not ask again.
			PlayerLoop.Reset();
			new RRPlayerInfo("rider", false, false, false, m_profile);
			Assert.Equal(0, Count(Log(() => StartHandler()), "Review prompt:"));
		}

		[Fact]
		public void AnExpBundleComesBackUnpaidThenPaidDoubledTheFirstTime()
		{
			StartHandler();
			int failed = 0;
			int doneExp = 0;
			Action onFailed = () => failed++;
			Action<string, int, bool> onDone = (productId, exp, shown) => doneExp = exp;
			SnowboardPluginHandler.productPurchasedFailed += onFailed;
			SnowboardPluginHandler.productPurchasedDone += onDone;
			try
			{
				long exp = m_profile.profileEXP;
				string amateur = ProductKey(IAPKeys.ProductKeys.EXP_BUNDLE_AMATEUR);

				RRPlugins.GetInstance().IAP.PurchaseProduct(amateur, 1);
				PlayerLoop.Frame();
				Assert.Equal(1, failed);
				Assert.Equal(0, doneExp);
				Assert.Equal(exp, m_profile.profileEXP);

				StoreService.AnswerPaidForTests(amateur);
				RRPlugins.GetInstance().IAP.PurchaseProduct(amateur, 1);
				PlayerLoop.Frame();
				Assert.Equal(1, failed);
				Assert.Equal(2 * 1000, doneExp);
				Assert.Equal(exp + 2 * 1000, m_profile.profileEXP);

				m_profile.HasPurchasedFirstBundle = true;
				StoreService.AnswerPaidForTests(amateur);
				RRPlugins.GetInstance().IAP.PurchaseProduct(amateur, 1);
				PlayerLoop.Frame();
				Assert.Equal(1000, doneExp);
				Assert.Equal(exp + 3 * 1000, m_profile.profileEXP);
			}
			finally
			{
				SnowboardPluginHandler.productPurchasedFailed -= onFailed;
				SnowboardPluginHandler.productPurchasedDone -= onDone;
			}
		}


		[Fact]
		public void TheFullGameComesBackUnpaidThenPaidUnlocksTheFullProduct()
		{
			StartHandler();
			int failed = 0;
			Action onFailed = () => failed++;
			SnowboardPluginHandler.productPurchasedFailed += onFailed;
			try
			{
				string fullGame = ProductKey(IAPKeys.ProductKeys.FullGame);

				RRPlugins.GetInstance().IAP.PurchaseProduct(fullGame);
				PlayerLoop.Frame();
				Assert.Equal(1, failed);
				Assert.Equal(AppType.lite, SnowboardConst.APP_TYPE);
				Assert.False(RRMediationController.IsFullVersion);

				StoreService.AnswerPaidForTests(fullGame);
				RRPlugins.GetInstance().IAP.PurchaseProduct(fullGame);
				PlayerLoop.Frame();
				Assert.Equal(AppType.full, SnowboardConst.APP_TYPE);
				Assert.True(RRMediationController.IsFullVersion);
			}
			finally
			{
				SnowboardPluginHandler.productPurchasedFailed -= onFailed;
			}
		}

		[Fact]
		public void AnalyticsEventsReachTheServiceWithTheirParameters()
		{
			string log = Log(() =>
			{
				SnowboardAnalyticsHelper.LogResourceEvent(1500, SnowboardAnalyticsHelper.eResourceEventItemType.IAP, "exp_1000");
				SnowboardAnalyticsHelper.LogBusinessEvent(ProductKey(IAPKeys.ProductKeys.EXP_BUNDLE_LEGEND), SnowboardAnalyticsHelper.eBusinessEventCartType.UPGRADE);
			});

			Assert.Contains("Analytics: resource 1500 EXP IAP exp_1000", log);
			Assert.Contains("Analytics: business 2499 USD EXP 25_Legend UPGRADE", log);
		}
	}
}
