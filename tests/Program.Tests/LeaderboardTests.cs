using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using EldaDor;
using EldaDor.UI;
using Host;
using PlatformServices;
using TelneFen;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;

namespace Program.Tests
{
	// The local tables, and the online leaderboard and the email update against the leaderboard server stand-in
	// (stubs/LeaderboardServer), started here on a free loopback port; WWW.ServerAddress points the code's fixed
	// addresses at it.
	public class LeaderboardTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();
		readonly LeaderboardServer.Server m_server = new LeaderboardServer.Server(0, KEYS.SERVER_HASH_KEY);

		public LeaderboardTests()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "leaderboard-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
			Screen.SetResolution(1280, 720, true);
			GameNetworkService.Player = "Rider";
			DeviceService.Online = true;
			m_server.Start();
			WWW.ServerAddress = "127.0.0.1:" + m_server.Port;
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
			m_server.Dispose();
			WWW.ServerAddress = null;
			GameNetworkService.Player = null;
			DeviceService.Online = true;
		}

		// Runs frames until the condition holds or ten seconds of real time have passed (the answers come over real HTTP).
		static bool RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition() && clock.Elapsed.TotalSeconds < 10)
			{
				PlayerLoop.Frame();
				Thread.Sleep(1);
			}
			return condition();
		}

		static SpriteText Sprite(string path)
		{
			GameObject go = GameObject.Find("LEADER_BOARD_1280(Clone)/" + path);
			return go != null ? go.GetComponent<SpriteText>() : null;
		}

		// The text shown there; null when hidden or not there.
		static string Shown(string path)
		{
			SpriteText text = Sprite(path);
			return text == null || text.IsHidden() ? null : text.Text;
		}

		// The key LeaderBoardHandler asks the server for the first freestyle level by.
		static string FirstTrackKey
		{
			get { return SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(0, eSnowboardGameMode.Freestyle, false).LocalizationKey; }
		}

		static string Number(long n)
		{
			return n.ToString("N0", Language.GetCultureForCurrentLanguage());
		}

		// Boots to the main menu, as the game starts, and closes the daily reward.
		static void BootToMenu()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU));
			Host.Program.Run("frames 90");
			Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
		}

		// Posts a score as the results screen does (SCORE's postdata through ServerManager) and waits for the answer.
		static sServerResponse PostScore(string track, long score, long combo, long career)
		{
			sServerResponse? answer = null;
			ServerManager.INSTANCE.UpdateLeaderBoard(SCORE.FormattedPostDataForTrack(Profile.GetPlayerName(), track, score, combo, career, "char_rider"),
				r => answer = r, KEYS.SCORE_URL_LIVE, "YOUR_SCORE_SERVER_KEY", "YOUR_SCORE_SERVER_PASSWORD");
			Assert.True(RunUntil(() => answer.HasValue));
			return answer.Value;
		}

		// Another player's score, posted straight to the server in the same form.
		void PostRival(string uuid, string name, string track, long score, long combo, long career)
		{
			string hash = Encription.Md5Sum(name + uuid + KEYS.SERVER_HASH_KEY);
			string data = uuid + "#dev#" + name + "#" + track + "#" + score + "#" + combo + "#" + career + "#score#postdata#phone#" + hash + "#1/2/2026#char_rival";
			using (HttpClient client = new HttpClient())
			using (FormUrlEncodedContent form = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("data", data) }))
				client.PostAsync("http://127.0.0.1:" + m_server.Port + "/x/viewscore.php", form).Result.EnsureSuccessStatusCode();
		}

		// The rows the table shows: name and the score of that column, from the top
		static string[] Rows(string column)
		{
			List<string> rows = new List<string>();
			for (int i = 1; i <= 15 && Shown("SCORES/TOP_LIST/" + i + "/2_NAME") != null; i++)
				rows.Add(Shown("SCORES/TOP_LIST/" + i + "/2_NAME") + "|" + Shown("SCORES/TOP_LIST/" + i + "/" + column));
			return rows.ToArray();
		}

		// The local tables show the scores kept on this device (by the local leaderboard the game keeps them in), best
		// first: the career table, then each level's with the rider, then the best combos. The stage arrows and a swipe
		// across the board move between them, round from the first to the last.
		[Fact]
		public void LocalTablesShowThisDevicesScoresBestFirstAndTheArrowsAndSwipesMoveBetweenThem()
		{
			BootToMenu();
			string rider = SnowboardGameDatabase.Instance.GetCharacterDefinition(Profile.GetCurrentCharacterID()).LeaderboardLocalizationKey;
			SnowboardLevelDefinition level = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(0, eSnowboardGameMode.Freestyle, false);
			SnowboardLocalLeaderboard.SaveLocalCareerScore("ANNA", 900);
			SnowboardLocalLeaderboard.SaveLocalCareerScore("BEN", 4000);
			SnowboardLocalLeaderboard.SaveLocalScore("ANNA", level.ID, 300, rider);
			SnowboardLocalLeaderboard.SaveLocalScore("BEN", level.ID, 1200, rider);
			SnowboardLocalLeaderboard.SaveLocalScore("ANNA", level.ID, 700, rider);
			SnowboardLocalLeaderboard.SaveLocalCombo("ANNA", 50, rider);
			SnowboardLocalLeaderboard.SaveLocalCombo("BEN", 80, rider);

			PlayerLoop.LoadScene("leaderboard");
			Host.Program.Run("frames 30");
			Host.Program.Run("tap BUTTONS/TOGGLE_LOCAL");
			Assert.Equal(Language.Get("leaderboards_type_local"), Shown("LB_INFO/TYPE_TITLE_TEXT"));
			Assert.Null(Shown("LB_INFO/TEXT_RANK"));
			Assert.Equal(Language.Get(EN_LANG.TOTAL_CAREER_TEXT), Shown("LB_INFO/TEXT_LEVEL_TITLE"));
			Assert.Equal(new[] { "BEN|" + Number(4000), "ANNA|" + Number(900) }, Rows("3_HIGH_SCORE"));
			Assert.Equal("1", Shown("SCORES/TOP_LIST/1/1_PLACE"));

			Host.Program.Run("tap BUTTONS/BTN_RIGHT_ARROW");
			Assert.Equal(level.LeaderboardName, Shown("LB_INFO/TEXT_LEVEL_TITLE"));
			Assert.Equal(new[] { "BEN|" + Number(1200), "ANNA|" + Number(700), "ANNA|" + Number(300) }, Rows("3_HIGH_SCORE_SHIFT"));
			Assert.Equal(Language.Get(rider), Shown("SCORES/TOP_LIST/1/5_CHAR_NAME"));

			// the left arrow goes back a stage, a swipe to the left ending in the board's swipe area on again (the finger
			// put down on the right arrow, which takes no tap)
			Host.Program.Run("tap BUTTONS/BTN_LEFT_ARROW");
			Assert.Equal(Language.Get(EN_LANG.TOTAL_CAREER_TEXT), Shown("LB_INFO/TEXT_LEVEL_TITLE"));
			Host.Program.Run("drag BUTTONS/BTN_RIGHT_ARROW 300 200");
			Assert.Equal(level.LeaderboardName, Shown("LB_INFO/TEXT_LEVEL_TITLE"));

			// back from the career table round to the best combos
			Host.Program.Run("tap BUTTONS/BTN_LEFT_ARROW");
			Host.Program.Run("tap BUTTONS/BTN_LEFT_ARROW");
			Assert.Equal(Language.Get(EN_LANG.BEST_COMBO_TEXT), Shown("LB_INFO/TEXT_LEVEL_TITLE"));
			Assert.Equal(new[] { "BEN|" + Number(80), "ANNA|" + Number(50) }, Rows("3_HIGH_SCORE_SHIFT"));
		}

		[Fact]
		public void PostedScoresComeBackInTheOnlineTables()
		{
			BootToMenu();
			PostRival("rival-uuid", "Rival", FirstTrackKey, 2000, 90, 5000);
			sServerResponse posted = PostScore(FirstTrackKey, 1500, 120, 9000);
			Assert.True(string.IsNullOrEmpty(posted.m_requestedWWW.error));

			// The hash the server got is the one SCORE computes from the name, this install's id and the key.
			string[] fields = m_server.Received.Last().Split('#');
			Assert.Equal(Encription.Md5Sum(Profile.GetPlayerName() + GameUtil.GetUUID() + KEYS.SERVER_HASH_KEY), fields[10]);

			// From the main menu the board opens online on the career table.
			PlayerLoop.LoadScene("leaderboard");
			Assert.True(RunUntil(() => Shown("SCORES/TOP_LIST/1/2_NAME") != null && Shown("LB_INFO/TEXT_RANK") != "0"));
			Assert.Equal(Profile.GetPlayerName(), Shown("SCORES/TOP_LIST/1/2_NAME"));
			Assert.Equal(Number(9000), Shown("SCORES/TOP_LIST/1/3_HIGH_SCORE"));
			Assert.Equal("Rival", Shown("SCORES/TOP_LIST/2/2_NAME"));
			Assert.Equal("1", Shown("LB_INFO/TEXT_RANK"));
			Assert.Null(Shown("SCORES/TOP_LIST/3/2_NAME"));

			// The right arrow moves to the first freestyle level: its board, best first, the player second.
			Host.Program.Run("tap BUTTONS/BTN_RIGHT_ARROW");
			Assert.True(RunUntil(() => Shown("SCORES/TOP_LIST/1/2_NAME") == "Rival" && Shown("LB_INFO/TEXT_RANK") == "2"));
			Assert.Equal(Number(2000), Shown("SCORES/TOP_LIST/1/3_HIGH_SCORE_SHIFT"));
			Assert.Equal(Profile.GetPlayerName(), Shown("SCORES/TOP_LIST/2/2_NAME"));
			Assert.Equal(Number(1500), Shown("SCORES/TOP_LIST/2/3_HIGH_SCORE_SHIFT"));
		}

		[Fact]
		public void AScoreWithABadHashIsNotKept()
		{
			BootToMenu();
			string[] fields = SCORE.FormattedPostDataForTrack(Profile.GetPlayerName(), FirstTrackKey, 3000, 0, 0, "char_rider").Split('#');
			fields[2] = "Cheater";
			string data = string.Join("#", fields);
			sServerResponse? answer = null;
			ServerManager.INSTANCE.UpdateLeaderBoard(data, r => answer = r, KEYS.SCORE_URL_LIVE, "YOUR_SCORE_SERVER_KEY", "YOUR_SCORE_SERVER_PASSWORD");
			Assert.True(RunUntil(() => answer.HasValue));
			Assert.StartsWith("403", answer.Value.m_requestedWWW.error);

			PlayerLoop.LoadScene("leaderboard");
			Assert.True(RunUntil(() => Logged(m_log).Contains("getdata career")));
			Host.Program.Run("tap BUTTONS/BTN_RIGHT_ARROW");
			Assert.True(RunUntil(() => Logged(m_log).Contains("getdata score:" + FirstTrackKey + " for " + Profile.GetPlayerName() + " -> 200 {\"rank\": \"0\", \"payload\": []}")));
			Host.Program.Run("frames 30");
			Assert.Null(Shown("SCORES/TOP_LIST/1/2_NAME"));
		}

		[Fact]
		public void WithTheServerDownTheBoardGetsTheErrorAndStaysEmpty()
		{
			BootToMenu();
			// A loopback port nothing listens on.
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			WWW.ServerAddress = "127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();

			PlayerLoop.LoadScene("leaderboard");
			Assert.True(RunUntil(() => Logged(m_log).Contains("ERROR:\n------------------\n")));
			Assert.Null(Shown("SCORES/TOP_LIST/1/2_NAME"));
			Assert.Equal("0", Shown("LB_INFO/TEXT_RANK"));
		}

		[Fact]
		public void OfflineTheBoardShowsItsErrorPopupAndAsksNothing()
		{
			BootToMenu();
			DeviceService.Online = false;
			PlayerLoop.LoadScene("leaderboard");
			Host.Program.Run("frames 30");
			Assert.True(PopUpController.GetInstance().IsPopupActive());
			Assert.Empty(m_server.Received);
		}

		[Fact]
		public void TheEmailEnteredInOptionsIsSentAndTheAnswerLogged()
		{
			BootToMenu();
			Host.Program.Run("scene " + SnowboardConst.OPTION_MENU);
			Host.Program.Run("frames 60");
			Host.Program.Run("tap BUTTONS/PROFILES_BTN");
			Host.Program.Run("frames 30");
			Host.Program.Run("tap LEFT_SIDE/BTN_MAIL");
			Host.Program.Run("frames 30");
			Host.Program.Run("tap INPUT_AREA");
			Host.Program.Run("frames 1");
			Host.Program.Run("text rider@example.com");
			Host.Program.Run("frames 1");
			Host.Program.Run("tap BUTTONS/BTN_CONFIRM");
			Assert.True(RunUntil(() => Logged(m_log).Contains("OK: email rider@example.com saved")));
			string[] fields = m_server.Received.Last().Split('#');
			Assert.Equal(new[] { GameUtil.GetUUID(), "rider@example.com", "", Encription.Md5Sum(GameUtil.GetUUID() + KEYS.SERVER_HASH_KEY) }, fields.Take(4));
			Assert.Equal("rider@example.com", Profile.GetPlayerEmail());
		}
	}
}
