using System.Collections;
using EldaDor.UI;
using TelneFen;
using UnityEngine;

namespace EldaDor
{
	// The game's shared constants and global state: scene names, preference keys, achievement names, tuning numbers,
	// the settings picked in the menus, the screen ratios the UI is scaled by, and a few helpers the screens share.
	public static class SnowboardConst
	{
		#region Scenes

		public const string MAIN_MENU = "main_menu";
		public const string LEVEL_SELECTION = "track_selection";
		public const string MULTI_PLAYER = "multiplayer";
		public const string CHARA_MOD = "character_room";
		public const string SKATE_SHOP = "skate_shop";
		public const string CONGRATS = "congrats";
		public const string SESSION_RESULT = "session_results";
		public const string OPTION_MENU = "option_menu";
		public const string EXTRAS_MENU = "extras_menu";
		public const string ACHIEVEMENT = "achievements";
		public const string UPGRADE_LITE = "upgrade";
		public const string INTRO_LOADING = "intro_loading";
		// UISoundController tells the hand-over scene by its "dummy_" prefix.
		public const string DUMMY_SCENE = "dummy_scene";

		#endregion

		#region Preference keys

		public const string KEY_GRAB_BUTTON = "KEY_GRAB_BUTTON";
		public const string KEY_GRIND_BUTTON = "KEY_GRIND_BUTTON";
		public const string KEY_KICK_BUTTON = "KEY_KICK_BUTTON";
		public const string KEY_OLLIE_BUTTON = "KEY_OLLIE_BUTTON";
		public const string KEY_STICK_OFFSET = "KEY_STICK_OFFSET";
		public const string KEY_STICK_BASE_OFFSET = "KEY_STICK_BASE_OFFSET";
		public const string KEY_STICK_LOCK = "KEY_STICK_LOCK";
		public const string KEY_UI_LAYOUT = "KEY_UI_LAYOUT";
		public const string KEY_UI_OPACITY = "KEY_UI_OPACITY";
		public const string KEY_UI_PLAYING_HAND = "KEY_UI_PLAYING_HAND";
		public const string KEY_TWITTER_NAME = "KEY_TWITTER_NAME";
		public const string KEY_TWITTER_PWD = "KEY_TWITTER_PWD";
		public const string KEY_REMEMBER_TWITTER_INFO = "KEY_REMEMBER_TWITTER_INFO";
		public const string KEY_RATE_IT_SHOWN = "KEY_RATE_IT_SHOWN";
		public const string KEY_APP_RUN_COUNT = "KEY_APP_RUN_COUNT";
		// The preference that holds the key the profiles are saved under.
		public const string encryptKey = "KEY_PROFILE_ENCRYPT";

		#endregion

		#region Achievement names (the game database's level objectives)

		public const string DATABASE_ACHIEVEMENT_FSROCKIES1_01 = "DATABASE_ACHIEVEMENT_FSROCKIES1_01";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES1_02 = "DATABASE_ACHIEVEMENT_FSROCKIES1_02";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES1_03 = "DATABASE_ACHIEVEMENT_FSROCKIES1_03";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES1_04 = "DATABASE_ACHIEVEMENT_FSROCKIES1_04";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES1_05 = "DATABASE_ACHIEVEMENT_FSROCKIES1_05";

		public const string DATABASE_ACHIEVEMENT_FSROCKIES2_01 = "DATABASE_ACHIEVEMENT_FSROCKIES2_01";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES2_02 = "DATABASE_ACHIEVEMENT_FSROCKIES2_02";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES2_03 = "DATABASE_ACHIEVEMENT_FSROCKIES2_03";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES2_04 = "DATABASE_ACHIEVEMENT_FSROCKIES2_04";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES2_05 = "DATABASE_ACHIEVEMENT_FSROCKIES2_05";

		public const string DATABASE_ACHIEVEMENT_FSROCKIES3_01 = "DATABASE_ACHIEVEMENT_FSROCKIES3_01";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES3_02 = "DATABASE_ACHIEVEMENT_FSROCKIES3_02";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES3_03 = "DATABASE_ACHIEVEMENT_FSROCKIES3_03";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES3_04 = "DATABASE_ACHIEVEMENT_FSROCKIES3_04";
		public const string DATABASE_ACHIEVEMENT_FSROCKIES3_05 = "DATABASE_ACHIEVEMENT_FSROCKIES3_05";

