using System;
using UnityEngine;
using RR_BuildInfo;
using PlatformServices;

namespace RRPlugin
{
	// Checks whether the store has a newer version of the game, and opens the game's store page.
	public class RRVersionCheck : MonoBehaviour
	{
		public static event Action ShowPopup;

		// The versions file at aVersionURL names the latest version; the store's listing stands for it here.
		public void CheckVersion(string aPlatform, string aVersionType, string aVersionURL)
		{
			Version listed;
			Version current;
			if (Version.TryParse(StoreService.ListedAppVersion ?? string.Empty, out listed) &&
			    Version.TryParse(RRBuildInfo.GetInfo().GameVersion, out current) && listed > current)
			{
				RRPlugins.Post(() =>
				{
					if (ShowPopup != null)
						ShowPopup();
				});
			}
		}

		public void GoToMarket()
		{
			StoreService.OpenListing(KEYS.PACKAGE_NAME);
		}

		// The layer lets go of its listeners when it shuts down.
		void OnDestroy()
		{
			ShowPopup = null;
		}
	}
}
