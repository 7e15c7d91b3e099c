using System;
using System.IO;
using System.Linq;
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
			foreach (GameObject objective in m_added)
			{
				foreach (SnowboardLevelDefinition level in SnowboardGameDatabase.Instance.LevelDefinitions)
					level.LevelAchievements.Remove(objective);
				SnowboardGameDatabase.Instance.AchievementDefinitions.Remove(objective);
			}
			PlatformServices.GameNetworkService.Player = null;
			Console.SetOut(m_console);
		}

		readonly System.Collections.Generic.List<GameObject> m_added = new System.Collections.Generic.List<GameObject>();

		// Gives the level of that mode more objectives, as the game database would list them
		void AddObjectives(eSnowboardGameMode aMode, params string[] aNames)
		{
			SnowboardLevelDefinition level = SnowboardGameDatabase.Instance.LevelDefinitions.First(l => l.SceneName == SceneOf(aMode));
			foreach (string name in aNames)
			{
				GameObject objective = (GameObject)Resources.Load("Prefabs/Objectives/" + name);
				Assert.NotNull(objective);
				level.LevelAchievements.Add(objective);
				m_added.Add(objective);
			}
		}

		static string SceneOf(eSnowboardGameMode aMode)
		{
			return aMode == eSnowboardGameMode.Boardercross ? "boardercross_rockies_1" : "freestyle_rockies_1";
		}

		// The objectives of the run, by name, as the profile keeps them
		static bool Unlocked(string aName)
		{
			return Profile.GetIsObjectiveUnlocked(aName) && State.unlockedObjectives.Contains(aName);
		}

		static SnowboardGame Game
		{
			get { return DraroVia.Instance.ActiveGame as SnowboardGame; }
		}

		static SnowboardPlayerController Controller
		{
			get { return (SnowboardPlayerController)Game.GetControllerForPlayer(Game.GameState.PlayerStates[0]); }
		}

		static SnowboardPlayerState State
		{
			get { return (SnowboardPlayerState)Controller.PlayerState; }
		}

		static SnowboardPlayerProfile Profile
		{
			get { return (SnowboardPlayerProfile)DraroVia.Instance.GetMainPlayer().SavedProfile; }
		}

		// What TrackSelectionHandler does on "play", then the intro skipped and the countdown run out
		static SnowboardLevelDefinition StartRun(eSnowboardGameMode aMode)
		{
			if (DraroVia.Instance.GetMainPlayer() == null)
				new SnowboardPlayerInfo(RRPlayerInfo.DEFAULT_PLAYERNAME, false, false, false, new SnowboardPlayerProfile("PROFILE_OBJECTIVES"));
			SnowboardConst.GAME_MODE = aMode;
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			SnowboardLevelDefinition level = Profile.GetCurrentLevelDefinition();
			SoltaTroStartInfo startInfo = new SoltaTroStartInfo();
			startInfo.GameModePrefab = level.GameModePrefab;
			startInfo.GameOverScene = SnowboardConst.SESSION_RESULT;
			startInfo.GameQuitScene = Application.loadedLevelName;
			DraroVia.Instance.SetPendingGame(startInfo);
			PlayerLoop.LoadScene(level.SceneName);
			PlayerLoop.Frames(60);
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock, 600));
			return level;
		}

		// Carries the rider into the trigger of that name; the physics step sends OnTriggerEnter
		static void Cross(string aTrigger)
		{
			Controller.Pawn.transform.position = GameObject.Find(aTrigger).transform.position;
			PlayerLoop.Frames(2);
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
			Assert.True(RunUntil(() => Shows(Language.Get("ingame_msg_FoundItem")), 120));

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
		public void PickupAndAreaObjectivesUnlockShowTheirMessageAreSavedAndEarnTheirExpOnTheResults()
		{
			AddObjectives(eSnowboardGameMode.Freestyle, "DATABASE_OBJECTIVE_PARTY", "DATABASE_OBJECTIVE_SNOWFLAKE", "DATABASE_OBJECTIVE_LOOPTHELOOP", "DATABASE_OBJECTIVE_SECRETAREA");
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

			Assert.True(RunUntil(() => Game.GameState.GameOver, 60 * 181));
			Assert.True(RunUntil(() => Game != null && Game.IsReplay, 600));
			PlayerLoop.Frames(60);
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.SESSION_RESULT, 600));
			// the results list the objectives of the run; the results screen finds each in the level for its EXP
			SnowboardPlayerResults results = DraroVia.Instance.previousGameResults.PlayerStateList.OfType<SnowboardPlayerResults>().First(r => !r.isRemote);
			SnowboardLevelDefinition level = Profile.GetCurrentLevelDefinition();
			Assert.Equal(200 + 200 + 200 + 200, results.unlockedObjectives.Sum(name => level.GetAchievementByName(name).EXPValue));
		}

		[Fact]
		public void BoardercrossObjectivesJudgeTheGateTimeTheParTimeBailsAndMissedFlagsAtTheFinish()
		{
			AddObjectives(eSnowboardGameMode.Boardercross, "DATABASE_OBJECTIVE_GATE", "DATABASE_OBJECTIVE_PARTIME", "DATABASE_OBJECTIVE_NOBAIL", "DATABASE_OBJECTIVE_NOOUTOFBOUNDS");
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
			GameObject achievement = (GameObject)Resources.Load("Prefabs/Achievements/DATABASE_ACHIEVEMENT_CAREER_TOTAL_1");
			SnowboardGameDatabase.Instance.AchievementDefinitions.Add(achievement);
			m_added.Add(achievement);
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
			// the results' tips and rewards closed, they check the career achievements and pop the queue up
			string popup = Language.Get("results_popup_achievements_completed_desc");
			Assert.True(RunUntil(() =>
			{
				if (Shows(popup))
					return true;
				foreach (string close in new[] { "POPUP_LARGE/BTN_CLOSE", "POPUP_SMALL/BTN_CLOSE" })
					if (GameObject.Find(close) != null)
						Host.Program.Run("tap " + close);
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
	}
}
