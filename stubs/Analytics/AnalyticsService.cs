// Stand-in for the analytics and crash report services (Localytics, GameAnalytics, Unity crash reports): logs one line for each thing it is told.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlatformServices
{
	public static class AnalyticsService
	{
		public static void TagEvent(string name, IDictionary<string, string> attributes)
		{
			Debug.Log("Analytics: " + name + " {" + string.Join(", ", (attributes ?? new Dictionary<string, string>()).Select(a => a.Key + "=" + a.Value)) + "}");
		}

		public static void ResourceEvent(string currency, long amount, string itemType, string itemId)
		{
			Debug.Log("Analytics: resource " + amount + " " + currency + " " + itemType + " " + itemId);
		}

		public static void BusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("Analytics: business " + amount + " " + currency + " " + itemType + " " + itemId + " " + cartType);
		}

		public static void EnableCrashReports(string projectId, string version, string userId)
		{
			Debug.Log("Crash reports: on for " + projectId + " version " + version + " user " + userId);
		}
	}
}