		public const string DATABASE_ACHIEVEMENT_FSALPS1_01 = "DATABASE_ACHIEVEMENT_FSALPS1_01";
		public const string DATABASE_ACHIEVEMENT_FSALPS1_02 = "DATABASE_ACHIEVEMENT_FSALPS1_02";
		public const string DATABASE_ACHIEVEMENT_FSALPS1_03 = "DATABASE_ACHIEVEMENT_FSALPS1_03";
		public const string DATABASE_ACHIEVEMENT_FSALPS1_04 = "DATABASE_ACHIEVEMENT_FSALPS1_04";
		public const string DATABASE_ACHIEVEMENT_FSALPS1_05 = "DATABASE_ACHIEVEMENT_FSALPS1_05";

		public const string DATABASE_ACHIEVEMENT_FSALPS2_01 = "DATABASE_ACHIEVEMENT_FSALPS2_01";
		public const string DATABASE_ACHIEVEMENT_FSALPS2_02 = "DATABASE_ACHIEVEMENT_FSALPS2_02";
		public const string DATABASE_ACHIEVEMENT_FSALPS2_03 = "DATABASE_ACHIEVEMENT_FSALPS2_03";
		public const string DATABASE_ACHIEVEMENT_FSALPS2_04 = "DATABASE_ACHIEVEMENT_FSALPS2_04";
		public const string DATABASE_ACHIEVEMENT_FSALPS2_05 = "DATABASE_ACHIEVEMENT_FSALPS2_05";

		public const string DATABASE_ACHIEVEMENT_FSALPS3_01 = "DATABASE_ACHIEVEMENT_FSALPS3_01";
		public const string DATABASE_ACHIEVEMENT_FSALPS3_02 = "DATABASE_ACHIEVEMENT_FSALPS3_02";
		public const string DATABASE_ACHIEVEMENT_FSALPS3_03 = "DATABASE_ACHIEVEMENT_FSALPS3_03";
		public const string DATABASE_ACHIEVEMENT_FSALPS3_04 = "DATABASE_ACHIEVEMENT_FSALPS3_04";
		public const string DATABASE_ACHIEVEMENT_FSALPS3_05 = "DATABASE_ACHIEVEMENT_FSALPS3_05";

		public const string DATABASE_ACHIEVEMENT_FSJAPAN1_01 = "DATABASE_ACHIEVEMENT_FSJAPAN1_01";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN1_02 = "DATABASE_ACHIEVEMENT_FSJAPAN1_02";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN1_03 = "DATABASE_ACHIEVEMENT_FSJAPAN1_03";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN1_04 = "DATABASE_ACHIEVEMENT_FSJAPAN1_04";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN1_05 = "DATABASE_ACHIEVEMENT_FSJAPAN1_05";

		public const string DATABASE_ACHIEVEMENT_FSJAPAN2_01 = "DATABASE_ACHIEVEMENT_FSJAPAN2_01";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN2_02 = "DATABASE_ACHIEVEMENT_FSJAPAN2_02";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN2_03 = "DATABASE_ACHIEVEMENT_FSJAPAN2_03";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN2_04 = "DATABASE_ACHIEVEMENT_FSJAPAN2_04";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN2_05 = "DATABASE_ACHIEVEMENT_FSJAPAN2_05";

		public const string DATABASE_ACHIEVEMENT_FSJAPAN3_01 = "DATABASE_ACHIEVEMENT_FSJAPAN3_01";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN3_02 = "DATABASE_ACHIEVEMENT_FSJAPAN3_02";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN3_03 = "DATABASE_ACHIEVEMENT_FSJAPAN3_03";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN3_04 = "DATABASE_ACHIEVEMENT_FSJAPAN3_04";
		public const string DATABASE_ACHIEVEMENT_FSJAPAN3_05 = "DATABASE_ACHIEVEMENT_FSJAPAN3_05";

		public const string DATABASE_ACHIEVEMENT_BAALPS1_01 = "DATABASE_ACHIEVEMENT_BAALPS1_01";
		public const string DATABASE_ACHIEVEMENT_BAALPS1_02 = "DATABASE_ACHIEVEMENT_BAALPS1_02";
		public const string DATABASE_ACHIEVEMENT_BAALPS1_03 = "DATABASE_ACHIEVEMENT_BAALPS1_03";
		public const string DATABASE_ACHIEVEMENT_BAALPS1_04 = "DATABASE_ACHIEVEMENT_BAALPS1_04";
		public const string DATABASE_ACHIEVEMENT_BAALPS1_05 = "DATABASE_ACHIEVEMENT_BAALPS1_05";

