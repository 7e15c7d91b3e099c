using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// The app's Android permissions: whether each is granted, and asking the player for one.
	public class RRAppPermission : MonoBehaviour
	{
		public bool IsPermitted(RRAppPermissionType aPermission)
		{
			return DeviceService.HasPermission(AndroidName(aPermission));
		}

		public void AskPermission(RRAppPermissionType aPermission)
		{
			DeviceService.RequestPermission(AndroidName(aPermission));
		}

		private static string AndroidName(RRAppPermissionType aPermission)
		{
			switch (aPermission)
			{
			case RRAppPermissionType.READ_PHONE_STATE: return "android.permission.READ_PHONE_STATE";
			case RRAppPermissionType.READ_EXTERNAL_STORAGE: return "android.permission.READ_EXTERNAL_STORAGE";
			default: return "android.permission.ACCESS_FINE_LOCATION";
			}
		}
	}
}
