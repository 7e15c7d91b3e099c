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
	// The pause menu (SkatingInGameOption) and the control layout editor (SnowboardEditModeHandler) of a running Freestyle
	// session, as the HUD's pause button or the back key opens them.
	public class PauseMenuTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public PauseMenuTests()
		{
			PlayerLoop.Reset();
			typeof(DraroVia).GetField("OnUnitySceneChangeEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "pause-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
			File.WriteAllText("/tmp/pause-log.txt", m_log.ToString());
		}

		static bool RunUntil(Func<bool> condition, int frames = 600)
		{
			for (int i = 0; i < frames && !condition(); i++)
				PlayerLoop.Frame();
			return condition();
		}

		static SnowboardGame Game
		{
			get { return DraroVia.Instance.ActiveGame as SnowboardGame; }
		}

		static SnowboardPlayerProfile Profile
		{
			get { return (SnowboardPlayerProfile)DraroVia.Instance.GetMainPlayer().SavedProfile; }
		}

		static SkatingInGameOption Menu
		{
			get { return UnityEngine.Object.FindObjectOfType<SkatingInGameOption>(); }
		}

		static bool Shown(string name)
		{
			GameObject go = GameObject.Find(name);
			return go != null && go.activeInHierarchy;
		}

		static void Tap(string name)
		{
			Host.Program.Run("tap " + name);
		}

		// What the track selection does on "play" from the scene it is in: the pending game of the current level, then
		// its scene; the intro is skipped and the countdown runs out.
		static void StartRiding(string fromScene)
		{
			if (DraroVia.Instance.GetMainPlayer() == null)
				new SnowboardPlayerInfo(RRPlayerInfo.DEFAULT_PLAYERNAME, false, false, false, new SnowboardPlayerProfile("PROFILE_PAUSE"));
			PlayerLoop.LoadScene(fromScene);
			PlayerLoop.Frames(2);
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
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
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock));
		}

		[Fact]
		public void BackKeyPausesAndOpensTheMenuAndResumeContinues()
		{
			StartRiding(SnowboardConst.LEVEL_SELECTION);
			Assert.False(Menu.IsActive());

			Host.Program.Run("key Escape");
			Assert.True(Game.GameState.GamePaused);
			Assert.True(Shown("6_BTN_RESUME"));
			double left = Game.GameState.TimeRemaining;
			PlayerLoop.Frames(60);
			Assert.Equal(left, Game.GameState.TimeRemaining);

			Tap("6_BTN_RESUME");
			Assert.False(Game.GameState.GamePaused);
			Assert.False(Menu.IsActive());
			PlayerLoop.Frames(60);
			Assert.True(Game.GameState.TimeRemaining < left);
		}
	}
}