		public const string DATABASE_ACHIEVEMENT_BAJAPAN1_01 = "DATABASE_ACHIEVEMENT_BAJAPAN1_01";
		public const string DATABASE_ACHIEVEMENT_BAJAPAN1_02 = "DATABASE_ACHIEVEMENT_BAJAPAN1_02";
		public const string DATABASE_ACHIEVEMENT_BAJAPAN1_03 = "DATABASE_ACHIEVEMENT_BAJAPAN1_03";
		public const string DATABASE_ACHIEVEMENT_BAJAPAN1_04 = "DATABASE_ACHIEVEMENT_BAJAPAN1_04";
		public const string DATABASE_ACHIEVEMENT_BAJAPAN1_05 = "DATABASE_ACHIEVEMENT_BAJAPAN1_05";

		public const string DATABASE_ACHIEVEMENT_BAROCKIES1_01 = "DATABASE_ACHIEVEMENT_BAROCKIES1_01";
		public const string DATABASE_ACHIEVEMENT_BAROCKIES1_02 = "DATABASE_ACHIEVEMENT_BAROCKIES1_02";
		public const string DATABASE_ACHIEVEMENT_BAROCKIES1_03 = "DATABASE_ACHIEVEMENT_BAROCKIES1_03";
		public const string DATABASE_ACHIEVEMENT_BAROCKIES1_04 = "DATABASE_ACHIEVEMENT_BAROCKIES1_04";
		public const string DATABASE_ACHIEVEMENT_BAROCKIES1_05 = "DATABASE_ACHIEVEMENT_BAROCKIES1_05";

		public const string DATABASE_ACHIEVEMENT_HPALPS1_01 = "DATABASE_ACHIEVEMENT_HPALPS1_01";
		public const string DATABASE_ACHIEVEMENT_HPALPS1_02 = "DATABASE_ACHIEVEMENT_HPALPS1_02";
		public const string DATABASE_ACHIEVEMENT_HPALPS1_03 = "DATABASE_ACHIEVEMENT_HPALPS1_03";
		public const string DATABASE_ACHIEVEMENT_HPALPS1_04 = "DATABASE_ACHIEVEMENT_HPALPS1_04";
		public const string DATABASE_ACHIEVEMENT_HPALPS1_05 = "DATABASE_ACHIEVEMENT_HPALPS1_05";

		public const string DATABASE_ACHIEVEMENT_HPJAPAN1_01 = "DATABASE_ACHIEVEMENT_HPJAPAN1_01";
		public const string DATABASE_ACHIEVEMENT_HPJAPAN1_02 = "DATABASE_ACHIEVEMENT_HPJAPAN1_02";
		public const string DATABASE_ACHIEVEMENT_HPJAPAN1_03 = "DATABASE_ACHIEVEMENT_HPJAPAN1_03";
		public const string DATABASE_ACHIEVEMENT_HPJAPAN1_04 = "DATABASE_ACHIEVEMENT_HPJAPAN1_04";
		public const string DATABASE_ACHIEVEMENT_HPJAPAN1_05 = "DATABASE_ACHIEVEMENT_HPJAPAN1_05";

		public const string DATABASE_ACHIEVEMENT_HPROCKIES1_01 = "DATABASE_ACHIEVEMENT_HPROCKIES1_01";
		public const string DATABASE_ACHIEVEMENT_HPROCKIES1_02 = "DATABASE_ACHIEVEMENT_HPROCKIES1_02";
		public const string DATABASE_ACHIEVEMENT_HPROCKIES1_03 = "DATABASE_ACHIEVEMENT_HPROCKIES1_03";
		public const string DATABASE_ACHIEVEMENT_HPROCKIES1_04 = "DATABASE_ACHIEVEMENT_HPROCKIES1_04";
		public const string DATABASE_ACHIEVEMENT_HPROCKIES1_05 = "DATABASE_ACHIEVEMENT_HPROCKIES1_05";

		public const string DATABASE_ACHIEVEMENT_BCALPS1_01 = "DATABASE_ACHIEVEMENT_BCALPS1_01";
		public const string DATABASE_ACHIEVEMENT_BCALPS1_02 = "DATABASE_ACHIEVEMENT_BCALPS1_02";
		public const string DATABASE_ACHIEVEMENT_BCALPS1_03 = "DATABASE_ACHIEVEMENT_BCALPS1_03";
		public const string DATABASE_ACHIEVEMENT_BCALPS1_04 = "DATABASE_ACHIEVEMENT_BCALPS1_04";
		public const string DATABASE_ACHIEVEMENT_BCALPS1_05 = "DATABASE_ACHIEVEMENT_BCALPS1_05";

