// Stand-in for UnityEngine's device information: Screen, SystemInfo, the platform and reachability values, Security (a 1280x720 phone;
// PROGRAM_DEVICE_MODEL names another device model, e.g. "SHIELD Android TV" for a TV ridden with the keyboard as its pad).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Screen
	{
		static int s_width = 1280;
		static int s_height = 720;

		public static int sleepTimeout { get; set; } = -2;

		public static int width
		{
			get { return s_width; }
		}

		public static int height
		{
			get { return s_height; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return System.Environment.GetEnvironmentVariable("PROGRAM_DEVICE_MODEL") ?? "stand-in"; }
		}

		public static bool supportsAccelerometer
		{
			get { return true; }
		}
	}

	public static class Security
	{
		// No policy server is needed here: the socket may always be opened.
		public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout)
		{
			return true;
		}
	}
}
