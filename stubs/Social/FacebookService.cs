// Stand-in for Facebook: signs in as PROGRAM_FACEBOOK_USER names (an e-mail; default no account), logs what it is asked.
using System;
using UnityEngine;

namespace PlatformServices
{
	public static class FacebookService
	{
		// The account's e-mail, null for none.
		public static string Account = Environment.GetEnvironmentVariable("PROGRAM_FACEBOOK_USER");

		public static void SignIn(string[] permissions, Action<bool> onAnswer)
		{
			Debug.Log("Facebook: sign in asking " + string.Join(",", permissions) + (string.IsNullOrEmpty(Account) ? ", failed" : ", as " + Account));
			onAnswer(!string.IsNullOrEmpty(Account));
		}

		public static void RequestEmail(Action<string> onAnswer)
		{
			Debug.Log("Facebook: e-mail asked");
			onAnswer(Account);
		}

		public static void SignOut()
		{
			Debug.Log("Facebook: signed out");
		}
	}
}