		public const string DATABASE_ACHIEVEMENT_BCJAPAN1_01 = "DATABASE_ACHIEVEMENT_BCJAPAN1_01";
		public const string DATABASE_ACHIEVEMENT_BCJAPAN1_02 = "DATABASE_ACHIEVEMENT_BCJAPAN1_02";
		public const string DATABASE_ACHIEVEMENT_BCJAPAN1_03 = "DATABASE_ACHIEVEMENT_BCJAPAN1_03";
		public const string DATABASE_ACHIEVEMENT_BCJAPAN1_04 = "DATABASE_ACHIEVEMENT_BCJAPAN1_04";
		public const string DATABASE_ACHIEVEMENT_BCJAPAN1_05 = "DATABASE_ACHIEVEMENT_BCJAPAN1_05";

		public const string DATABASE_ACHIEVEMENT_BCROCKIES1_01 = "DATABASE_ACHIEVEMENT_BCROCKIES1_01";
		public const string DATABASE_ACHIEVEMENT_BCROCKIES1_02 = "DATABASE_ACHIEVEMENT_BCROCKIES1_02";
		public const string DATABASE_ACHIEVEMENT_BCROCKIES1_03 = "DATABASE_ACHIEVEMENT_BCROCKIES1_03";
		public const string DATABASE_ACHIEVEMENT_BCROCKIES1_04 = "DATABASE_ACHIEVEMENT_BCROCKIES1_04";
		public const string DATABASE_ACHIEVEMENT_BCROCKIES1_05 = "DATABASE_ACHIEVEMENT_BCROCKIES1_05";
		#endregion

		#region Application

		public const string APP_NAME = "Snowboard Party";
		public const string AppStoreURL = "https://play.google.com/store/apps/details?id=com.ratrodstudio.snowboardparty";
		public const string APP_PLATFORM = "android";
		// Language key of the text of the "new version available" popup.
		public const string VersionPopup = "popup_app_update_text";
		// Runs of the app before the rate-it popup may show.
		public const int SHOW_POP_UP_AFTER = 5;

		// The product this build is: the free lite product until the full game is bought.
		public static AppType APP_TYPE = AppType.lite;
		// What the lite product has been upgraded to (set with APP_TYPE when the full game is bought).
		public static AppType AppTypeLite = AppType.lite;

		// The product the version check asks about.
		public static AppType APP_VERSION_TYPE
		{
			get { return APP_TYPE; }
		}

		// How many times the app has been started, this run included (counted by InitGlobal).
		public static int APP_RUN_COUNT
		{
			get { return PlayerPrefs.GetInt(KEY_APP_RUN_COUNT, 0); }
		}

		#endregion

		#region Game state

		public static GameState GAME_STATE = GameState.UI;
		public static eGameType GAME_TYPE = eGameType.Singleplayer;
		public static eSnowboardGameMode GAME_MODE = eSnowboardGameMode.None;
		// The mode to go back to when the tutorial ends.
		public static eSnowboardGameMode PRE_TUTORIAL_GAME_MODE = eSnowboardGameMode.None;
		public static eMMType MM_MODE = eMMType.Local;
		// The scene the upgrade screen goes on to.
		public static string NEXT_LEVEL = MAIN_MENU;

		#endregion

		#region Scoring and limits

		public const float GlobalScoreMultiplier = 1f;
		public const long MAX_TRICK_POINTS = 999999L;
		public const long MAX_SESSION_POINTS = 99999999L;
		public const long MAX_CAREER_POINTS = 999999999L;
		public const float MAX_SLIDE_METERS = 999999f;
		public const int MAX_LOOPS = 99999;
		public const int MAX_PLAYER_NAME_LENGTH = 12;
		public const int MAX_PLAYER_EMAIL_LENGTH = 50;
		public const int LOOP_THE_LOOP_POINTS = 5000;

