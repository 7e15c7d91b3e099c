using UnityEngine;

// The device class the quality settings are chosen by. Until profiled it is a mid Android phone.
public static class DEVICE
{
	public static eDeviceClass DEVICE_CLASS = eDeviceClass.ANDROID_MED;

	// Picks the class from the model (Fire TV, SHIELD) and otherwise from the screen's pixel count.
	public static void ProfileDevice()
	{
		string model = SystemInfo.deviceModel;
		int pixels = Screen.width * Screen.height;
		if (RREtcetera.IsAmazonFireTV())
		{
			DEVICE_CLASS = RREtcetera.IsAmazonFireTVLite() ? eDeviceClass.FIRESTICK_LOW : eDeviceClass.FIRESTICK_HIGH;
		}
		else if (model.Contains("SHIELD"))
		{
			DEVICE_CLASS = eDeviceClass.ANDROID_ULTRA_PLUS;
		}
		else if (pixels < 800 * 480)
		{
			DEVICE_CLASS = eDeviceClass.ANDROID_LOW;
		}
		else if (pixels <= 1280 * 800)
		{
			DEVICE_CLASS = eDeviceClass.ANDROID_MED;
		}
		else if (pixels <= 1920 * 1080)
		{
			DEVICE_CLASS = eDeviceClass.ANDROID_MEDHIGH;
		}
		else if (pixels <= 1920 * 1200)
		{
			DEVICE_CLASS = eDeviceClass.ANDROID_HIGH;
		}
		else if (pixels <= 2560 * 1440)
		{
			DEVICE_CLASS = eDeviceClass.ANDROID_HIGH_PLUS;
		}
		else
		{
			DEVICE_CLASS = eDeviceClass.ANDROID_ULTRA;
		}
	}

	public static bool IsTablet()
	{
		return RREtcetera.isLargeDevice();
	}
}
