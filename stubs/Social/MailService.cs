// Stand-in for the phone's mail composer: logs the mail and answers it sent.
using System;
using UnityEngine;

namespace PlatformServices
{
	public static class MailService
	{
		public static void Compose(string subject, string body, Action<bool> onSent)
		{
			Debug.Log("Mail: \"" + subject + "\" \"" + body + "\"");
			onSent(true);
		}
	}
}