		// Boardercross: the game runs on a background clock of this many minutes; the rider's own time limit is the level's.
		public const int BOARDER_CROSS_TIME_LIMIT_BACKGROUND = 10;
		public const int BOARDERCROSS_MULTIPLAYER_TIME_EXTENSION_SECONDS = 30;
		// Points per second left at the finish, then times the level's multiplier (and the multiplayer one).
		public const float BOARDERCROSS_TIME_LEFT_SCORE_MULTIPLIER = 100f;
		public const float BOARDERCROSS_LEVEL1_MULTIPLIER = 1f;
		public const float BOARDERCROSS_LEVEL2_MULTIPLIER = 1.1f;
		public const float BOARDERCROSS_LEVEL3_MULTIPLIER = 1.2f;
		public const float BOARDERCROSS_LEVEL4_MULTIPLIER = 1.3f;
		public const float BOARDERCROSS_LEVEL5_MULTIPLIER = 1.4f;
		public const float BOARDERCROSS_MULTIPLAYER_SCORE_MODIFIER_LEVEL_1 = 1.2f;
		public const float BOARDERCROSS_MULTIPLAYER_SCORE_MODIFIER_LEVEL_2 = 1.25f;
		public const float BOARDERCROSS_MULTIPLAYER_SCORE_MODIFIER_LEVEL_3 = 1.3f;
		public const float BOARDERCROSS_MULTIPLAYER_SCORE_MODIFIER_LEVEL_4 = 1.35f;
		public const float BOARDERCROSS_MULTIPLAYER_SCORE_MODIFIER_LEVEL_5 = 1.4f;
		public const long BOARDERCROSS_MULTIPLAYER_BASE_EXP = 500L;
		// Points taken off per flag missed.
		public const int BOARDERCROSS_SCORE_REDUCTION_PENALTY = 500;
		// A trick worth this many points gives a speed boost of this many seconds.
		public const long BOARDERCROSS_BOOST_1_MIN_SCORE = 500L;
		public const long BOARDERCROSS_BOOST_2_MIN_SCORE = 1500L;
		public const long BOARDERCROSS_BOOST_3_MIN_SCORE = 3000L;
		public const float BOARDERCROSS_BOOST_1_TIME = 2f;
		public const float BOARDERCROSS_BOOST_2_TIME = 4f;
		public const float BOARDERCROSS_BOOST_3_TIME = 6f;
		// Speed boost in percent over the rider's speed: from MAX at the slowest to MIN at the fastest, starting with the overshoot.
		public const float BOARDERCROSS_MIN_SPEED_BOOST_PERCENTAGE = 10f;
		public const float BOARDERCROSS_MAX_SPEED_BOOST_PERCENTAGE = 30f;
		public const float BOARDERCROSS_SPEED_BOOST_OVERSHOOT_PERCENTAGE = 40f;
		public const float BOARDERCROSS_SPEED_BOOST_OVERSHOOT_LERP_TIME = 2f;

		#endregion

		#region Timings (seconds)

		public const float INTRO_CAM_TIME = 3f;
		public const float INTRO_CAM_FOV = 45f;
		public const float MAIN_MENU_MUSIC_DELAY = 1f;
		public const float MAIN_MENU_MUSIC_SHOW_TIME = 5f;
		public const float IAP_TIME_OUT = 30f;
		// How long the result counters roll.
		public const float SESSION_TIME_ROLLING_TIME = 2f;
		public const float MinimumKamcordInGameRecordingTimeForButtonToAppearInSessionResult = 5f;
		const float VOLUME_FADE_TIME = 1f;

		#endregion

		#region Controls

		// A touch that moves further than this (pixels) is a swipe.
		public const float LONG_SWIPE_DX = 50f;
		// A touch this close (UI units) to the stick's centre takes the stick.
		public const float MAGNITUDE_FACTOR = 4f;
		public const float STICK_RADIUS_IPHONE = 2f;

		// One entry per SensitivityLevel (LOWEST..MAX): steering curve, stick interpolation and tilt multipliers.
		public static readonly float[] TIGHTNESS_FACTOR = { 0.6f, 0.8f, 1f, 1.2f, 1.4f };
		public static readonly float[] INTERP_FACTOR = { 0.6f, 0.8f, 1f, 1.2f, 1.4f };
		public static readonly float[] ACCELE_SENSITIVITY_FACTOR = { 1f, 1.5f, 2f, 2.5f, 3f };

		public static SteeringSystem STERRING_TYPE = SteeringSystem.STICK;
		public static float STEERING_VALUE = TIGHTNESS_FACTOR[(int)SensitivityLevel.MEDIUM];
		public static float INTERP_VALUE = INTERP_FACTOR[(int)SensitivityLevel.MEDIUM];
		public static float ACCEL_VALUE = ACCELE_SENSITIVITY_FACTOR[(int)SensitivityLevel.MEDIUM];

