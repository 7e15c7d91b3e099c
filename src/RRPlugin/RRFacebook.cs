using System;
using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// Facebook: signs the player in and reads the account's e-mail.
	public class RRFacebook : MonoBehaviour
	{
		public static event Action OnFacebookLoginSuccessfulEvent;
		public static event Action<string> OnFacebookRetrieveEmailSuccessfulEvent;

		private bool m_isSessionValid = false;

		public bool IsSessionValid()
		{
			return m_isSessionValid;
		}

		public void LoginWithReadPermissions(string[] aPermissions)
		{
			FacebookService.SignIn(aPermissions, signedIn => RRPlugins.Post(() =>
			{
				m_isSessionValid = signedIn;
				if (signedIn && OnFacebookLoginSuccessfulEvent != null)
					OnFacebookLoginSuccessfulEvent();
			}));
		}

		public void RetrieveFacebookEmail()
		{
			if (!m_isSessionValid)
				return;
			FacebookService.RequestEmail(email => RRPlugins.Post(() =>
			{
				if (!string.IsNullOrEmpty(email) && OnFacebookRetrieveEmailSuccessfulEvent != null)
					OnFacebookRetrieveEmailSuccessfulEvent(email);
			}));
		}

		public void Logout()
		{
			FacebookService.SignOut();
			m_isSessionValid = false;
		}

		// The layer lets go of its listeners when it shuts down.
		void OnDestroy()
		{
			OnFacebookLoginSuccessfulEvent = null;
			OnFacebookRetrieveEmailSuccessfulEvent = null;
		}
	}
}
