// Stand-in for the ad networks under the game's mediation (AdMob, Fyber, MoPub, Amazon Ads): they start but have no ad to show.
using System;
using System.Collections;
using UnityEngine;

namespace PlatformServices
{
	public enum AdKind
	{
		Banner,
		Interstitial,
		Video,
		Offers
	}

	public static class AdNetworkService
	{
		public static void Start(string network, IDictionary settings)
		{
			Debug.Log("Ads: " + network + " started");
		}

		public static bool HasAd(string network, AdKind kind, string size)
		{
			return false;
		}

		// Shows a filled ad; onClosed gets the reward the network credits (0 for none).
		public static void Show(string network, AdKind kind, Action<int> onClosed)
		{
			Debug.Log("Ads: " + network + " has no " + kind + " to show");
			onClosed(0);
		}

		public static void Hide(string network, AdKind kind)
		{
			Debug.Log("Ads: " + network + " hides its " + kind);
		}
	}
}
