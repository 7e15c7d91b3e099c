using UnityEngine;

namespace EldaDor.UI
{
	// The UI's settings store (control layout, opacity, hand, stick lock, Twitter login): the player preferences.
	public static class PlayerPrefsExt
	{
		public static int GetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static string GetString(string key, string defaultValue)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
