using PlatformServices;

namespace RRPlugin
{
	public static class RRSystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return DeviceService.DeviceId; }
		}
	}
}
