using System;
using System.IO;
using System.Reflection;
using EldaDor;
using EldaDor.UI;
using Host;
using TelneFen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// A riding session as the track selection starts it: the pending game of the level's mode, its level scene, the rider,
	// the intro, the countdown, the run, the replay and the results.
	public class SessionTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public SessionTests()
		{
			PlayerLoop.Reset();
			// The sound controller of an earlier test still listens for scene changes (it lives as long as the game).
			typeof(DraroVia).GetField("OnUnitySceneChangeEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
		}

		static bool RunUntil(Func<bool> condition, int frames = 3600)
		{
			for (int i = 0; i < frames && !condition(); i++)
				PlayerLoop.Frame();
			return condition();
		}

		static SnowboardGame Game
		{
			get { return DraroVia.Instance.ActiveGame as SnowboardGame; }
		}

		static SnowboardPlayerController Controller
		{
			get { return (SnowboardPlayerController)Game.GetControllerForPlayer(Game.GameState.PlayerStates[0]); }
		}

		static SnowboardPawn Pawn
		{
			get { return (SnowboardPawn)Controller.Pawn; }
		}

		// What TrackSelectionHandler does on "play": the mode, the pending game of the current level, then its scene.
		static SnowboardLevelDefinition StartRun(eSnowboardGameMode aMode)
		{
			if (DraroVia.Instance.GetMainPlayer() == null)
				new SnowboardPlayerInfo(RRPlayerInfo.DEFAULT_PLAYERNAME, false, false, false, new SnowboardPlayerProfile("PROFILE_SESSION"));
			SnowboardConst.GAME_MODE = aMode;
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			SnowboardLevelDefinition level = ((SnowboardPlayerProfile)DraroVia.Instance.GetMainPlayer().SavedProfile).GetCurrentLevelDefinition();
			SoltaTroStartInfo startInfo = new SoltaTroStartInfo();
			startInfo.GameModePrefab = level.GameModePrefab;
			startInfo.GameOverScene = SnowboardConst.SESSION_RESULT;
			startInfo.GameQuitScene = Application.loadedLevelName;
			DraroVia.Instance.SetPendingGame(startInfo);
			PlayerLoop.LoadScene(level.SceneName);
			PlayerLoop.Frames(60);
			return level;
		}

		// The player skips the intro with a key and the countdown runs out
		static void SkipIntroAndCountDown()
		{
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock, 600));
		}

		[Fact]
		public void FreestyleRunGoesFromThePendingGameThroughTheReplayToTheResults()
		{
			SnowboardLevelDefinition level = StartRun(eSnowboardGameMode.Freestyle);

			Assert.Equal("freestyle_rockies_1", level.SceneName);
			Assert.Equal("SnowboardFreestyleGame", Game.name);
			Assert.IsType<SnowboardFreestyleGame>(Game);
			Assert.NotNull(Pawn);
			// dressed as the profile says: the profile's rider's mesh is in the pawn
			Assert.NotNull(Pawn.transform.Find("CharacterMeshContainer/brad_rig(Clone)"));
			Assert.True(Controller.HUD.isHUDCinematic);
			Assert.True(Controller.PlayerState.isCinematic);

			Host.Program.Run("key Return");
			Assert.True(Controller.PlayerState.isReadyToPlay);
			// the intro fades out while the countdown runs
			Assert.True(RunUntil(() => !Controller.HUD.isHUDCinematic, 300));
			Assert.False(Game.GameState.GameStartUnlock);
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock, 600));
			Assert.Equal(180.0, Game.GameState.TimeRemaining, 0);

			Assert.True(RunUntil(() => Game.GameState.GameOver, 60 * 181));
			Assert.True(RunUntil(() => Game != null && Game.IsReplay, 600));
			Assert.Equal("freestyle_rockies_1", Application.loadedLevelName);

			PlayerLoop.Frames(60);
			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.SESSION_RESULT, 600));
		}

		[Fact]
		public void RiderHopsLandsAndPicksUpSpeedDownTheSlope()
		{
			StartRun(eSnowboardGameMode.Freestyle);
			SkipIntroAndCountDown();
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.Idle, 120));

			Host.Program.Run("hold Space");
			PlayerLoop.Frames(20);
			Host.Program.Run("release Space");
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.InAir, 30));
			Assert.True(RunUntil(() => Pawn.PawnMode == eSnowboardPawnMode.OnGround, 60));
			float start = Pawn.GetComponent<Rigidbody>().velocity.magnitude;
			PlayerLoop.Frames(120);
			Assert.True(Pawn.GetComponent<Rigidbody>().velocity.magnitude > start + 2f);
		}

		[Theory]
		[InlineData(eSnowboardGameMode.BigAir, typeof(SnowboardBigAirGame), "bigair_rockies_1")]
		[InlineData(eSnowboardGameMode.Halfpipe, typeof(SnowboardHalfpipeGame), "halfpipe_rockies_1")]
		public void ModeStartsFromItsPrefab(eSnowboardGameMode aMode, Type aGameType, string aScene)
		{
			StartRun(aMode);

			Assert.Equal(aScene, Application.loadedLevelName);
			Assert.IsType(aGameType, Game);
			Assert.Equal(aMode, Game.gameMode);
			Assert.NotNull(Pawn);
			SkipIntroAndCountDown();
			Assert.Equal(120.0, Game.GameState.TimeRemaining, 0);
		}
	}
}
