using System;
using System.IO;
using System.Reflection;
using EldaDor;
using EldaDor.UI;
using Host;
using TelneFen;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;

namespace Program.Tests
{
	// The session results screen, reached as the player reaches it: a Freestyle run on the full product, started by the
	// track selection's continue, runs out of time, the replay is skipped and the results come.
	public class SessionResultsTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public SessionResultsTests()
		{
			FreshGame.Start("results");
			Screen.SetResolution(1280, 720, true);
			// as a purchase of the full game would
			SnowboardConst.APP_TYPE = AppType.full;
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
			SnowboardConst.APP_TYPE = AppType.lite;
		}

		static void WaitFor(string scene)
		{
			Assert.True(RunUntil(() => Application.loadedLevelName == scene), "not at " + scene + " but " + Application.loadedLevelName);
			Host.Program.Run("frames 60");
		}

		static void Tap(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.True(go != null && go.activeInHierarchy, "no " + path);
			Assert.True(go.GetComponent<AutoSpriteControlBase>().Tap(), path + " did not take the tap");
			Host.Program.Run("frames 30");
		}

		static SnowboardPlayerProfile Profile
		{
			get { return (SnowboardPlayerProfile)DraroVia.Instance.GetMainPlayer().SavedProfile; }
		}

		static SnowboardGame Game
		{
			get { return DraroVia.Instance.ActiveGame as SnowboardGame; }
		}

		static SnowboardPlayerController Controller
		{
			get { return (SnowboardPlayerController)Game.GetControllerForPlayer(Game.GameState.PlayerStates[0]); }
		}

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<SpriteText>().Text;
		}

		// The rider drops from above the slope, grabs on the way down and lands: an air trick
		static void Jump()
		{
			SnowboardPawn pawn = (SnowboardPawn)Controller.Pawn;
			if (!RunUntil(() => pawn.PawnMode == eSnowboardPawnMode.OnGround || pawn.PawnMode == eSnowboardPawnMode.Idle, 600))
				return;
			pawn.transform.position += Vector3.up * 12f;
			Assert.True(RunUntil(() => pawn.PawnMode == eSnowboardPawnMode.InAir, 60), "air " + pawn.PawnMode);
			Host.Program.Run("hold Z");
			Host.Program.Run("frames 20");
			Host.Program.Run("release Z");
			RunUntil(() => pawn.PawnMode != eSnowboardPawnMode.InAir, 300);
			Host.Program.Run("frames 30");
		}

		// Boot, main menu (its daily reward popup closed), FREESTYLE, the track selection (no tutorial), continue: the
		// Freestyle run with some air tricks until its time is over, the replay skipped, the results.
		static long RunToResults(int aJumps)
		{
			PlayerLoop.LoadScene(Scenes.First);
			WaitFor(SnowboardConst.MAIN_MENU);
			Host.Program.Run("frames 30");
			Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
			Tap("BUTTONS/FREESTYLE");
			WaitFor(SnowboardConst.CHARA_MOD);
			Host.Program.Run("scene " + SnowboardConst.LEVEL_SELECTION);
			WaitFor(SnowboardConst.LEVEL_SELECTION);
			if (GameObject.Find("POPUP_LARGE/BTN_NO") != null)
				Tap("BUTTONS/BTN_NO");
			Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_CONTINUE");
			WaitFor("freestyle_rockies_1");
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock, 900));
			for (int i = 0; i < aJumps; i++)
				Jump();
			Assert.True(RunUntil(() => Game != null && Game.GameState.GameOver, 60 * 200));
			long score = Game.GameState.PlayerStates[0].Score;
			Assert.True(RunUntil(() => Game != null && Game.IsReplay, 600));
			Host.Program.Run("frames 60");
			Host.Program.Run("key Return");
			WaitFor(SnowboardConst.SESSION_RESULT);
			return score;
		}

		// Closes the popups the screen shows one after the other; their title and body, in order
		static System.Collections.Generic.List<string> ClosePopups()
		{
			System.Collections.Generic.List<string> popups = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 20; i++)
			{
				string popup = GameObject.Find("POPUP_LARGE/BTN_CLOSE") is GameObject l && l.activeInHierarchy ? "POPUP_LARGE"
					: GameObject.Find("POPUP_SMALL/BTN_CLOSE") is GameObject s && s.activeInHierarchy ? "POPUP_SMALL" : null;
				if (popup == null)
					break;
				popups.Add(Text(popup + "/TITLE_TEXT") + "|" + Text(popup + "/BODY_TEXT").Trim());
				Tap(popup + "/BTN_CLOSE");
			}
			return popups;
		}

		// The screen after a run: the session tips and the day's reward first, then the EXP rolls up by the reward and the
		// run's gain, the career total by the score, the run is recorded as the level's high score, and the shop button
		// leaves for the shop.
		[Fact]
		public void AfterARunTheRewardIsOfferedTheTotalsRollAndTheShopButtonLeaves()
		{
			long score = RunToResults(12);
			long exp = Profile.profileEXP;
			long career = Profile.GetCareerPoints();

			Assert.Equal(new[] { "popup_tips_title|popup_session_info_text_twitter", "text_reward|popup_experience_points_text" }, ClosePopups());
			Host.Program.Run("wait " + (SnowboardConst.SESSION_TIME_ROLLING_TIME + 4f));
			long reward = SnowboardGameDatabase.Instance.ScoringDefinition.DailyRewardsPoints[0];
			Assert.True(Profile.profileEXP >= exp + reward);
			Assert.Equal(career + score, Profile.GetCareerPoints());
			Assert.Equal(Profile.GetCareerPoints().ToString("N0", Language.GetCultureForCurrentLanguage()), Text("RECORD/OTHER/TEXT_CAREER_TOTAL"));
			Assert.Equal(score.ToString("N0", Language.GetCultureForCurrentLanguage()), Text("RECORD/OTHER/TEXT_TOTAL_SCORE"));
			Assert.Equal(score, Profile.GetLevelProgress(Profile.GetCurrentLevelDefinition().ID).highScore);

			Tap("BUTTONS/BTN_BUY_PTS");
			WaitFor(SnowboardConst.SKATE_SHOP);
		}
	}
}
