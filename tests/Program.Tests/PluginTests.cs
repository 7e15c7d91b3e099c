using System;
using System.IO;
using EldaDor;
using RRPlugin;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// The plug-in layer as the game's plug-in handler and analytics helper use it, over the service stand-ins.
	public class PluginTests
	{
		public PluginTests()
		{
			PlayerLoop.Reset();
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

		static string ProductKey(IAPKeys.ProductKeys key)
		{
			return PluginDatabase.Instance.GetProductDefinition(key).ProductKey;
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
