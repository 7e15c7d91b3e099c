// Stand-in for the game network (Google Play Games): signs in as PROGRAM_GAME_NETWORK_PLAYER names (default not signed in), logs scores and achievements.
using System;
using UnityEngine;

namespace PlatformServices
{
	public static class GameNetworkService
	{
		// The player the network signs in, null for none.
		public static string Player = Environment.GetEnvironmentVariable("PROGRAM_GAME_NETWORK_PLAYER");

		public static void SignIn(Action<string> onAnswer)
		{
			Debug.Log("Game network: sign in " + (string.IsNullOrEmpty(Player) ? "failed" : "as " + Player));
			onAnswer(string.IsNullOrEmpty(Player) ? null : Player);
		}

		public static void ReportScore(string leaderboard, long score)
		{
			Debug.Log("Game network: score " + score + " on " + leaderboard);
		}

		public static void UnlockAchievement(string achievement)
		{
			Debug.Log("Game network: achievement " + achievement);
		}

		public static void ResetAchievements()
		{
			Debug.Log("Game network: achievements reset");
		}

		public static void ShowLeaderboard(string leaderboard)
		{
			Debug.Log("Game network: shows leaderboard " + leaderboard);
		}

		public static void ShowAchievements()
		{
			Debug.Log("Game network: shows achievements");
		}
	}
}
