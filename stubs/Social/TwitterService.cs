// Stand-in for Twitter: signs in as PROGRAM_TWITTER_USER names (default no account), logs the posts.
using System;
using UnityEngine;

namespace PlatformServices
{
	public static class TwitterService
	{
		// The account the user signs in with, null for none.
		public static string Account = Environment.GetEnvironmentVariable("PROGRAM_TWITTER_USER");

		public static void Init(string consumerKey, string consumerSecret)
		{
			Debug.Log("Twitter: app " + consumerKey);
		}

		public static void SignIn(Action<string> onAnswer)
		{
			Debug.Log("Twitter: sign in " + (string.IsNullOrEmpty(Account) ? "failed" : "as " + Account));
			onAnswer(string.IsNullOrEmpty(Account) ? null : Account);
		}

		public static void SignOut()
		{
			Debug.Log("Twitter: signed out");
		}

		public static void Post(string status, Action<string> onError)
		{
			Debug.Log("Twitter: post \"" + status + "\"");
			onError(null);
		}
	}
}
