using System;
using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// Mail: opens the phone's mail composer with a post to share.
	public class RRMail : MonoBehaviour
	{
		public static event Action OnEmailSharedSucceededEvent;
		public static event Action<string> OnEmailSharedFailedEvent;

		public void SharePost(string aSubject, string aBody)
		{
			MailService.Compose(aSubject, aBody, sent => RRPlugins.Post(() =>
			{
				if (sent)
				{
					if (OnEmailSharedSucceededEvent != null)
						OnEmailSharedSucceededEvent();
				}
				else if (OnEmailSharedFailedEvent != null)
				{
					OnEmailSharedFailedEvent("mail not sent");
				}
			}));
		}

		// The layer lets go of its listeners when it shuts down.
		void OnDestroy()
		{
			OnEmailSharedSucceededEvent = null;
			OnEmailSharedFailedEvent = null;
		}
	}
}
