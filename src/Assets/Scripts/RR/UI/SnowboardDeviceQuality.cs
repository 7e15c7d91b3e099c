using UnityEngine;

namespace EldaDor
{
	// Which of the costlier effects the device gets, by its profiled class.
	public static class SnowboardDeviceQuality
	{
		// The NVIDIA SHIELD devices get the camera effects (bloom, speed blur) and 60 fps.
		public static bool HasShieldEffects()
		{
			return SystemInfo.deviceModel.Contains("SHIELD");
		}

		public static bool SupportsSnowTriplanarSparkle()
		{
			return DEVICE.DEVICE_CLASS >= eDeviceClass.ANDROID_HIGH;
		}

		public static bool HasHUDBonusSlidingEffect()
		{
			return DEVICE.DEVICE_CLASS >= eDeviceClass.ANDROID_MEDHIGH;
		}
	}
}
