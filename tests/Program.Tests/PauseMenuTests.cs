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
	// The pause menu (SkatingInGameOption) and the control layout editor (SnowboardEditModeHandler) of a running Freestyle
	// session, as the HUD's pause button or the back key opens them.
	public class PauseMenuTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public PauseMenuTests()
		{
			FreshGame.Start("pause");
			PlatformServices.GameNetworkService.Player = null;
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
		}

		static bool RunUntil(Func<bool> condition, int frames = 600)
		{
			for (int i = 0; i < frames && !condition(); i++)
				PlayerLoop.Frame();
			return condition();
		}

		static SnowboardGame Game
		{
			get { return RRWorldInfo.Instance.ActiveGame as SnowboardGame; }
		}

		static SkatingInGameOption Menu
		{
			get { return UnityEngine.Object.FindObjectOfType<SkatingInGameOption>(); }
		}

		static void Tap(string name)
		{
			Host.Program.Run("tap " + name);
		}

		static T HudPart<T>(string path) where T : Component
		{
			return GameObject.Find("UI_INGAME_HUD").transform.Find(path).GetComponent<T>();
		}

		// The state a setting button of the menu shows (shown or not): its one child not hidden.
		static string StateOf(string button)
		{
			GameObject menu = (GameObject)typeof(UIController).GetField("prefabGO", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu);
			foreach (Transform state in Utils.FindChildByName(menu, button).transform)
				if (!state.GetComponent<SpriteText>().IsHidden())
					return state.name;
			return null;
		}

		static void Pause()
		{
			Tap("PAUSE_BUTTON");
			Assert.True(Game.GameState.GamePaused);
		}

		// The player says yes to the question the menu asks.
		static void Yes()
		{
			Assert.True(PopUpController.GetInstance().IsPopupActive());
			Tap("BUTTONS/BTN_YES");
		}

		// The game boots to the main menu and the player goes to the track selection; there, what "play" does: the
		// pending game of the current level (quitting comes back here), then its scene. A touch skips the intro and the
		// countdown runs out.
		static void StartRiding()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU, 3600));
			// the first run's profile name
			Assert.True(RunUntil(() => Shown("INPUT_AREA")));
			Tap("INPUT_AREA");
			PlayerLoop.Frame();
			Host.Program.Run("text rider");
			PlayerLoop.Frame();
			Tap("BUTTONS/BTN_CONFIRM");
			PlayerLoop.LoadScene(SnowboardConst.LEVEL_SELECTION);
			// no to the tutorial it offers the first time
			Assert.True(RunUntil(() => Shown("BUTTONS/BTN_NO")));
			Tap("BUTTONS/BTN_NO");
			Assert.False(PopUpController.GetInstance().IsPopupActive());
			PlayerLoop.Frames(10);
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			SnowboardLevelDefinition level = Profile.GetCurrentLevelDefinition();
			SoltaTroStartInfo startInfo = new SoltaTroStartInfo();
			startInfo.GameModePrefab = level.GameModePrefab;
			startInfo.GameOverScene = SnowboardConst.SESSION_RESULT;
			startInfo.GameQuitScene = Application.loadedLevelName;
			RRWorldInfo.Instance.SetPendingGame(startInfo);
			PlayerLoop.LoadScene(level.SceneName);
			PlayerLoop.Frames(60);
			Host.Program.Run("touch 640 360");
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock));
		}

		[Fact]
		public void PauseButtonOrBackKeyPausesAndOpensTheMenuAndResumeContinues()
		{
			StartRiding();
			Assert.False(Menu.IsActive());

			Tap("PAUSE_BUTTON");
			Assert.True(Game.GameState.GamePaused);
			Assert.True(Shown("GAME_OPTION"));
			Assert.True(Shown("6_BTN_RESUME"));
			double left = Game.GameState.TimeRemaining;
			PlayerLoop.Frames(60);
			Assert.Equal(left, Game.GameState.TimeRemaining);

			Tap("6_BTN_RESUME");
			Assert.False(Game.GameState.GamePaused);
			Assert.False(Menu.IsActive());
			PlayerLoop.Frames(60);
			Assert.True(Game.GameState.TimeRemaining < left);

			// the back key opens it too, and closes it again
			Host.Program.Run("key Escape");
			Assert.True(Game.GameState.GamePaused);
			Assert.True(Shown("GAME_OPTION"));
			Host.Program.Run("key Escape");
			Assert.False(Game.GameState.GamePaused);
			Assert.False(Menu.IsActive());
		}

		[Fact]
		public void RestartAsksThenStartsTheLevelAgain()
		{
			StartRiding();
			SnowboardGame first = Game;
			PlayerLoop.Frames(120);
			Pause();

			Tap("2_BTN_RESTART");
			Assert.Equal("popup_restart_text", GameObject.Find("POPUP_LARGE/BODY_TEXT").GetComponent<SpriteText>().Text.Trim());
			Yes();
			Assert.True(RunUntil(() => Game != null && Game != first && Game.GameState != null));
			Assert.Equal("Level1", Application.loadedLevelName);
			Assert.False(Game.GameState.GamePaused);
			Host.Program.Run("touch 640 360");
			Assert.True(RunUntil(() => Game.GameState.GameStartUnlock));
			Assert.Equal(180.0, Game.GameState.TimeRemaining, 0);
		}

		[Fact]
		public void MainMenuAsksThenQuitsToTheSceneTheGameStartedFrom()
		{
			StartRiding();
			Pause();

			Tap("1_BTN_MAIN_MENU");
			Assert.Equal("popup_quit_app_text", GameObject.Find("POPUP_LARGE/BODY_TEXT").GetComponent<SpriteText>().Text.Trim());
			// no: the menu stays
			Tap("BUTTONS/BTN_NO");
			Assert.True(Game.GameState.GamePaused);
			Assert.True(Shown("GAME_OPTION"));

			Tap("1_BTN_MAIN_MENU");
			Yes();
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.LEVEL_SELECTION));
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TrickListAndAchievementPagesOpenAndClose()
		{
			StartRiding();
			Pause();

			Tap("3_BTN_VIEW_TRICK");
			PlayerLoop.Frame();
			Assert.True(Shown("TRICK_LIST_1280(Clone)/PAGES/1"));
			Tap("TRICK_LIST_1280(Clone)/BTN_NEXT");
			Assert.True(Shown("TRICK_LIST_1280(Clone)/PAGES/2"));
			Assert.False(Shown("TRICK_LIST_1280(Clone)/PAGES/1"));
			Tap("TRICK_LIST_1280(Clone)/BTN_CLOSE");
			PlayerLoop.Frame();
			Assert.Null(GameObject.Find("TRICK_LIST_1280(Clone)"));
			Assert.True(Game.GameState.GamePaused);
			Assert.True(Shown("GAME_OPTION"));

			Tap("4_BTN_VIEW_ACHIEVEMENT");
			Assert.True(Shown("ACHIEVEMENT_INFO"));
			Assert.False(Shown("GAME_OPTION"));
			Assert.Equal("popup_objectives_title", GameObject.Find("ACHIEVEMENT_INFO/TITLE_TEXT").GetComponent<SpriteText>().Text);
			string first = Profile.GetCurrentLevelDefinition().GetAchievementDescription(0);
			Assert.NotEqual(string.Empty, first);
			Assert.Equal(first, GameObject.Find("ACHIEVEMENT_INFO/LIST/1/TEXT").GetComponent<SpriteText>().Text);
			Tap("ACHIEVEMENT_INFO/BTN_CLOSE");
			Assert.True(Shown("GAME_OPTION"));
			Assert.False(Shown("ACHIEVEMENT_INFO"));
		}

		[Fact]
		public void ControlSettingsChangeFromTheMenuApplyToTheHudAndAreKept()
		{
			StartRiding();
			Pause();
			Tap("5_BTN_ADJUST_CONTROL");
			Assert.True(Shown("ADJUST_CONTROL"));

			Assert.Equal("LOW", StateOf("3_OPACITY"));
			Tap("3_OPACITY");
			Assert.Equal("MED", StateOf("3_OPACITY"));
			Assert.Equal(0.5f, HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON").color.a);
			Assert.Equal(0.5f, HudPart<UIButton>("GAMEPLAY/STICK/BACKGROUND_IMAGE").color.a);

			Assert.Equal("RIGHT_BTN", StateOf("4_HANDED"));
			Tap("4_HANDED");
			Assert.Equal("LEFT_BTN", StateOf("4_HANDED"));
			Assert.Equal(PlayingHand.L, SnowboardEditModeHandler.GetHandSettings());
			Assert.Equal(-1f, HudPart<Transform>("GAMEPLAY/BUTTONS/OLLIE_BUTTON").localScale.x);

			Tap("2_BTN_NAVIGATION");
			Assert.True(Shown("NAVIGATION"));
			Assert.Equal("STICK", StateOf("1_STEERING"));
			Tap("1_STEERING");
			Assert.Equal("TILT", StateOf("1_STEERING"));
			Assert.Equal(SteeringSystem.TILT, SnowboardConst.STERRING_TYPE);
			SensitivityLevel trucks = Profile.GetSensitivityLevel();
			Tap("3_TRUCKS");
			Assert.Equal((SensitivityLevel)(((int)trucks + 1) % (int)SensitivityLevel.MAX_COUNT), Profile.GetSensitivityLevel());
			Assert.Equal(SnowboardConst.TIGHTNESS_FACTOR[(int)Profile.GetSensitivityLevel()], SnowboardConst.STEERING_VALUE);
			Tap("4_BTN_CONFIRM");
			Tap("1_BTN_POSITION");
			Assert.Equal("LAYOUT_1", StateOf("1_PRESET_LAYOUT"));
			Tap("1_PRESET_LAYOUT");
			Assert.Equal("LAYOUT_2", StateOf("1_PRESET_LAYOUT"));
			Assert.Equal(new Vector3(0f, 0.5f, 0f), HudPart<UIButton>("GAMEPLAY/BUTTONS/KICK_BUTTON").offset);
			Tap("3_BTN_CONFIRM");
			Tap("5_BTN_CONFIRM");
			Tap("6_BTN_RESUME");

			// the next session (the level started again) comes up with them
			Pause();
			Tap("2_BTN_RESTART");
			Yes();
			Assert.True(RunUntil(() => SnowboardHUD.INSTANCE != null && GameObject.Find("UI_INGAME_HUD") != null && Menu != null && Menu.IsActive() == false && Game.GameState.GamePaused == false));
			PlayerLoop.Frames(5);
			PlayerPrefs.Reload();
			Assert.Equal((int)OpacityLevel.MED, PlayerPrefs.GetInt(SnowboardConst.KEY_UI_OPACITY));
			Assert.Equal(1, PlayerPrefs.GetInt(SnowboardConst.KEY_UI_LAYOUT));
			Assert.Equal(0.5f, HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON").color.a);
			Assert.Equal(-1f, HudPart<Transform>("GAMEPLAY/BUTTONS/OLLIE_BUTTON").localScale.x);
			Assert.Equal(new Vector3(0f, 0.5f, 0f), HudPart<UIButton>("GAMEPLAY/BUTTONS/KICK_BUTTON").offset);
			Assert.Equal(SteeringSystem.TILT, Profile.GetSteeringSystem());
			Assert.Equal("MED", StateOf("3_OPACITY"));
			Assert.Equal("LEFT_BTN", StateOf("4_HANDED"));
			Assert.Equal("TILT", StateOf("1_STEERING"));
			Assert.Equal("LAYOUT_2", StateOf("1_PRESET_LAYOUT"));
		}

		// The place a HUD button shows on the screen, through the HUD's own camera
		static Vector3 OnScreen(string button)
		{
			return GameObject.Find("UI_Camera").GetComponent<Camera>().WorldToScreenPoint(HudPart<UIButton>("GAMEPLAY/BUTTONS/" + button).GetCenterPoint());
		}

		[Fact]
		public void ADraggedButtonIsKeptWhereTheFingerLiftedOnTheScreen()
		{
			StartRiding();
			Pause();
			Tap("5_BTN_ADJUST_CONTROL");
			Tap("1_BTN_POSITION");
			Host.Program.Run("drag UI_INGAME_HUD/GAMEPLAY/BUTTONS/GRAB_BUTTON 1000 400");
			Assert.Equal(1000f, OnScreen("GRAB_BUTTON").x, 1);
			Assert.Equal(400f, OnScreen("GRAB_BUTTON").y, 1);
			Tap("3_BTN_CONFIRM");
			Tap("5_BTN_CONFIRM");

			Tap("2_BTN_RESTART");
			Yes();
			SnowboardGame first = Game;
			Assert.True(RunUntil(() => Game != first && GameObject.Find("UI_INGAME_HUD") != null && HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON").offset != Vector3.zero));
			Assert.Equal(1000f, OnScreen("GRAB_BUTTON").x, 1);
			Assert.Equal(400f, OnScreen("GRAB_BUTTON").y, 1);
		}

		[Fact]
		public void InEditModeTheStickAndButtonsAreDraggedAndComeBackNextSession()
		{
			StartRiding();
			Pause();
			Tap("5_BTN_ADJUST_CONTROL");
			Tap("1_BTN_POSITION");
			Assert.Equal(eUIMode.edit, SnowboardHUD.INSTANCE.MODE);

			string[] buttons = { "GRAB_BUTTON", "GRIND_BUTTON", "KICK_BUTTON", "OLLIE_BUTTON" };
			string[] keys = { SnowboardConst.KEY_GRAB_BUTTON, SnowboardConst.KEY_GRIND_BUTTON, SnowboardConst.KEY_KICK_BUTTON, SnowboardConst.KEY_OLLIE_BUTTON };
			for (int i = 0; i < buttons.Length; i++)
			{
				// the button follows the finger on the buttons' side (right hand: the right of the screen) and stays where it lifts
				UIButton button = HudPart<UIButton>("GAMEPLAY/BUTTONS/" + buttons[i]);
				Host.Program.Run("drag UI_INGAME_HUD/GAMEPLAY/BUTTONS/" + buttons[i] + " 1000 " + (200 + 50 * i));
				Vector3 dropped = button.offset;
				Assert.NotEqual(Vector3.zero, dropped);
				Host.Program.Run("drag UI_INGAME_HUD/GAMEPLAY/BUTTONS/" + buttons[i] + " 1100 " + (200 + 50 * i));
				Assert.True(button.offset.x > dropped.x);
				Assert.Equal(dropped.y, button.offset.y, 3);
				Assert.Equal(button.offset, SnowboardEditModeHandler.GetUIData(keys[i]));
				Assert.Equal(button.offset, HudPart<UIButton>("GAMEPLAY/BUTTONS/" + buttons[i] + "/GLOW").offset);
			}
			// a button stays on its side: dragged past it, it stops at the side's edge
			UIButton grabButton = HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON");
			Host.Program.Run("drag UI_INGAME_HUD/GAMEPLAY/BUTTONS/GRAB_BUTTON " + (Screen.width * 280f / 480f) + " 200");
			Vector3 atEdge = grabButton.offset;
			Host.Program.Run("drag UI_INGAME_HUD/GAMEPLAY/BUTTONS/GRAB_BUTTON 100 200");
			Assert.Equal(atEdge, grabButton.offset);

			// the stick, on the other side; its knob and glows go with it
			UIButton stick = HudPart<UIButton>("GAMEPLAY/STICK/BACKGROUND_IMAGE");
			Host.Program.Run("drag UI_INGAME_HUD/GAMEPLAY/STICK/BACKGROUND_IMAGE 200 300");
			Assert.NotEqual(Vector3.zero, stick.offset);
			Assert.Equal(stick.offset, HudPart<UIButton>("GAMEPLAY/STICK/STICK_IMAGE").offset);
			Assert.Equal(stick.offset, SnowboardEditModeHandler.GetUIData(SnowboardConst.KEY_STICK_BASE_OFFSET));

			Vector3 grab = HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON").offset;
			Vector3 ollie = HudPart<UIButton>("GAMEPLAY/BUTTONS/OLLIE_BUTTON").offset;
			Vector3 stickOffset = stick.offset;
			Tap("3_BTN_CONFIRM");
			Tap("5_BTN_CONFIRM");
			Assert.Equal(eUIMode.normal, SnowboardHUD.INSTANCE.MODE);
			Tap("6_BTN_RESUME");
			PlayerLoop.Frames(5);
			Assert.Equal(grab, HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON").offset);

			// outside edit mode a drag moves nothing
			Host.Program.Run("drag UI_INGAME_HUD/GAMEPLAY/BUTTONS/GRAB_BUTTON 1200 600");
			Assert.Equal(grab, HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON").offset);

			Pause();
			Tap("2_BTN_RESTART");
			Yes();
			SnowboardGame first = Game;
			Assert.True(RunUntil(() => GameObject.Find("UI_INGAME_HUD") != null && HudPart<UIButton>("GAMEPLAY/BUTTONS/GRAB_BUTTON").offset == grab));
			PlayerLoop.Frames(5);
			Assert.Equal(ollie, HudPart<UIButton>("GAMEPLAY/BUTTONS/OLLIE_BUTTON").offset);
			Assert.Equal(stickOffset, HudPart<UIButton>("GAMEPLAY/STICK/BACKGROUND_IMAGE").offset);
		}
	}
}
