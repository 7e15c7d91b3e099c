using System.Text.RegularExpressions;
using UnityEngine;

public static class GameUtil
{
	const string KEY_UUID = "GAMEUTIL_UUID";

	static readonly Regex s_emailPattern = new Regex(@"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*\.[A-Za-z]{2,}$");

	// The id this install sends to the score server: made once, then kept in the preferences.
	public static string GetUUID()
	{
		string uuid = PlayerPrefs.GetString(KEY_UUID, string.Empty);
		if (uuid == string.Empty)
		{
			uuid = System.Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(KEY_UUID, uuid);
			PlayerPrefs.Save();
		}
		return uuid;
	}

	public static bool IsValidEmail(string email)
	{
		return !string.IsNullOrEmpty(email) && s_emailPattern.IsMatch(email.Trim());
	}

	// The screen rectangle of a UI shape of size width x height around center, grown by scaleX/scaleY.
	// With a camera the corners are projected to the screen; without one they are taken as they are.
	public static Rect CreateRectAroundUIShape(Vector3 center, float width, float height, float scaleX, float scaleY, Camera camera)
	{
		Vector3 half = new Vector3(width * scaleX * 0.5f, height * scaleY * 0.5f, 0f);
		Vector3 min = center - half;
		Vector3 max = center + half;
		if (camera != null)
		{
			min = camera.WorldToScreenPoint(min);
			max = camera.WorldToScreenPoint(max);
		}
		return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
	}
}
