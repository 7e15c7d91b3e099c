/*
 * Runs the single-player track selection screen. Start reads the main player's saved profile,
 * finds named children of the screen prefab, wires buttons and controller navigation, and slides
 * in the current track. Arrow presses, swipes and controller moves change the profile's current
 * track, and ShowLevel switches between a locked view (cost, purchase button, lock pad) and an
 * unlocked view (achievement list, continue button). Buying a track subtracts its price from
 * profile experience, while video, offer and achievement rewards add experience and start a
 * per-frame count-up of the shown total in Update. Continue logs analytics, stores a pending game
 * start info with its return scenes and loads the track scene. OnEnableImpl subscribes the input,
 * popup, achievement and mediation events, and OnDisableImpl removes the same handlers.
 */
using System;
using System.Collections.Generic;
using TelneFen;
using TelneFen.Support;
using EldaDor.LegacyInput;
using EldaDor.UI;
using RRPlugin;
using Locale_EN_US;
using RRMediation;
using UnityEngine;

namespace EldaDor.UI
{
    public class TrackSelectionHandler : UIController
    {
        /// <summary>
        /// The two screen states. Locked shows the cost text, purchase button and lock pad.
        /// Unlocked shows the achievement list and the continue button.
        /// </summary>
        private enum eLevelViewType
        {
            locked,
            unlocked
        }

        /// <summary>
        /// SetLevelViewType rewrites this on every ShowLevel. IsLockedAndShowPopup reads it to stop
        /// Continue from starting a locked track.
        /// </summary>
        private TrackSelectionHandler.eLevelViewType levelViewType = TrackSelectionHandler.eLevelViewType.unlocked;

        /// <summary>
        /// Start assigns this from the main player's SavedProfile with an "as" cast. Almost every
        /// method here dereferences it with no null check, so the saved profile must really be a
        /// SnowboardPlayerProfile.
        /// </summary>
        private SnowboardPlayerProfile currentProfile;

        private GameObject profileGO;

        private GameObject buttonsGO;

        private GameObject bgLayerGO;

        private GameObject trackInfoGO;

        private UIButton buyPtsBTN;

        /// <summary>
        /// Short-lived "+N" or "-N" text shown under the experience total. ConfigProfile hides it,
        /// ShowPTSDeduction and UpdateCashGain show it, and the count-up in Update rewrites it
        /// every frame.
        /// </summary>
        private SpriteText expSubTextExt;

        /// <summary>
        /// Experience total text. Update rewrites it during the count-up, and ConfigProfile sets it
        /// to the exact profile value.
        /// </summary>
        private SpriteText expText;

        private GameObject backBTN;

        private GameObject continueBTN;

        private GameObject purchaseBTN;

        private GameObject scoreBTN;

        private GameObject gamecenterBTN;

        /// <summary>
        /// Start offset for both slide-in tweens in ShowTrackInfo. It is used as the y of LOCATIONS
        /// and as the x of UI_COMPO, despite the name.
        /// </summary>
        private float xOffSet = 20f;

        /// <summary>
        /// Duration in seconds of both slide-in tweens.
        /// </summary>
        private float simulationTime = 0.5f;

        private GameObject locationsGO;

        private GameObject trackUICompoGO;

        private GameObject lockedRoot;

        private GameObject unlockedRoot;

        /// <summary>
        /// Zero-based page of the achievement list, five entries per page. ShowLevel resets it to 0
        /// whenever the track changes.
        /// </summary>
        private int achievementViewPage;

        private SpriteText costText;

        private SpriteText titleText;

        private SpriteText descText;

        private SpriteText achievText;

        private UIButton achievLeftArrow;

        private UIButton achievRightArrow;

        private int currentIndex;

        private GameObject titleGO;

        private GameObject lockPadGO;

        /// <summary>
        /// SetDefaultPos fills these position fields before ShowTrackInfo moves the objects away,
        /// and the tweens return the objects to the saved positions.
        /// </summary>
        private Vector3 scoreBTNdefaultPos = default(Vector3);

        private Vector3 locationsGOdefaultPos = default(Vector3);

        private Vector3 trackUICompoGOdefaultPos = default(Vector3);

        private Vector3 gamecenterBTNdefaultPos = default(Vector3);

        /// <summary>
        /// Set when a leaderboard or achievement view is wanted before sign-in. playerAuthenticated
        /// reads each flag once and clears it.
        /// </summary>
        private bool showAchievementDialogAfterLogin;

        private bool showLeaderboardDialogAfterLogin;

        /// <summary>
        /// Most recent experience gain, used for the "+N" text and the count-up. UpdateCashGain
        /// stores it through a cast to int, which keeps only the low 32 bits of a larger long.
        /// </summary>
        private SecuredInt m_cashGainAmount = default(SecuredInt);

        /// <summary>
        /// Amount still left to count up. HideCashGain sets it to the full gain, and Update lowers
        /// it every frame.
        /// </summary>
        private float amountToRoll;

        /// <summary>
        /// Amount counted per frame. Update recomputes it each frame from the gain.
        /// </summary>
        private float incrementEXP;

        /// <summary>
        /// Amount of the gain already added to the shown total during the count-up.
        /// </summary>
        private float currentEXP;

        /// <summary>
        /// True while Update is counting the shown total up. HideCashGain sets it, and Update
        /// clears it once amountToRoll reaches zero.
        /// </summary>
        private bool isCalculatingEXP;

        /// <summary>
        /// Screen rectangle around the lock pad, rebuilt on each double tap before the hit test.
        /// </summary>
        private Rect lockBox;

        /// <summary>
        /// Screen position of the last touch Update processed in the current frame.
        /// </summary>
        private Vector3 inputPos;

        private bool isDoubleTapped;

        /// <summary>
        /// Set only by OnWatchVideo. HandleVideoAdReady and HandleVideoAdFailed act only while it
        /// is set and then clear it, so an ad-ready or ad-failed event that no button press asked
        /// for does nothing.
        /// </summary>
        private bool m_wantedToWatch;

        /// <summary>
        /// Holds an achievement reward between AchievementUnlocked and AddAchievementEXPToProfile,
        /// and is zeroed once it is added.
        /// </summary>
        private long expToAdd;

        /// <summary>
        /// The focused navigation entry, saved when a popup opens so OnPopupDone can give focus
        /// back to it.
        /// </summary>
        private UIButtonNavigation m_lastNav;

        public TrackSelectionHandler() : base()
        { 
        }

        /// <summary>
        /// Sets prefabName before base.Awake runs so the base class sees it. Afterwards it clears
        /// the world info's network interface, pending game and remote players, so the screen
        /// always starts in plain single-player state.
        /// </summary>
        public override void Awake()
		{
			SnowboardConst.GAME_STATE = GameState.UI;
			prefabName = "TRACK_SELECTION_";
			base.Awake();
			SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
			RRWorldInfo.Instance.ClearNetworkInterface();
			RRWorldInfo.Instance.SetPendingGame(null);
			RRWorldInfo.Instance.RemoveRemotePlayers();
		}

		/// <summary>
		/// Not a cache despite the name. Each read fetches the shared helper that carries the
		/// new-track flag and the last track ID between scenes.
		/// </summary>
		private TrackSelectionHandlerHelper CachedHelper
		{
			get
			{
				return SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper;
			}
		}

