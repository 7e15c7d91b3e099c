using System;
using System.IO;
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
	// The options, extras and congrats screens, reached from the main menu as the player reaches them.
	public class MenuScreensTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public MenuScreensTests()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "menuscreens-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
			Screen.SetResolution(1280, 720, true);
			GameNetworkService.Player = "Rider";
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
			GameNetworkService.Player = null;
			TwitterService.Account = null;
			DeviceService.Online = true;
		}

		// The options screen's title, which the lite product hides behind its banner ad.
		static string Title()
		{
			return Utils.FindChildByName(GameObject.Find("OPTION_MENU_1280(Clone)"), "TITLE_TEXT").GetComponent<SpriteText>().Text;
		}

		static string State(string path)
		{
			return GameObject.Find(path).GetComponent<UIStateToggleBtn>().CurrentState();
		}

		static void Tap(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.True(go != null, "no " + path);
			Assert.True(go.GetComponent<AutoSpriteControlBase>().Tap(), path + " did not take the tap");
		}

		// The saved profile, as the next start reads it.
		static SnowboardPlayerProfile SavedProfile()
		{
			PlayerPrefs.Reload();
			return RRXMLSerialization.FromXML<SnowboardPlayerProfile>(PlayerPrefs.GetString(PlayerPrefs.GetString(SnowboardConst.encryptKey)));
		}

		// Starts the game and runs it to the main menu, closing the daily reward when it comes up.
		static void BootToMenu()
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU));
			PlayerLoop.Frames(90);
			if (Shown("POPUP_LARGE"))
				Tap("POPUP_LARGE/BTN_CLOSE");
			Assert.False(PopUpController.GetInstance().IsPopupActive());
		}

		// Taps a button and runs until the scene it loads is up and started.
		static void TapAndLoad(string button, string scene)
		{
			Tap(button);
			Assert.True(RunUntil(() => Application.loadedLevelName == scene));
			PlayerLoop.Frames(2);
		}

		static void OpenOptions(string tab)
		{
			BootToMenu();
			TapAndLoad("BUTTONS/OPTIONS", SnowboardConst.OPTION_MENU);
			Tap("BUTTONS/" + tab);
			PlayerLoop.Frames(1);
		}

		[Fact]
		public void OptionArrowsChangeEachSettingAndTheSettingsAreKeptAfterARestart()
		{
			OpenOptions("SETTINGS_BTN");
			Assert.True(Shown("SETTINGS/LEFT_SIDE/MUSIC_FX"));
			Assert.False(Shown("OPTION_MENU_1280(Clone)/PROFILES"));
			Assert.Equal("game_options_sound_fx_level_medium", Text("MUSIC_FX/TOGGLE_TEXT"));
			Assert.Equal("game_options_steering_stick", Text("STEERING/TOGGLE_TEXT"));
			Assert.Equal("game_options_unit_imperial", Text("UNIT/TOGGLE_TEXT"));
			Assert.Equal("game_options_trucks_medium", Text("TRUCKS_FX/TOGGLE_TEXT"));
			Assert.Equal("game_options_lb_autosubmit_enabled", Text("VIDEO/TOGGLE_TEXT"));

			Tap("MUSIC_FX/RIGHT");
			Tap("SOUND_FX/LEFT");
			Tap("SOUND_FX/LEFT");
			Tap("SOUND_FX/LEFT");
			Tap("STEERING/RIGHT");
			Tap("UNIT/LEFT");
			Tap("TRUCKS_FX/LEFT");
			Tap("VIDEO/RIGHT");
			Assert.Equal("game_options_sound_fx_level_high", Text("MUSIC_FX/TOGGLE_TEXT"));
			Assert.Equal("game_options_sound_fx_level_max", Text("SOUND_FX/TOGGLE_TEXT")); // past OFF it wraps round to MAX
			Assert.Equal(SnowboardConst.SOUNDFX_FACTOR[(int)AudioLevel.MAX], SnowboardConst.GLOBAL_SFX_VOLUME);
			Assert.Equal("game_options_steering_tilt", Text("STEERING/TOGGLE_TEXT"));
			Assert.Equal("game_options_unit_metric", Text("UNIT/TOGGLE_TEXT"));
			Assert.Equal("game_options_trucks_low", Text("TRUCKS_FX/TOGGLE_TEXT"));
			Assert.Equal("game_options_lb_autosubmit_disabled", Text("VIDEO/TOGGLE_TEXT"));

			TapAndLoad("BUTTONS/BTN_BACK", SnowboardConst.MAIN_MENU);
			SnowboardPlayerProfile saved = SavedProfile();
			Assert.Equal(AudioLevel.HIGH, saved.GetMusicLevel());
			Assert.Equal(AudioLevel.MAX, saved.GetSfxLevel());
			Assert.Equal(SteeringSystem.TILT, saved.GetSteeringSystem());
			Assert.Equal(eUnitType.METRIC, saved.GetUnitType());
			Assert.Equal(SensitivityLevel.LOW, saved.GetSensitivityLevel());
			Assert.Equal(ToggleValue.OFF, saved.GetVideoRecording());

			// a restart: the game starts again from its saved preferences
			PlayerLoop.Reset();
			OpenOptions("SETTINGS_BTN");
			Assert.Equal("game_options_sound_fx_level_high", Text("MUSIC_FX/TOGGLE_TEXT"));
			Assert.Equal("game_options_sound_fx_level_max", Text("SOUND_FX/TOGGLE_TEXT"));
			Assert.Equal("game_options_steering_tilt", Text("STEERING/TOGGLE_TEXT"));
			Assert.Equal("game_options_unit_metric", Text("UNIT/TOGGLE_TEXT"));
			Assert.Equal("game_options_trucks_low", Text("TRUCKS_FX/TOGGLE_TEXT"));
			// but video recording: each start sets it from the device's quality (SnowboardPluginHandler), on here
			Assert.Equal("game_options_lb_autosubmit_enabled", Text("VIDEO/TOGGLE_TEXT"));
			Assert.Equal(SteeringSystem.TILT, Profile.GetSteeringSystem());
		}

		[Fact]
		public void ALanguageTabSwitchesTheLanguageAndReloadsTheScreenInIt()
		{
			OpenOptions("LANGUAGES_BTN");
			OptionMenuHandler before = UnityEngine.Object.FindObjectOfType<OptionMenuHandler>();
			Assert.Equal("ON", State("LANGUAGES/EN"));
			Assert.Equal("language_languages", Title());

			Tap("LANGUAGES/FR");
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<OptionMenuHandler>() != before && UnityEngine.Object.FindObjectOfType<OptionMenuHandler>() != null));
			PlayerLoop.Frames(2);
			Assert.Equal(SnowboardConst.OPTION_MENU, Application.loadedLevelName);
			Assert.Equal(LanguageCode.FR, Language.CurrentLanguage());
			Assert.Equal(LanguageCode.FR, Profile.profileLanguage);
			Assert.Equal("ON", State("LANGUAGES/FR"));
			Assert.Equal("OFF", State("LANGUAGES/EN"));
			Assert.True(Shown("OPTION_MENU_1280(Clone)/LANGUAGES"));
			Assert.Equal("LANGUES", Title());
			// what French lacks comes from English
			Assert.Equal("NAME: " + Profile.GetPlayerName(), Text("PROFILE_INFO/NAME"));
			Assert.Equal(LanguageCode.FR, SavedProfile().profileLanguage);
		}

		[Fact]
		public void RenameAsksForANameAndKeepsIt()
		{
			OpenOptions("PROFILES_BTN");
			Assert.Equal("RIDER", Text("DETAILS/1_NAME"));
			Tap("PROFILES/BTN_RENAME");
			Assert.True(Shown("POPUP_SINGLE_INPUT"));
			Tap("POPUP_SINGLE_INPUT/INPUT_AREA");
			PlayerLoop.Frames(1);
			TouchScreenKeyboard.HostType("snow queen");
			PlayerLoop.Frames(1);
			Tap("POPUP_1280(Clone)/BUTTONS/BTN_CONFIRM");
			Assert.False(Shown("POPUP_SINGLE_INPUT"));
			Assert.Equal("SNOWQUEEN", Text("DETAILS/1_NAME"));
			Assert.Equal("SNOWQUEEN", RRWorldInfo.Instance.GetMainPlayer().GetName());

			TapAndLoad("BUTTONS/BTN_BACK", SnowboardConst.MAIN_MENU);
			Assert.Equal("SNOWQUEEN", SavedProfile().GetPlayerName());
		}

		[Fact]
		public void ResetAsksFirstThenGivesAFreshProfile()
		{
			OpenOptions("SETTINGS_BTN");
			Tap("STEERING/RIGHT");
			Tap("BUTTONS/PROFILES_BTN");
			Profile.SetPlayerEmail("rider@example.com");
			Profile.SetSawCongratsScreen();

			Tap("PROFILES/BTN_RESET");
			Assert.Equal("popup_reset_title", Text("POPUP_LARGE/TITLE_TEXT"));
			Tap("BUTTONS/BTN_NO");
			Assert.Equal(SteeringSystem.TILT, Profile.GetSteeringSystem());
			Assert.True(Profile.sawCongratsScreen);

			Tap("PROFILES/BTN_RESET");
			Tap("BUTTONS/BTN_YES");
			SnowboardPlayerProfile fresh = new SnowboardPlayerProfile();
			Assert.Equal(fresh.GetSteeringSystem(), Profile.GetSteeringSystem());
			Assert.False(Profile.sawCongratsScreen);
			Assert.Equal("RIDER", Profile.GetPlayerName());
			Assert.Equal("profile_enter_email_text", Text("PROFILES/LEFT_SIDE/PLAYER_EMAIL"));
			Assert.Contains("Game network: achievements reset", m_log.ToString());
		}

		[Fact]
		public void RestorePurchasesAsksTheStoreWhichRestoresNothing()
		{
			OpenOptions("PROFILES_BTN");
			Tap("PROFILES/BTN_RESTORE");
			PlayerLoop.Frames(30);
			string log = m_log.ToString();
			Assert.Contains("Store: restore, nothing to restore", log);
			Assert.Contains("Device: spinner off", log.Substring(log.IndexOf("Store: restore")));
			Assert.False(UIManager.instance.blockInput);
			Assert.False(PopUpController.GetInstance().IsPopupActive());
			Assert.Equal(AppType.lite, SnowboardConst.APP_TYPE);
		}

		[Fact]
		public void TermsOpenTheirPageAfterAskingAndNeedTheNetwork()
		{
			OpenOptions("SETTINGS_BTN");
			Tap("RIGHT_SIDE/BTN_TERMS");
			Assert.Contains("popup_open_url_text", Text("POPUP_LARGE/BODY_TEXT"));
			Assert.DoesNotContain("OpenURL:", m_log.ToString());
			Tap("BUTTONS/BTN_YES");
			Assert.Contains("OpenURL: http://en.gamestudio.example/terms/", m_log.ToString());

			DeviceService.Online = false;
			Tap("RIGHT_SIDE/BTN_TERMS");
			Assert.Equal("popup_inapp_error_text", Text("POPUP_SMALL/BODY_TEXT").Trim());
		}

		[Fact]
		public void TwitterSignsInAndOutFromTheProfileTab()
		{
			OpenOptions("PROFILES_BTN");
			Tap("LEFT_SIDE/BTN_TWITTER");
			Assert.Contains("Twitter: sign in failed", m_log.ToString());
			Assert.Equal("game_options_profile_connected_tw", Text("BTN_TWITTER/NORMAL"));

			TwitterService.Account = "rider";
			Tap("LEFT_SIDE/BTN_TWITTER");
			PlayerLoop.Frames(1);
			Assert.Equal("game_options_profile_disconnect", Text("BTN_TWITTER/NORMAL"));
			Tap("LEFT_SIDE/BTN_TWITTER");
			Assert.Equal("game_options_profile_connected_tw", Text("BTN_TWITTER/NORMAL"));
		}

		[Fact]
		public void HowToPlayStartsTheTutorialGameAfterAsking()
		{
			OpenOptions("SETTINGS_BTN");
			Tap("RIGHT_SIDE/BTN_HOW_TO_PLAY");
			Assert.Equal("tutorialv2_popup_title_tutorial", Text("POPUP_LARGE/TITLE_TEXT"));
			Tap("BUTTONS/BTN_YES");
			Assert.Equal(eSnowboardGameMode.Tutorial, SnowboardConst.GAME_MODE);
			Assert.Equal(eGameType.Singleplayer, SnowboardConst.GAME_TYPE);
			SoltaTroStartInfo pending = RRWorldInfo.Instance.GetPendingGame();
			Assert.Equal("SnowboardTutorialGame", pending.GameModePrefab);
			Assert.Equal(SnowboardConst.MAIN_MENU, pending.GameOverScene);
			Assert.True(RunUntil(() => SnowboardMenuHelper.Instance.KEY_CURRENT_SCENE == "tutorial"));
		}

		// A control of the screen that its pull has put just inside the TV's overscan margin, as it stood at the edge
		static void AtTheMargin(string path)
		{
			Camera camera = GameObject.Find("UI_Camera").GetComponent<Camera>();
			Rect margin = RRCameraDrawOverscan.GetMarginRect(camera);
			Vector3 at = GameObject.Find(path).transform.position;
			Assert.False(RRCameraDrawOverscan.IsOutOfBounds(camera, GameObject.Find(path).GetComponent<Renderer>().bounds), path + " at " + at);
			Assert.True(Mathf.Min(Mathf.Abs(at.x - margin.xMin), Mathf.Abs(at.x - margin.xMax), Mathf.Abs(at.y - margin.y), Mathf.Abs(at.y - margin.y - margin.height)) < 0.15f, path + " at " + at);
		}

		[Fact]
		public void OnATvExtrasOptionsAndTrackSelectionPullTheirEdgeControlsInsideTheOverscanMargin()
		{
			Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", "SHIELD Android TV");
			try
			{
				BootToMenu();
				TapAndLoad("BUTTONS/EXTRAS", SnowboardConst.EXTRAS_MENU);
				AtTheMargin("BUTTONS/BTN_BACK");
				AtTheMargin("BUTTONS/CREDITS_BTN");
				AtTheMargin("BUTTONS/SOUND_BTN");
				TapAndLoad("BUTTONS/BTN_BACK", SnowboardConst.MAIN_MENU);
				Assert.True(RunUntil(() => Shown("BUTTONS/OPTIONS") && !UIManager.instance.blockInput));
				TapAndLoad("BUTTONS/OPTIONS", SnowboardConst.OPTION_MENU);
				AtTheMargin("BUTTONS/BTN_BACK");
				AtTheMargin("BUTTONS/LANGUAGES_BTN");
				AtTheMargin("BUTTONS/SETTINGS_BTN");
				Host.Program.Run("scene " + SnowboardConst.LEVEL_SELECTION);
				WaitFor(SnowboardConst.LEVEL_SELECTION);
				AtTheMargin("BUTTONS/BTN_CONTINUE");
				AtTheMargin("BUTTONS/BTN_LEFT_ARROW");
				AtTheMargin("BUTTONS/BTN_GAME_CENTER");
			}
			finally
			{
				Environment.SetEnvironmentVariable("PROGRAM_DEVICE_MODEL", null);
			}
		}

		[Fact]
		public void ExtrasTabsSwitchAndContinueGoesBackToTheMainMenu()
		{
			BootToMenu();
			TapAndLoad("BUTTONS/EXTRAS", SnowboardConst.EXTRAS_MENU);
			Assert.True(Shown("EXTRAS_MENU_1280(Clone)/SOUND"));
			Assert.False(Shown("EXTRAS_MENU_1280(Clone)/CREDITS"));
			Assert.Equal("ON", State("BUTTONS/SOUND_BTN"));

			Tap("BUTTONS/CREDITS_BTN");
			Assert.True(Shown("EXTRAS_MENU_1280(Clone)/CREDITS"));
			Assert.False(Shown("EXTRAS_MENU_1280(Clone)/SOUND"));
			Assert.Equal("OFF", State("BUTTONS/SOUND_BTN"));
			Assert.Equal("ON", State("BUTTONS/CREDITS_BTN"));

			Tap("BUTTONS/SOUND_BTN");
			Assert.True(Shown("EXTRAS_MENU_1280(Clone)/SOUND"));
			Assert.False(Shown("EXTRAS_MENU_1280(Clone)/CREDITS"));

			Tap("BUTTONS/CREDITS_BTN");
			TapAndLoad("BUTTONS/BTN_BACK", SnowboardConst.MAIN_MENU);
			// the screen opens again on its soundtrack tab
			Assert.True(RunUntil(() => Shown("BUTTONS/EXTRAS") && !UIManager.instance.blockInput));
			TapAndLoad("BUTTONS/EXTRAS", SnowboardConst.EXTRAS_MENU);
			Assert.True(Shown("EXTRAS_MENU_1280(Clone)/SOUND"));
		}

		[Fact]
		public void AnArtistLogoAsksThenOpensTheArtistsPage()
		{
			BootToMenu();
			TapAndLoad("BUTTONS/EXTRAS", SnowboardConst.EXTRAS_MENU);
			Tap("SOUND/3_LOGO");
			Assert.Contains("popup_open_url_text", Text("POPUP_SMALL/BODY_TEXT"));
			Tap("BUTTONS/BTN_SMALL_CANCEL");
			Assert.DoesNotContain("OpenURL:", m_log.ToString());

			Tap("SOUND/3_LOGO");
			Tap("BUTTONS/BTN_SMALL_CONFIRM");
			Assert.Contains("Analytics: Extras_ArtistLinkClicked {ArtistLinkClicked=SinkAlaska}", m_log.ToString());
			Assert.Contains("OpenURL: http://www.gamesite.example/snowparty2/gp/soundtrack_sa/", m_log.ToString());
		}

		[Fact]
		public void CongratsContinueGoesToTheSceneTheResultsScreenSetOrToTheMainMenu()
		{
			BootToMenu();
			Assert.False(Profile.sawCongratsScreen);
			SnowboardMenuHelper.Instance.CongratsHandlerHelper.NEXT_SCENE = SnowboardConst.SKATE_SHOP;
			PlayerLoop.LoadScene(SnowboardConst.CONGRATS);
			PlayerLoop.Frames(2);
			Assert.True(Profile.sawCongratsScreen);
			Assert.Contains("Analytics: CongratsScreenReached", m_log.ToString());
			TapAndLoad("BUTTONS/BTN_CONTINUE", SnowboardConst.SKATE_SHOP);

			SnowboardMenuHelper.Instance.CongratsHandlerHelper.NEXT_SCENE = string.Empty;
			PlayerLoop.LoadScene(SnowboardConst.CONGRATS);
			PlayerLoop.Frames(2);
			TapAndLoad("BUTTONS/BTN_CONTINUE", SnowboardConst.MAIN_MENU);
		}
	}
}
