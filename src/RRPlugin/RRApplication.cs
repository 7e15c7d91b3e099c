using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// The application as the plug-ins see it: the phone's network status, and scene loading.
	public static class RRApplication
	{
		public static NetworkReachability internetReachability
		{
			get { return DeviceService.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static void LoadScene(string aSceneName)
		{
			Application.LoadLevel(aSceneName);
		}
	}
}
