using System;
using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// Twitter: signs the player in and posts status updates.
	public class RRTwitter : MonoBehaviour
	{
		public static event Action<string> OnLoginSucceededEvent;
		public static event Action<object> OnRequestDidFinishEvent;
		public static event Action<string> OnRequestDidFailEvent;

		private string m_userName = null;

		public void Init(string aConsumerKey, string aConsumerSecret)
		{
			TwitterService.Init(aConsumerKey, aConsumerSecret);
		}

		public void Login()
		{
			TwitterService.SignIn(userName => RRPlugins.Post(() => OnSignInAnswer(userName)));
		}

		public void Logout()
		{
			TwitterService.SignOut();
			m_userName = null;
		}

		public bool IsLoggedIn()
		{
			return m_userName != null;
		}

		public void PostStatusUpdate(string aStatus)
		{
			if (!IsLoggedIn())
			{
				RRPlugins.Post(() => RequestFailed("not logged in"));
				return;
			}
			TwitterService.Post(aStatus, error => RRPlugins.Post(() =>
			{
				if (error != null)
					RequestFailed(error);
				else if (OnRequestDidFinishEvent != null)
					OnRequestDidFinishEvent(aStatus);
			}));
		}

		private void OnSignInAnswer(string aUserName)
		{
			m_userName = aUserName;
			if (aUserName == null)
				RequestFailed("login failed");
			else if (OnLoginSucceededEvent != null)
				OnLoginSucceededEvent(aUserName);
		}

		private void RequestFailed(string aError)
		{
			if (OnRequestDidFailEvent != null)
				OnRequestDidFailEvent(aError);
		}

		// The layer lets go of its listeners when it shuts down.
		void OnDestroy()
		{
			OnLoginSucceededEvent = null;
			OnRequestDidFinishEvent = null;
			OnRequestDidFailEvent = null;
		}
	}
}