		public static PlayingHand PLAYING_HAND = PlayingHand.R;
		// Where the stick moves to for left-handed play (set per UI type by the layout editor).
		public static Vector3 LEFT_HAND_POSITION_OFFSET = new Vector3(25f, 0f, 0f);

		#endregion

		#region Audio

		// One entry per AudioLevel (OFF..MAX).
		public static readonly float[] SOUNDFX_FACTOR = { 0f, 0.25f, 0.5f, 0.75f, 1f };
		public static readonly float[] VOLUME_FACTOR = { 0f, 0.25f, 0.5f, 0.75f, 1f };

		public static float GLOBAL_SFX_VOLUME = SOUNDFX_FACTOR[(int)AudioLevel.MEDIUM];

		// Fades the game's sound in from silence (the listener volume up to full).
		public static IEnumerator VolumeFadeIn()
		{
			float time = 0f;
			AudioListener.volume = 0f;
			while (time < VOLUME_FADE_TIME)
			{
				yield return null;
				time += Time.deltaTime;
				AudioListener.volume = Mathf.Clamp01(time / VOLUME_FADE_TIME);
			}
		}

		// Fades the game's sound out (the listener volume down to silence), then stops what is still playing and
		// gives the listener its full volume back for the scenes that follow.
		public static IEnumerator VolumeFadeOut()
		{
			float time = 0f;
			float startVolume = AudioListener.volume;
			while (time < VOLUME_FADE_TIME)
			{
				yield return null;
				time += Time.deltaTime;
				AudioListener.volume = startVolume * (1f - Mathf.Clamp01(time / VOLUME_FADE_TIME));
			}
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
			{
				if (source.isPlaying)
				{
					source.Stop();
				}
			}
			AudioListener.volume = 1f;
		}

		#endregion

		#region Screen and UI prefabs

		public const string UI_PREFAB_BASE_PATH = "Prefabs/UI/";
		public static readonly Vector3 BACK_CONTINUE_BUTTON_SCALE = new Vector3(1.1f, 1.1f, 1f);
		public static readonly Vector3 PURCHASE_BUTTON_SCALE = new Vector3(1.05f, 1.05f, 1f);

		// The UI set for this screen (chosen by InitGlobal); default: an Android screen.
		public static UIType GAME_UI = UIType.UIOther;

		// The screen against the reference resolution of the UI set: width, height, and aspect (the UI's x scale).
		public static float WIDTH_RATIO = 1f;
		public static float HEIGHT_RATIO = 1f;
		public static float DELTA_RATIO = 1f;

		// The resolution part of the UI prefab names: "960" (3:2 iPhone), "1136" (16:9 iPhone), "1024" (iPad), "1280" (others).
		public static string GetResolutionText()
		{
			switch (GAME_UI)
			{
				case UIType.UIIphone5:
					return "960";
				case UIType.UIIphone5Retina:
					return "1136";
				case UIType.UIIpad:
				case UIType.UIIpadRetina:
					return "1024";
				default:
					return "1280";
			}
		}

		// The language part of the UI prefab names: the languages that need their own font atlas have their own prefabs.
		public static string PrefabLanguageSuffix
		{
			get
			{
				switch (Language.CurrentLanguage())
				{
					case LanguageCode.RU:
					case LanguageCode.JA:
					case LanguageCode.KO:
					case LanguageCode.ZH:
						return "_" + Language.CurrentLanguage();
					default:
						return string.Empty;
				}
			}
		}

		public static void RefreshScreenRatio()
		{
			AdjustDeltaRatio(Screen.width, Screen.height);
		}

		// For a screen of width x height (given, as a resolution change shows on Screen only a frame later).
		public static void AdjustDeltaRatio(int width, int height)
		{
			Vector2 reference = GetReferenceResolution();
			WIDTH_RATIO = width / reference.x;
			HEIGHT_RATIO = height / reference.y;
			DELTA_RATIO = WIDTH_RATIO / HEIGHT_RATIO;
		}

		static Vector2 GetReferenceResolution()
		{
			switch (GAME_UI)
			{
				case UIType.UIIphone5:
					return new Vector2(960f, 640f);
				case UIType.UIIphone5Retina:
					return new Vector2(1136f, 640f);
				case UIType.UIIpad:
				case UIType.UIIpadRetina:
					return new Vector2(1024f, 768f);
				default:
					return new Vector2(1280f, 720f);
			}
		}