        /// <summary>
        /// The order of steps matters. The child lookups must run before the Config methods that
        /// use those objects. SetDefaultPos must record the resting positions before ShowTrackInfo
        /// moves the panels to their offsets. The popup queue is started last, once the screen is
        /// fully built.
        /// </summary>
        public override void Start()
        {
            base.Start();
            currentProfile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
            // Lets the profile apply any pending level unlock for the current mode before the
            // new-track flag is checked and the first track is shown.
            SnowboardConst.NextLevelUnlock(currentProfile, SnowboardConst.GAME_MODE);
            // A track unlocked during the last session becomes the current track. The flag is
            // cleared first so this runs only once.
            if (CachedHelper.SESSION_HAS_NEW_TRACK)
            {
                CachedHelper.SESSION_HAS_NEW_TRACK = false;
                currentProfile.SetCurrentTrack(CachedHelper.NEW_UNLOCKED_TRACK);
            }
            // Each lookup depends on the one before it: LOCATIONS and UI_COMPO sit under
            // TRACK_INFO, and LOCKED and UNLOCKED sit under UI_COMPO.
            profileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO", false);
            buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS", false);
            bgLayerGO = Utils.FindChildByName(prefabGO, "BG_LAYER", false);
            trackInfoGO = Utils.FindChildByName(prefabGO, "TRACK_INFO", false);
            locationsGO = Utils.FindChildByName(trackInfoGO, "LOCATIONS", false);
            trackUICompoGO = Utils.FindChildByName(trackInfoGO, "UI_COMPO", false);
            lockedRoot = Utils.FindChildByName(trackUICompoGO, "LOCKED", false);
            unlockedRoot = Utils.FindChildByName(trackUICompoGO, "UNLOCKED", false);
            // On devices whose definition reports overscan, buttons are pulled inside the safe
            // area before any layout is configured.
            if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            {
                AdaptElementsForTV();
                AdaptTitleForTV();
                AdaptBottomBarForTV();
            }
            ConfigCommon();
            ConfigProfile();
            ConfigButtons();
            ConfigTrack();
            SetDefaultPos();
            ShowTrackInfo();
            CheckAchievementUnlock();
            RRQualitySettings.ResetQualityBias();
            // The lite build, when not on TV and with a valid mediation controller, shows a banner
            // ad and hides the top black bar and the title text.
            if (SnowboardConst.APP_TYPE == AppType.lite && !isTV && RRMediationController.IsVaild())
            {
                if (RRMediationController.IsVaild())
                {
                    RRMediationController.INSTANCE.ShowBannerAd();
                }
                prefabGO.transform.FindChild("BG_LAYER/BLACK_TOP").gameObject.SetActive(false);
                prefabGO.transform.FindChild("BG_LAYER/TITLE_TEXT").gameObject.SetActive(false);
            }
            // Resets the session-video upload flag on the shared session results helper each time
            // this screen starts.
            SnowboardMenuHelper.Instance.SessionResultHandlerHelper.didUploadSessionVideo = false;
            // Queues the tutorial prompt and then the pending-reward check, and starts the queue.
            // CheckTrackSelectPopup advances the queue by itself only when it shows no popup.
            m_popupQueue.Enqueue(new Action(CheckTrackSelectPopup));
            m_popupQueue.Enqueue(new Action(CheckPendingReward));
            NextPopup();
        }

        /// <summary>
        /// The tutorial prompt appears once per profile. The shown flag is saved before the popup
        /// opens, so declining does not bring it back. The answers go by method name to
        /// OnTutorialYes and OnTutorialNo.
        /// </summary>
        private void CheckTrackSelectPopup()
        {
            if (!currentProfile.GetHasShownTrackSelectionHandlerTip())
            {
                currentProfile.SetHasShownTrackSelectionHandlerTip(true);
                PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("popup_tutorial_start_text"), Language.Get("popup_tutorial_title"), this, "OnTutorialYes", "OnTutorialNo", false, 0L);
            }
            else
            {
                NextPopup();
            }
        }

        /// <summary>
        /// When the popup queue is empty, gives focus to a navigation button, but only if a
        /// controller is active. Touch-only play keeps no highlight.
        /// </summary>
        protected override void OnQueueComplete()
        {
            if (RRInput_Old.AnyActiveController())
            {
                FindNextNav();
            }
        }

        /// <summary>
        /// Finds UI_Camera and the button paths globally by name. The left arrow is moved inside
        /// the overscan area on X only. The three score and achievement buttons are moved as a
        /// group on both axes.
        /// </summary>
        private void AdaptElementsForTV()
        {
            Camera cameraFromRefName = GameObject.Find("UI_Camera").GetComponent<Camera>();
            GameObject gameObject = GameObject.Find("BUTTONS/BTN_LEFT_ARROW");
            if (gameObject != null)
            {
                RROverscanUtils.MoveRendererInsideOverscan(cameraFromRefName, gameObject.GetComponent<Renderer>(), eOverscanAxis.X);
            }
            string path = "BUTTONS/BTN_HIGH_SCORE_GOOGLE";
            RROverscanUtils.MoveRendererGroupInsideOverscan(cameraFromRefName, new string[]
            {
                "BUTTONS/BTN_GAME_CENTER",
                path,
                "BUTTONS/BTN_GAME_CENTER_AMAZON"
            }, new string[]
            {
                "BUTTONS/BTN_GAME_CENTER"
            }, eOverscanAxis.XY);
        }

        /// <summary>
        /// Finds the lock pad under the background layer and the title text anywhere under the
        /// prefab.
        /// </summary>
        private void ConfigCommon()
        {
            lockPadGO = Utils.FindChildByName(bgLayerGO, "LOCK_PAD", false);
            titleGO = Utils.FindChildByName(prefabGO, "TITLE_TEXT", false);
        }

