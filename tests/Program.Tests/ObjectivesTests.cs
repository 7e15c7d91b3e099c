using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
	// The level's jobs as the rider meets them: Boardercross gates, flags and finish line, pickups, objectives,
	// achievements and the tutorial. The rider is carried through each trigger; the physics step sends OnTriggerEnter.
	public class ObjectivesTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public ObjectivesTests()
		{
			FreshGame.Start("objectives");
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			PlatformServices.GameNetworkService.Player = null;
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			Console.SetOut(m_console);
		}

		// Ridden with the keys: on a TV they are its pad
		internal static void RideWithTheKeys()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", "SHIELD Android TV");
		}

		// The objectives of the run, by name, as the profile keeps them
		static bool Unlocked(string aName)
		{
			return Profile.GetIsObjectiveUnlocked(aName) && State.unlockedObjectives.Contains(aName);
		}

		static SnowboardPlayerState State
		{
			get { return (SnowboardPlayerState)Controller.PlayerState; }
		}

		// The run as the track selection starts it, the intro skipped and the countdown run out; the rider waits at the start
		static SnowboardLevelDefinition StartRun(eSnowboardGameMode aMode)
		{
			SnowboardLevelDefinition level = SessionTests.StartRun(aMode);
			SkipIntroAndCountDown();
			return level;
		}

		// Carries the rider into the trigger of that name; the physics step sends OnTriggerEnter
		static void Cross(string aTrigger)
		{
			Controller.Pawn.transform.position = GameObject.Find(aTrigger).transform.position;
			PlayerLoop.Frames(2);
		}

		// The rider kept on the line that far across the slope (the stick pushed toward it) until he is that far down it
		static void RideAlong(float aX, float aZ)
		{
			string steer = null;
			while (Pawn.transform.position.z < aZ)
			{
				float toLine = (aX - Pawn.transform.position.x) * 0.5f - Pawn.GetComponent<Rigidbody>().velocity.x;
				string want = toLine > 1f ? "RightArrow" : toLine < -1f ? "LeftArrow" : null;
				if (want != steer && steer != null)
					Host.Program.Run("release " + steer);
				if (want != steer && want != null)
					Host.Program.Run("hold " + want);
				steer = want;
				PlayerLoop.Frame();
			}
			if (steer != null)
				Host.Program.Run("release " + steer);
		}

		// The profile as the game stores it when it leaves a scene, read back
		static SnowboardPlayerProfile Saved()
		{
			Profile.Save("objectives_test_profile");
			return TelneFen.Support.RRXMLSerialization.FromXML<SnowboardPlayerProfile>(PlayerPrefs.GetString("objectives_test_profile"));
		}

		// A text the HUD shows
		static bool Shows(string aText)
		{
			return UnityEngine.Object.FindObjectsOfType<SpriteText>().Any(t => t.gameObject.activeInHierarchy && t.Text != null && t.Text.Contains(aText));
		}

		// An air trick: the rider carried up, holding the keys given while he is turned, then let go for the landing
		internal static void AirTrick(float aSpinTurns, float aFlipTurns, params string[] aKeys)
		{
			CarryUp();
			foreach (string key in aKeys)
				Host.Program.Run("hold " + key);
			Turn(aSpinTurns, aFlipTurns);
			foreach (string key in aKeys)
				Host.Program.Run("release " + key);
			Land();
		}

		// The stick pushed until the rider rides at a fair speed
		internal static void PickUpSpeed()
		{
			Host.Program.Run("hold UpArrow");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround && Pawn.GetComponent<Rigidbody>().velocity.magnitude > 8f, 300));
			Host.Program.Run("release UpArrow");
		}

		// Carries the rider 12 m up off the slope: he falls back, an air of about a second and a half
		internal static void CarryUp()
		{
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround || Pawn.PawnMode == eSnowboardPawnMode.Idle, 600));
			Pawn.transform.position += Vector3.up * 12f;
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 60));
		}

		// A second of the air, the rider turned at the rates given: turns a second about his up axis and across his board
		// (the keys turn him too slowly for a 360 or a flip)
		internal static void Turn(float aSpinTurns, float aFlipTurns)
		{
			Rigidbody body = Pawn.GetComponent<Rigidbody>();
			for (int i = 0; i < 60; i++)
			{
				if (aSpinTurns != 0f || aFlipTurns != 0f)
					body.angularVelocity = Pawn.transform.TransformDirection(new Vector3(aFlipTurns, aSpinTurns, 0f) * 2f * Mathf.PI);
				PlayerLoop.Frame();
			}
		}

		// He lands and the landed trick is consumed
		internal static void Land()
		{
			Assert.True(RunUntil(() => Pawn.PawnMode != eSnowboardPawnMode.InAir, 300));
			PlayerLoop.Frames(30);
		}

		// A grind of that many frames, as the pawn tells its scoring component when it gets on a rail and off it (riding onto
		// a rail is the riding's own job): the trick slides as far as the rider rides meanwhile
		internal static void Grind(int aFrames)
		{
			SnowboardScoringComponent scoring = Pawn.GetComponent<SnowboardScoringComponent>();
			SnowboardGrindTrick rail = new SnowboardGrindTrick(SnowboardGrindTrick.eGrindDirection.None, SnowboardGrindTrick.eGrindSide.None);
			scoring.OnStartGrind(rail);
			PlayerLoop.Frames(aFrames);
			scoring.OnEndGrind(rail);
			PlayerLoop.Frames(30);
		}

		// The EXP the results give for the run's objectives: each found in the level by its name
		static int ObjectivesExp(SnowboardLevelDefinition aLevel)
		{
			return ((SnowboardPlayerResults)State.CreatePlayerResults()).unlockedObjectives.Sum(name => aLevel.GetAchievementByName(name).EXPValue);
		}

		[Fact]
		public void BoardercrossTimegatesAddTimeFlagsCostScoreAndTheFinishLineEndsTheRun()
		{
			StartRun(eSnowboardGameMode.Boardercross);
			SnowboardHUD hud = (SnowboardHUD)Controller.HUD;
			Cross("TimegateStart");
			double before = State.m_TotalTime;

			Cross("Timegate1");
			Assert.Equal(before + 10, State.m_TotalTime);
			Assert.True(RunUntil(() => Shows(Language.Get("ingame_msg_time_extension")), 120));

			Cross("FlagMissed1");
			Assert.True(BoardercrossFlagController.OutOfBoundsFlag);
			Assert.True(RunUntil(() => Shows(Language.Get("ingame_msg_missed_flag")), 300));

			Cross("FinishLine");
			Assert.Equal(RRPlayerState.eFinishState.LEVEL_COMPLETE, State.PlayerFinishState);
			double left = hud.TimeAttackTimeLeft();
			Assert.True(RunUntil(() => Game.GameState.GameOver, 600));
			Assert.Equal(Mathf.RoundToInt((float)left * SnowboardConst.BOARDERCROSS_TIME_LEFT_SCORE_MULTIPLIER) - SnowboardConst.BOARDERCROSS_SCORE_REDUCTION_PENALTY, State.Score);
		}

		[Fact]
		public void PartyLettersAreSpawnedAndPickedUpInOrderAndSnowflakesScoreAndBothAreSaved()
		{
			SnowboardLevelDefinition level = StartRun(eSnowboardGameMode.Freestyle);
			string letters = "PARTY";
			for (int i = 0; i < letters.Length; i++)
			{
				Assert.Equal(i, GameObject.Find("SnowboardPickup" + letters[i]).GetComponent<SnowboardPickupLetter>().Index);
				Cross("SnowboardPickup" + letters[i]);
				Assert.True(Profile.GetLevelProgress(level.ID).IsItemUnlocked(i));
				Assert.False(GameObject.Find("SnowboardPickup" + letters[i]).GetComponent<Collider>().enabled);
			}
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, State.unlockedItems);
			// after the party objective's message and its description
			Assert.True(RunUntil(() => Shows(Language.Get("ingame_msg_FoundItem")), 600));

			long score = State.Score;
			Cross("Snowflake1");
			Cross("Snowflake2");
			// 100 and 200 points times the combo multiplier
			Assert.True(State.Score >= score + 100 + 200);
			Assert.Equal(2, State.NbSnowflakePickups);
			Assert.True(RunUntil(() => Shows(Language.Get("ingame_msg_snowflake")), 120));

			// saved with the profile, and the snowflakes with the run's results
			Assert.True(Saved().GetLevelProgress(level.ID).IsItemUnlocked(4));
			Assert.Equal(2, ((SnowboardPlayerResults)State.CreatePlayerResults()).snowflakeCount);
		}

		[Fact]
		public void APickedLetterShowsPickedOnTheHud()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			Cross("SnowboardPickupP");
			Assert.Equal("PICKED", GameObject.Find("UI_INGAME_HUD/TOP/PICKUPS/1").GetComponent<UIStateToggleBtn>().CurrentState());
			for (int i = 2; i <= 5; i++)
				Assert.Equal("NOT_PICKED", GameObject.Find("UI_INGAME_HUD/TOP/PICKUPS/" + i).GetComponent<UIStateToggleBtn>().CurrentState());
		}

		[Fact]
		public void PickupAndAreaObjectivesUnlockShowTheirMessageAreSavedAndEarnTheirExpOnTheResults()
		{
			StartRun(eSnowboardGameMode.Freestyle);

			foreach (char letter in "PARTY")
			{
				Assert.False(Unlocked("DATABASE_OBJECTIVE_PARTY"));
				Cross("SnowboardPickup" + letter);
			}
			Assert.True(Unlocked("DATABASE_OBJECTIVE_PARTY"));
			Cross("Snowflake1");
			Cross("Snowflake2");
			Assert.False(Unlocked("DATABASE_OBJECTIVE_SNOWFLAKE"));
			Cross("Snowflake3");
			Assert.True(Unlocked("DATABASE_OBJECTIVE_SNOWFLAKE"));
			int loops = Profile.TotalLoopsCompleted;
			Cross("LoopTheLoop");
			Assert.Equal(loops + 1, Profile.TotalLoopsCompleted);
			Assert.True(Unlocked("DATABASE_OBJECTIVE_LOOPTHELOOP"));
			Cross("SecretArea");
			Assert.True(RunUntil(() => Unlocked("DATABASE_OBJECTIVE_SECRETAREA"), 60));
			Assert.True(RunUntil(() => Shows(Language.Get("ingame_msg_Achievement")), 300));
			Assert.Contains("DATABASE_OBJECTIVE_SECRETAREA", Saved().unlockedObjectives);
			// a second loop in the same run earns the loop objective nothing more
			Cross("LoopTheLoop");
			Assert.Equal(loops + 2, Profile.TotalLoopsCompleted);

			Assert.True(RunUntil(() => Game.GameState.GameOver, 60 * 181));
			Assert.True(RunUntil(() => Game != null && Game.IsReplay, 600));
			PlayerLoop.Frames(60);
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.SESSION_RESULT, 600));
			// the results list the objectives of the run; the results screen finds each in the level for its EXP
			SnowboardPlayerResults results = RRWorldInfo.Instance.previousGameResults.PlayerStateList.OfType<SnowboardPlayerResults>().First(r => !r.isRemote);
			SnowboardLevelDefinition level = Profile.GetCurrentLevelDefinition();
			Assert.Equal(200 + 200 + 200 + 200, results.unlockedObjectives.Sum(name => level.GetAchievementByName(name).EXPValue));
		}

		[Fact]
		public void BoardercrossObjectivesJudgeTheGateTimeTheParTimeBailsAndMissedFlagsAtTheFinish()
		{
			StartRun(eSnowboardGameMode.Boardercross);
			Cross("TimegateStart");
			Assert.False(Unlocked("DATABASE_OBJECTIVE_GATE"));
			// gate 1 with more than the 100 seconds the objective asks left
			Cross("Timegate1");
			Assert.True(Unlocked("DATABASE_OBJECTIVE_GATE"));
			Cross("FlagMissed1");
			Assert.False(Unlocked("DATABASE_OBJECTIVE_PARTIME"));

			// inside the 60 s par time, no bail, but a flag missed
			Cross("FinishLine");
			Assert.True(RunUntil(() => Game.GameState.GameOver, 600));
			Assert.True(Unlocked("DATABASE_OBJECTIVE_PARTIME"));
			Assert.True(Unlocked("DATABASE_OBJECTIVE_NOBAIL"));
			Assert.False(Unlocked("DATABASE_OBJECTIVE_NOOUTOFBOUNDS"));
			Assert.Equal(new[] { "DATABASE_OBJECTIVE_GATE", "DATABASE_OBJECTIVE_NOBAIL", "DATABASE_OBJECTIVE_PARTIME" }, Saved().unlockedObjectives.Where(n => n.StartsWith("DATABASE_OBJECTIVE")).OrderBy(n => n));
		}

		[Fact]
		public void CareerAchievementUnlocksFromTheCareerTotalQueuesItsPopupAndReportsToTheGameNetwork()
		{
			GameObject achievement = SnowboardGameDatabase.Instance.AchievementDefinitions.Find(a => a.name == "DATABASE_ACHIEVEMENT_CAREER_TOTAL_1");
			// the achievement and popup controllers rr_intro makes, and the player signed in to the game network
			new GameObject("SnowboardAchievementController", typeof(SnowboardAchievementController));
			new GameObject().AddComponent(typeof(PopUpController));
			SnowboardAchievementController.instance.ClearAchievementQueue();
			PlatformServices.GameNetworkService.Player = "Rider";
			RRPlugin.RRPlugins.GetInstance().GameNetwork.Login();
			Assert.True(RunUntil(() => RRPlugin.RRPlugins.GetInstance().GameNetwork.IsAuthenticated(), 60));

			StartRun(eSnowboardGameMode.Boardercross);
			Assert.False(Profile.GetIsAchievementUnlocked(achievement.name));
			Profile.AddCareerPoints(1000 - Profile.GetCareerPoints());
			Cross("FinishLine");
			Assert.True(RunUntil(() => Game.GameState.GameOver, 600));
			Assert.True(RunUntil(() => Game != null && Game.IsReplay, 600));
			PlayerLoop.Frames(60);
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.SESSION_RESULT, 600));
			// the results' tips, rewards and objectives closed one by one, they check the career achievements and pop the queue up
			string popup = achievement.GetComponent<RRAchievement>().GetDescription(true);
			Assert.True(RunUntil(() =>
			{
				if (Shows(popup))
					return true;
				foreach (string close in new[] { "POPUP_LARGE/BTN_CLOSE", "POPUP_SMALL/BTN_CLOSE" })
					if (GameObject.Find(close) != null)
					{
						Host.Program.Run("tap " + close);
						break;
					}
				return false;
			}, 1200));
			Assert.True(Profile.GetIsAchievementUnlocked(achievement.name));
			SnowboardAchievementController queue = SnowboardAchievementController.instance;
			Assert.True(queue.wasAchievementAdded);
			Assert.Equal(achievement.name, queue.CurrentAchievement.name);
			Host.Program.Run("tap POPUP_SMALL/BTN_CLOSE");
			Assert.False(queue.wasAchievementAdded);
			Assert.Contains("Game network: achievement ach_career_total_1", m_log.ToString());
			Assert.Contains(achievement.name, Saved().unlockedAchievements);
		}

		[Fact]
		public void AirTrickObjectivesUnlockByTheirRulesAsTheLandedTricksAreConsumed()
		{
			RideWithTheKeys();
			SnowboardLevelDefinition level = SessionTests.StartRun(eSnowboardGameMode.Freestyle);
			RideOff();
			List<long> points = new List<long>();
			Pawn.GetComponent<SnowboardScoringComponent>().OnTrickConsumed += aTrick => points.Add(aTrick.GetPoints());

			// a straight air with a grab: longer than the second the air time asks, one grab trick of the two, no spin
			AirTrick(0f, 0f, "Z");
			Assert.True(Unlocked("DATABASE_OBJECTIVE_AIRTIME"));
			Assert.False(Unlocked("DATABASE_OBJECTIVE_GRAB"));
			Assert.False(Unlocked("DATABASE_OBJECTIVE_TRICK"));
			Assert.True(RunUntil(() => Shows(Language.Get("ingame_msg_Achievement")), 300));
			// a 180 without a grab: the spin the trick objective asks; still one grab trick
			AirTrick(0f, 0f, "LeftArrow");
			Assert.True(Unlocked("DATABASE_OBJECTIVE_TRICK"));
			Assert.False(Unlocked("DATABASE_OBJECTIVE_GRAB"));
			AirTrick(0f, 0f, "Z");
			Assert.True(Unlocked("DATABASE_OBJECTIVE_GRAB"));
			// grab tricks up to the tenth: two of 500 points in a row, a score of 5000 and ten tricks landed
			while (State.ConsumedTricks < 10)
			{
				Assert.Equal(Enumerable.Range(1, points.Count - 1).Any(i => points[i - 1] >= 500 && points[i] >= 500), Unlocked("DATABASE_OBJECTIVE_TRICKPOINTS"));
				Assert.Equal(State.Score >= 5000, Unlocked("DATABASE_ACHIEVEMENT_FSROCKIES1_01"));
				Assert.False(Unlocked("DATABASE_ACHIEVEMENT_FSROCKIES1_02"));
				AirTrick(0f, 0f, "Z");
			}
			// the tricks landed count the tricks consumed when one lands: the landing after the tenth finds ten
			Assert.False(Unlocked("DATABASE_ACHIEVEMENT_FSROCKIES1_02"));
			AirTrick(0f, 0f, "Z");
			Assert.True(Unlocked("DATABASE_ACHIEVEMENT_FSROCKIES1_02"));
			Assert.True(Unlocked("DATABASE_ACHIEVEMENT_FSROCKIES1_01"));
			Assert.True(Unlocked("DATABASE_OBJECTIVE_TRICKPOINTS"));

			Assert.Subset(new HashSet<string>(Saved().unlockedObjectives), new HashSet<string> { "DATABASE_OBJECTIVE_AIRTIME", "DATABASE_OBJECTIVE_TRICK", "DATABASE_OBJECTIVE_GRAB", "DATABASE_OBJECTIVE_TRICKPOINTS", "DATABASE_ACHIEVEMENT_FSROCKIES1_01", "DATABASE_ACHIEVEMENT_FSROCKIES1_02" });
			Assert.Equal(150 + 150 + 150 + 150 + 100 + 100, ObjectivesExp(level));
		}

		[Fact]
		public void RailObjectivesMeasureTheSlideAndWantTheGrindInTheSecretArea()
		{
			RideWithTheKeys();
			// the achievement controller rr_intro makes (the slide objective counts only in a game started from the game)
			new GameObject("SnowboardAchievementController", typeof(SnowboardAchievementController));
			// the second freestyle track, whose objectives are the rails'
			new SnowboardPlayerInfo(RRPlayerInfo.DEFAULT_PLAYERNAME, false, false, false, new SnowboardPlayerProfile("PROFILE_OBJECTIVES"));
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
			Profile.SetCurrentTrack("DB_LEVEL_FS_ROCKIES_2");
			SnowboardLevelDefinition level = SessionTests.StartRun(eSnowboardGameMode.Freestyle);
			Assert.Equal("Level2", level.SceneName);
			RideOff();

			// into the area, beside its rail (the rail's drop at its end would start a new trick)
			Cross("SecretArea");
			Pawn.transform.position += Vector3.right * 3f;
			PlayerLoop.Frames(10);
			Assert.False(Unlocked("DATABASE_OBJECTIVE_SECRETAREAGRIND"));
			// a short grind in it: the area's grind, but not the 5 m the slide asks (half the distance slid, as it counts)
			Grind(10);
			Assert.True(Unlocked("DATABASE_OBJECTIVE_SECRETAREAGRIND"));
			Assert.False(Unlocked("DATABASE_OBJECTIVE_SLIDE"));
			Grind(120);
			Assert.True(Unlocked("DATABASE_OBJECTIVE_SLIDE"));
			// its points pass the score the track's first objective asks
			Assert.True(Unlocked("DATABASE_ACHIEVEMENT_FSROCKIES2_01"));

			Assert.Subset(new HashSet<string>(Saved().unlockedObjectives), new HashSet<string> { "DATABASE_OBJECTIVE_SECRETAREAGRIND", "DATABASE_OBJECTIVE_SLIDE" });
			Assert.Equal(250 + 150 + 100, ObjectivesExp(level));
		}

		// Ridden past the flag inside it (the line straight down) no flag is missed and NoOutOfBounds is met at the finish;
		// ridden past it outside (left of it) the flag is missed
		[Theory]
		[InlineData(0f, true)]
		[InlineData(-16f, false)]
		public void BoardercrossRiddenInsideTheFlagMeetsNoOutOfBoundsAndOutsideItMissesIt(float aLine, bool aInside)
		{
			RideWithTheKeys();
			StartRun(eSnowboardGameMode.Boardercross);
			HopOff();
			RideAlong(aLine, GameObject.Find("FlagMissed1").transform.position.z + 5f);
			Assert.Equal(!aInside, BoardercrossFlagController.OutOfBoundsFlag);
			Cross("FinishLine");
			Assert.True(RunUntil(() => Game.GameState.GameOver, 600));
			Assert.Equal(aInside, Unlocked("DATABASE_OBJECTIVE_NOOUTOFBOUNDS"));
		}

		[Fact]
		public void BoardercrossObjectivesStayLockedForALateGateABailOrOverParAndNoOutOfBoundsOpensWithNoFlagMissed()
		{
			SnowboardLevelDefinition level = StartRun(eSnowboardGameMode.Boardercross);
			SnowboardHUD hud = (SnowboardHUD)Controller.HUD;
			// waiting at the start until gate 1 can no longer be reached with the 100 s the objective asks
			Assert.True(RunUntil(() => hud.TimeAttackTimeLeft() < 95, 60 * 90));
			// he rides off and, carried up, lands a half flip on his head with the stick pushed
			RideWithTheKeys();
			PickUpSpeed();
			CarryUp();
			Host.Program.Run("hold UpArrow");
			Turn(0f, 0.5f);
			Land();
			Host.Program.Run("release UpArrow");
			Assert.Equal(eSnowboardPawnMode.Bailed, Pawn.PawnMode);
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround || Pawn.PawnMode == eSnowboardPawnMode.Idle, 600));
			Cross("TimegateStart");
			Cross("Timegate1");
			Assert.False(Unlocked("DATABASE_OBJECTIVE_GATE"));

			// no flag missed, over the 60 s par time, one bail
			Cross("FinishLine");
			Assert.True(RunUntil(() => Game.GameState.GameOver, 600));
			Assert.True(Unlocked("DATABASE_OBJECTIVE_NOOUTOFBOUNDS"));
			Assert.False(Unlocked("DATABASE_OBJECTIVE_PARTIME"));
			Assert.False(Unlocked("DATABASE_OBJECTIVE_NOBAIL"));
			Assert.Contains("DATABASE_OBJECTIVE_NOOUTOFBOUNDS", Saved().unlockedObjectives);
			Assert.Equal(250, ObjectivesExp(level));
		}
	}
}
