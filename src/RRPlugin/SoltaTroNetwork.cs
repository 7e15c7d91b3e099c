using System;
using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// The game network: signs the player in, reports scores and achievements, shows the network's own boards.
	public class SoltaTroNetwork : MonoBehaviour
	{
		public static event Action OnLoggedInEvent;
		public static event Action OnLoginFailedEvent;

		private string m_playerAlias = null;
		private bool m_isLoggingIn = false;

		public int LoginFailedCount { get; private set; }

		public void Login()
		{
			if (m_isLoggingIn || IsAuthenticated())
				return;
			m_isLoggingIn = true;
			GameNetworkService.SignIn(alias => RRPlugins.Post(() => OnSignInAnswer(alias)));
		}

		public bool IsAuthenticated()
		{
			return m_playerAlias != null;
		}

		public string GetPlayerAlias()
		{
			return m_playerAlias;
		}

		public void ReportAchievements(string aAchievementId)
		{
			if (IsAuthenticated())
				GameNetworkService.UnlockAchievement(aAchievementId);
		}

		public void ReportLeaderboardScore(long aScore, string aLeaderboardId)
		{
			if (IsAuthenticated())
				GameNetworkService.ReportScore(aLeaderboardId, aScore);
		}

		public void ShowLeaderboard(string aLeaderboardId)
		{
			if (IsAuthenticated())
				GameNetworkService.ShowLeaderboard(aLeaderboardId);
		}

		public void ShowAchievements()
		{
			if (IsAuthenticated())
				GameNetworkService.ShowAchievements();
		}

		public void ResetAchievements()
		{
			if (IsAuthenticated())
				GameNetworkService.ResetAchievements();
		}

		private void OnSignInAnswer(string aAlias)
		{
			m_isLoggingIn = false;
			m_playerAlias = aAlias;
			if (aAlias != null)
			{
				if (OnLoggedInEvent != null)
					OnLoggedInEvent();
			}
			else
			{
				LoginFailedCount++;
				if (OnLoginFailedEvent != null)
					OnLoginFailedEvent();
			}
		}

		// The layer lets go of its listeners when it shuts down.
		void OnDestroy()
		{
			OnLoggedInEvent = null;
			OnLoginFailedEvent = null;
		}
	}
}
