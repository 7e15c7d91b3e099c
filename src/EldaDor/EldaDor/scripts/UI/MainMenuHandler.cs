/*
 * Drives the game's main menu screen: it wires every menu button to a handler on this controller,
 * plays the intro slide-in animations and builds the controller navigation graph between buttons.
 * Start locks input and schedules AnimComplete, which then runs a queue of startup popups one by
 * one; each step either shows a popup whose close callback continues the queue or calls NextPopup
 * itself. Button handlers log an analytics event, play a sound and load another scene, or open
 * store links, the leaderboard or the quit dialog. OnEnableImpl and OnDisableImpl subscribe and
 * unsubscribe the input, popup, achievement and login events that feed the navigation and reward
 * logic.
 */
using RRPlugin;
using TelneFen;
using TelneFen.Support;
using EldaDor.LegacyInput;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace EldaDor.UI
{
	public class MainMenuHandler : UIController
	{
		/// <summary>
		/// Seconds for each menu button's slide-in tween; the same value also sets the music bar
		/// animation timer and the static iTween delay at the end of Start.
		/// </summary>
		private float baseDelay = 0.35f;

		private float delayDt = 0.1f;

		private GameObject m_uiMusicGO;

		private GameObject m_logoGO;

		private AudioAnimation m_audioAnimation;

		/// <summary>
		/// Counts logo taps for the whole life of this menu; OnLogo toggles the modifier each time
		/// the count reaches a multiple of the configured tap count.
		/// </summary>
		private int logoTapCount;

		private SnowboardPlayerProfile currentProfile;

		/// <summary>
		/// Local position of the more-games panel recorded in Start; its y is the hidden resting
		/// height that UpdateMoreGames returns to.
		/// </summary>
		private Vector3 m_initMoreGamesPosition = Vector3.zero;

		/// <summary>
		/// Velocity state that Vector3.SmoothDamp reads and writes on every frame; it must persist
		/// between frames for the damping to stay smooth.
		/// </summary>
		private Vector3 m_moreGamesAnimVelocity = Vector3.zero;

		/// <summary>
		/// Multiplier on Time.deltaTime that gives the SmoothDamp smoothing time, so the panel's
		/// settling time follows the frame time.
		/// </summary>
		private float m_moreGamesAnimTime = 2f;

		private Transform m_moreGamesTransform;

		/// <summary>
		/// Makes CreateProfile run its name check at most once per menu instance, even if the queue
		/// step runs again.
		/// </summary>
		private bool hasPropmted;

		/// <summary>
		/// Whether the more-games panel should slide into view; OnRRMore flips it, but
		/// UpdateMoreGames overwrites it every frame while a navigation item is current.
		/// </summary>
		private bool m_areMoreGamesShowing;

		/// <summary>
		/// Static flag set while the offline warning from OpenURL is open and cleared by
		/// PopupClose; it is public, so other code can read it.
		/// </summary>
		public static bool m_isPopupShowing = false;

		/// <summary>
		/// Set when the leaderboard is requested before sign-in, so playerAuthenticated opens the
		/// leaderboard once after login and then clears it.
		/// </summary>
		private bool showNativeDialogAfterLogin;

		/// <summary>
		/// Holds the experience value only while OnAchievementQueueComplete converts it, and is
		/// reset to zero afterwards.
		/// </summary>
		private long expToAdd;

		/// <summary>
		/// Navigation item that was highlighted when a popup opened; OnPopupDone moves the
		/// highlight back to it.
		/// </summary>
		private UIButtonNavigation m_lastNav;

		/// <summary>
		/// Sets the global game state and the prefab name before base.Awake runs, so both are
		/// already in place when it does, then mirrors the full or lite app type into the static
		/// flag on RRSmartfoxCrashWorkaround.
		/// </summary>
		public override void Awake()
		{
			SnowboardConst.GAME_STATE = GameState.UI;
			this.prefabName = "MAIN_MENU_";
			base.Awake();
			SnowboardPluginHandler getInstance = SnowboardPluginHandler.GetInstance;
			if (SnowboardConst.APP_TYPE == AppType.full)
			{
				RRSmartfoxCrashWorkaround.s_bIsFullVersion = true;
			}
			else
			{
				RRSmartfoxCrashWorkaround.s_bIsFullVersion = false;
			}
		}

		/// <summary>
		/// Unity calls this once per frame; the more-games panel is animated on every frame, even
		/// while the application is quitting.
		/// </summary>
		public void Update()
		{
			if (!RRWorldInfo.ApplicationQuitting)
			{
				UpdateAllowExit();
			}
			UpdateMoreGames();
		}

		/// <summary>
		/// On displays with overscan, moves the logo and the side buttons back inside the safe area
		/// of the UI camera along both axes, then resizes the TextMesh labels of the six main
		/// buttons on the Y axis only.
		/// </summary>
		private void AdaptElementsForTV()
		{
			Camera component = GameObject.Find("UI_Camera").GetComponent<Camera>();
			RROverscanUtils.MoveRendererGroupInsideOverscan(component, new string[]
			{
				"LOGO_PARENT/LOGO"
			}, new string[]
			{
				"LOGO_PARENT/LOGO"
			}, eOverscanAxis.XY);
			// The leaderboard button lives under BUTTONS, so it is addressed by its path rather
			// than by a top-level name.
			string text = "BUTTONS/HIGH_SCORE_GOOGLE";
			RROverscanUtils.MoveRendererGroupInsideOverscan(component, new string[]
			{
				"OPTIONS",
				"EXTRAS",
				text,
				"ACHIEVEMENTS",
				"EXIT"
			}, new string[]
			{
				"OPTIONS"
			}, eOverscanAxis.XY);
			// FindChildByName may return null for a missing child, so the list can hold null
			// entries.
			List<GameObject> list = new List<GameObject>();
			list.Add(Utils.FindChildByName(this.prefabGO, "FREESTYLE", false));
			list.Add(Utils.FindChildByName(this.prefabGO, "SHOP", false));
			list.Add(Utils.FindChildByName(this.prefabGO, "MULTIPLAYER", false));
			list.Add(Utils.FindChildByName(this.prefabGO, "HALFPIPE", false));
			list.Add(Utils.FindChildByName(this.prefabGO, "BIGAIR", false));
			list.Add(Utils.FindChildByName(this.prefabGO, "BOARDERCROSS", false));
			RROverscanUtils.ResizeOutOfBoundsGroup<TextMesh>(GameObject.Find("UI_Camera").GetComponent<Camera>(), list, eOverscanAxis.Y);
		}

		/// <summary>
		/// Sets up the whole menu: it hooks every button to a handler by method name, offsets each
		/// element and tweens it back to its layout position, attaches the logo shapes to the music
		/// spectrum, and builds the controller navigation graph. Input stays locked until
		/// AnimComplete runs one second later, after the 0.5 s logo tweens and the 0.35 s button
		/// tweens have finished.
		/// </summary>
		public override void Start()
		{
			base.Start();
			this.logoTapCount = 0;
			// The saved profile is cast with 'as', so a profile of another type gives null here,
			// and later calls such as InitMusicBar would fail on it.
			this.currentProfile = (RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile);
			// AudioAnimation reads the UI music source and drives the shapes registered below.
			this.m_audioAnimation = base.gameObject.AddComponent<AudioAnimation>();
			this.m_audioAnimation.RefAudio = UISoundController.GetInstance().UIMusic;
			GameObject gameObject = null;
			UIButton uIButton = null;
			float num = 0f;
			float y = 0f;
			// The overscan adjustment has to run before the layout positions are read below;
			// otherwise the tweens would return elements to their positions from before the
			// adjustment.
			if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
			{
				this.AdaptElementsForTV();
			}
			/*************Logo*************/
			gameObject = Utils.FindChildByName(this.prefabGO, "LOGO", false);
			// The logo's layout y is stored in num; the logo is then placed at local y 20 and
			// springs back to num in 0.5 s.
			this.m_logoGO = gameObject;
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnLogo";
			num = gameObject.transform.localPosition.y;
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 20f, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"y",
				num,
				"islocal",
				true,
				"time",
				0.5,
				"easeType",
				"spring"
			}));
			GameObject logoButton = gameObject;
			/************LOGO SHAPE 1************/
			gameObject = Utils.FindChildByName(this.prefabGO, "SHAPE_1", false);
			// For SHAPE_1 the tween target is the shape's local x, while the starting offset of
			// -20 is applied to its world position.
			num = gameObject.transform.position.y;
			y = gameObject.transform.localPosition.x;
			gameObject.transform.position = new Vector3(gameObject.transform.position.x - 20f, gameObject.transform.position.y, gameObject.transform.position.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				y,
				"time",
				0.5,
				"easeType",
				"spring"
			}));
			AudioAnimationObject shape1Anim = new AudioAnimationObject(gameObject.transform);

			/************LOGO SHAPE 2************/
			gameObject = Utils.FindChildByName(this.prefabGO, "SHAPE_2", false);
			// Like SHAPE_3 below, this shape starts 20 world units below its layout y and springs
			// back to it in 0.5 s.
			num = gameObject.transform.position.y;
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 20f, gameObject.transform.position.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"y",
				num,
				"time",
				0.5,
				"easeType",
				"spring"
			}));
			AudioAnimationObject shape2Anim = new AudioAnimationObject(gameObject.transform);

			/************LOGO SHAPE 3************/
			gameObject = Utils.FindChildByName(this.prefabGO, "SHAPE_3", false);
			num = gameObject.transform.position.y;
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 20f, gameObject.transform.position.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"y",
				num,
				"time",
				0.5,
				"easeType",
				"spring"
			}));
			AudioAnimationObject shape3Anim = new AudioAnimationObject(gameObject.transform);

			// Each shape listens to a different spectrum band (4, 0 and 8) with its own cap and
			// scale factor; only shape 2 rotates (scale 200), while shapes 1 and 3 use scale
			// smoothing.
			shape1Anim.m_spectrum = 4;
			shape1Anim.m_spectrumCap = 0.045f;
			shape1Anim.m_scaleFactor = Vector3.one * 0.9f;
			shape1Anim.m_scaleSmoothing = 0.03f;
			this.m_audioAnimation.AddObject(shape1Anim);
			shape2Anim.m_spectrum = 0;
			shape2Anim.m_spectrumCap = 0.15f;
			shape2Anim.m_scaleFactor = Vector3.one * 1.2f;
			shape2Anim.m_rotationScale = 200f;
			this.m_audioAnimation.AddObject(shape2Anim);
			shape3Anim.m_spectrum = 8;
			shape3Anim.m_spectrumCap = 0.02f;
			shape3Anim.m_scaleFactor = Vector3.one * 0.8f;
			shape3Anim.m_scaleSmoothing = 0.05f;
			this.m_audioAnimation.AddObject(shape3Anim);

			/*************BIG AIR*************/
			gameObject = Utils.FindChildByName(this.prefabGO, "BIGAIR", false);
			// The mode buttons all follow one pattern: store the layout local x, jump to local x
			// 20, then slide linearly back over baseDelay. For example, a button laid out at x = 3
			// moves from 20 to 3 in 0.35 s.
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnBigAir";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject bigAirButton = gameObject;

			/***********FREESTYLE MODE***********/
			gameObject = Utils.FindChildByName(this.prefabGO, "FREESTYLE", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnFreestyle";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject freestyleButton = gameObject;

			/************HALFPIPE MODE***********/
			gameObject = Utils.FindChildByName(this.prefabGO, "HALFPIPE", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnHalfPipe";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject halfpipeButton = gameObject;

			/************BOARDERCROSS MODE***********/
			gameObject = Utils.FindChildByName(this.prefabGO, "BOARDERCROSS", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnBoardercross";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject boardercrossButton = gameObject;

			/***********EXTRAS**********/
			gameObject = Utils.FindChildByName(this.prefabGO, "EXTRAS", false);
			// EXTRAS is optional here; when the prefab has no such child, it gets no handler or
			// tween, and extrasButton stays null.
			if (gameObject != null)
			{
				uIButton = gameObject.GetComponent<UIButton>();
				uIButton.scriptWithMethodToInvoke = this;
				uIButton.methodToInvoke = "OnExtras";
				num = gameObject.transform.localPosition.x;
				gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
				iTween.MoveTo(gameObject, iTween.Hash(new object[]
				{
					"x",
					num,
					"islocal",
					true,
					"time",
					this.baseDelay,
					"easeType",
					"linear"
				}));
			}
			GameObject extrasButton = gameObject;

			/***********LEADER BOARD***********/
			gameObject = Utils.FindChildByName(this.prefabGO, "HIGH_SCORE_GOOGLE", false);
			// The plain HIGH_SCORE child is switched off, so only the HIGH_SCORE_GOOGLE variant
			// configured here is shown.
			RRUtils.TrySetChildActive(this.prefabGO, "HIGH_SCORE", false, false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnLeaderBoard";
			num = gameObject.transform.localPosition.x;
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject leaderboardButton = gameObject;


			/***********MULTIPLAYER***********/
			gameObject = Utils.FindChildByName(this.prefabGO, "MULTIPLAYER", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnMultiPlayer";
			// In the lite build the multiplayer button is relabelled as an upgrade button;
			// OnMultiPlayer then loads the upgrade scene, and purchaseSuccessfulEvent changes the
			// label back.
			if (SnowboardConst.APP_TYPE == AppType.lite)
			{
				UIToggleExtension component = gameObject.GetComponent<UIToggleExtension>();
				component.localizedText = "main_menu_btn_upgrade";
				component.UpdateLocalizedText();
			}
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject multiplayerButton = gameObject;

			/************ITEM SHOP**************/
			gameObject = Utils.FindChildByName(this.prefabGO, "SHOP", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnShop";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject shopButton = gameObject;

			/************ACHIEVEMENTS*************/
			gameObject = Utils.FindChildByName(this.prefabGO, "ACHIEVEMENTS", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnAchievements";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject achievementsButton = gameObject;


			/***************OPTION***************/
			gameObject = Utils.FindChildByName(this.prefabGO, "OPTIONS", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnOptionMenu";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject optionsButton = gameObject;


			/***************MORE GAMES***************/
			gameObject = Utils.FindChildByName(this.prefabGO, "MORE_GAMES", false);
			// The more-games panel's starting local position is the hidden position that
			// UpdateMoreGames damps toward when the panel is closed.
			this.m_moreGamesTransform = gameObject.transform;
			this.m_initMoreGamesPosition = this.m_moreGamesTransform.localPosition;
			// QuickButtonSetup binds each child button of the panel to its handler by name; the
			// returned button objects become nodes in the navigation graph below.
			GameObject moreGamesTab = Utils.QuickButtonSetup(this.m_moreGamesTransform.gameObject, "TAB", this, "OnRRMore").gameObject;
			GameObject skate1Button = Utils.QuickButtonSetup(this.m_moreGamesTransform.gameObject, "SKATE1", this, "OnSkate1").gameObject;
			GameObject skate2Button = Utils.QuickButtonSetup(this.m_moreGamesTransform.gameObject, "SKATE2", this, "OnSkate2").gameObject;
			GameObject skate3Button = Utils.QuickButtonSetup(this.m_moreGamesTransform.gameObject, "SKATE3", this, "OnSkate3").gameObject;
			GameObject snow1Button = Utils.QuickButtonSetup(this.m_moreGamesTransform.gameObject, "SNOW1", this, "OnSnow1").gameObject;
			// On Google TV the whole more-games panel is disabled, although its buttons are still
			// registered as navigation targets below.
			if (RREtcetera.IsGoogleTV())
			{
				this.m_moreGamesTransform.gameObject.SetActive(false);
			}
			// Input stays locked during the intro tweens; AnimComplete clears the lock after 1 s
			// and then starts the popup queue.
			UIManager.instance.LockInput();
			base.Invoke("AnimComplete", 1f);
			/***************EXIT***************/
			gameObject = Utils.FindChildByName(this.prefabGO, "EXIT", false);
			uIButton = gameObject.GetComponent<UIButton>();
			uIButton.scriptWithMethodToInvoke = this;
			uIButton.methodToInvoke = "OnExitGame";
			num = gameObject.transform.localPosition.x;
			gameObject.transform.localPosition = new Vector3(20f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
			iTween.MoveTo(gameObject, iTween.Hash(new object[]
			{
				"x",
				num,
				"islocal",
				true,
				"time",
				this.baseDelay,
				"easeType",
				"linear"
			}));
			GameObject exitButton = gameObject;
			/***** END MENU BUTTONS******/

			/**********MUSIC BAR**********/
			this.InitMusicBar();


			/**************NAVIGATIONS**************/
			this.AddNavButton(freestyleButton, new GameObject[] { logoButton }, null, new GameObject[] { optionsButton }, new GameObject[] { halfpipeButton }, "OnFreestyle", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(halfpipeButton, new GameObject[] { logoButton }, null, new GameObject[] { freestyleButton }, new GameObject[] { bigAirButton }, "OnHalfPipe", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(bigAirButton, new GameObject[] { moreGamesTab, logoButton }, null, new GameObject[] { halfpipeButton }, new GameObject[] { boardercrossButton }, "OnBigAir", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(boardercrossButton, new GameObject[] { moreGamesTab, logoButton }, null, new GameObject[] { bigAirButton }, new GameObject[] { multiplayerButton }, "OnBoardercross", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(multiplayerButton, new GameObject[] { moreGamesTab, logoButton }, null, new GameObject[] { boardercrossButton }, new GameObject[] { shopButton }, "OnMultiPlayer", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(shopButton, new GameObject[] { moreGamesTab, logoButton }, null, new GameObject[] { multiplayerButton }, null, "OnShop", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(optionsButton, new GameObject[] { extrasButton, leaderboardButton }, null, null, new GameObject[] { freestyleButton }, "OnOptionMenu", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(extrasButton, new GameObject[] { leaderboardButton }, new GameObject[] { optionsButton }, null, new GameObject[] { freestyleButton }, "OnExtras", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(leaderboardButton, new GameObject[] { achievementsButton }, new GameObject[] { extrasButton, optionsButton }, null, new GameObject[] { freestyleButton }, "OnLeaderBoard", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(achievementsButton, new GameObject[] { exitButton, logoButton }, new GameObject[] { leaderboardButton }, null, new GameObject[] { freestyleButton }, "OnAchievements", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(exitButton, new GameObject[] { logoButton }, new GameObject[] { achievementsButton }, null, new GameObject[] { freestyleButton }, "OnExitGame", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(logoButton, null, new GameObject[] { exitButton, achievementsButton }, null, new GameObject[] { moreGamesTab }, "OnLogo", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(moreGamesTab, null, new GameObject[] { shopButton, multiplayerButton }, new GameObject[] { logoButton }, new GameObject[] { skate1Button }, "OnRRMore", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

			// The more-games buttons form a chain from SKATE1 down to SNOW1, and each one leads
			// back to the tab; SNOW1 continues on to the shop and multiplayer buttons.
			this.AddNavButton(skate1Button, null, new GameObject[] { skate2Button }, new GameObject[] { moreGamesTab }, null, "OnSkate1", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(skate2Button, new GameObject[] { skate1Button }, new GameObject[] { skate3Button }, new GameObject[] { moreGamesTab }, null, "OnSkate2", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(skate3Button, new GameObject[] { skate2Button }, new GameObject[] { snow1Button }, new GameObject[] { moreGamesTab }, null, "OnSkate3", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			this.AddNavButton(snow1Button, new GameObject[] { skate3Button }, new GameObject[] { shopButton, multiplayerButton }, new GameObject[] { moreGamesTab }, null, "OnSnow1", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

			/****************** AD BANNER LITE ********/
			if(SnowboardConst.APP_TYPE == AppType.lite && RRPlugins.GetInstance().MediationController.IsImplemented())
			{
				// In the lite build a banner left over from an earlier scene is closed when the
				// menu opens, and only when mediation is implemented.
				RRMediation.RRMediationController.INSTANCE.CloseBannerAd();
			}
			
			// The static delay is set to baseDelay before the workaround instance is constructed.
			RRSmartfoxCrashWorkaround.s_fITweenDelay = this.baseDelay;
			RRSmartfoxCrashWorkaround crashWorkaround = new RRSmartfoxCrashWorkaround();
		}

		/// <summary>
		/// Picks which music bar object to use: the floating variant when it exists and the device
		/// has overscan, otherwise UI_MUSIC. Both start inactive, and the chosen one is shown later
		/// by ShowUIMusicBar. UI_MUSIC must exist, because it is dereferenced on every path.
		/// </summary>
		private void InitMusicBar()
		{
			bool flag = false;
			Transform transform = this.prefabGO.transform.Find("UI_MUSIC");
			Transform transform2 = this.prefabGO.transform.Find("UI_MUSIC_FLOATING");
			if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
			{
				flag = true;
			}
			if (transform2 != null)
			{
				if (flag)
				{
					this.m_uiMusicGO = transform2.gameObject;
				}
				else
				{
					this.m_uiMusicGO = transform.gameObject;
				}
				transform2.gameObject.SetActive(false);
			}
			else
			{
				this.m_uiMusicGO = transform.gameObject;
			}
			transform.gameObject.SetActive(false);
			// A music level of 0 means the music bar is never scheduled; any other level shows it
			// after MAIN_MENU_MUSIC_DELAY seconds.
			if (this.currentProfile.GetMusicLevel() != 0)
			{
				base.Invoke("ShowUIMusicBar", SnowboardConst.MAIN_MENU_MUSIC_DELAY);
			}
		}

		/// <summary>
		/// Passes this method's name as the callback to the daily reward helper; when no reward
		/// popup is shown, this method advances the queue itself.
		/// </summary>
		private void CheckShowDailyRewardPopup()
		{
			if (!SnowboardDailyReward.TryShowDailyRewardPopup(this, "CheckShowDailyRewardPopup"))
			{
				this.NextPopup();
			}
		}

		/// <summary>
		/// Runs one second after Start through Invoke. It unlocks input and then queues the startup
		/// checks in a fixed order: version, Fire TV tip, profile name, daily reward, pending
		/// reward and update notice. Each step must end in NextPopup, either directly or through a
		/// popup callback, or the later steps never run.
		/// </summary>
		private void AnimComplete()
		{
			UIManager.instance.ClearInputLock();
			UnityEngine.Debug.Log("AnimComplete");
			this.m_popupQueue.Enqueue(new System.Action(this.CheckVersion));
			this.m_popupQueue.Enqueue(new System.Action(this.CheckAmazonTVTips));
			this.m_popupQueue.Enqueue(new System.Action(this.CreateProfile));
			this.m_popupQueue.Enqueue(new System.Action(this.CheckShowDailyRewardPopup));
			this.m_popupQueue.Enqueue(new System.Action(this.CheckPendingReward));
			this.m_popupQueue.Enqueue(new System.Action(this.CheckUpdatePopup));
			this.NextPopup();
			this.UpdateAllowExit();
		}

		/// <summary>
		/// Hook for the end of the popup queue; it requests achievements and, when a controller is
		/// active, moves the highlight to a navigation item.
		/// </summary>
		protected override void OnQueueComplete()
		{
			SnowboardAchievementController.instance.GetAchievement();

			if (RRInput_Old.AnyActiveController() == true)
				FindNextNav();
		}

		private void UpdateAllowExit()
		{
		}
		/// <summary>
		/// The content-update notice appears only on content builds and only until its close
		/// handler records that it has been seen.
		/// </summary>
		private void CheckUpdatePopup()
		{
			if (!this.currentProfile.GetHasShownUpdatePopup() && RR_BuildInfo.RRBuildInfo.GetInfo().IsContentBuild)
			{
				PopUpController.GetInstance().ShowContentUpdatePopup(Language.Get("update_start_popup_content1_intro"), Language.Get("update_start_popup_content2_list"), Language.Get("update_start_popup_content3_end"), Language.Get("update_start_popup_content_title"), this, "OnUpdatePopupClose", -1L, false);
			}
			else
			{
				this.NextPopup();
			}
		}

		/// <summary>
		/// The flag is saved only when the popup is closed, so if the app quits while the notice is
		/// open, it is shown again on the next launch.
		/// </summary>
		private void OnUpdatePopupClose()
		{
			this.currentProfile.SetHasShownUpdatePopup(true);
			this.NextPopup();
		}

		/// <summary>
		/// Asks for a name only when the profile has never been asked and holds no valid name. It
		/// first tries the default player name, and opens the name entry popup only if that default
		/// is also invalid; its cancel callback, NextPopup, keeps the queue moving.
		/// </summary>
		private void CreateProfile()
		{
			if (!this.hasPropmted)
			{
				this.hasPropmted = true;
				if (!this.currentProfile.GetHasShownCreatePopfile() && !Utils.IsValidPlayerName(this.currentProfile.GetPlayerName()))
				{
					// The asked flag is set before the popup opens, so a cancelled prompt is not
					// repeated on later launches.
					this.currentProfile.SetHasShownCreatePopfile(true);
					this.currentProfile.SetPlayerName(UIController.GetDefaultPlayerName());
					if (!Utils.IsValidPlayerName(this.currentProfile.GetPlayerName()))
					{
						PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmNameChange", "NextPopup", false, false, "popup_create_profile_name_title", "popup_create_profile_name", false);
					}
					else
					{
						RRWorldInfo.Instance.GetMainPlayer().SetName(this.currentProfile.GetPlayerName());
						this.NextPopup();
					}
				}
				else
				{
					this.NextPopup();
				}
			}
			else
			{
				this.NextPopup();
			}
		}

		/// <summary>
		/// Sets the tip flag before showing the popup and names this same method as the close
		/// callback. When the popup closes, the method runs again, finds the flag set and advances
		/// the queue.
		/// </summary>
		private void CheckAmazonTVTips()
		{
			if (RREtcetera.IsAmazonFireTV() && !this.currentProfile.GetHasShownFireTVTip())
			{
				this.currentProfile.SetHasShownFireTVTip(true);
				PopUpController.GetInstance().ShowInfoPopup(Language.Get("tip_firetv_calibration"), Language.Get("popup_tips_title"), this, "CheckAmazonTVTips", false);
			}
			else
			{
				this.NextPopup();
			}
		}

		/// <summary>
		/// Reopens the name entry popup after the invalid-name warning; its confirm and cancel
		/// callbacks are the same as in CreateProfile.
		/// </summary>
		private void ReTryName()
		{
			PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmNameChange", "NextPopup", false, false, "popup_create_profile_name_title", "popup_create_profile_name", false);
		}

		/// <summary>
		/// Cleans and upper-cases the entered name. An invalid name shows a warning that leads back
		/// to ReTryName, and an empty name reopens the entry popup. A valid name is applied to the
		/// player, shown on screen and saved with the key stored in PlayerPrefs before the queue
		/// continues.
		/// </summary>
		private void OnConfirmNameChange(string textInput)
		{
			textInput = Utils.ValidateName(textInput).ToUpper();
			if (!Utils.IsValidPlayerName(textInput))
			{
				PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT), this, "ReTryName", -1L);
				return;
			}
			if (textInput.Length == 0)
			{
				PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmNameChange", "NextPopup", false, false, "popup_create_profile_name_title", "popup_create_profile_name", false);
				return;
			}
			RRWorldInfo.Instance.GetMainPlayer().SetName(textInput);
			this.ChangeNameText(textInput);
			if (RRWorldInfo.Instance.GetMainPlayer().SavedProfile != null)
			{
				string text = PlayerPrefs.GetString(SnowboardConst.encryptKey);
				RRWorldInfo.Instance.GetMainPlayer().SavedProfile.Save(text);
				// PlayerPrefs.Save flushes the preferences to disk right away instead of waiting
				// for a normal application exit.
				PlayerPrefs.Save();
			}
			this.NextPopup();
		}

		/// <summary>
		/// Toggles the more-games panel. The toggle takes effect only while no navigation item is
		/// current, because UpdateMoreGames otherwise sets the flag from the highlighted button.
		/// </summary>
		private void OnRRMore()
		{
			this.m_areMoreGamesShowing = !this.m_areMoreGamesShowing;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "TellatixMore");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			this.PlaySoundById(UISound.CONTINUE_SOUND);
		}

		private void OnSkate1()
		{
			this.OpenURL(RRCONST.eSoltaTro.SKATE1);
		}

		private void OnSkate2()
		{
			this.OpenURL(RRCONST.eSoltaTro.SKATE2);
		}

		private void OnSkate3()
		{
			this.OpenURL(RRCONST.eSoltaTro.SKATE3);
		}

		private void OnSnow1()
		{
			this.OpenURL(RRCONST.eSoltaTro.SNOWBOARD);
		}
		/// <summary>
		/// Each frame, when a navigation item is highlighted, the panel is open exactly when that
		/// item is a child of the panel. The panel then damps toward local y 0 when open, or back
		/// to its initial y when closed. At 60 fps the smoothing time is about 0.0167 × 2 ≈ 0.033
		/// s, so it settles within a few frames.
		/// </summary>
		private void UpdateMoreGames()
		{
			if (this.currentNav != null)
			{
				if (this.currentNav.owner.transform.parent == this.m_moreGamesTransform)
				{
					this.m_areMoreGamesShowing = true;
				}
				else
				{
					this.m_areMoreGamesShowing = false;
				}
			}
			if (this.m_moreGamesTransform != null)
			{
				Vector3 b = this.m_initMoreGamesPosition;
				b.y = ((!this.m_areMoreGamesShowing) ? this.m_initMoreGamesPosition.y : 0f);
				this.m_moreGamesTransform.transform.localPosition = Vector3.SmoothDamp(this.m_moreGamesTransform.transform.localPosition, b, ref this.m_moreGamesAnimVelocity, Time.deltaTime * this.m_moreGamesAnimTime);
			}
		}

		/// <summary>
		/// Shows a confirmation popup that calls GoToAmazon on yes and PopupClose on no.
		/// </summary>
		private void OnAmazonMobile()
		{
			this.PlaySoundById(UISound.CLICK_SOUND);
			PopUpController.GetInstance().ShowSmallConfirmPopup(Language.Get("popup_open_url_text"), Language.Get("popup_confirm_title"), this, "GoToAmazon", "PopupClose");
		}

		private void GoToAmazon()
		{
		}

		private void PopupClose()
		{
			MainMenuHandler.m_isPopupShowing = false;
		}

		/// <summary>
		/// When there is no network, it shows a warning and marks the static popup flag, which
		/// PopupClose clears; otherwise it opens the promo URL for the given game with
		/// Application.OpenURL.
		/// </summary>
		private void OpenURL(RRCONST.eSoltaTro aSoltaTro)
		{
			if (RRApplication.internetReachability == NetworkReachability.NotReachable)
			{
				MainMenuHandler.m_isPopupShowing = true;
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), this, "PopupClose", false);
			}
			else
			{
				Application.OpenURL(RRCONST.GetPromoURL(aSoltaTro, true));
			}
		}

		/// <summary>
		/// The four single-player mode handlers share one sequence: show the banner, log the
		/// button, set the game type and mode globals, then load the character scene, which reads
		/// those globals. The mode must be set before the scene load starts.
		/// </summary>
		private void OnFreestyle()
		{
			this.ShowAd(false);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "Freestyle");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.CHARA_MOD, true));
		}

		private void OnHalfPipe()
		{
			this.ShowAd(false);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "Halfpipe");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Halfpipe;
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.CHARA_MOD, true));
		}

		private void OnBigAir()
		{
			this.ShowAd(false);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "BigAir");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			SnowboardConst.GAME_MODE = eSnowboardGameMode.BigAir;
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.CHARA_MOD, true));
		}

		private void OnBoardercross()
		{
			this.ShowAd(false);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "Boardercross");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			SnowboardConst.GAME_MODE = eSnowboardGameMode.Boardercross;
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.CHARA_MOD, true));
		}

		/// <summary>
		/// Loads the options scene after logging the click; the game type and mode are left
		/// unchanged.
		/// </summary>
		private void OnOptionMenu()
		{
			this.ShowAd(false);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "Options");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.OPTION_MENU, true));
		}

		/// <summary>
		/// The pre-increment updates the count before the modulo. With a tap count of 5, taps 5,
		/// 10, 15 and so on toggle Big Head mode, and every other tap does nothing. The configured
		/// count must be nonzero, because integer modulo by zero throws.
		/// </summary>
		private void OnLogo()
		{
			if ((this.logoTapCount += 1) % SnowboardGameDatabase.Instance.ModifierDefinition.BigHeadLogoTapCount == 0)
			{
				// The new state is the opposite of the current one, so each qualifying tap
				// switches the modifier on or off. The sound, the analytics value and the popup
				// text all follow the new state.
				bool flag = !((SnowboardPlayerInfo)RRWorldInfo.Instance.GetMainPlayer()).IsModifierActive(eModifiers.BigHead);
				((SnowboardPlayerInfo)RRWorldInfo.Instance.GetMainPlayer()).SetModifierActive(eModifiers.BigHead, flag);
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				if (flag)
				{
					this.PlaySoundById(UISound.BIG_HEAD_ENABLED);
					dictionary.Add("BIG_HEAD", UISound.BIG_HEAD_ENABLED.ToString());
				}
				else
				{
					this.PlaySoundById(UISound.BIG_HEAD_DISABLED);
					dictionary.Add("BIG_HEAD", UISound.BIG_HEAD_DISABLED.ToString());
				}
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.BigHeadMode.ToString(), dictionary);
				if (flag)
				{
					PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_bigheadmode_enabled_text"), Language.Get("popup_unlocked_title"), this, string.Empty, false);
				}
				else
				{
					PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_bigheadmode_disabled_text"), Language.Get("popup_unlocked_title"), this, string.Empty, false);
				}
				// The logo animation plays only when LOGO_PARENT exists and has an Animation
				// component.
				if (GameObject.Find("LOGO_PARENT") != null && GameObject.Find("LOGO_PARENT").GetComponent<Animation>() != null)
				{
					GameObject.Find("LOGO_PARENT").GetComponent<Animation>().Play();
				}
			}
		}

		/// <summary>
		/// Loads the extras scene after showing the banner and logging the click.
		/// </summary>
		private void OnExtras()
		{
			this.ShowAd(false);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "Extras");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.EXTRAS_MENU, true));
		}

		/// <summary>
		/// In the lite build it records the main menu as the next level and opens the upgrade
		/// scene, without logging analytics. In the full build it logs the click, sets the game
		/// type to multiplayer and loads the character scene.
		/// </summary>
		private void OnMultiPlayer()
		{
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			if (SnowboardConst.APP_TYPE == AppType.lite)
			{
				this.ShowAd(false);
				SnowboardConst.NEXT_LEVEL = SnowboardConst.MAIN_MENU;
				base.StartCoroutine(base.LoadLevelByName(SnowboardConst.UPGRADE_LITE, true));
			}
			else
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("MainMenuButtonsClicked", "Multiplayer");
				RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
				SnowboardConst.GAME_TYPE = eGameType.Multiplayer;
				base.StartCoroutine(base.LoadLevelByName(SnowboardConst.CHARA_MOD, true));
			}
		}

		/// <summary>
		/// Opens the leaderboard right away when signed in. Otherwise it remembers the request in
		/// showNativeDialogAfterLogin and either shows an alert (on iPhone) or starts a login;
		/// playerAuthenticated then opens the leaderboard after sign-in succeeds.
		/// </summary>
		private void OnLeaderBoard()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "Leaderboard");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			string text = string.Empty;
			text = "LEADERBOARD_ID";
			if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
			{
				RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(text);
			}
			else
			{
				this.showNativeDialogAfterLogin = true;
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					RRPlugins.GetInstance().Alert.showAlertWithTitleMessageAndButton(Language.Get("text_enable_gc"), Language.Get("text_enable_gc_body"), Language.Get("popup_btn_ok"));
				}
				else
				{
					RRPlugins.GetInstance().GameNetwork.Login();
				}
			}
		}

		/// <summary>
		/// Bound to SoltaTroNetwork.OnLoggedInEvent in OnEnableImpl. The flag is cleared before the
		/// leaderboard opens, so one request shows the leaderboard at most once.
		/// </summary>
		private void playerAuthenticated()
		{
			string text = string.Empty;
			text = "LEADERBOARD_ID";
			if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated() && this.showNativeDialogAfterLogin)
			{
				this.showNativeDialogAfterLogin = false;
				RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(text);
			}
		}

		/// <summary>
		/// Loads the shop scene; unlike the other scene buttons, it logs no analytics event.
		/// </summary>
		private void OnShop()
		{
			this.ShowAd(false);
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.SKATE_SHOP, true));
		}

		/// <summary>
		/// Loads the achievements scene after showing the banner and logging the click.
		/// </summary>
		private void OnAchievements()
		{
			this.ShowAd(false);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("MainMenuButtonsClicked", "Achievements");
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_ButtonClicked.ToString(), dictionary);
			this.PlaySoundById(UISound.CONTINUE_SOUND);
			base.StartCoroutine(base.LoadLevelByName(SnowboardConst.ACHIEVEMENT, true));
		}

		/// <summary>
		/// Shows the quit confirmation only when no other popup is open, so repeated back presses
		/// do not stack dialogs. Both the cancel and back handlers lead here.
		/// </summary>
		private void OnExitGame()
		{
			if (!PopUpController.GetInstance().IsPopupActive())
			{
				this.PlaySoundById(UISound.CONTINUE_SOUND);
				PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get(EN_LANG.QUIT_APP), Language.Get(EN_LANG.WARNING_TEXT), this, "OnExit", null, false, 0);
			}
		}

		/// <summary>
		/// Hides the popup and then ends the process immediately, without the normal Unity
		/// shutdown.
		/// </summary>
		private void OnExit()
		{
			PopUpController.GetInstance().HidePopup();
			Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// Activates the chosen music bar and adds a fresh MusicBarController to it. It hides the
		/// bar's children through BroadcastMessage and configures the timers before the text is
		/// shown. InitMusicBar schedules it at most once per menu.
		/// </summary>
		private void ShowUIMusicBar()
		{
			this.m_uiMusicGO.SetActive(true);
			MusicBarController musicBarController = this.m_uiMusicGO.AddComponent<MusicBarController>();
			musicBarController.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
			musicBarController.ANIM_TIMER = this.baseDelay;
			musicBarController.HIDE_TIMER = SnowboardConst.MAIN_MENU_MUSIC_SHOW_TIME;
			musicBarController.UpdateMusicText(Language.Get("ui_music"));
			musicBarController.ShowText();
		}

		/// <summary>
		/// Binds the navigation, confirm, update, cancel and device-back input events and
		/// subscribes to popup, achievement and login events. Each subscription has a matching
		/// removal in OnDisableImpl.
		/// </summary>
		protected override void OnEnableImpl()
		{
			RRInput_Old.Instance.BindNavigateEvent(new RRControllerBase.RRControllerNavEvent(this.OnChangeNavigation));
			RRInput_Old.Instance.BindOkEvent(new RRControllerBase.RRControllerEvent(this.OnItemSelect));
			RRInput_Old.Instance.BindUpdateEvent(new RRControllerBase.RRControllerBasicEvent(this.OnXperiaUpdate));
			RRInput_Old.Instance.BindCancelEvent(new RRControllerBase.RRControllerEvent(this.OnControllerBack));
			RRInput_Old.Instance.BindDeviceBackEvent(new RRControllerBase.RRControllerEvent(this.OnControllerBack));
			PopUpController.onPopupOpen += new PopUpController.PopupEventHandler(this.OnPopupOpen);
			PopUpController.onPopupDone += new PopUpController.PopupEventHandler(this.OnPopupDone);
			SnowboardAchievementController.OnAchievementQueueComplete += new SnowboardAchievementController.AchievementQueueEventHandler(this.OnAchievementQueueComplete);
			SoltaTroNetwork.OnLoggedInEvent += new System.Action(this.playerAuthenticated);
		}

		/// <summary>
		/// Converts the raw achievement experience through SnowboardEXPGenerator for the current
		/// profile, adds the result to the profile and resets the temporary field to zero.
		/// </summary>
		private void OnAchievementQueueComplete(int aExpValue)
		{
			this.expToAdd = (long)aExpValue;
			this.expToAdd = SnowboardEXPGenerator.GetEXPReward(this.currentProfile, this.expToAdd);
			this.currentProfile.AddEXP(this.expToAdd);
			this.expToAdd = 0L;
		}

		/// <summary>
		/// The RRInput_Old bindings are removed only when the application is not quitting, while
		/// the static event handlers are always removed. Removing a new delegate works because
		/// delegates with the same target and method compare equal.
		/// </summary>
		protected override void OnDisableImpl()
		{
			if (!RRWorldInfo.ApplicationQuitting)
			{
				RRInput_Old.Instance.UnbindNavigateEvent(new RRControllerBase.RRControllerNavEvent(this.OnChangeNavigation));
				RRInput_Old.Instance.UnbindOkEvent(new RRControllerBase.RRControllerEvent(this.OnItemSelect));
				RRInput_Old.Instance.UnbindUpdateEvent(new RRControllerBase.RRControllerBasicEvent(this.OnXperiaUpdate));
				RRInput_Old.Instance.UnbindCancelEvent(new RRControllerBase.RRControllerEvent(this.OnControllerBack));
				RRInput_Old.Instance.UnbindDeviceBackEvent(new RRControllerBase.RRControllerEvent(this.OnControllerBack));
			}
			PopUpController.onPopupOpen -= new PopUpController.PopupEventHandler(this.OnPopupOpen);
			PopUpController.onPopupDone -= new PopUpController.PopupEventHandler(this.OnPopupDone);
			SnowboardAchievementController.OnAchievementQueueComplete -= new SnowboardAchievementController.AchievementQueueEventHandler(this.OnAchievementQueueComplete);
			SoltaTroNetwork.OnLoggedInEvent -= new System.Action(this.playerAuthenticated);
		}

		/// <summary>
		/// When the completed purchase is the full-game product, the multiplayer button gets its
		/// normal label back, reversing the lite relabel in Start.
		/// </summary>
		private void purchaseSuccessfulEvent(string productId)
		{
			UnityEngine.Debug.Log("Main menu-> purchaseSuccessfulEvent: " + productId);
			if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.FullGame).ProductKey)
			{
				GameObject gameObject = Utils.FindChildByName(this.prefabGO, "MULTIPLAYER", false);
				UIToggleExtension component = gameObject.GetComponent<UIToggleExtension>();
				component.localizedText = "main_menu_btn_mm";
				component.UpdateLocalizedText();
			}
		}

		/// <summary>
		/// Bound to both the cancel event and the device back event; it opens the quit prompt only
		/// when the event is not marked dirty.
		/// </summary>
		private void OnControllerBack(ref eInputEvent evt)
		{
			if (!evt.isDirty)
				this.OnExitGame();
		}

		private void OnDeviceBack(ref eInputEvent evt)
		{
		
			if (!evt.isDirty)
				this.OnExitGame();
		}
		
		/// <summary>
		/// Invokes the highlighted item's callback name with SendMessage, which calls a method of
		/// that name on this GameObject's components. It acts only when the event is not dirty and
		/// the current navigation item is usable.
		/// </summary>
		private void OnItemSelect(ref eInputEvent evt)
		{
			if(!evt.isDirty)
			{
				if(CanUseCaurrentNav && CanBeActiveNav())
				{
					this.SendMessage(this.currentNav.CallBack);
				}
			}

		}

		/// <summary>
		/// Finds the neighbour of the highlighted item in the given direction, turns the old
		/// owner's highlight off and the new one's on. When there is no neighbour in that
		/// direction, the highlight stays where it is and a log line is written.
		/// </summary>
		private void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
		{
			if(CanUseCaurrentNav && CanBeActiveNav())
			{
				UIButtonNavigation navigationObject = base.GetNavigationObject(this.currentNav.owner, direction);
				if (navigationObject != null)
				{
					base.SetUIControlState(this.currentNav.owner, false);
					this.currentNav = navigationObject;
					base.SetUIControlState(this.currentNav.owner, true);
				}
				else
				{
					UnityEngine.Debug.Log("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
				}
			}

		}

		/// <summary>
		/// Unity sends this message on pause and resume; on resume it clears any input lock left
		/// behind and runs the version check again.
		/// </summary>
		private void OnApplicationPause(bool pause)
		{
			if (!pause)
			{
				UIManager.instance.ClearInputLock();
				RRPlugins.GetInstance().VersionCheck.CheckVersion(SnowboardConst.APP_PLATFORM, SnowboardConst.APP_VERSION_TYPE.ToString(), KEYS.VERSION_URL);
				UnityEngine.Debug.Log("OnApplicationPause() Not Implemented");
			}
		}

		/// <summary>
		/// Remembers the highlighted item and deselects it while a popup has focus.
		/// </summary>
		private void OnPopupOpen()
		{
			m_lastNav = currentNav;
			ItemDeselect();
		}

		/// <summary>
		/// When a popup closes and a controller is still active, the highlight returns to the item
		/// remembered in OnPopupOpen, or goes to the next available item if none was remembered.
		/// </summary>
		private void OnPopupDone()
		{
			// If we still have a controller.
			if (RRInput_Old.AnyActiveController() == true)
			{
				// If I have valid last nav go to it.
				if (m_lastNav != null)
					SetNavBy(m_lastNav.owner);
				else FindNextNav();
			}
		}

		/// <summary>
		/// Shows the mediation banner only when mediation is implemented; the argument does not
		/// affect what it does.
		/// </summary>
		private void ShowAd(bool skiPLBBanner = false)
		{
			if (RRPlugin.RRPlugins.GetInstance().MediationController.IsImplemented())
			{
				RRPlugin.RRPlugins.GetInstance().MediationController.ShowBannerAd();
			}
		}

		/// <summary>
		/// Formats the experience with "N0" in the current language's culture, so 12345 becomes
		/// "12,345" in an English culture, and shows it in a small info popup.
		/// </summary>
		protected override void UpdateProfileExpInfo(int exp)
		{
			PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, string.Empty, false);
		}
	}
}
