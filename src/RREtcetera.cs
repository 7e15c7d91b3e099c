using UnityEngine;

// What kind of device the game runs on, read from the device model and the screen.
// Amazon devices report their model as "Amazon <code>": Fire TV boxes and sticks are AFT*, the stick is AFTM.
public static class RREtcetera
{
	static readonly string[] s_googleTVModels = { "Nexus Player", "ADT-1", "SHIELD Android TV", "Google TV", "BRAVIA", "MiBOX" };

	public static bool IsAmazonCrapyOS()
	{
		return SystemInfo.deviceModel.StartsWith("Amazon");
	}

	public static bool IsAmazonFireTV()
	{
		return SystemInfo.deviceModel.StartsWith("Amazon AFT");
	}

	public static bool IsAmazonTV()
	{
		return IsAmazonFireTV();
	}

	public static bool IsAmazonFireTVLite()
	{
		return SystemInfo.deviceModel.StartsWith("Amazon AFTM");
	}

	public static bool IsGoogleTV()
	{
		string model = SystemInfo.deviceModel;
		foreach (string tvModel in s_googleTVModels)
		{
			if (model.Contains(tvModel))
			{
				return true;
			}
		}
		return false;
	}

	// A tablet: a screen no longer than 16:10 that is not a TV.
	public static bool isLargeDevice()
	{
		if (IsAmazonFireTV() || IsGoogleTV())
		{
			return false;
		}
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		return shortSide > 0 && longSide / shortSide <= 1.6f;
	}
}