        /// <summary>
        /// Saves the current game mode into PRE_TUTORIAL_GAME_MODE before switching to Tutorial
        /// mode, so the previous mode can be restored later. The pending game sends both game over
        /// and quit to main_menu. The "_LOWRES" scene variant is loaded when the quality settings
        /// ask for low-res scenes.
        /// </summary>
        private void OnTutorialYes()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TrackSelectionGoToTutorial", "Yes");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GoToTutorial.ToString(), dictionary);
            PlaySoundById(UISound.CLICK_SOUND);
            SnowboardConst.PRE_TUTORIAL_GAME_MODE = SnowboardConst.GAME_MODE;
            SnowboardConst.GAME_MODE = eSnowboardGameMode.Tutorial;
            SnowboardConst.GAME_TYPE = eGameType.Singleplayer;
            SoltaTroStartInfo soltaTroStartInfo = new SoltaTroStartInfo();
            soltaTroStartInfo.GameModePrefab = "SnowboardTutorialGame";
            soltaTroStartInfo.GameOverScene = "main_menu";
            soltaTroStartInfo.GameQuitScene = "main_menu";
            RRWorldInfo.Instance.SetPendingGame(soltaTroStartInfo);
            if (RRQualitySettings.UseLowResScene)
            {
                base.StartCoroutine(LoadLevelByName("tutorial_LOWRES", true));
            }
            else
            {
                base.StartCoroutine(LoadLevelByName("tutorial", true));
            }
        }

        /// <summary>
        /// Only logs the choice. It does not change the game mode or load a scene.
        /// </summary>
        private void OnTutorialNo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TrackSelectionGoToTutorial", "No");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GoToTutorial.ToString(), dictionary);
        }

        /// <summary>
        /// Builds the name and experience texts from the profile and hides the sub text. It runs at
        /// start, at the end of the count-up, and 1.5 seconds after a purchase to show the exact
        /// final total. "N0" uses the language's culture, so 12345 appears as "12,345" in an
        /// English culture.
        /// </summary>
        private void ConfigProfile()
        {
            GameObject gameObject = null;
            SpriteText spriteText = null;
            gameObject = Utils.FindChildByName(profileGO, "NAME", false);
            spriteText = gameObject.GetComponent<SpriteText>();
            spriteText.Text = string.Format(Language.Get("profile_name_text"), currentProfile.GetPlayerName());
            gameObject = Utils.FindChildByName(profileGO, "PTS", false);
            expText = gameObject.GetComponent<SpriteText>();
            expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
            gameObject = Utils.FindChildByName(profileGO, "EXP", false);
            expSubTextExt = gameObject.GetComponent<SpriteText>();
            expSubTextExt.SendMessage("Hide", true);
        }

        /// <summary>
        /// Rewrites only the name line, with the same format string that ConfigProfile uses.
        /// </summary>
        protected override void ChangeNameText(string nameText)
        {
            GameObject gameObject = null;
            SpriteText spriteText = null;
            gameObject = Utils.FindChildByName(profileGO, "NAME", false);
            spriteText = gameObject.GetComponent<SpriteText>();
            spriteText.Text = string.Format(Language.Get("profile_name_text"), nameText);
        }

        /// <summary>
        /// The caller has already added exp to the profile. This starts the "+exp" display and
        /// count-up and shows a success popup with the amount formatted in the language's culture.
        /// </summary>
        protected override void UpdateProfileExpInfo(int exp)
        {
            Debug.Log("Type: " + GetType().Name + " Scene: " + Application.loadedLevelName);
            UpdateCashGain((long)exp);
            PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, string.Empty, false);
        }

        /// <summary>
        /// Each button calls its handler by method name through methodToInvoke, so renaming a
        /// handler breaks its button without a compile error. Each AddNavButton call then gives a
        /// button four neighbour candidate lists, the method to send on select, and highlight
        /// actions. The lists mix buttons from the locked root (unlockBTN) and the unlocked root
        /// (leftActive, rightActive), and only one of those roots is active at a time.
        /// </summary>
        private void ConfigButtons()
        {
            GameObject gameObject = null;
            UIButton uIButton = null;
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_BACK", false);
            backBTN = gameObject;
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "OnBack";
            uIButton.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
            // The button objects are kept in locals so the navigation graph below can link them to
            // each other.
            GameObject back = gameObject;
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_PURCHASE", false);
            purchaseBTN = gameObject;
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "OnPurchase";
            uIButton.touchScaleFactor = SnowboardConst.PURCHASE_BUTTON_SCALE;
            GameObject purchase = gameObject;
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE", false);
            continueBTN = gameObject;
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "OnContinue";
            uIButton.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
            GameObject continueButton = gameObject;
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_OFFER", false);
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "OnMoreExp";
            // gameObject2 is the extra-experience offer button. The checks below hide it in the
            // full build, when there is no valid mediation controller or no reward support, and on
            // the two TV platforms checked.
            GameObject gameObject2 = gameObject;
            if (SnowboardConst.APP_TYPE != AppType.lite)
            {
                gameObject2.SetActive(false);
            }
            if (RRMediationController.IsVaild())
            {
                if (!RRMediationController.INSTANCE.HasRewardSupport())
                {
                    gameObject2.SetActive(false);
                }
            }
            else
            {
                gameObject2.SetActive(false);
            }
            if (RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV())
            {
                gameObject2.SetActive(false);
            }
            // The score button is the BTN_HIGH_SCORE_GOOGLE child. The plain BTN_HIGH_SCORE and
            // the BTN_GAME_CENTER_AMAZON children are switched off.
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_HIGH_SCORE_GOOGLE", false);
            RRUtils.TrySetChildActive(buttonsGO, "BTN_HIGH_SCORE", false, false);
            scoreBTN = gameObject;
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "OnHighScore";
            GameObject scoreButton = gameObject;
            RRUtils.TrySetChildActive(buttonsGO, "BTN_GAME_CENTER_AMAZON", false, false);
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_GAME_CENTER", false);
            gamecenterBTN = gameObject;
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "OnGameCenter";
            GameObject gameObject3 = gameObject;
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS", false);
            buyPtsBTN = gameObject.GetComponent<UIButton>();
            buyPtsBTN.scriptWithMethodToInvoke = this;
            buyPtsBTN.methodToInvoke = "OnBuyPts";
            // A larger touch scale for the buy-points button, 2 by 2, than the other buttons in
            // this method.
            buyPtsBTN.touchScaleFactor = new Vector3(2f, 2f, 1f);
            GameObject buyPTSGO = gameObject;
            // These are the screen-level track arrows under BUTTONS. The same child names under
            // the unlocked root belong to the achievement page arrows, so the search root decides
            // which pair is found.
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_LEFT_ARROW", false);
            GameObject leftArrow = gameObject;
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_RIGHT_ARROW", false);
            GameObject rightArrow = gameObject;
            GameObject leftActive = Utils.FindChildByName(unlockedRoot, "BTN_LEFT_ARROW", false);
            GameObject rightActive = Utils.FindChildByName(unlockedRoot, "BTN_RIGHT_ARROW", false);
            // The unlock button exists only under the locked root, so it can be a navigation
            // target only while a locked track is shown.
            GameObject unlockBTN = Utils.FindChildByName(lockedRoot, "BTN_UNLOCK", false);
            AddNavButton(continueButton, new GameObject[]
            {
                buyPTSGO,
                back
            }, null, new GameObject[]
            {
                rightActive,
                leftActive,
                unlockBTN,
                rightArrow
            }, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(purchase, new GameObject[]
            {
                buyPTSGO,
                back
            }, null, new GameObject[]
            {
                unlockBTN,
                rightArrow
            }, null, "OnPurchase", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(buyPTSGO, new GameObject[]
            {
                back
            }, new GameObject[]
            {
                continueButton,
                purchase
            }, new GameObject[]
            {
                rightActive,
                leftActive,
                unlockBTN,
                rightArrow
            }, null, "OnBuyPts", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(back, null, new GameObject[]
            {
                buyPTSGO,
                purchase,
                continueButton
            }, new GameObject[]
            {
                gameObject2,
                leftArrow
            }, null, "OnBack", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(leftArrow, null, new GameObject[]
            {
                rightArrow
            }, new GameObject[]
            {
                scoreButton,
                gameObject3
            }, new GameObject[]
            {
                gameObject2,
                back
            }, "PrevLevel", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(rightArrow, new GameObject[]
            {
                leftArrow
            }, new GameObject[]
            {
                unlockBTN,
                leftActive,
                rightActive
            }, new GameObject[]
            {
                scoreButton,
                gameObject3
            }, new GameObject[]
            {
                leftActive,
                gameObject2,
                buyPTSGO,
                purchase,
                continueButton
            }, "NextLevel", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(scoreButton, null, new GameObject[]
            {
                gameObject3
            }, null, new GameObject[]
            {
                unlockBTN,
                leftActive,
                rightActive,
                buyPTSGO,
                continueButton,
                purchase
            }, "OnHighScore", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(gameObject3, new GameObject[]
            {
                scoreButton
            }, null, null, new GameObject[]
            {
                unlockBTN,
                leftActive,
                rightActive,
                buyPTSGO,
                continueButton,
                purchase
            }, "OnGameCenter", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(gameObject2, new GameObject[]
            {
                back
            }, new GameObject[]
            {
                leftActive,
                rightActive,
                buyPTSGO
            }, new GameObject[]
            {
                leftArrow
            }, new GameObject[]
            {
                back
            }, "OnMoreExp", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(unlockBTN, new GameObject[]
            {
                rightArrow
            }, null, new GameObject[]
            {
                scoreButton,
                gameObject3
            }, new GameObject[]
            {
                buyPTSGO,
                continueButton,
                purchase
            }, "OnPurchase", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(leftActive, new GameObject[]
            {
                gameObject2,
                rightArrow
            }, new GameObject[]
            {
                leftActive
            }, new GameObject[]
            {
                rightArrow
            }, new GameObject[]
            {
                buyPTSGO,
                continueButton,
                purchase
            }, "OnAchievementLeftArrow", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(rightActive, new GameObject[]
            {
                leftActive,
                gameObject2,
                rightArrow
            }, null, new GameObject[]
            {
                scoreButton,
                gameObject3
            }, new GameObject[]
            {
                continueButton,
                purchase
            }, "OnAchievementRightArrow", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        }

        /// <summary>
        /// Plays the locked sound and shows the locked info popup when the locked view is showing.
        /// It returns true so the caller stops.
        /// </summary>
        private bool IsLockedAndShowPopup()
        {
            if (levelViewType == TrackSelectionHandler.eLevelViewType.locked)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(EN_LANG.LOCKED_INFO), Language.Get(EN_LANG.LOCK_TEXT), this, null, -1L);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows "-pts" under the total, formatted in the language's culture, for example "-1,500"
        /// for 1500. Cancelling any pending hide first means a second purchase restarts the
        /// 1.5-second timer.
        /// </summary>
        private void ShowPTSDeduction(int pts)
        {
            expSubTextExt.SendMessage("Hide", false);
            expSubTextExt.Text = string.Format(Language.Get("profile_exp_text"), "-" + pts.ToString("N0", Language.GetCultureForCurrentLanguage()));
            base.CancelInvoke("HidePTSDeduction");
            base.Invoke("HidePTSDeduction", 1.5f);
        }

        private void HidePTSDeduction()
        {
            Debug.Log("HidePTSDeduction");
            expSubTextExt.SendMessage("Hide", true);
        }

        /// <summary>
        /// Leaves for the scene named by CHARA_MOD with the back sound, whatever view is showing.
        /// </summary>
        private void OnBack()
        {
            PlaySoundById(UISound.BACK_SOUND);
            base.StartCoroutine(LoadLevelByName(SnowboardConst.CHARA_MOD, true));
        }

        /// <summary>
        /// Stops at once, after the popup, when the track is locked. Otherwise it logs seven
        /// analytics events about the chosen track, character, outfit, board and game mode. The
        /// outfit is taken from the character's saved outfitIndex into that character's Outfits
        /// array.
        /// </summary>
        private void OnContinue()
        {
            if (IsLockedAndShowPopup())
            {
                return;
            }
            string empty = string.Empty;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("CharacterUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LocalyticName);
            dictionary.Add("OutfitUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).Outfits[currentProfile.GetCharacterProgress(currentProfile.GetCurrentCharacterID()).outfitIndex].LocalyticName);
            dictionary.Add("BoardUsed", SnowboardGameDatabase.Instance.GetBoardDefinition(currentProfile.GetCurrentBoardID()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Tracks_UserSelections.ToString() + "_" + currentProfile.GetCurrentLevelDefinition().LocalyticName, dictionary);
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            dictionary2.Add("CharacterUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LocalyticName);
            dictionary2.Add("OutfitUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).Outfits[currentProfile.GetCharacterProgress(currentProfile.GetCurrentCharacterID()).outfitIndex].LocalyticName);
            dictionary2.Add("BoardUsed", SnowboardGameDatabase.Instance.GetBoardDefinition(currentProfile.GetCurrentBoardID()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Tracks_UserSelections.ToString() + "_AllTracks", dictionary2);
            Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
            dictionary3.Add("FavouriteTrack", currentProfile.GetCurrentLevelDefinition().LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Tracks_FavouriteTrack.ToString(), dictionary3);
            Dictionary<string, string> dictionary4 = new Dictionary<string, string>();
            dictionary4.Add("FavoriteRiders", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.CharacterSelection_FavoriteRiders.ToString(), dictionary4);
            Dictionary<string, string> dictionary5 = new Dictionary<string, string>();
            dictionary5.Add("FavoriteBoards", SnowboardGameDatabase.Instance.GetBoardDefinition(currentProfile.GetCurrentBoardID()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.CharacterSelection_FavoriteBoards.ToString(), dictionary5);
            Dictionary<string, string> dictionary6 = new Dictionary<string, string>();
            dictionary6.Add("FavoriteOutfits", SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).Outfits[currentProfile.GetCharacterProgress(currentProfile.GetCurrentCharacterID()).outfitIndex].LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.CharacterSelection_FavoriteOutfits.ToString(), dictionary6);
            Dictionary<string, string> dictionary7 = new Dictionary<string, string>();
            dictionary7.Add("FavoriteGameMode", SnowboardConst.GAME_MODE.ToString());
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.MainMenu_FavoriteGameMode.ToString(), dictionary7);
            // Counts played sessions only while the profile has not bought the first bundle.
            if (!currentProfile.HasPurchasedFirstBundle)
            {
                currentProfile.TotalSessionsBeforeIAP++;
            }
            PlaySoundById(UISound.CONTINUE_SOUND);
            SoltaTroStartInfo soltaTroStartInfo = new SoltaTroStartInfo();
            soltaTroStartInfo.GameModePrefab = currentProfile.GetCurrentLevelDefinition().GameModePrefab;
            // The lite build sends both game over and quit to the "upgrade" scene. The full build
            // goes to session_results on game over and back to this scene on quit.
            if (SnowboardConst.APP_TYPE == AppType.lite)
            {
                soltaTroStartInfo.GameOverScene = "upgrade";
                soltaTroStartInfo.GameQuitScene = "upgrade";
            }
            else
            {
                soltaTroStartInfo.GameOverScene = "session_results";
                soltaTroStartInfo.GameQuitScene = Application.loadedLevelName;
            }
            RRWorldInfo.Instance.SetPendingGame(soltaTroStartInfo);
            // The loading screen gets the base scene name even when the "_LOWRES" variant is the
            // scene actually loaded below.
            LoadingScreenHandler.LevelToLoad = currentProfile.GetCurrentLevelDefinition().SceneName;
            if (RRQualitySettings.UseLowResScene)
            {
                base.StartCoroutine(LoadLevelByName(currentProfile.GetCurrentLevelDefinition().SceneName + "_LOWRES", true));
            }
            else
            {
                base.StartCoroutine(LoadLevelByName(currentProfile.GetCurrentLevelDefinition().SceneName, true));
            }
        }

        /// <summary>
        /// When signed in to the game network, opens the leaderboard for the current track.
        /// Otherwise it sets the pending-leaderboard flag. On iPhone it shows an alert asking the
        /// player to enable the service. On other platforms it starts a login, and
        /// playerAuthenticated later uses the flag.
        /// </summary>
        private void OnHighScore()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TrackSelectionButtonsClicked", "Leaderboard");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_ButtonClicked.ToString(), dictionary);
            PlaySoundById(UISound.CLICK_SOUND);
            if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
            {
                RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(currentProfile.GetCurrentLevelDefinition().LeaderboardGCId);
            }
            else
            {
                showLeaderboardDialogAfterLogin = true;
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
        /// Does nothing unless authenticated. A pending leaderboard request wins over a pending
        /// achievement request, so only one view opens per call. Each flag is cleared when it is
        /// used.
        /// </summary>
        private void playerAuthenticated()
        {
            if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
            {
                if (showLeaderboardDialogAfterLogin)
                {
                    showLeaderboardDialogAfterLogin = false;
                    RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(currentProfile.GetCurrentLevelDefinition().LeaderboardGCId);
                }
                else if (showAchievementDialogAfterLogin)
                {
                    showAchievementDialogAfterLogin = false;
                    RRPlugins.GetInstance().GameNetwork.ShowAchievements();
                }
            }
        }

        /// <summary>
        /// Gives the screen arrows their PrevLevel and NextLevel handlers with a wide 2.5 by 2
        /// touch area. It then finds the track text fields and sets up the achievement page arrows
        /// and the unlock button, which calls OnPurchase like the main purchase button.
        /// </summary>
        private void ConfigTrack()
        {
            GameObject gameObject = null;
            UIButton uIButton = null;
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_LEFT_ARROW", false);
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "PrevLevel";
            uIButton.touchScaleFactor = new Vector3(2.5f, 2f, 1f);
            gameObject = Utils.FindChildByName(buttonsGO, "BTN_RIGHT_ARROW", false);
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.scriptWithMethodToInvoke = this;
            uIButton.methodToInvoke = "NextLevel";
            uIButton.touchScaleFactor = new Vector3(2.5f, 2f, 1f);
            gameObject = Utils.FindChildByName(trackUICompoGO, "DESC_TEXT", false);
            descText = gameObject.GetComponent<SpriteText>();
            gameObject = Utils.FindChildByName(trackUICompoGO, "TITLE_TEXT", false);
            titleText = gameObject.GetComponent<SpriteText>();
            costText = Utils.FindChildByName(lockedRoot, "COST_TEXT", false).GetComponent<SpriteText>();
            achievText = Utils.FindChildByName(unlockedRoot, "ACHIEVEMENTS_COUNT", false).GetComponent<SpriteText>();
            achievLeftArrow = Utils.QuickButtonSetup(unlockedRoot, "BTN_LEFT_ARROW", this, "OnAchievementLeftArrow", new Vector3(2.5f, 2f, 1f));
            achievRightArrow = Utils.QuickButtonSetup(unlockedRoot, "BTN_RIGHT_ARROW", this, "OnAchievementRightArrow", new Vector3(2.5f, 2f, 1f));
            Utils.QuickButtonSetup(lockedRoot, "BTN_UNLOCK", this, "OnPurchase", new Vector3(2.5f, 2f, 1f));
        }

        /// <summary>
        /// Rounds the achievement count up to whole pages of five, with zero achievements giving
        /// zero pages. For example, 5 gives 1 page, 6 gives 2 and 12 gives (11/5)+1 = 3.
        /// </summary>
        private int GetAchievementPageCount()
        {
            if (currentProfile.GetCurrentLevelDefinition().GetAchievementCount() == 0)
            {
                return 0;
            }
            return (currentProfile.GetCurrentLevelDefinition().GetAchievementCount() - 1) / 5 + 1;
        }

        /// <summary>
        /// Steps back one page, never below 0, and redraws. The arrow itself is hidden on page 0 by
        /// UpdateAchievementsList.
        /// </summary>
        private void OnAchievementLeftArrow()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            achievementViewPage = Mathf.Clamp(achievementViewPage - 1, 0, GetAchievementPageCount());
            UpdateAchievementsList();
        }

        /// <summary>
        /// Steps forward one page and redraws. With 12 achievements (3 pages), reaching page 2
        /// hides this arrow because 2 &lt; 3 - 1 is false.
        /// </summary>
        private void OnAchievementRightArrow()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            achievementViewPage = Mathf.Clamp(achievementViewPage + 1, 0, GetAchievementPageCount());
            UpdateAchievementsList();
        }

        /// <summary>
        /// The count text shows unlocked over total for the whole track, not the page number. The
        /// arrows are shown only when there is a page in that direction. If controller focus sat on
        /// an arrow that has just been hidden, focus moves to the other arrow or to the next
        /// available button, so it never stays on an inactive object.
        /// </summary>
        private void UpdateAchievementsList()
        {
            achievText.Text = GetAchievementPageText();
            bool flag = false;
            bool flag2 = false;
            if (currentNav != null)
            {
                flag = (currentNav.owner == achievLeftArrow.gameObject);
                flag2 = (currentNav.owner == achievRightArrow.gameObject);
            }
            achievLeftArrow.gameObject.SetActive(achievementViewPage > 0);
            achievRightArrow.gameObject.SetActive(achievementViewPage < GetAchievementPageCount() - 1);
            if (flag && !achievLeftArrow.gameObject.activeInHierarchy)
            {
                if (achievRightArrow.gameObject.activeInHierarchy)
                {
                    SetNavBy(achievRightArrow.gameObject);
                }
                else
                {
                    FindNextNav();
                }
            }
            else if (flag2 && !achievRightArrow.gameObject.activeInHierarchy)
            {
                if (achievLeftArrow.gameObject.activeInHierarchy)
                {
                    SetNavBy(achievLeftArrow.gameObject);
                }
                else
                {
                    FindNextNav();
                }
            }
            // The list rows are children named "1" to "5". Row i on page p shows achievement index
            // i - 1 + p * 5, so page 1, row 3 shows index 7.
            Transform transform = unlockedRoot.transform.FindChild("LIST");
            for (int i = 1; i <= 5; i++)
            {
                int index = i - 1 + achievementViewPage * 5;
                GameObject gameObject = Utils.FindChildByName(transform.gameObject, i.ToString(), true);
                string achievementDescription = currentProfile.GetCurrentLevelDefinition().GetAchievementDescription(index);
                // A row whose description comes back as the empty string is hidden. Otherwise its
                // mark toggle is set ON or OFF from the unlock state, and input is turned off so
                // it only displays.
                if (achievementDescription != string.Empty)
                {
                    gameObject.gameObject.SetActive(true);
                    UIStateToggleBtn component = gameObject.transform.FindChild("MARK").GetComponent<UIStateToggleBtn>();
                    SpriteText component2 = gameObject.transform.FindChild("TEXT").GetComponent<SpriteText>();
                    component2.Text = currentProfile.GetCurrentLevelDefinition().GetAchievementDescription(index);
                    component.gameObject.SetActive(true);
                    if (currentProfile.GetCurrentLevelDefinition().IsAchievementUnlocked(index, currentProfile))
                    {
                        component.SetToggleState("ON");
                    }
                    else
                    {
                        component.SetToggleState("OFF");
                    }
                    component.controlIsEnabled = false;
                }
                else
                {
                    gameObject.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Keeps the two roots, continue, purchase and the lock pad in step with the view type.
        /// Locked writes "cost label + formatted price" into the cost text. Unlocked clears that
        /// text and redraws the achievement list for page 0.
        /// </summary>
        private void SetLevelViewType(TrackSelectionHandler.eLevelViewType aLevelViewType)
        {
            levelViewType = aLevelViewType;
            unlockedRoot.SetActive(aLevelViewType == TrackSelectionHandler.eLevelViewType.unlocked);
            lockedRoot.SetActive(aLevelViewType == TrackSelectionHandler.eLevelViewType.locked);
            continueBTN.SetActive(levelViewType == TrackSelectionHandler.eLevelViewType.unlocked);
            purchaseBTN.SetActive(levelViewType == TrackSelectionHandler.eLevelViewType.locked);
            lockPadGO.SetActive(levelViewType == TrackSelectionHandler.eLevelViewType.locked);
            if (levelViewType == TrackSelectionHandler.eLevelViewType.locked)
            {
                costText.Text = Language.Get("char_selection_cost_text") + " " + string.Format(Language.Get("char_selection_btn_cost_exp"), currentProfile.GetCurrentLevelDefinition().Price.ToString("N0", Language.GetCultureForCurrentLanguage()));
            }
            else
            {
                costText.Text = string.Empty;
                UpdateAchievementsList();
            }
        }

        /// <summary>
        /// Builds "unlocked/total" for the current track, for example "3/12".
        /// </summary>
        private string GetAchievementPageText()
        {
            return currentProfile.GetCurrentLevelDefinition().GetAchievementUnlockedCount(currentProfile) + "/" + currentProfile.GetCurrentLevelDefinition().GetAchievementCount();
        }

        /// <summary>
        /// Shows the track's HowToUnlock text in a tips popup with no callback target.
        /// </summary>
        private void OnHowUnlock()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            PopUpController.GetInstance().ShowLargeInfoPopup(currentProfile.GetCurrentLevelDefinition().HowToUnlock, Language.Get(EN_LANG.TIPS_TITLE), null, null, -1L);
        }

        /// <summary>
        /// The player can afford the track when profileEXP minus Price is not negative. For
        /// example, 1000 experience and a price of 1000 gives 0, which passes, while 800 gives -200
        /// and goes to the shop prompt. When affordable, the unlock type picks the confirmation
        /// wording, and any other unlock type does nothing.
        /// </summary>
        private void OnPurchase()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            if (currentProfile.profileEXP - currentProfile.GetCurrentLevelDefinition().Price >= 0L)
            {
                switch (currentProfile.GetCurrentLevelDefinition().UnlockType)
                {
                    case SnowboardLevelDefinition.eUnlockType.progress_or_purchased:
                        PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("text_speed_pass_body"), Language.Get("text_speed_pass"), this, "OnPurchaseConfirm", null, true, (long)currentProfile.GetCurrentLevelDefinition().Price);
                        return;
                    case SnowboardLevelDefinition.eUnlockType.purchased:
                        PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("text_buy_circuit"), Language.Get("popup_confirm_title"), this, "OnPurchaseConfirm", null, true, (long)currentProfile.GetCurrentLevelDefinition().Price);
                        return;
                    default:
                        return;
                }
            }
            else
            {
                // Not enough experience: the buy-money popup sends Yes to OnGoToShopYes and No to
                // OnGoToShopNo.
                PopUpController.GetInstance().ShowPurchaseMoney(this, "OnGoToShopYes", "OnGoToShopNo", (long)currentProfile.GetCurrentLevelDefinition().Price);
            }
        }

        /// <summary>
        /// Logs the choice and then takes the same path as the buy-points button.
        /// </summary>
        private void OnGoToShopYes()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TrackSelectionGoToShopWhenOutOfMoney", "Yes");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GotToShopWhenOutOfMoney.ToString(), dictionary);
            OnBuyPts();
        }

        /// <summary>
        /// After logging, offers a reward video instead of the shop, but only with network access,
        /// a mediation instance and no TV. The popup text includes the mediation controller's
        /// RewardAmount.
        /// </summary>
        private void OnGoToShopNo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TrackSelectionGoToShopWhenOutOfMoney", "No");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_GotToShopWhenOutOfMoney.ToString(), dictionary);
            if (RRApplication.internetReachability != NetworkReachability.NotReachable && RRMediationController.INSTANCE != null && !isTV)
            {
                PopUpController.GetInstance().ShowLargeYesNoPopup(string.Format(Language.Get("reward_popup_sessionresults_desc"), RRMediationController.INSTANCE.RewardAmount), Language.Get("reward_popup_sessionresults_title"), this, "OnWatchVideo", null, false, 0L);
            }
        }

        /// <summary>
        /// Shows "+amount" at once and starts the count-up 3 seconds later through HideCashGain. A
        /// new gain within those 3 seconds replaces the stored amount and restarts the timer, so
        /// only the latest gain is counted up.
        /// </summary>
        private void UpdateCashGain(long amount)
        {
            m_cashGainAmount.Data = (int)amount;
            expSubTextExt.Hide(false);
            expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            base.CancelInvoke("HideCashGain");
            base.Invoke("HideCashGain", 3f);
        }

        /// <summary>
        /// Despite its name, this does not hide anything. It starts the count-up in Update with the
        /// whole gain still left to count.
        /// </summary>
        private void HideCashGain()
        {
            isCalculatingEXP = true;
            amountToRoll = (float)m_cashGainAmount.Data;
        }

        /// <summary>
        /// Every touch this frame overwrites inputPos and isDoubleTapped, so only the last touch in
        /// the list counts. With no touches, the double-tap flag is cleared.
        /// </summary>
        private void Update()
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    inputPos = touch.position;
                    if (touch.tapCount == 2 && touch.phase == TouchPhase.Began)
                    {
                        isDoubleTapped = true;
                    }
                    else
                    {
                        isDoubleTapped = false;
                    }
                }
            }
            else
            {
                isDoubleTapped = false;
            }
            // A double tap inside a box around the visible lock pad, grown by a factor of 2 on
            // each axis and built with the first UI camera, opens the purchase flow just as the
            // purchase button does.
            if (isDoubleTapped && lockPadGO.activeSelf)
            {
                UIButton component = lockPadGO.GetComponent<UIButton>();
                lockBox = GameUtil.CreateRectAroundUIShape(component.GetCenterPoint(), component.width, component.height, 2f, 2f, UIManager.instance.uiCameras[0].camera);
                if (lockBox.Contains(inputPos))
                {
                    OnPurchase();
                }
            }
            if (isCalculatingEXP)
            {
                // The per-frame step is the gain divided by SESSION_TIME_ROLLING_TIME * 60. That
                // takes the rolling time in seconds at 60 frames per second. For example, a gain
                // of 600 with a rolling time of 2 gives 5 per frame over 120 frames.
                incrementEXP = (float)m_cashGainAmount.Data / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60f);
                amountToRoll -= incrementEXP;
                currentEXP += incrementEXP;
                expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), amountToRoll.ToString("N0", Language.GetCultureForCurrentLanguage()));
                // The profile already includes the gain, so the shown total starts at profileEXP
                // minus the gain and rises by currentEXP each frame toward the real value.
                expText.Text = string.Format(Language.Get("profile_exp_text"), (currentProfile.profileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
                PlaySoundById(UISound.GAIN_EXP);
                // When the amount left reaches zero or below, the count-up state is reset and
                // ConfigProfile writes the exact profile total, which removes any float rounding
                // from the per-frame steps.
                if (amountToRoll <= 0f)
                {
                    amountToRoll = 0f;
                    currentEXP = 0f;
                    incrementEXP = 0f;
                    isCalculatingEXP = false;
                    expSubTextExt.SendMessage("Hide", true);
                    ConfigProfile();
                }
            }
        }

        /// <summary>
        /// Logs the spend as a negative resource event, removes the price from profile experience
        /// and records the track as purchased. The full total is rewritten by ConfigProfile after
        /// 1.5 seconds, matching when the "-price" text hides. ShowLevel redraws the track, which
        /// now shows the unlocked view, and achievements are checked against the updated profile.
        /// </summary>
        private void OnPurchaseConfirm()
        {
            PlaySoundById(UISound.PURCHASE_CONFIRM);
            SnowboardAnalyticsHelper.LogResourceEvent((long)(-(long)currentProfile.GetCurrentLevelDefinition().Price), SnowboardAnalyticsHelper.eResourceEventItemType.Track, SnowboardGameDatabase.Instance.GetLevelDefinition(currentProfile.GetCurrentTrack()).LocalyticName);
            currentProfile.RemoveEXP((long)currentProfile.GetCurrentLevelDefinition().Price);
            currentProfile.AddNewLevelPurchase(currentProfile.GetCurrentTrack());
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TrackSelectionTrackPurchased", SnowboardGameDatabase.Instance.GetLevelDefinition(currentProfile.GetCurrentTrack()).LocalyticName);
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_TrackPurchased.ToString(), dictionary);
            ShowPTSDeduction(currentProfile.GetCurrentLevelDefinition().Price);
            base.Invoke("ConfigProfile", 1.5f);
            ShowLevel(currentProfile.GetCurrentTrack());
            CheckAchievementUnlock();
        }

        /// <summary>
        /// Calls IsUnlocked with the profile on the RRAchievement component of every achievement
        /// definition, ignoring the results. It then calls the achievement controller's
        /// GetAchievement.
        /// </summary>
        private void CheckAchievementUnlock()
        {
            foreach (GameObject current in SnowboardGameDatabase.Instance.AchievementDefinitions)
            {
                current.GetComponent<RRAchievement>().IsUnlocked(currentProfile);
            }
            SnowboardAchievementController.instance.GetAchievement();
        }

        /// <summary>
        /// Puts LOCATIONS at y = xOffSet (20) and tweens it back to its saved y with a spring ease.
        /// It puts UI_COMPO at x = 20 and tweens it linearly back to its saved x, both over
        /// simulationTime. It then shows the current track. SetDefaultPos must already have run.
        /// </summary>
        private void ShowTrackInfo()
        {
            locationsGO.transform.localPosition = new Vector3(locationsGO.transform.localPosition.x, xOffSet, locationsGO.transform.localPosition.z);
            iTween.MoveTo(locationsGO, iTween.Hash(new object[]
            {
                "y",
                locationsGOdefaultPos.y,
                "islocal",
                true,
                "time",
                simulationTime,
                "easeType",
                "spring"
            }));
            trackUICompoGO.transform.localPosition = new Vector3(xOffSet, trackUICompoGO.transform.localPosition.y, trackUICompoGO.transform.localPosition.z);
            iTween.MoveTo(trackUICompoGO, iTween.Hash(new object[]
            {
                "x",
                trackUICompoGOdefaultPos.x,
                "islocal",
                true,
                "time",
                simulationTime,
                "easeType",
                "linear"
            }));
            ShowLevel(currentProfile.GetCurrentLevelDefinition().ID);
        }

        /// <summary>
        /// Reads the track's position in the mode's order, using LiteOrder in the lite build and
        /// Order otherwise. It steps forward and wraps to 0 at the end, so with 6 tracks order 5
        /// becomes 0. The profile's current track is set before ShowLevel, which reads it.
        /// </summary>
        private void NextLevel()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int num;
            if (SnowboardConst.APP_TYPE == AppType.lite)
            {
                num = currentProfile.GetCurrentLevelDefinition().LiteOrder;
            }
            else
            {
                num = currentProfile.GetCurrentLevelDefinition().Order;
            }
            int modeLevelCount = SnowboardGameDatabase.Instance.GetModeLevelCount(SnowboardConst.GAME_MODE);
            num = ((num + 1 >= modeLevelCount) ? 0 : (num + 1));
            currentProfile.SetCurrentTrack(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(num, SnowboardConst.GAME_MODE, false).ID);
            ShowLevel(currentProfile.GetCurrentTrack());
            currentIndex = num;
        }

        /// <summary>
        /// Steps backward and wraps to the last index, so order 0 becomes modeLevelCount - 1. The
        /// profile's current track is set before ShowLevel, which reads it.
        /// </summary>
        private void PrevLevel()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int num;
            if (SnowboardConst.APP_TYPE == AppType.lite)
            {
                num = currentProfile.GetCurrentLevelDefinition().LiteOrder;
            }
            else
            {
                num = currentProfile.GetCurrentLevelDefinition().Order;
            }
            int modeLevelCount = SnowboardGameDatabase.Instance.GetModeLevelCount(SnowboardConst.GAME_MODE);
            num = ((num - 1 >= 0) ? (num - 1) : (modeLevelCount - 1));
            currentProfile.SetCurrentTrack(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(num, SnowboardConst.GAME_MODE, false).ID);
            ShowLevel(currentProfile.GetCurrentTrack());
            currentIndex = num;
        }

        /// <summary>
        /// Saves the current track ID on the shared helper and sets HasSelection before loading the
        /// shop scene named by SKATE_SHOP.
        /// </summary>
        private void OnBuyPts()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("TrackSelectionButtonsClicked", "BuyPoints");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.TrackSelection_ButtonClicked.ToString(), dictionary);
            PlaySoundById(UISound.CLICK_SOUND);
            CachedHelper.lastTrackID = currentProfile.GetCurrentTrack();
            CachedHelper.HasSelection = true;
            base.StartCoroutine(LoadLevelByName(SnowboardConst.SKATE_SHOP, true));
        }

        /// <summary>
        /// Hides every location image, then shows the child of LOCATIONS named exactly as the
        /// profile's current track ID. There must be such a child, because the result is used with
        /// no null check. The swipe handler is attached to that image, and the achievement page
        /// goes back to 0.
        /// </summary>
        private void ShowLevel(string trackID)
        {
            GameObject gameObject = null;
            UIButton uIButton = null;
            locationsGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
            gameObject = Utils.FindChildByName(locationsGO, currentProfile.GetCurrentTrack(), false);
            gameObject.SendMessage("Hide", false);
            uIButton = gameObject.GetComponent<UIButton>();
            uIButton.SetInputDelegate(new EZInputDelegate(OnInputChange));
            titleText.Text = currentProfile.GetCurrentLevelDefinition().Name;
            descText.Text = currentProfile.GetCurrentLevelDefinition().HowToUnlockDynamic;
            achievementViewPage = 0;
            achievText.Text = currentProfile.GetCurrentLevelDefinition().GetAchievementUnlockedCount(currentProfile).ToString() + "/" + currentProfile.GetCurrentLevelDefinition().GetAchievementCount().ToString();
            // The lock state comes from the track definition's IsUnlocked for this profile. The
            // trackID argument is written back as the current track only when the track is
            // unlocked.
            SetLevelViewType((!currentProfile.GetCurrentLevelDefinition().IsUnlocked(currentProfile)) ? TrackSelectionHandler.eLevelViewType.locked : TrackSelectionHandler.eLevelViewType.unlocked);
            if (levelViewType == TrackSelectionHandler.eLevelViewType.unlocked)
            {
                currentProfile.SetCurrentTrack(trackID);
            }
        }

        /// <summary>
        /// Records the resting local positions that the ShowTrackInfo tweens return to, so it must
        /// run before those objects are moved.
        /// </summary>
        private void SetDefaultPos()
        {
            scoreBTNdefaultPos = scoreBTN.transform.localPosition;
            locationsGOdefaultPos = locationsGO.transform.localPosition;
            trackUICompoGOdefaultPos = trackUICompoGO.transform.localPosition;
        }

        /// <summary>
        /// Opens the game network's achievements view with no sign-in check, unlike OnHighScore.
        /// </summary>
        private void OnGameCenter()
        {
            RRPlugins.GetInstance().GameNetwork.ShowAchievements();
        }

        protected override void OnGamePadOpen()
        {
            base.OnGamePadOpen();
        }

        /// <summary>
        /// Binds the controller navigate, OK, cancel and device-back events, the popup and tutorial
        /// open and done events, the achievement reward event and, when a mediation controller
        /// exists, the ad and offer events. OnDisableImpl must remove each of these handlers.
        /// </summary>
        protected override void OnEnableImpl()
        {
            RRInput_Old.Instance.BindNavigateEvent(new RRControllerBase.RRControllerNavEvent(OnChangeNavigation));
            RRInput_Old.Instance.BindOkEvent(new RRControllerBase.RRControllerEvent(OnItemSelect));
            RRInput_Old.Instance.BindCancelEvent(new RRControllerBase.RRControllerEvent(OnControllerBack));
            RRInput_Old.Instance.BindDeviceBackEvent(new RRControllerBase.RRControllerEvent(OnControllerBack));
            PopUpController.onPopupOpen += new PopUpController.PopupEventHandler(OnPopupOpen);
            PopUpController.onPopupDone += new PopUpController.PopupEventHandler(OnPopupDone);
            TutorialHandler.onTutorialDone += new TutorialHandler.TutorialEventHandler(OnPopupDone);
            TutorialHandler.onTutorialOpen += new TutorialHandler.TutorialEventHandler(OnPopupOpen);
            SnowboardAchievementController.OnAchievementQueueComplete += new SnowboardAchievementController.AchievementQueueEventHandler(AchievementUnlocked);
            if (RRPlugins.GetInstance().MediationController != null)
            {
                RRMediationController.INSTANCE.videoAdReadyEevent += new Action(HandleVideoAdReady);
                RRMediationController.INSTANCE.videoAdRequestFailedEevent += new Action(HandleVideoAdFailed);
                RRMediationController.INSTANCE.offerRequestFailedEevent += new Action(HandleOfferWallFailed);
                RRMediationController.INSTANCE.offerRequestFinishedEevent += new Action(HandleOfferWallFinished);
                RRMediationController.INSTANCE.videoAdRequestCancelledEvent += new Action(MediationController_videoAdRequestCancelledEvent);
                RRMediationController.INSTANCE.pendingRewardReceivedEvent += new Action(CheckPendingReward);
            }
        }

        /// <summary>
        /// Removing a handler with a new delegate instance works because C# delegates compare equal
        /// by target and method. Controller unbinding is skipped while the application is quitting.
        /// The activity indicator is always turned off.
        /// </summary>
        protected override void OnDisableImpl()
        {
            if (!RRWorldInfo.ApplicationQuitting)
            {
                RRInput_Old.Instance.UnbindNavigateEvent(new RRControllerBase.RRControllerNavEvent(OnChangeNavigation));
                RRInput_Old.Instance.UnbindOkEvent(new RRControllerBase.RRControllerEvent(OnItemSelect));
                RRInput_Old.Instance.UnbindCancelEvent(new RRControllerBase.RRControllerEvent(OnControllerBack));
                RRInput_Old.Instance.UnbindDeviceBackEvent(new RRControllerBase.RRControllerEvent(OnControllerBack));
            }
            PopUpController.onPopupOpen -= new PopUpController.PopupEventHandler(OnPopupOpen);
            PopUpController.onPopupDone -= new PopUpController.PopupEventHandler(OnPopupDone);
            TutorialHandler.onTutorialDone -= new TutorialHandler.TutorialEventHandler(OnPopupDone);
            TutorialHandler.onTutorialOpen -= new TutorialHandler.TutorialEventHandler(OnPopupOpen);
            SnowboardAchievementController.OnAchievementQueueComplete -= new SnowboardAchievementController.AchievementQueueEventHandler(AchievementUnlocked);
            if (RRPlugins.GetInstance().MediationController != null)
            {
                RRMediationController.INSTANCE.videoAdReadyEevent -= new Action(HandleVideoAdReady);
                RRMediationController.INSTANCE.videoAdRequestFailedEevent -= new Action(HandleVideoAdFailed);
                RRMediationController.INSTANCE.offerRequestFailedEevent -= new Action(HandleOfferWallFailed);
                RRMediationController.INSTANCE.offerRequestFinishedEevent -= new Action(HandleOfferWallFinished);
                RRMediationController.INSTANCE.videoAdRequestCancelledEvent -= new Action(MediationController_videoAdRequestCancelledEvent);
                RRMediationController.INSTANCE.pendingRewardReceivedEvent -= new Action(CheckPendingReward);
            }
            RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
        }

        /// <summary>
        /// Converts the raw reward with GetEXPReward before logging and adding it. AddEXP must come
        /// before UpdateProfileExpInfo, because the count-up shows the profile total minus the
        /// gain. It then resumes UI music and shows the banner again.
        /// </summary>
        protected override void HandleUserReward(int reward)
        {
            UISoundController.GetInstance().PlayUIMusic(false);
            SnowboardPlayerProfile snowboardPlayerProfile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
            reward = (int)SnowboardEXPGenerator.GetEXPReward(snowboardPlayerProfile, (long)reward);
            Debug.Log("Received reward of " + reward);
            SnowboardAnalyticsHelper.LogResourceEvent((long)reward, SnowboardAnalyticsHelper.eResourceEventItemType.Reward, "VideoAd");
            snowboardPlayerProfile.AddEXP((long)reward);
            UpdateProfileExpInfo(reward);
            if (RRMediationController.IsVaild())
            {
                RRMediationController.INSTANCE.ShowBannerAd();
            }
        }

        /// <summary>
        /// When the offer wall closes, resumes UI music, checks for a pending reward and shows the
        /// banner again.
        /// </summary>
        public void HandleOfferWallFinished()
        {
            UISoundController.GetInstance().PlayUIMusic(false);
            CheckPendingReward();
            if (RRMediationController.IsVaild())
            {
                RRMediationController.INSTANCE.ShowBannerAd();
            }
        }

        /// <summary>
        /// A cancelled video releases the input lock and the activity indicator, resumes music and
        /// shows the banner again.
        /// </summary>
        private void MediationController_videoAdRequestCancelledEvent()
        {
            UISoundController.GetInstance().PlayUIMusic(false);
            ClearVideoInputLock();
            if (RRMediationController.IsVaild())
            {
                RRMediationController.INSTANCE.ShowBannerAd();
            }
        }

        /// <summary>
        /// Also scheduled 5 seconds after OnWatchVideo, so input is unlocked even when no ad event
        /// arrives in time.
        /// </summary>
        private void ClearVideoInputLock()
        {
            UIManager.instance.UnlockInput(false);
            UIManager.instance.ClearInputLock();
            RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
        }

        public void HandleOfferWallFailed()
        {
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_failed_title"), null, null, false);
        }

        /// <summary>
        /// When the plugin database enables the offer wall, requests an offer and shows a choice
        /// popup that sends the player to OnWatchVideo or OnShowOfferWall. Otherwise it goes
        /// straight to the video.
        /// </summary>
        private void OnMoreExp()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            CheckLocationPermission();
            if (PluginDatabase.Instance.FyberEnabled)
            {
                if (RRMediationController.INSTANCE != null)
                {
                    RRMediationController.INSTANCE.RequestOffer();
                }
                PopUpController.GetInstance().ShowRewardPopup(this, "OnWatchVideo", "OnShowOfferWall");
            }
            else
            {
                OnWatchVideo();
            }
        }

        /// <summary>
        /// With a mediation instance, marks the request, locks input and shows the activity
        /// indicator with a 10-second value. A loaded ad is shown at once. Otherwise the request
        /// waits for the videoAdReady event, which calls HandleVideoAdReady.
        /// </summary>
        private void OnWatchVideo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("GetExpBy", "WatchVideo");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.GetExpClicked.ToString(), dictionary);
            if (RRMediationController.INSTANCE != null)
            {
                m_wantedToWatch = true;
                UIManager.instance.LockInput();
                base.Invoke("ClearVideoInputLock", 5f);
                RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10f);
                if (RRMediationController.INSTANCE.IsVideoAdLoaded())
                {
                    HandleVideoAdReady();
                }
                else
                {
                    RRPlugins.GetInstance().MediationController.RequestRichMedia(true);
                }
            }
        }

        /// <summary>
        /// Logs the choice, stops UI music and opens the offer wall when a mediation instance
        /// exists.
        /// </summary>
        private void OnShowOfferWall()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("GetExpBy", "OfferWall");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.GetExpClicked.ToString(), dictionary);
            UISoundController.GetInstance().StopUIMusic(false);
            if (RRMediationController.INSTANCE != null)
            {
                RRMediationController.INSTANCE.ShowOffer();
            }
        }

        /// <summary>
        /// Stops music, hides the activity indicator and shows the ad, but only for a video the
        /// player asked for.
        /// </summary>
        private void HandleVideoAdReady()
        {
            if (m_wantedToWatch && RRPlugins.GetInstance().MediationController != null)
            {
                m_wantedToWatch = false;
                UISoundController.GetInstance().StopUIMusic(false);
                RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
                RRPlugins.GetInstance().MediationController.ShowVideoAd();
            }
        }

        /// <summary>
        /// For a video the player asked for, releases the input lock, restores music and the
        /// banner, and tells the player that no video is available.
        /// </summary>
        private void HandleVideoAdFailed()
        {
            if (m_wantedToWatch)
            {
                m_wantedToWatch = false;
                ClearVideoInputLock();
                UISoundController.GetInstance().PlayUIMusic(false);
                RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
                if (RRMediationController.IsVaild())
                {
                    RRMediationController.INSTANCE.ShowBannerAd();
                }
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("reward_video_player_novideo"), Language.Get("reward_popup_sessionresults_title"), null, null, false);
            }
        }

        /// <summary>
        /// Converts the achievement's raw value with GetEXPReward. The value passes through an int
        /// cast before the conversion.
        /// </summary>
        private void AchievementUnlocked(int aExpValue)
        {
            expToAdd = (long)aExpValue;
            expToAdd = (long)SnowboardEXPGenerator.GetEXPReward(currentProfile, (long)((int)expToAdd));
            AddAchievementEXPToProfile();
        }

        /// <summary>
        /// Adds the reward to the profile before starting the "+N" display, for the same reason as
        /// in HandleUserReward, and then clears the held amount.
        /// </summary>
        private void AddAchievementEXPToProfile()
        {
            currentProfile.AddEXP(expToAdd);
            UpdateCashGain(expToAdd);
            expToAdd = 0L;
        }

        private void ResetNativepopup()
		{
        }

        private void playerFailedToAuthenticate(string error)
        {
        }

        /// <summary>
        /// Handles swipes on the location image. On release or tap, a drag longer than
        /// LONG_SWIPE_DX changes track: a drag with zero or positive x calls NextLevel and a
        /// negative x calls PrevLevel. For example, a drag of (120, 10) has length about 120.4.
        /// </summary>
        private void OnInputChange(ref POINTER_INFO ptr)
        {
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            {
                Vector3 vector = ptr.devicePos - ptr.origPos;
                Debug.Log(vector + " mag: " + vector.magnitude);
                if (vector.magnitude > SnowboardConst.LONG_SWIPE_DX)
                {
                    if (vector.x >= 0f)
                    {
                        NextLevel();
                    }
                    else
                    {
                        PrevLevel();
                    }
                }
            }
        }

        /// <summary>
        /// Ignores back events that another handler has already marked dirty, and ignores back
        /// while the application is not focused.
        /// </summary>
        private void OnControllerBack(ref eInputEvent evt)
        {
            if (!evt.isDirty && IsApplicationFocused)
            {
                OnBack();
            }
        }

        /// <summary>
        /// Saves the focused entry and deselects it, so controller input does not act on the screen
        /// behind the popup.
        /// </summary>
        private void OnPopupOpen()
        {
            m_lastNav = currentNav;
            ItemDeselect();
        }

        /// <summary>
        /// With a controller active, gives focus back to the saved button if it still exists and is
        /// active in the hierarchy. Otherwise it picks the next available button.
        /// </summary>
        private void OnPopupDone()
        {
            if (RRInput_Old.AnyActiveController())
            {
                if (m_lastNav != null && m_lastNav.owner != null && m_lastNav.owner.activeInHierarchy)
                {
                    SetNavBy(m_lastNav.owner);
                }
                else
                {
                    FindNextNav();
                }
            }
        }

        /// <summary>
        /// Calls the focused entry's callback by method name on this object. The call is made only
        /// when the event is not dirty, the current navigation entry can be used and the
        /// application is focused.
        /// </summary>
        private void OnItemSelect(ref eInputEvent evt)
        {
            if (!evt.isDirty && CanUseCaurrentNav && CanBeActiveNav() && IsApplicationFocused)
            {
                base.SendMessage(currentNav.CallBack);
            }
        }

        /// <summary>
        /// Moves focus to the neighbour in the given direction. Plain buttons are unhighlighted and
        /// highlighted through SetUIControlState, but toggle buttons are not. When both the old and
        /// the new button are toggles, the new one is selected at once through OnItemSelect.
        /// </summary>
        private void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
        {
            if (CanUseCaurrentNav && CanBeActiveNav() && navButtonList.Count > 0 && IsApplicationFocused)
            {
                UIButtonNavigation uIButtonNavigation = GetNavigationObject(currentNav.owner, direction);
                if (uIButtonNavigation != null)
                {
                    UIStateToggleBtn component = currentNav.owner.GetComponent<UIStateToggleBtn>();
                    if (component)
                    {
                    }
                    else
                    {
                        SetUIControlState(currentNav.owner, false);
                    }
                    currentNav = uIButtonNavigation;
                    UIStateToggleBtn component2 = currentNav.owner.GetComponent<UIStateToggleBtn>();
                    if (component2)
                    {
                        if (component)
                        {
                            OnItemSelect(ref evt);
                        }
                    }
                    else
                    {
                        SetUIControlState(currentNav.owner, true);
                    }
                }
                else
                {
                    // No neighbour in that direction: focus stays where it is and only a debug
                    // message is printed.
                    MonoBehaviour.print("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
                }
            }
        }
    }
}
