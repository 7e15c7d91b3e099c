using System.Collections.Generic;
using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// Analytics: tagged events with their parameters, resource (EXP) and business (money) events.
	public class RRAnalytics : MonoBehaviour
	{
		public void LogEventWithParameters(string aEventName, Dictionary<string, string> aParameters)
		{
			AnalyticsService.TagEvent(aEventName, aParameters);
		}

		public void LogResourceEvent(string aCurrency, long aAmount, string aItemType, string aItemId)
		{
			AnalyticsService.ResourceEvent(aCurrency, aAmount, aItemType, aItemId);
		}

		public void LogBusinessEvent(string aCurrency, int aAmount, string aItemType, string aItemId, string aCartType)
		{
			AnalyticsService.BusinessEvent(aCurrency, aAmount, aItemType, aItemId, aCartType);
		}
	}
}
