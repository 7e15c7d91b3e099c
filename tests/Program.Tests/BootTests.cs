using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EldaDor;
using EldaDor.UI;
using Host;
using PlatformServices;
using TelneFen;
using TelneFen.Support;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;

namespace Program.Tests
{
	// The game started as the host starts it: the intro, the intro loading screen, the main menu and its buttons.
	public class BootTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public BootTests()
		{
			FreshGame.Start("boot");
			Screen.SetResolution(1280, 720, true);
			GameNetworkService.Player = null;
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
			GameNetworkService.Player = null;
		}

		// Starts the game at its first scene and runs it until the main menu has put up its first popup.
		static void Boot()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU));
			Host.Program.Run("frames 90");
		}

		// Boots with a game network player, so the profile takes his name, and closes the daily reward.
		static void BootToMenu()
		{
			GameNetworkService.Player = "Rider";
			Boot();
			Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
			Assert.False(PopUpController.GetInstance().IsPopupActive());
		}

		// Taps a main menu button and runs until the scene it loads is up; true if the loading screen was shown between.
		static bool TapAndLoad(string button, string scene)
		{
			Host.Program.Run("tap BUTTONS/" + button);
			bool loadingShown = false;
			Assert.True(RunUntil(() =>
			{
				loadingShown |= UnityEngine.Object.FindObjectOfType<LoadingScreenHandler>() != null;
				return Application.loadedLevelName == scene;
			}));
			return loadingShown;
		}

		static void BackToMenu()
		{
			Host.Program.Run("scene " + SnowboardConst.MAIN_MENU);
			Host.Program.Run("frames 90");
		}

		[Fact]
		public void BootReachesTheMainMenuThroughTheIntroLoadingScreen()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.INTRO_LOADING));
			Assert.NotNull(PopUpController.GetInstance());
			Assert.NotNull(RRWorldInfo.Instance.GetMainPlayer().SavedProfile);
			PlayerLoop.Frame();
			Assert.True(Shown("INTROLOADING_1280(Clone)"));

			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU));
			string log = m_log.ToString();
			Assert.Contains("Store: connected", log);
			Assert.Contains("CheckGameNetworkLoaded::GameNetwork.Login", log);
			Assert.Contains("LoadPlugins all loaded!", log);
			Host.Program.Run("frames 2");
			Assert.False(Shown("INTROLOADING_1280(Clone)"));
			Assert.True(Shown("MAIN_MENU_1280(Clone)/BUTTONS/FREESTYLE"));
			Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingScreenHandler>());
			Assert.DoesNotContain("Exception", m_log.ToString());
			Assert.DoesNotContain("Error:", m_log.ToString());
		}

		[Fact]
		public void FirstRunAsksForAProfileNameAndSavesTheTypedOne()
		{
			Boot();
			Assert.True(Shown("POPUP_SINGLE_INPUT"));
			Assert.Equal("popup_create_profile_name_title", Text("POPUP_SINGLE_INPUT/TITLE_TEXT"));

			Host.Program.Run("tap INPUT_AREA");
			Host.Program.Run("frames 1");
			Host.Program.Run("text anna lee");
			Host.Program.Run("frames 1");
			Assert.Equal("ANNALEE", Text("POPUP_SINGLE_INPUT/INPUT_TEXT"));
			Host.Program.Run("tap BUTTONS/BTN_CONFIRM");

			Assert.Equal("ANNALEE", Profile.GetPlayerName());
			Assert.Equal("ANNALEE", RRWorldInfo.Instance.GetMainPlayer().GetName());
			PlayerPrefs.Reload();
			string xml = PlayerPrefs.GetString(PlayerPrefs.GetString(SnowboardConst.encryptKey));
			Assert.Equal("ANNALEE", RRXMLSerialization.FromXML<SnowboardPlayerProfile>(xml).GetPlayerName());
			Assert.False(Shown("POPUP_SINGLE_INPUT"));
		}

		[Fact]
		public void AnEmptyOrInvalidProfileNameIsRefusedAndAskedAgain()
		{
			Boot();
			Host.Program.Run("tap BUTTONS/BTN_CONFIRM");
			Assert.True(Shown("POPUP_SINGLE_INPUT"));

			foreach (string name in new[] { "a#b", "player" })
			{
				Host.Program.Run("tap INPUT_AREA");
				Host.Program.Run("frames 1");
				Host.Program.Run("text " + name);
				Host.Program.Run("frames 1");
				Host.Program.Run("tap BUTTONS/BTN_CONFIRM");
				Assert.True(Shown("POPUP_LARGE"));
				Assert.Contains("popup_not_valid_text", Text("POPUP_LARGE/BODY_TEXT"));
				Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
				Assert.True(Shown("POPUP_SINGLE_INPUT"));
			}
			Assert.Equal("PLAYER", Profile.GetPlayerName());
			Assert.True(Profile.GetHasShownCreatePopfile());
		}

		[Fact]
		public void ASignedInPlayerIsNamedAfterHisGameNetworkAliasWithoutBeingAsked()
		{
			GameNetworkService.Player = "Rider";
			Boot();
			Assert.False(Shown("POPUP_SINGLE_INPUT"));
			Assert.Equal("RIDER", Profile.GetPlayerName());
		}

		[Fact]
		public void ModeButtonsSetTheModeAndGoToTheCharacterRoom()
		{
			BootToMenu();
			Dictionary<string, eSnowboardGameMode> modes = new Dictionary<string, eSnowboardGameMode>
			{
				{ "FREESTYLE", eSnowboardGameMode.Freestyle },
				{ "HALFPIPE", eSnowboardGameMode.Halfpipe },
				{ "BIGAIR", eSnowboardGameMode.BigAir },
				{ "BOARDERCROSS", eSnowboardGameMode.Boardercross },
			};
			foreach (KeyValuePair<string, eSnowboardGameMode> mode in modes)
			{
				Assert.True(TapAndLoad(mode.Key, SnowboardConst.CHARA_MOD));
				Assert.Equal(mode.Value, SnowboardConst.GAME_MODE);
				Assert.Equal(eGameType.Singleplayer, SnowboardConst.GAME_TYPE);
				Assert.Equal(SnowboardConst.MAIN_MENU, SnowboardMenuHelper.Instance.KEY_PREV_SCENE);
				BackToMenu();
			}
		}

		[Fact]
		public void MultiplayerGoesToTheUpgradeScreenOnTheLiteProduct()
		{
			BootToMenu();
			Assert.Equal(AppType.lite, SnowboardConst.APP_TYPE);
			Assert.Equal("main_menu_btn_upgrade", Text("BUTTONS/MULTIPLAYER/NORMAL"));
			Assert.True(TapAndLoad("MULTIPLAYER", SnowboardConst.UPGRADE_LITE));
			Assert.Equal(SnowboardConst.MAIN_MENU, SnowboardConst.NEXT_LEVEL);
		}

		[Fact]
		public void MenuButtonsGoToTheirScreensBehindTheLoadingScreen()
		{
			BootToMenu();
			string[,] targets =
			{
				{ "OPTIONS", SnowboardConst.OPTION_MENU },
				{ "EXTRAS", SnowboardConst.EXTRAS_MENU },
				{ "SHOP", SnowboardConst.SKATE_SHOP },
				{ "ACHIEVEMENTS", SnowboardConst.ACHIEVEMENT },
			};
			for (int i = 0; i < targets.GetLength(0); i++)
			{
				Assert.True(TapAndLoad(targets[i, 0], targets[i, 1]));
				if (targets[i, 1] != SnowboardConst.ACHIEVEMENT)
				{
					// the screen's controller clears the loading screen as it starts
					Host.Program.Run("frames 2");
					Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingScreenHandler>());
				}
				BackToMenu();
			}
		}

		[Fact]
		public void LeaderboardSignsInToTheGameNetworkThenShowsTheLeaderboard()
		{
			Boot();
			Host.Program.Run("tap BUTTONS/BTN_CANCEL");
			Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
			Assert.DoesNotContain("Game network: shows leaderboard", m_log.ToString());

			GameNetworkService.Player = "Rider";
			Host.Program.Run("tap BUTTONS/HIGH_SCORE_GOOGLE");
			Host.Program.Run("frames 2");
			Assert.Contains("Game network: sign in as Rider", m_log.ToString());
			Assert.Contains("Game network: shows leaderboard LEADERBOARD_ID", m_log.ToString());
			Assert.Equal(SnowboardConst.MAIN_MENU, Application.loadedLevelName);
		}

		[Fact]
		public void TheLogoTappedTheSetNumberOfTimesTogglesBigHeadMode()
		{
			BootToMenu();
			SnowboardPlayerInfo player = (SnowboardPlayerInfo)RRWorldInfo.Instance.GetMainPlayer();
			int taps = SnowboardGameDatabase.Instance.ModifierDefinition.BigHeadLogoTapCount;
			for (int i = 1; i < taps; i++)
				Host.Program.Run("tap LOGO");
			Assert.False(player.IsModifierActive(eModifiers.BigHead));
			Host.Program.Run("tap LOGO");
			Assert.True(player.IsModifierActive(eModifiers.BigHead));
			Assert.Contains("popup_bigheadmode_enabled_text", Text("POPUP_SMALL/BODY_TEXT"));

			Host.Program.Run("tap POPUP_SMALL/BTN_CLOSE");
			for (int i = 0; i < taps; i++)
				Host.Program.Run("tap LOGO");
			Assert.False(player.IsModifierActive(eModifiers.BigHead));
		}

		[Fact]
		public void ExitAsksBeforeQuittingAndNoKeepsTheMenu()
		{
			BootToMenu();
			Host.Program.Run("tap BUTTONS/EXIT");
			Assert.True(Shown("POPUP_LARGE"));
			Assert.Contains(EN_LANG.QUIT_APP, Text("POPUP_LARGE/BODY_TEXT"));
			Assert.True(Shown("BUTTONS/BTN_YES"));

			Host.Program.Run("tap BUTTONS/BTN_NO");
			Assert.False(PopUpController.GetInstance().IsPopupActive());
			Host.Program.Run("frames 2");
			Assert.Equal(SnowboardConst.MAIN_MENU, Application.loadedLevelName);
			Assert.False(PlayerLoop.QuitRequested);
		}

		class LogInReceiver : MonoBehaviour
		{
			public string logIn;

			void OnLogIn(string userAndPassword)
			{
				logIn = userAndPassword;
			}
		}

		[Fact]
		public void TheTwitterLogInPopupShowsTheSavedNameSendsItOnConfirmAndLeavesTheNextPopup()
		{
			BootToMenu();
			LogInReceiver receiver = new GameObject("LogIn").AddComponent<LogInReceiver>();
			PopUpController.GetInstance().ShowTwitterLogIn(receiver, "OnLogIn", "OnLogInCancel");
			Assert.True(Shown("POPUP_TWITTER"));
			Assert.Equal("NAME", Text("POPUP_TWITTER/NAME_INPUT_TEXT"));
			Host.Program.Run("tap BUTTONS/BTN_CONFIRM");
			Assert.Equal("NAME,PASSWORD", receiver.logIn);

			Host.Program.Run("tap BUTTONS/EXIT");
			Assert.True(Shown("POPUP_LARGE"));
			Assert.False(Shown("POPUP_TWITTER"));
		}

		[Fact]
		public void TheMenuMusicPlaysClicksPlayTheirClipAndALevelSwitchesToTheInGameMusic()
		{
			BootToMenu();
			UISoundController sound = UISoundController.GetInstance();
			Assert.Equal("menu_theme", sound.UIMusic.clip.name);
			Assert.True(sound.UIMusic.isPlaying);

			Host.Program.Run("tap BUTTONS/FREESTYLE");
			Assert.Equal("ui_snow01_alternate", sound.GetComponent<AudioSource>().clip.name);
			Assert.True(sound.GetComponent<AudioSource>().isPlaying);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.CHARA_MOD));
			Assert.Equal("menu_theme", sound.UIMusic.clip.name);

			SoltaTroStartInfo startInfo = new SoltaTroStartInfo();
			startInfo.GameModePrefab = Profile.GetCurrentLevelDefinition().GameModePrefab;
			RRWorldInfo.Instance.SetPendingGame(startInfo);
			Host.Program.Run("scene " + Profile.GetCurrentLevelDefinition().SceneName);
			Assert.Equal("ingame_theme", sound.UIMusic.clip.name);
			Assert.True(sound.UIMusic.isPlaying);
			Assert.Equal("ingame_theme", sound.GetInGameSongKey);
		}

		[Fact]
		public void ArrowKeysMoveTheMenuHighlightAndReturnPressesTheHighlightedButton()
		{
			BootToMenu();
			Func<string, UIButton.CONTROL_STATE> state = button => GameObject.Find("BUTTONS/" + button).GetComponent<UIButton>().controlState;
			Host.Program.Run("key DownArrow");
			Assert.Equal(UIButton.CONTROL_STATE.OVER, state("FREESTYLE"));
			Host.Program.Run("key DownArrow");
			Assert.Equal(UIButton.CONTROL_STATE.NORMAL, state("FREESTYLE"));
			Assert.Equal(UIButton.CONTROL_STATE.OVER, state("HALFPIPE"));

			Host.Program.Run("key Return");
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.CHARA_MOD));
			Assert.Equal(eSnowboardGameMode.Halfpipe, SnowboardConst.GAME_MODE);
		}

		[Fact]
		public void OnATvTheMainMenuPullsItsEdgeButtonsInsideTheOverscanMarginAndTheirGroupAlong()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", "SHIELD Android TV");
			try
			{
				BootToMenu();
			}
			finally
			{
				Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			}
			Camera camera = GameObject.Find("UI_Camera").GetComponent<Camera>();
			Renderer options = GameObject.Find("BUTTONS/OPTIONS").GetComponent<Renderer>();
			Assert.False(RRCameraDrawOverscan.IsOutOfBounds(camera, options.bounds));
			Assert.False(RRCameraDrawOverscan.IsOutOfBounds(camera, GameObject.Find("LOGO_PARENT/LOGO").GetComponent<Renderer>().bounds));
			// The prefab puts EXIT 4.8 above OPTIONS at the same x; the group keeps its shape
			Vector3 exit = GameObject.Find("BUTTONS/EXIT").transform.position;
			Assert.Equal(options.transform.position.x, exit.x, 3);
			Assert.Equal(options.transform.position.y + 4.8f, exit.y, 3);
		}

		[Fact]
		public void TheMoreGamesTabSlidesItsPanelUpFromBelowTheScreenAndBackDown()
		{
			BootToMenu();
			Transform panel = GameObject.Find("MAIN_MENU_1280(Clone)/MORE_GAMES").transform;
			float hidden = panel.localPosition.y;
			Assert.True(hidden < -5f, "the panel starts at " + hidden); // the UI camera shows 5 below the centre
			Tap("MORE_GAMES/TAB");
			PlayerLoop.Frames(30);
			Assert.Equal(0f, panel.localPosition.y, 2);
			Tap("MORE_GAMES/TAB");
			PlayerLoop.Frames(30);
			Assert.Equal(hidden, panel.localPosition.y, 2);
		}
	}
}
