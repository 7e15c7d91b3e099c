// Stand-in for Prime31's Etcetera plug-in for Android: the review prompt is logged.
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
		{
			Debug.Log("Review prompt: \"" + title + "\" \"" + message + "\"");
		}
	}
}