		static UIType GetUITypeForScreen(int width, int height)
		{
			float longSide = Mathf.Max(width, height);
			float aspect = longSide / Mathf.Max(1, Mathf.Min(width, height));
			if (aspect < 1.42f)
			{
				return longSide > 1024f ? UIType.UIIpadRetina : UIType.UIIpad;
			}
			if (aspect < 1.6f)
			{
				return UIType.UIIphone5;
			}
			return Application.platform == RuntimePlatform.IPhonePlayer ? UIType.UIIphone5Retina : UIType.UIOther;
		}

		public static GameObject ShowTrickList()
		{
			return ShowUIPrefab("TRICK_LIST_");
		}

		public static GameObject ShowTutorial()
		{
			return ShowUIPrefab("TUTORIAL_");
		}

		// Puts up a UI prefab of this screen's resolution and language, scaled like the screens, and returns it.
		static GameObject ShowUIPrefab(string aPrefabName)
		{
			string path = UI_PREFAB_BASE_PATH + aPrefabName + GetResolutionText() + PrefabLanguageSuffix;
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("Could not load prefab at " + path);
				return null;
			}
			GameObject instance = (GameObject)Object.Instantiate(prefab);
			instance.transform.localScale = new Vector3(DELTA_RATIO, 1f, 1f);
			return instance;
		}

		#endregion

		#region Set up

		static bool s_runCounted;

		// Sets the globals up for this device and player: the UI set and ratios for the screen, the run count (once a
		// run), the playing hand, the main player with his saved profile, and his control and sound settings.
		public static void InitGlobal()
		{
			GAME_UI = GetUITypeForScreen(Screen.width, Screen.height);
			RefreshScreenRatio();
			if (!s_runCounted)
			{
				s_runCounted = true;
				PlayerPrefs.SetInt(KEY_APP_RUN_COUNT, APP_RUN_COUNT + 1);
			}
			PLAYING_HAND = (PlayingHand)PlayerPrefsExt.GetInt(KEY_UI_PLAYING_HAND, (int)PlayingHand.R);
			LoadMainPlayer();
			ApplyProfileSettings();
		}

		// The EXP an EXP product gives: the number its product id ends with (e.g. "..._exp_1500" gives 1500), else 0.
		public static int _s_int_f1(string aProductId)
		{
			if (string.IsNullOrEmpty(aProductId))
			{
				return 0;
			}
			int end = aProductId.Length;
			while (end > 0 && !char.IsDigit(aProductId[end - 1]))
			{
				end--;
			}
			int start = end;
			while (start > 0 && char.IsDigit(aProductId[start - 1]))
			{
				start--;
			}
			int amount;
			return (start < end && int.TryParse(aProductId.Substring(start, end - start), out amount)) ? amount : 0;
		}

		#endregion

		#region Profile and progress

		// Makes the main local player once a run: his profile is read back from the key the encrypt key names (the key
		// the screens save it under), or is a new one when none was saved yet. The game's players are SnowboardPlayerInfos,
		// the other rider the network interface reads back in the lobby too (a level info only says so once a level is on).
		static void LoadMainPlayer()
		{
			if (RRWorldInfo.Instance == null || RRWorldInfo.Instance.GetMainPlayer() != null)
			{
				return;
			}
			RRWorldInfo.SetDetfaultPlayerType(typeof(SnowboardPlayerInfo));
			string key = PlayerPrefs.GetString(encryptKey);
			if (key == string.Empty)
			{
				key = "PROFILE_" + System.Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(encryptKey, key);
			}
			string xml = PlayerPrefs.GetString(key);
			SnowboardPlayerProfile profile = xml != string.Empty ? TelneFen.Support.RRXMLSerialization.FromXML<SnowboardPlayerProfile>(xml) : new SnowboardPlayerProfile(key);
			new SnowboardPlayerInfo(profile.GetPlayerName(), false, false, false, profile);
		}

