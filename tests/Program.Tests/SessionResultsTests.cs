using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EldaDor;
using EldaDor.UI;
using Host;
using TelneFen;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;
using static Program.Tests.SessionTests;

namespace Program.Tests
{
	// The session results screen, reached as the player reaches it: a Freestyle run on the full product, started by the
	// track selection's continue, ridden with a pad (SessionTests' way: the keyboard as a TV's pad, for the ride only) and
	// ended at the finish line (a run that runs out of time scores nothing), the replay skipped, then the results.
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
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			PlatformServices.GameNetworkService.Player = null;
			SnowboardConst.APP_TYPE = AppType.lite;
		}

		static SnowboardLevelDefinition Level
		{
			get { return SnowboardGameDatabase.Instance.GetLevelDefinationBySceneName("Level1"); }
		}

		static SnowboardPlayerResults Results
		{
			get { return RRWorldInfo.Instance.previousGameResults.PlayerStateList.OfType<SnowboardPlayerResults>().First(r => !r.isRemote); }
		}

		static string Number(long n)
		{
			return n.ToString("N0", Language.GetCultureForCurrentLanguage());
		}

		// The device a TV while the rider is ridden, so that the keys drive him (the menus are the phone's)
		static void RiddenWithAPad(bool aPad)
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", aPad ? "SHIELD Android TV" : null);
		}

		// Boot, main menu (its daily reward popup closed), FREESTYLE, the track selection (no tutorial), continue: the
		// first Freestyle track, its intro not yet skipped.
		static void ToTheTrack()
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
			RiddenWithAPad(true);
			Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_CONTINUE");
			WaitFor("Level1");
		}

		// The rider carried into the trigger of that name; the physics step sends OnTriggerEnter
		static void Cross(string trigger)
		{
			Pawn.transform.position = GameObject.Find(trigger).transform.position;
			PlayerLoop.Frames(2);
		}

		// Off the ground with a half turn to the left, landed: a 180 the scoring consumes
		static void Spin()
		{
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround && !Pawn.JumpDisabled, 180), "cannot jump");
			int landed = ((SnowboardPlayerState)Controller.PlayerState).ConsumedTricks;
			Host.Program.Run("hold Space");
			PlayerLoop.Frames(20);
			Host.Program.Run("hold LeftArrow");
			Host.Program.Run("release Space");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 10), "no jump");
			PlayerLoop.Frames(30);
			Host.Program.Run("release LeftArrow");
			Assert.True(RunUntil(() => ((SnowboardPlayerState)Controller.PlayerState).ConsumedTricks > landed, 180), "the spin did not land");
		}

		// The rider rides off, lands a frontflip off the kicker and rides through the loop-the-loop when asked, spins and
		// crosses the finish line; the replay is skipped. The run's score, kept as the run ended.
		static long RideToResults(bool throughTheLoop = false, bool flip = false)
		{
			RideOff();
			if (flip)
				ScoringTests.FrontflipWithACrail();
			if (throughTheLoop)
				Cross("LoopTheLoop");
			Spin();
			Cross("FinishLine");
			Assert.True(RunUntil(() => Game.GameState.GameOver, 600));
			RiddenWithAPad(false);
			long score = Game.GameState.PlayerStates[0].Score;
			Assert.True(RunUntil(() => Game != null && Game.IsReplay, 600));
			Host.Program.Run("frames 60");
			Host.Program.Run("key Return");
			if (SnowboardConst.APP_TYPE == AppType.lite)
			{
				// the lite product passes through the upgrade screen, whose continue goes on
				WaitFor(SnowboardConst.UPGRADE_LITE);
				Tap("BUTTONS/BTN_CONTINUE");
			}
			WaitFor(SnowboardConst.SESSION_RESULT);
			Assert.True(score > 0);
			Assert.Equal(score, Results.Score);
			return score;
		}

		// Closes the popups the screen shows one after the other; their title and body, in order
		static List<string> ClosePopups()
		{
			List<string> popups = new List<string>();
			for (int i = 0; i < 20; i++)
			{
				string popup = Shown("POPUP_LARGE/BTN_CLOSE") ? "POPUP_LARGE" : Shown("POPUP_SMALL/BTN_CLOSE") ? "POPUP_SMALL" : null;
				if (popup == null)
					break;
				popups.Add(Text(popup + "/TITLE_TEXT") + "|" + Text(popup + "/BODY_TEXT").Trim());
				Tap(popup + "/BTN_CLOSE");
			}
			return popups;
		}

		// The popup the screen shows for a career achievement won: its description and EXP
		static string AchievementPopup(string name)
		{
			RRAchievement achievement = SnowboardGameDatabase.Instance.AchievementDefinitions.Find(a => a.name == name).GetComponent<RRAchievement>();
			return Language.Get("congrats_title") + "|" + string.Format(Language.Get("results_popup_achievements_completed_desc"), achievement.GetDescription(true), Number(achievement.EXPValue));
		}

		// The EXP the results add for a run of that score: the day's reward, the run's gain, its objectives and the career
		// achievements won (a fresh profile: every one it holds)
		static long RunExp(long score)
		{
			long reward = SnowboardGameDatabase.Instance.ScoringDefinition.DailyRewardsPoints[0];
			long gain = SnowboardEXPGenerator.GetEXPReward(Profile, ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGain(score));
			long objectives = SnowboardEXPGenerator.GetEXPReward(Profile, Results.unlockedObjectives.Sum(name => Level.GetAchievementByName(name).EXPValue));
			long achievements = SnowboardEXPGenerator.GetEXPReward(Profile, Profile.unlockedAchievements.Sum(name => SnowboardGameDatabase.Instance.AchievementDefinitions.Find(a => a.name == name).GetComponent<RRAchievement>().EXPValue));
			return reward + gain + objectives + achievements;
		}

		// The popup the screen shows for an objective the run won: its description and EXP
		static string ObjectivePopup(string name)
		{
			RRAchievement objective = Level.GetAchievementByName(name);
			return Language.Get("congrats_title") + "|" + string.Format(Language.Get("session_objective_desc_popup"), objective.GetDescription(false), Number(objective.EXPValue)).Trim();
		}

		// The first run of the day: the session tips and the day's reward first, then the EXP rolls up by the reward, the
		// run's gain and its objectives, the career total by the score, the run is recorded as the level's high score (no
		// announcement: there was none), and the shop button leaves for the shop.
		[Fact]
		public void AfterARunTheRewardIsOfferedTheTotalsRollAndTheShopButtonLeaves()
		{
			ToTheTrack();
			long exp = Profile.profileEXP;
			long career = Profile.GetCareerPoints();
			long score = RideToResults();

			List<string> popups = ClosePopups();
			Assert.Equal(new[] { "popup_tips_title|popup_session_info_text_twitter", "text_reward|100 EXP" }, popups.Take(2));
			Assert.DoesNotContain(Language.Get("congrats_title") + "|" + Language.Get("session_high_score_popup"), popups);
			Host.Program.Run("wait " + (SnowboardConst.SESSION_TIME_ROLLING_TIME + 4f));
			long gain = SnowboardEXPGenerator.GetEXPReward(Profile, ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGain(score));
			Assert.True(gain > 0);
			Assert.Equal(exp + RunExp(score), Profile.profileEXP);
			Assert.Equal(career + score, Profile.GetCareerPoints());
			Assert.Equal(Number(Profile.GetCareerPoints()), Text("RECORD/OTHER/TEXT_CAREER_TOTAL"));
			Assert.Equal(Number(score), Text("RECORD/OTHER/TEXT_TOTAL_SCORE"));
			Assert.Equal("+" + Number(gain), Text("RECORD/OTHER/TEXT_GAIN"));
			Assert.Equal(score, Profile.GetLevelProgress(Level.ID).highScore);
			// and in this device's local tables, the three scores it reports to the game network
			Assert.Equal(score, ((RecordTemplate)SnowboardLocalLeaderboard.GetLocalScore(Level.ID)[0]).score);
			Assert.Equal(Profile.GetCareerPoints(), ((RecordTemplate)SnowboardLocalLeaderboard.GetLocalCareer()[0]).score);

			Tap("BUTTONS/BTN_BUY_PTS");
			WaitFor(SnowboardConst.SKATE_SHOP);
		}

		// On the lite product the upgrade screen's continue goes on to the results after a finished run (the run credited
		// and recorded), and to the track selection after a quit from the pause menu
		[Fact]
		public void OnTheLiteProductTheUpgradeScreenContinuesToTheResultsOrTheTrackSelection()
		{
			SnowboardConst.APP_TYPE = AppType.lite;
			ToTheTrack();
			long career = Profile.GetCareerPoints();
			long score = RideToResults();
			ClosePopups();
			Host.Program.Run("wait " + (SnowboardConst.SESSION_TIME_ROLLING_TIME + 4f));
			Assert.Equal(career + score, Profile.GetCareerPoints());
			Assert.Equal(score, Profile.GetLevelProgress(Level.ID).highScore);
			Assert.Equal(score, ((RecordTemplate)SnowboardLocalLeaderboard.GetLocalScore(Level.ID)[0]).score);

			Tap("BUTTONS/BTN_CONTINUE");
			WaitFor(SnowboardConst.LEVEL_SELECTION);
			RiddenWithAPad(true);
			Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_CONTINUE");
			// the next track, which the run unlocked
			WaitFor("Level2");
			SkipIntroAndCountDown();
			Host.Program.Run("key Escape");
			Tap("1_BTN_MAIN_MENU");
			Tap("BUTTONS/BTN_YES");
			WaitFor(SnowboardConst.UPGRADE_LITE);
			Tap("BUTTONS/BTN_CONTINUE");
			WaitFor(SnowboardConst.LEVEL_SELECTION);
		}

		// A run over the level's high score (one an earlier run left) is announced and becomes the high score
		[Fact]
		public void ARunOverTheHighScoreIsAnnouncedAndRecorded()
		{
			ToTheTrack();
			Profile.SetHighScoreForLevel(Level.ID, 1);
			long score = RideToResults();

			List<string> popups = ClosePopups();
			Assert.Equal(Language.Get("congrats_title") + "|" + Language.Get("session_high_score_popup"), popups[2]);
			Assert.Equal(score, Profile.GetLevelProgress(Level.ID).highScore);
		}

		// The loop-the-loop's points and a landed trick meet the level's minimum-score objective: the screen lists each
		// objective the run won, a popup each (its description and EXP), then announces the next track, which the won
		// objective unlocked
		[Fact]
		public void TheObjectivesWonAreListedAndTheNextTrackIsUnlocked()
		{
			ToTheTrack();
			SnowboardLevelDefinition next = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(1, eSnowboardGameMode.Freestyle);
			Assert.False(next.IsUnlocked(Profile));
			RideToResults(true);
			Assert.Contains("DATABASE_ACHIEVEMENT_FSROCKIES1_01", Results.unlockedObjectives);

			List<string> popups = ClosePopups();
			List<string> expected = new List<string> { "popup_tips_title|popup_session_info_text_twitter", "text_reward|100 EXP" };
			expected.AddRange(Results.unlockedObjectives.Select(ObjectivePopup));
			expected.Add(Language.Get("congrats_title") + "|" + string.Format(Language.Get("session_new_track_popup"), 1));
			// the loop's points passed the career total's cap; the unlocked track is the second Freestyle one
			expected.Add(AchievementPopup("DATABASE_ACHIEVEMENT_CAREER_TOTAL_1"));
			expected.Add(AchievementPopup("DATABASE_ACHIEVEMENT_UNLOCK_FREESTYLE_1"));
			Assert.Equal(expected, popups);
			Assert.True(next.IsUnlocked(Profile));
			Assert.Equal(next.ID, SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.NEW_UNLOCKED_TRACK);
		}

		// Signed in to the game network, the rider lands a frontflip (its achievement unlocks in the run, reported there and
		// queued) and rides through the loop-the-loop, whose points lift the career total past its achievement's cap: the
		// results report that one, pop both up with their EXP and the totals credit it
		[Fact]
		public void AchievementsWonInTheRunAndByTheCareerTotalAreReportedPoppedUpAndCredited()
		{
			PlatformServices.GameNetworkService.Player = "anna";
			ToTheTrack();
			long exp = Profile.profileEXP;
			long score = RideToResults(true, true);
			Assert.Contains("Game network: achievement ach_flip_1", m_log.ToString());

			List<string> popups = ClosePopups();
			Assert.Contains("Game network: achievement ach_career_total_1", m_log.ToString());
			Assert.Contains(AchievementPopup("DATABASE_ACHIEVEMENT_FLIP_1"), popups);
			Assert.Contains(AchievementPopup("DATABASE_ACHIEVEMENT_CAREER_TOTAL_1"), popups);
			Host.Program.Run("wait " + (SnowboardConst.SESSION_TIME_ROLLING_TIME + 4f));
			Assert.Equal(exp + RunExp(score), Profile.profileEXP);
			// the career total reported is the one the profile holds, the run's score counted once
			Assert.Contains("Game network: score " + Profile.GetCareerPoints() + " on YOUR_CAREER_LEADERBOARD_ID", m_log.ToString());
		}

		// While the totals roll a button only stops the rolling: the totals show at once and the run's EXP is added once.
		// Then continue goes to the track selection, exit to the main menu, rider to the character room and board to its
		// boards page (the screen opened again for each)
		[Fact]
		public void ButtonsFirstStopTheRollingThenGoToTheirScenes()
		{
			ToTheTrack();
			long exp = Profile.profileEXP;
			RideToResults();
			ClosePopups();
			Host.Program.Run("frames 30");
			Assert.NotEqual(Number(Profile.GetCareerPoints()), Text("RECORD/OTHER/TEXT_CAREER_TOTAL"));

			Tap("BUTTONS/BTN_CONTINUE");
			Assert.Equal(SnowboardConst.SESSION_RESULT, Application.loadedLevelName);
			long gained = Profile.profileEXP - exp;
			Assert.True(gained > SnowboardGameDatabase.Instance.ScoringDefinition.DailyRewardsPoints[0]);
			Host.Program.Run("wait " + (SnowboardConst.SESSION_TIME_ROLLING_TIME + 4f));
			Assert.Equal(exp + gained, Profile.profileEXP);
			Assert.Equal(Number(Profile.GetCareerPoints()), Text("RECORD/OTHER/TEXT_CAREER_TOTAL"));
			Tap("BUTTONS/BTN_CONTINUE");
			WaitFor(SnowboardConst.LEVEL_SELECTION);

			foreach (var button in new[] { ("BTN_EXIT", SnowboardConst.MAIN_MENU), ("BTN_CHAR", SnowboardConst.CHARA_MOD), ("BTN_BOARD", SnowboardConst.CHARA_MOD) })
			{
				Host.Program.Run("scene " + SnowboardConst.SESSION_RESULT);
				WaitFor(SnowboardConst.SESSION_RESULT);
				ClosePopups();
				Tap("BUTTONS/" + button.Item1);
				WaitFor(button.Item2);
			}
			Assert.Equal(CharacterRoomHandler.LockerRoomState.Board, SnowboardMenuHelper.Instance.CharacterRoomHandlerHelper.LOCKER_ROOM_STATE);
		}

		// Big Air and Halfpipe runs end at their finish line as the others do (a run that times out scores nothing), and the
		// results show the run's score
		[Theory]
		[InlineData(eSnowboardGameMode.BigAir)]
		[InlineData(eSnowboardGameMode.Halfpipe)]
		public void BigAirAndHalfpipeRunsEndAtTheirFinishLineAndTheResultsShowTheirScore(eSnowboardGameMode aMode)
		{
			StartRun(aMode);
			RiddenWithAPad(true);
			long score = RideToResults();
			ClosePopups();
			Host.Program.Run("wait " + (SnowboardConst.SESSION_TIME_ROLLING_TIME + 4f));
			Assert.Equal(Number(score), Text("RECORD/OTHER/TEXT_TOTAL_SCORE"));
		}

		// With every track, objective and achievement won the profile is at 100 %: leaving the results shows the
		// congrats screen first, once, and its continue goes on where the results button led
		[Fact]
		public void AtFullProgressTheCongratsScreenComesFirst()
		{
			ToTheTrack();
			foreach (SnowboardLevelDefinition level in SnowboardGameDatabase.Instance.LevelDefinitions)
				for (int i = 0; i < level.GetAchievementCount(); i++)
					Profile.SetObjectiveUnlocked(level.LevelAchievements[i].name);
			foreach (GameObject achievement in SnowboardGameDatabase.Instance.AchievementDefinitions)
				Profile.SetAchievementUnlocked(achievement.name);
			Assert.Equal(100, Profile.GetProgress());
			RideToResults();
			ClosePopups();
			Host.Program.Run("wait " + (SnowboardConst.SESSION_TIME_ROLLING_TIME + 4f));

			Tap("BUTTONS/BTN_CONTINUE");
			WaitFor(SnowboardConst.CONGRATS);
			Assert.False(Profile.CanShowCongratsScreen());
			Tap("BUTTONS/BTN_CONTINUE");
			WaitFor(SnowboardConst.LEVEL_SELECTION);
		}
	}
}