		// The main player's sensitivity, steering and sound settings into the globals the controls and sounds read.
		static void ApplyProfileSettings()
		{
			RRPlayerInfo player = RRWorldInfo.Instance != null ? RRWorldInfo.Instance.GetMainPlayer() : null;
			SnowboardPlayerProfile profile = player != null ? player.SavedProfile as SnowboardPlayerProfile : null;
			if (profile == null)
			{
				return;
			}
			int sensitivity = (int)profile.GetSensitivityLevel();
			STEERING_VALUE = TIGHTNESS_FACTOR[sensitivity];
			INTERP_VALUE = INTERP_FACTOR[sensitivity];
			ACCEL_VALUE = ACCELE_SENSITIVITY_FACTOR[sensitivity];
			STERRING_TYPE = profile.GetSteeringSystem();
			GLOBAL_SFX_VOLUME = SOUNDFX_FACTOR[(int)profile.GetSfxLevel()];
		}

		// A metric amount (m, km, km/h, cm or kg) in the profile's units, formatted for the current language, with the unit
		// symbol if asked, rounded to a multiple of 5 if asked (as the objectives' round figures are).
		public static string GetMeasurementValue(float aMetricValue, eMeasurementType aType, SnowboardPlayerProfile aProfile, string aFormat, bool aShowUnit = false, bool aRoundToFive = false)
		{
			bool imperial = aProfile != null && aProfile.GetUnitType() == eUnitType.IMPERIAL;
			float value = aMetricValue;
			string unit;
			switch (aType)
			{
				case eMeasurementType.MetersOrFeet:
					value = imperial ? aMetricValue * 3.28084f : aMetricValue;
					unit = imperial ? "ft" : "m";
					break;
				case eMeasurementType.KilometersOrMiles:
					value = imperial ? aMetricValue * 0.621371f : aMetricValue;
					unit = imperial ? "mi" : "km";
					break;
				case eMeasurementType.KilometersOrMilesPerHour:
					value = imperial ? aMetricValue * 0.621371f : aMetricValue;
					unit = imperial ? "mph" : "km/h";
					break;
				case eMeasurementType.CentimetersOrInches:
					value = imperial ? aMetricValue * 0.393701f : aMetricValue;
					unit = imperial ? "in" : "cm";
					break;
				default:
					value = imperial ? aMetricValue * 2.20462f : aMetricValue;
					unit = imperial ? "lbs" : "kg";
					break;
			}
			if (aRoundToFive)
			{
				value = Mathf.Round(value / 5f) * 5f;
			}
			string text = value.ToString(aFormat, Language.GetCultureForCurrentLanguage());
			return aShowUnit ? text + " " + unit : text;
		}

		// The analytics name of the level played in this scene (the scene name if the database has no such level).
		public static string GetLocalyticNameForScene(string aSceneName)
		{
			SnowboardLevelDefinition level = SnowboardGameDatabase.Instance.GetLevelDefinationBySceneName(aSceneName);
			if (level == null || string.IsNullOrEmpty(level.LocalyticName))
			{
				return aSceneName;
			}
			return level.LocalyticName;
		}

		// Unlocks, in the profile, each level of the mode whose previous level now has enough objectives done (as the
		// database says), once per level; a level so unlocked becomes the track selection's new track for this session.
		public static void NextLevelUnlock(SnowboardPlayerProfile aProfile, eSnowboardGameMode aMode)
		{
			if (aProfile == null)
			{
				return;
			}
			SnowboardGameDatabase database = SnowboardGameDatabase.Instance;
			int levelCount = database.GetModeLevelCount(aMode);
			for (int i = 1; i < levelCount; i++)
			{
				SnowboardLevelDefinition level = database.GetOrderedLevelDefinition(i, aMode);
				SnowboardLevelDefinition previous = database.GetOrderedLevelDefinition(i - 1, aMode);
				if (level == null || previous == null || level.UnlockType != SnowboardLevelDefinition.eUnlockType.progress_or_purchased)
				{
					continue;
				}
				if (aProfile.GetLevelProgress(level.ID).hasCheckedNextLevelConditions
					|| previous.GetAchievementUnlockedCount(aProfile) < level.PreviousLevelAchievementCountToUnlock)
				{
					continue;
				}
				aProfile.SetLevelProgressConditionsMet(level.ID, true);
				if (aProfile.LevelIsPurchased(level.ID))
				{
					continue;
				}
				TrackSelectionHandlerHelper helper = SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper;
				eSnowboardGameMode currentMode = GAME_MODE;
				GAME_MODE = aMode;
				helper.NEW_UNLOCKED_TRACK = level.ID;
				GAME_MODE = currentMode;
				helper.SESSION_HAS_NEW_TRACK = true;
			}
		}

		#endregion
	}
}
