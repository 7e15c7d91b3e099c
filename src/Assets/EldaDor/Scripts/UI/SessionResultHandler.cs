/*
 * Drives the results screen shown after a snowboard session. Start finds named children of the
 * loaded prefab and fills the profile, button, match-result, record and stat panels from the
 * previous game's results. It then starts a chain: OnSessionInfoDone → CheckNewHighScore →
 * CheckObjective → CheckTrackUnlock → CheckAchievement → InitSimulation → StartSimulation. Each
 * step either calls the next directly or passes it by name as a popup callback. StartSimulation
 * begins a per-frame career roll-up in Update; FinishCalculation ends it, adds the EXP gain to the
 * profile and hands the amount to UpdateCashGain for an EXP counter roll. Input, popup, social,
 * recorder and ad events are bound in OnEnableImpl and removed in OnDisableImpl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelneFen;
using TelneFen.Support;
using EldaDor.LegacyInput;
using RRMediation;
using RRPlugin;
using EldaDor.UI;
using UnityEngine;

namespace EldaDor.UI
{
    /// <summary>
    /// Members used here but not declared in this class, such as prefabGO, prefabName, currentNav,
    /// navButtonList, AddNavButton, PlaySoundById and LoadLevelByName, come from UIController.
    /// </summary>
    public class SessionResultHandler : UIController
    {
        private int rollingSpeed = 10000;
        /// <summary>
        /// Starts true. While it is true, Continue, Exit, Character and Board stop the roll-up
        /// instead of leaving the screen. It is cleared by OnButtonStopSimulation,
        /// FinishCalculation and InitSimulation's already-consumed branch.
        /// </summary>
        private bool isSimulating = true;
        /// <summary>
        /// Main player's saved profile, cast once in Start; career points, EXP, high scores and
        /// session counters are all written to it.
        /// </summary>
        private SnowboardPlayerProfile currentProfile;
        /// <summary>
        /// Keeps SaveParseData to a single call even when FinishCalculation runs more than once,
        /// for example once from a button press and once from the end of the Update roll.
        /// </summary>
        private bool didSendParseData = false;
        /// <summary>
        /// Last EXP gain handed to UpdateCashGain, stored as an int. Both EXP counter rolls in
        /// Update read it to work out their start value and per-frame step.
        /// </summary>
        private SecuredInt m_cashGainAmount = new SecuredInt();

        /// <summary>
        /// Filled by UpdateUnlockedObjectives with the objectives this session unlocked.
        /// CheckObjective takes one item per popup, so it is empty by the time the chain moves on
        /// to CheckTrackUnlock.
        /// </summary>
        private Queue<RRAchievement> unlockedObjectives = new Queue<RRAchievement>();

        /// <summary>
        /// Panel roots found by name in Start. The RECORD and STAT roots each hold a BOARDERCROSS
        /// and an OTHER child; ConfigRecord and ConfigStat deactivate whichever child does not
        /// match the game mode.
        /// </summary>
        private GameObject profileGO = null;
        private GameObject buttonsGO = null;
        private GameObject mmResultGO = null;
        private GameObject recordGO = null;
        private GameObject recordBoardercrossGO = null;
        private GameObject recordOtherGO = null;
        private GameObject statGO = null;
        private GameObject statBoardercrossGO = null;
        private GameObject statOtherGO = null;
        private GameObject _kamcord;

        private GameObject expGlowOther = null;
        private GameObject expGlowBoardercross = null;

        private UIButton boardBtn = null;
        private UIButton charBtn = null;
        private UIButton exitBtn = null;
        private UIButton lbBtn = null;

        /// <summary>
        /// m_userSharedTwitter limits the Twitter sharing reward to one per visit to this screen,
        /// on top of the per-profile HasTwitterPosted flag.
        /// </summary>
        private bool m_userSharedFacebook = false;
        private bool m_userSharedTwitter = false;

        /// <summary>
        /// The "+N" EXP label beside the profile EXP total. ConfigProfile empties and hides it;
        /// UpdateCashGain shows it; both EXP rolls in Update rewrite it.
        /// </summary>
        private SpriteText expTextExt;

        /// <summary>
        /// bonusTotalEXP is rebuilt as objective + achievement + daily-reward EXP whenever
        /// CurrentExpGain or FinishCalculation runs. The three parts come from
        /// UpdateUnlockedObjectives, OnAchievementUnlocked and OnSessionInfoDone.
        /// </summary>
        private long bonusTotalEXP;
        private long bonusAchievementEXP;
        private long bonusDailyRewardEXP;
        private long bonusObjectiveEXP;
        /// <summary>
        /// Makes UpdateUnlockedObjectives run only once. Without it, every read of CurrentExpGain
        /// would clear and refill the objective queue and log the analytics events again.
        /// </summary>
        private bool updateUnlockedObjectivesDone = false;

        private List<int> expValue = new List<int>();

        private GameObject continueBTN = null;
        private GameObject scoreBTN = null;
        private UIButton buyPtsBTN = null;

        private UIButton m_fbButton = null;
        private UIButton m_twButton = null;
        private UIButton m_emailButton = null;

        /// <summary>
        /// Career roll-up state. m_increment is the amount added per frame, m_timeLeft counts
        /// elapsed seconds against the rolling time, and m_currentValue is the number currently
        /// shown.
        /// </summary>
        private float m_increment;
        private float m_timeLeft;
        private float m_currentValue;
        private bool m_isCalculating;
        private bool m_didOffset;
        /// <summary>
        /// State of the time-limited EXP roll that RollEXPTotal sets up and the third block of
        /// Update advances.
        /// </summary>
        private float m_incrementEXP;
        private float m_timeLeftEXP;
        private float m_currentValueEXP;
        private float m_currentAddValueEXP;
        private bool m_isCalculatingEXP;

        private SpriteText rTitleText;
        private SpriteText bestComboText;
        private SpriteText longAirText;
        private SpriteText longAirTextExt;
        private SpriteText longGrabText;
        private SpriteText longGrabTextExt;
        private SpriteText longSlideText;
        private SpriteText longSlideTextExt;
        private SpriteText numTrickText;
        private SpriteText trickBailedText;
        private SpriteText trickLandedText;
        private SpriteText totalTimeText;
        private SpriteText timeLeftText;
        private SpriteText flagsMissedText;
        private TextMesh flagsMissedTextMesh;
        private TextMesh flagsMissedLabelTextMesh;
        private SpriteText trickBailedBCText;
        private SpriteText trickLandedBCText;
        private SpriteText topSpeedText;
        private SpriteText topSpeedTextExt;
        private SpriteText totalAirTimeText;
        private SpriteText totalAirTimeTextExt;
        private SpriteText totalBoostTimeText;
        private SpriteText totalBoostTimeTextExt;
        private SpriteText sTitleText;
        private SpriteText careerText;
        /// <summary>
        /// careerText is reassigned several times in ConfigRecord. It ends on the career-total
        /// label, which InitSimulation, Update and FinishCalculation then rewrite. gainText is the
        /// session gain label.
        /// </summary>
        private SpriteText gainText;
        private SpriteText totalText;
        private SpriteText baseScoreText;
        private SpriteText flagPenaltyText;
        private TextMesh flagPenaltyTextMesh;
        private TextMesh flagPenaltyTextMeshExt;

        /// <summary>
        /// Doubles the level gain in every gain calculation. OnSessionInfoDone or InitSimulation
        /// sets it for private multiplayer matches. ConfigRecord runs in Start before either of
        /// them, so the gain text it writes is not doubled; InitSimulation or FinishCalculation
        /// overwrite that text later.
        /// </summary>
        private bool isPrivateMatchComplete;
        /// <summary>
        /// Career points before this session's score is added. OnSessionInfoDone captures it, and
        /// RollCareerTotal counts up from it. It stays 0 when the results were already consumed.
        /// </summary>
        private long cachedCareerTotal;
        /// <summary>
        /// Level definition found by the previous game's scene name. It supplies the level ID for
        /// high scores, the leaderboard ID and the name used in share messages.
        /// </summary>
        private SnowboardLevelDefinition lbLevel;
        /// <summary>
        /// ConfigProfile leaves this pointing at the profile EXP total label, which the EXP rolls
        /// in Update rewrite every frame.
        /// </summary>
        private SpriteText spText;

        /// <summary>
        /// Walks the previous game's PlayerStateList on every access and returns the first entry
        /// that is not remote. The entry is cast with as, so a non-matching type gives null. An
        /// empty or all-remote list also gives null.
        /// </summary>
        public SnowboardPlayerResults LocalPlayerResults
        {
            get
            {
                foreach (var state in RRWorldInfo.Instance.previousGameResults.PlayerStateList)
                {
                    if (false == state.isRemote)
                    {
                        return state as SnowboardPlayerResults;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the first remote entry in the previous game's player list. The multiplayer
        /// result text, opponent stats and share messages read it, always after checking GAME_TYPE.
        /// </summary>
        public SnowboardPlayerResults RemotePlayerResults
        {
            get
            {
                foreach (var state in RRWorldInfo.Instance.previousGameResults.PlayerStateList)
                {
                    if (true == state.isRemote)
                    {
                        return state as SnowboardPlayerResults;
                    }
                }

                Debug.LogError("MISSING REMOTE PLAYER");
                return new SnowboardPlayerResults("SNOWRIDER01", true, 231, 101, 3, 2, 5f, 5f, 5f, true, 0f, 0f, 0, 0f, 0f, 0f, 0, 0, 0);
            }
        }

        /// <summary>
        /// The game state and prefabName are set before base.Awake runs, so any use of them inside
        /// the base call sees the new values.
        /// </summary>
        public override void Awake()
        {
            SnowboardConst.GAME_STATE = GameState.UI;
            prefabName = "SESSION_RESULT_";

            base.Awake();
        }

        // Use this for initialization
        public override void Start()
        {
            // base.Start runs first because every lookup below starts from prefabGO.
            base.Start();

            // If a network session is still connected, disconnect now and clear the network
            // interface, pending game and remote players one second later through DelayedCleanup,
            // called by name with Invoke.
            if (RRWorldInfo.Instance.HasNetworkConnected)
            {
                RRWorldInfo.Instance.MultiplayerInterface.Disconnect();
                Invoke("DelayedCleanup", (float)1);
            }

            // The profile and lbLevel must be set before the Config* calls, because the labels and
            // button rules read from them.
            currentProfile = (SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile;
            lbLevel = SnowboardGameDatabase.Instance.GetLevelDefinationBySceneName(RRWorldInfo.Instance.previousGameResults.levelName);

            profileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO");
            buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS");
            mmResultGO = Utils.FindChildByName(prefabGO, "MM_RESULT");
            recordGO = Utils.FindChildByName(prefabGO, "RECORD");
            statGO = Utils.FindChildByName(prefabGO, "STAT");

            recordBoardercrossGO = Utils.FindChildByName(recordGO, "BOARDERCROSS");
            recordOtherGO = Utils.FindChildByName(recordGO, "OTHER");
            statBoardercrossGO = Utils.FindChildByName(statGO, "BOARDERCROSS");
            statOtherGO = Utils.FindChildByName(statGO, "OTHER");
            expGlowBoardercross = Utils.FindChildByName(recordGO, "EXP_GLOW_BC");
            expGlowOther = Utils.FindChildByName(recordGO, "EXP_GLOW");
            
            // All Config* calls must finish before OnSessionInfoDone. That method can reach
            // InitSimulation in the same call, and InitSimulation writes to gainText and
            // careerText, which ConfigRecord assigns. UpdateCashGain and Update likewise need
            // expTextExt and spText from ConfigProfile.
            ConfigProfile();
            ConfigButtons();
            ConfigMMResult();
            ConfigRecord();
            ConfigStat();

            // Fills the objective queue and objective bonus before the popup chain starts, so
            // CheckObjective has items to dequeue. Later calls from CurrentExpGain do nothing.
            UpdateUnlockedObjectives();

            // The session-info popup appears once per profile, because the shown flag is saved on
            // the profile, and only when both Facebook and Twitter are enabled. Otherwise the
            // chain starts at once. With the popup, OnSessionInfoDone is passed by name and runs
            // when the popup closes.
            if (RRPlugin.PluginDatabase.Instance.FacebookEnabled && RRPlugin.PluginDatabase.Instance.TwitterEnabled && !currentProfile.GetHasShownSessionInfo())
            {
                currentProfile.SetHasShownSessionInfo(true);
                // On the TV-device branch the shown flag is still set but no popup appears, so the
                // chain starts immediately.
                if (!RREtcetera.IsGoogleTV())
                {
                    PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_session_info_text_twitter"), Language.Get(EN_LANG.TIPS_TITLE), this, "OnSessionInfoDone", -1);
                } else
                {
                    OnSessionInfoDone();
                }
            }
            else
            {
                OnSessionInfoDone();
            }


            // When online, a SessionConnection=Online event is logged and any stored offline
            // analytics are synced. When offline, the OfflineSessions counter in PlayerPrefs goes
            // up by one (for example 2 becomes 3) and is saved right away.
            if (RRPlugin.RRApplication.internetReachability != NetworkReachability.NotReachable)
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("SessionConnection", "Online");
                RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.SessionConnection.ToString(), data);

                SnowboardPluginHandler.GetInstance.SyncOfflineSessionsAnalytics();
            }
            else
            {
                int offlineSessionCounter = PlayerPrefs.GetInt("OfflineSessions", 0);
                offlineSessionCounter += 1;
                PlayerPrefs.SetInt("OfflineSessions", offlineSessionCounter);
                PlayerPrefs.Save();
            }

            // On overscan devices, the exit, character, board and leaderboard buttons are moved up
            // and the leaderboard button is moved right, inside the overscan area as seen by
            // UI_Camera. The title and bottom bar are then adjusted for TV.
            if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            {

                Camera leftCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
                string googleBTN = "BUTTONS/BTN_LB_GOOGLE";

                string[] moveUp =
                {
                    "BUTTONS/BTN_EXIT",
                    "BUTTONS/BTN_CHAR",
                    "BUTTONS/BTN_BOARD",
                    googleBTN
                };

                string[] moveRight =
                {
                    googleBTN
                };
                
                RROverscanUtils.MoveRendererGroupInsideOverscan(leftCamera, moveUp, moveRight,eOverscanAxis.XY);

                AdaptTitleForTV();
                AdaptBottomBarForTV();

            }

            // In lite builds on non-TV devices with a usable mediation controller, the top black
            // bar and title are hidden. Large devices then show a banner; other devices lock
            // mediation auto-update and close the banner.
            if ((int)SnowboardConst.APP_TYPE == (int)AppType.lite && !isTV && RRMediation.RRMediationController.IsVaild())
            {
                prefabGO.transform.FindChild("BG_LAYER/BLACK_TOP").gameObject.SetActive(false);
                prefabGO.transform.FindChild("BG_LAYER/TITLE_TEXT").gameObject.SetActive(false);
                
                if (RREtcetera.isLargeDevice())
                {
                    RRMediationController.INSTANCE.ShowBannerAd();
                }
                else
                {
                    RRMediation.RRMediationController.INSTANCE.LockAutoUpdate();
                    RRMediation.RRMediationController.INSTANCE.CloseBannerAd();
                }
            }
        }

        /// <summary>
        /// Called by Invoke one second after Disconnect in Start. It clears the network interface
        /// and pending game and removes remote players from the world.
        /// </summary>
        private void DelayedCleanup()
        {
            RRWorldInfo.Instance.ClearNetworkInterface();
            RRWorldInfo.Instance.SetPendingGame(null);
            RRWorldInfo.Instance.RemoveRemotePlayers();
        }
        
        
        /// <summary>
        /// Accept callback of the reward popup opened in ShowAd. It logs the acceptance and swaps
        /// the banner for the video ad. The reward itself is credited in HandleUserReward.
        /// </summary>
        void OnShowVideoAd()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("Offer", "Accepted");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.RewardVideo.ToString(), data);
            
            if (RRMediation.RRMediationController.IsVaild())
            {
                RRMediation.RRMediationController.INSTANCE.CloseBannerAd();
                RRMediation.RRMediationController.INSTANCE.ShowVideoAd();
            }
        }

        /// <summary>
        /// Decline callback of the reward popup. ShowAd also calls it directly when no video is
        /// offered. offerState is true only after the popup was shown, so "Declined" is logged only
        /// for a real refusal. A full-screen ad is then tried, with the medium full-screen ad as
        /// fallback when that returns false.
        /// </summary>
        void OnDontShowVideoAd()
        {
            if (offerState)
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Offer", "Declined");
                RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.RewardVideo.ToString(), data);
            }

            if (RRMediation.RRMediationController.IsVaild())
            {
                RRMediation.RRMediationController.INSTANCE.CloseBannerAd();

                bool showedRewardedVideo = RRMediation.RRMediationController.INSTANCE.ShowFullScreenAd();

                if (false == showedRewardedVideo)
                {
                    RRMediation.RRMediationController.INSTANCE.ShowFullScreenMediumAd();
                }
                
            }
        }

        void UnlockInputInTime()
        {
            UIManager.instance.ClearInputLock();
        }

        /// <summary>
        /// Runs once per screen. Each unlocked objective name from the local results is looked up
        /// in the profile's current level definition. Its EXPValue is added to the bonus, the
        /// objective is queued for a popup and a resource event is logged; unknown names are logged
        /// and skipped.
        /// </summary>
        void UpdateUnlockedObjectives() 
        {
            if (updateUnlockedObjectivesDone)
                return;

            updateUnlockedObjectivesDone = true;
            unlockedObjectives.Clear();

            bonusObjectiveEXP = 0;

            // With no unlocked objectives, bonusObjectiveEXP stays 0 and the queue stays empty.
            if (LocalPlayerResults.UnlockedObjectiveCount > 0)
            {
                foreach (string objectiveName in LocalPlayerResults.unlockedObjectives)
                {
                    RRAchievement objective = currentProfile.GetCurrentLevelDefinition().GetAchievementByName(objectiveName);
                    if (objective != null)
                    {
                        bonusObjectiveEXP += objective.EXPValue;
                        unlockedObjectives.Enqueue(objective);
                        SnowboardAnalyticsHelper.LogResourceEvent(objective.EXPValue, SnowboardAnalyticsHelper.eResourceEventItemType.Objective,objectiveName);
                    }
                    else
                    {
                        Debug.LogError("Invalid objective name for this level:" + objectiveName);
                    }
                }

                // The sum is scaled once, not per objective. For example, objectives worth 500 and
                // 250 pass 750 to GetEXPReward. CheckObjective's popups show each raw EXPValue,
                // not the scaled share.
                bonusObjectiveEXP = SnowboardEXPGenerator.GetEXPReward(currentProfile, bonusObjectiveEXP);
            }
        }

        /// <summary>
        /// Every handler bound here has a matching removal in OnDisableImpl. Mediation handlers are
        /// added only if the mediation instance exists at enable time.
        /// </summary>
        protected override void OnEnableImpl()
        {
            RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
            RRInput_Old.Instance.BindOkEvent(OnItemSelect);
            RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
            RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);

            PopUpController.onPopupOpen += OnPopupOpen;
            PopUpController.onPopupDone += OnPopupDone;

            SnowboardAchievementController.OnAchievementQueueComplete += OnAchievementUnlocked;

            RRPlugin.RRTwitter.OnLoginSucceededEvent += twitterLogin;
            RRPlugin.RRTwitter.OnRequestDidFinishEvent += twitterPostSucceeded;
            RRPlugin.RRTwitter.OnRequestDidFailEvent += twitterPostFailed;

            RRPlugin.RRMail.OnEmailSharedSucceededEvent += mailPostSucceeded;
            RRPlugin.RRMail.OnEmailSharedFailedEvent += mailPostFailed;

            RRPlugin.RRRecorder.OnRecorderHideEvent += OnRecorderViewClosed;
            RRPlugin.RRRecorder.OnUploadStartedEvent += OnUploadStarted;

            SoltaTroNetwork.OnLoggedInEvent += playerAuthenticated;

            if (RRMediation.RRMediationController.INSTANCE != null)
            {
                RRMediation.RRMediationController.INSTANCE.videoAdRequestCancelledEvent += MediationController_videoAdRequestCancelledEvent;
                RRMediation.RRMediationController.INSTANCE.videoAdRequestFailedEevent += MediationController_videoAdRequestFailedEevent;
                RRMediation.RRMediationController.INSTANCE.fullscreenAdClosedEvent += MediationController_fullscreenAdClosedEvent;
                RRMediation.RRMediationController.INSTANCE.getBannerTypeForScene += INSTANCE_getBannerTypeForScene;
            }
        }

        /// <summary>
        /// Back and cancel act like the Exit button, so during the roll they end the simulation
        /// instead of leaving. They are ignored if another handler already marked the event, a
        /// popup is open over this screen, or UI input is blocked.
        /// </summary>
        void OnControllerBack(ref eInputEvent evt)
        {
            if (!evt.isDirty && !isLocalPopupOpen && !UIManager.instance.blockInput)
            {
                OnExit();
            }
        }

        void mailPostSucceeded()
        {
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get(EN_LANG.EMAIL_SENT), Language.Get(EN_LANG.SUCCESSFUL_TEXT), this, null, false);
        }

        void mailPostFailed(string error)
        {
            PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(EN_LANG.EMAIL_WARNING), Language.Get(EN_LANG.WARNING_TEXT), this, null);
        }

        /// <summary>
        /// OnTwitter calls Login when the user is not logged in. On the login success event, the
        /// status is posted here, so one tap both logs in and posts.
        /// </summary>
        void twitterLogin(string username)
        {
            RRPlugin.RRPlugins.GetInstance().Twitter.PostStatusUpdate(GetSocialTwitterMSG());
        }

        /// <summary>
        /// The request-finished event leads to twitterPost, which decides whether the share earns a
        /// reward.
        /// </summary>
        void twitterPostSucceeded(object args)
        {
            twitterPost();
        }

        void twitterPostFailed(string error)
        {
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get(EN_LANG.TW_POST_FAILED), Language.Get(EN_LANG.FAILED_TEXT), this, null, false);
        }

        /// <summary>
        /// A share earns a reward only once per visit, only once per profile and only for a
        /// completed match. Otherwise a plain success popup is shown.
        /// </summary>
        void twitterPost()
        {
            RRDebug.Log("Successfully posted to Twitter", null);

            if (!m_userSharedTwitter && RRWorldInfo.Instance.previousGameResults.isMatchComplete && !currentProfile.HasTwitterPosted)
            {
                // Base reward of 1000 before GetEXPReward scaling. The scaled amount is added to
                // the profile first, then passed to UpdateCashGain. Because EXP was already added,
                // the counter roll starts at profileEXP minus the gain and counts up to the new
                // total.
                long twitterReward = 1000;
                m_userSharedTwitter = true;
                currentProfile.HasTwitterPosted = true;

                twitterReward = SnowboardEXPGenerator.GetEXPReward(currentProfile, twitterReward);
                SnowboardAnalyticsHelper.LogResourceEvent(twitterReward, SnowboardAnalyticsHelper.eResourceEventItemType.Reward, "Twitter");
                currentProfile.AddEXP(twitterReward);
                UpdateCashGain(twitterReward);

                string msg = string.Format(Language.Get("record_share_reward_earn"), twitterReward);
                PopUpController.GetInstance().ShowLargeInfoPopup(msg, Language.Get("text_reward"), null, null);
            }
            else
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get(EN_LANG.TW_POST_DONE), Language.Get(EN_LANG.SUCCESSFUL_TEXT), this, null, false);
            }
        }

        /// <summary>
        /// Subscribed to the achievement controller's queue-complete event. It continues the chain
        /// that CheckAchievement left with GetAchievement. The scaled value replaces any earlier
        /// achievement bonus rather than adding to it.
        /// </summary>
        void OnAchievementUnlocked(int aExpValue)
        {
            bonusAchievementEXP = aExpValue;
            bonusAchievementEXP = SnowboardEXPGenerator.GetEXPReward(currentProfile, bonusAchievementEXP);

            InitSimulation();
           
        }

        /// <summary>
        /// Input unbinding is skipped while the application is quitting, but the static and plugin
        /// events are still removed.
        /// </summary>
        protected override void OnDisableImpl()
        {
            if (!RRWorldInfo.ApplicationQuitting)
            {
                RRInput_Old.Instance.UnbindNavigateEvent(OnChangeNavigation);
                RRInput_Old.Instance.UnbindOkEvent(OnItemSelect);
                RRInput_Old.Instance.UnbindCancelEvent(OnControllerBack);
                RRInput_Old.Instance.UnbindDeviceBackEvent(OnControllerBack);
            }

            PopUpController.onPopupOpen -= OnPopupOpen;
            PopUpController.onPopupDone -= OnPopupDone;

            SnowboardAchievementController.OnAchievementQueueComplete -= OnAchievementUnlocked;

            RRPlugin.RRTwitter.OnLoginSucceededEvent -= twitterLogin;
            RRPlugin.RRTwitter.OnRequestDidFinishEvent -= twitterPostSucceeded;
            RRPlugin.RRTwitter.OnRequestDidFailEvent -= twitterPostFailed;

			RRPlugin.RRMail.OnEmailSharedSucceededEvent -= mailPostSucceeded;
			RRPlugin.RRMail.OnEmailSharedFailedEvent -= mailPostFailed;

			RRPlugin.RRRecorder.OnRecorderHideEvent -= OnRecorderViewClosed;
            RRPlugin.RRRecorder.OnUploadStartedEvent -= OnUploadStarted;

            RRPlugin.SoltaTroNetwork.OnLoggedInEvent -= playerAuthenticated;


            // In lite builds, leaving this screen closes any full-screen ad and brings the banner
            // back.
            if ((int)SnowboardConst.APP_TYPE == (int)AppType.lite && RRMediation.RRMediationController.IsVaild())
            {
                RRMediation.RRMediationController.INSTANCE.CloseFullScreenAd();
                RRMediation.RRMediationController.INSTANCE.ShowBannerAd();
            }

            if (RRMediation.RRMediationController.INSTANCE != null)
            {
                RRMediation.RRMediationController.INSTANCE.videoAdRequestCancelledEvent -= MediationController_videoAdRequestCancelledEvent;
                RRMediation.RRMediationController.INSTANCE.videoAdRequestFailedEevent -= MediationController_videoAdRequestFailedEevent;
                RRMediation.RRMediationController.INSTANCE.fullscreenAdClosedEvent -= MediationController_fullscreenAdClosedEvent;
                RRMediation.RRMediationController.INSTANCE.getBannerTypeForScene -= INSTANCE_getBannerTypeForScene;
            }
        }

        /// <summary>
        /// Credits a video-ad reward. The amount is scaled by GetEXPReward and truncated to int,
        /// then logged, added to the profile and shown through UpdateProfileExpInfo's label refresh
        /// and popup. Music resumes and the banner comes back.
        /// </summary>
        protected override void HandleUserReward(int reward)
        {
            UISoundController.GetInstance().PlayUIMusic(false);
            SnowboardPlayerProfile profile = (SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile;
            reward = (int)SnowboardEXPGenerator.GetEXPReward(profile, reward);
            Debug.Log("Received reward of " + reward);

            SnowboardAnalyticsHelper.LogResourceEvent(reward, SnowboardAnalyticsHelper.eResourceEventItemType.Reward, "VideoAd");

            profile.AddEXP(reward);

            UpdateProfileExpInfo(reward);

            if (RRMediation.RRMediationController.IsVaild())
            {
                RRMediation.RRMediationController.INSTANCE.ShowBannerAd();
            }
        }

        /// <summary>
        /// Answers the mediation controller's banner-size query. TV devices and small devices get
        /// FULLSCREEN; only large non-TV devices get MEDIUM_RECTANGLE.
        /// </summary>
        private eSceneAdSize INSTANCE_getBannerTypeForScene()
        {
            if (isTV)
            {
                return eSceneAdSize.FULLSCREEN;
            }
            else if (RREtcetera.isLargeDevice())
            {
                return eSceneAdSize.MEDIUM_RECTANGLE;
            }
            else
            {
                return eSceneAdSize.FULLSCREEN;
            }
        }

        /// <summary>
        /// Resumes the UI music that OnKamcord paused before opening the sharing modal.
        /// </summary>
        private void OnRecorderViewClosed()
        {
            Debug.Log("OnRecorderViewClosed");
            UISoundController.GetInstance().PlayUIMusic(false);
        }

        /// <summary>
        /// The uploaded flag lives on the menu helper, not on this screen. ConfigButtons checks it,
        /// so the share-video button stays hidden when the results screen is built again. It is
        /// also hidden now.
        /// </summary>
        private void OnUploadStarted(int aVideoID)
        {
            SnowboardMenuHelper.Instance.SessionResultHandlerHelper.didUploadSessionVideo = true;
            if (_kamcord != null)
            {
                _kamcord.SetActive(false);
            }
        }

        /// <summary>
        /// Video cancelled: releases the input lock, resumes music and restores the banner.
        /// </summary>
        private void MediationController_videoAdRequestCancelledEvent()
        {
            ClearVideoInputLock();

            UISoundController.GetInstance().PlayUIMusic(false);

            if (RRMediation.RRMediationController.IsVaild())
            {
                RRMediation.RRMediationController.INSTANCE.ShowBannerAd();
            }

        }
        /// <summary>
        /// Full-screen ad closed: same steps as a cancelled video, banner included.
        /// </summary>
        private void MediationController_fullscreenAdClosedEvent()
        {
            ClearVideoInputLock();

            UISoundController.GetInstance().PlayUIMusic(false);

            if (RRMediation.RRMediationController.IsVaild())
            {
                RRMediation.RRMediationController.INSTANCE.ShowBannerAd();
            }
        }

        /// <summary>
        /// Video failed: releases input and resumes music but does not restore the banner.
        /// </summary>
        private void MediationController_videoAdRequestFailedEevent()
        {
            ClearVideoInputLock();

            UISoundController.GetInstance().PlayUIMusic(false);
        }

        /// <summary>
        /// Releases the input lock taken around ad playback and resumes UI music.
        /// </summary>
        private void ClearVideoInputLock()
        {
            UIManager.instance.UnlockInput(false);
            UIManager.instance.ClearInputLock();
            
            UISoundController.GetInstance().PlayUIMusic(false);
        }

        /// <summary>
        /// Writes the player name and EXP total labels and resets the "+N" label to empty and
        /// hidden. It runs in Start, after a rename and when an EXP roll ends, so the final exact
        /// total replaces the rolled value. spText ends on the PTS label.
        /// </summary>
        void ConfigProfile()
        {
            GameObject profileChildGO = null;
            profileChildGO = Utils.FindChildByName(profileGO, "NAME");
            spText = profileChildGO.GetComponent<SpriteText>();
            spText.Text = String.Format(Language.Get("profile_name_text"), currentProfile.GetPlayerName());

            profileChildGO = Utils.FindChildByName(profileGO, "PTS");
            spText = profileChildGO.GetComponent<SpriteText>();
            spText.Text = String.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));

            profileChildGO = Utils.FindChildByName(profileGO, "EXP");
            expTextExt = profileChildGO.GetComponent<SpriteText>();
            expTextExt.Text = string.Empty;
            expTextExt.SendMessage("Hide", true);

            FontBumpEffect bp = profileChildGO.AddComponent<FontBumpEffect>();
            bp.m_looping = true;
            bp.m_direction = FontBumpEffect.eBumpDirection.ALL;
            bp.m_bumpScale = 0.1f;
            bp.m_totalBumpTime = 0.5f;
        }

        /// <summary>
        /// Refreshes only the name label, using the same format string as ConfigProfile.
        /// </summary>
        protected override void ChangeNameText(string nameText)
        {
            GameObject profileChildGO = null;
            SpriteText spriteText = null;

            profileChildGO = Utils.FindChildByName(profileGO, "NAME");
            spriteText = profileChildGO.GetComponent<SpriteText>();
            spriteText.Text = String.Format(Language.Get("profile_name_text"), nameText);
        }

        /// <summary>
        /// The caller has already added the EXP to the profile, so the PTS label is rebuilt from
        /// profileEXP. The popup shows only the amount just earned.
        /// </summary>
        protected override void UpdateProfileExpInfo(int exp)
        {
            GameObject profileChildGO = null;
            SpriteText spriteText = null;

            profileChildGO = Utils.FindChildByName(profileGO, "PTS");
            spriteText = profileChildGO.GetComponent<SpriteText>();
            spriteText.Text = String.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
            PopUpController.GetInstance().ShowSmallInfoPopup(String.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, string.Empty, false);
        }

        /// <summary>
        /// Wires each button for touch by naming the method this script should run, then builds the
        /// controller navigation graph. Local references to hidden buttons are set to null, so
        /// hidden buttons appear as null entries in the neighbour arrays passed to AddNavButton.
        /// </summary>
        void ConfigButtons()
        {
            GameObject btnGO = null;
            UIButton uiButton = null;

            btnGO = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE");
            uiButton = btnGO.GetComponent<UIButton>();
            uiButton.scriptWithMethodToInvoke = this;
            uiButton.methodToInvoke = "OnContinue";
            uiButton.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
            continueBTN = btnGO;

            btnGO = Utils.FindChildByName(recordGO, "BTN_FB");
            uiButton = btnGO.GetComponent<UIButton>();
            uiButton.scriptWithMethodToInvoke = this;
            uiButton.methodToInvoke = "OnFB";
            m_fbButton = uiButton;
            GameObject facebookBTN = btnGO;
            facebookBTN = null;

            btnGO.SetActive(false);

            if (!RRPlugin.PluginDatabase.Instance.FacebookEnabled)
            {
                btnGO.SetActive(false);
                facebookBTN = null;
            }

            btnGO = Utils.FindChildByName(recordGO, "BTN_MAIL");
            uiButton = btnGO.GetComponent<UIButton>();
            uiButton.scriptWithMethodToInvoke = this;
            uiButton.methodToInvoke = "OnMail";
            m_emailButton = uiButton;
            GameObject mailBTN = btnGO;
            if (!RRPlugin.PluginDatabase.Instance.MailEnabled)
            {
                btnGO.SetActive(false);
                mailBTN = null;
            }

            if (RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
            {
                mailBTN = null;
                btnGO.SetActive(false);
            }

            btnGO = Utils.FindChildByName(recordGO, "BTN_TWITTER");
            uiButton = btnGO.GetComponent<UIButton>();
            uiButton.scriptWithMethodToInvoke = this;
            uiButton.methodToInvoke = "OnTwitter";
            m_twButton = uiButton;
            GameObject twBTN = btnGO;
            if (!RRPlugin.PluginDatabase.Instance.TwitterEnabled)
            {
                btnGO.SetActive(false);
                twBTN = null;
            }

            if (RREtcetera.IsGoogleTV())
            {
                twBTN = null;
                btnGO.SetActive(false);
            }

            btnGO = Utils.FindChildByName(statGO, "BTN_SHARE_VIDEO");
            uiButton = btnGO.GetComponent<UIButton>();
            uiButton.scriptWithMethodToInvoke = this;
            uiButton.methodToInvoke = "OnKamcord";
            _kamcord = btnGO;


            // The share-video button is hidden if the recorder is unsupported or disabled, video
            // recording is OFF in the profile, recorded in-game time is at or below the minimum,
            // or this session's video was already uploaded.
            if (!RRPlugin.RRPlugins.GetInstance().Recorder.IsSupported() || !RRPlugin.RRPlugins.GetInstance().Recorder.Enabled || currentProfile.GetVideoRecording() == ToggleValue.OFF || SnowboardMenuHelper.Instance.TotalKamcordRecordingTime <= SnowboardConst.MinimumKamcordInGameRecordingTimeForButtonToAppearInSessionResult || SnowboardMenuHelper.Instance.SessionResultHandlerHelper.didUploadSessionVideo)
            {
                uiButton.gameObject.SetActive(false);
            }

            btnGO = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");
            buyPtsBTN = btnGO.GetComponent<UIButton>();
            buyPtsBTN.scriptWithMethodToInvoke = this;
            buyPtsBTN.methodToInvoke = "OnBuyPts";
            GameObject buyPTSBTN = btnGO;

            btnGO = Utils.FindChildByName(buttonsGO, "BTN_CHAR");
            charBtn = btnGO.GetComponent<UIButton>();
            charBtn.scriptWithMethodToInvoke = this;
            charBtn.methodToInvoke = "OnCharacter";
            GameObject charaModBTN = btnGO;

            btnGO = Utils.FindChildByName(buttonsGO, "BTN_BOARD");
            boardBtn = btnGO.GetComponent<UIButton>();
            boardBtn.scriptWithMethodToInvoke = this;
            boardBtn.methodToInvoke = "OnBoard";
            GameObject boardBTN = btnGO;

            btnGO = Utils.FindChildByName(buttonsGO, "BTN_EXIT");
            exitBtn = btnGO.GetComponent<UIButton>();
            exitBtn.scriptWithMethodToInvoke = this;
            exitBtn.methodToInvoke = "OnExit";
            GameObject exitBTN = btnGO;

            btnGO = Utils.FindChildByName(buttonsGO, "BTN_LB_GOOGLE");
            // The plain BTN_LB child is turned off; BTN_LB_GOOGLE acts as the leaderboard button
            // and is wired to OnLB.
            RRUtils.TrySetChildActive(buttonsGO, "BTN_LB", false);

            lbBtn = btnGO.GetComponent<UIButton>();
            lbBtn.scriptWithMethodToInvoke = this;
            lbBtn.methodToInvoke = "OnLB";
            GameObject lbBTN = btnGO;

            // Each array lists candidate neighbours in order for one direction. Exit names the
            // character button in the third slot and the character button names exit in the
            // second, so slots two and three are opposite horizontal sides and slots four and five
            // are the vertical pair. The string repeats the method used by controller selection.
            AddNavButton(continueBTN, new GameObject[] { buyPTSBTN }, null, new GameObject[] { mailBTN, facebookBTN, twBTN, exitBTN }, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(buyPTSBTN, null, new GameObject[] { continueBTN }, new GameObject[] { mailBTN, facebookBTN, twBTN, exitBTN }, null, "OnBuyPts", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(mailBTN, new GameObject[] { this._kamcord }, null, new GameObject[] { twBTN, facebookBTN, exitBTN }, new GameObject[] { buyPTSBTN, continueBTN }, "OnMail", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(facebookBTN, null, null, new GameObject[] { exitBTN }, new GameObject[] { mailBTN, buyPTSBTN }, "OnFB", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(twBTN, null, null, new GameObject[] { exitBTN }, new GameObject[] { facebookBTN, mailBTN, buyPTSBTN }, "OnTwitter", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(exitBTN, null, new GameObject[] { charaModBTN }, null, new GameObject[] { twBTN, buyPTSBTN, continueBTN }, "OnExit", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(charaModBTN, new GameObject[] { exitBTN }, new GameObject[] { boardBTN }, null, new GameObject[] { twBTN, buyPTSBTN, continueBTN }, "OnCharacter", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(boardBTN, new GameObject[] { charaModBTN }, new GameObject[] { lbBTN }, null, new GameObject[] { twBTN, buyPTSBTN, continueBTN }, "OnBoard", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(lbBTN, new GameObject[] { boardBTN }, null, null, new GameObject[] { twBTN, continueBTN }, "OnLB", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(_kamcord, null, new GameObject[] { mailBTN }, null, null, "OnKamcord", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        }

        /// <summary>
        /// Needs a connection; otherwise a warning popup is shown and nothing else happens. Music
        /// is paused until OnRecorderViewClosed. The player name, score and level sharing name are
        /// attached as metadata before the sharing modal opens.
        /// </summary>
        private void OnKamcord()
        {
            PlaySoundById(UISound.CLICK_SOUND);

            if (RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null);
                return;
            }

            UISoundController.GetInstance().PauseUIMusic(false);

            string playerName = currentProfile.GetPlayerName();
            long score = LocalPlayerResults.score;
            string levelName = lbLevel.SocialSharingName;

            Dictionary<string, object> metadata = new Dictionary<string, object>();
            metadata.Add("player", playerName);
            metadata.Add("score", score);
            metadata.Add("level_name", levelName);
            RRPlugin.RRPlugins.GetInstance().Recorder.SetMetadata(metadata);

            RRPlugin.RRPlugins.GetInstance().Recorder.ShowSharingModal();
        }

        /// <summary>
        /// Goes to the shop through OnButtonExitMenu, so the results are marked consumed and the
        /// congrats screen may come first.
        /// </summary>
        void OnBuyPts()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            OnButtonExitMenu(SnowboardConst.SKATE_SHOP);
        }

        /// <summary>
        /// Only lite builds show ads. The reward-video offer needs a usable mediation controller, a
        /// loaded video and a non-TV device. offerState records that the offer was made, and the
        /// popup shows the controller's RewardAmount. Any other lite case goes straight to the
        /// full-screen ad path.
        /// </summary>
        void ShowAd()
        {
            if (SnowboardConst.APP_TYPE == AppType.lite)
            {
                if (RRMediation.RRMediationController.IsVaild() && RRMediation.RRMediationController.INSTANCE.IsVideoAdLoaded() && !RREtcetera.IsAmazonTV() && !RREtcetera.IsGoogleTV())
                {
                    offerState = true;
                    PopUpController.GetInstance().ShowGetRewardPopup(string.Format(Language.Get("reward_popup_sessionresults_desc"), RRMediation.RRMediationController.INSTANCE.RewardAmount), Language.Get("reward_popup_sessionresults_title"), this, "OnShowVideoAd", "OnDontShowVideoAd");
                }
                else
                {
                    OnDontShowVideoAd();
                }
            }
        }

        /// <summary>
        /// During the roll, the first press ends the simulation and a second press leaves for the
        /// main menu. Character and Board follow the same two-press pattern.
        /// </summary>
        void OnExit()
        {
            if (isSimulating)
            {
                OnButtonStopSimulation();
            }
            else
            {
                OnButtonExitMenu(SnowboardConst.MAIN_MENU);
            }
        }

        /// <summary>
        /// Marks the local results as consumed. If this screen is built again for the same results,
        /// OnSessionInfoDone skips adding career points and InitSimulation skips the roll. Outside
        /// multiplayer, a profile ready for congrats gets the congrats scene first, with the real
        /// target stored on the helper.
        /// </summary>
        void OnButtonExitMenu(string nextScene)
        {
            PlaySoundById(UISound.CONTINUE_SOUND);
            LocalPlayerResults.expWasConsumed = true;

            if (SnowboardConst.GAME_TYPE != eGameType.Multiplayer && currentProfile.CanShowCongratsScreen())
            {
                SnowboardMenuHelper.Instance.CongratsHandlerHelper.NEXT_SCENE = nextScene;
                StartCoroutine(LoadLevelByName(SnowboardConst.CONGRATS));
            }
            else
            {
                StartCoroutine(LoadLevelByName(nextScene));
            }
        }

        void OnCharacter()
        {
            if (isSimulating)
            {
                OnButtonStopSimulation();
            }
            else
            {
                OnButtonExitMenu(SnowboardConst.CHARA_MOD);
            }
        }

        void OnBoard()
        {
            if (isSimulating)
            {
                OnButtonStopSimulation();
            }
            else
            {
                // Board state is forced before loading the same character scene that OnCharacter
                // uses.
                CharacterRoomHandler.ForceBoardState();
                OnButtonExitMenu(SnowboardConst.CHARA_MOD);
            }
        }

        /// <summary>
        /// FinishCalculation applies the gain, EXP and final career total at once. isSimulating is
        /// then cleared, so the next button press leaves the screen.
        /// </summary>
        void OnButtonStopSimulation()
        {
            PlaySoundById(UISound.LOCKED_SOUND);
            FinishCalculation();
            isSimulating = false;
        }

        /// <summary>
        /// Set when the leaderboard was requested before login, so playerAuthenticated opens it
        /// once after the login event and then clears the flag.
        /// </summary>
        private bool showNativeDialogAfterLogin = false;
        void OnLB()
        {
            if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
            {
                RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(currentProfile.GetCurrentLevelDefinition().LeaderboardGCId);
            }
            else
            {
                //try and login
                showNativeDialogAfterLogin = true;
                // On iPhone an alert with login instructions is shown instead of starting a login
                // from here.
                if(Application.platform == RuntimePlatform.IPhonePlayer)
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
        /// Runs on the network's logged-in event. It acts only if the player really is
        /// authenticated and a leaderboard request is pending.
        /// </summary>
        void playerAuthenticated()
        {
            if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
            {
                if (showNativeDialogAfterLogin)
                {
                    showNativeDialogAfterLogin = false;
                    RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(currentProfile.GetCurrentLevelDefinition().LeaderboardGCId);
                }
            }
        }


        /// <summary>
        /// Single player leaves through OnButtonExitMenu to level selection. Multiplayer loads the
        /// multiplayer scene directly, so the results are not marked consumed and the congrats
        /// check is skipped.
        /// </summary>
        void OnContinue()
        {
            if (isSimulating)
            {
                OnButtonStopSimulation();
            }
            else
            {
                PlaySoundById(UISound.CONTINUE_SOUND);

                if (SnowboardConst.GAME_TYPE != eGameType.Multiplayer)
                {
                    OnButtonExitMenu(SnowboardConst.LEVEL_SELECTION);
                }
                else
                {
                    StartCoroutine(LoadLevelByName(SnowboardConst.MULTI_PLAYER));
                }
            }
        }

        void OnFB()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            Debug.LogError("Not Implemented");
        }

        /// <summary>
        /// Offline shows the warning popup and stops. Otherwise the share is logged and the mail
        /// composer gets the multiplayer or the regular message, depending on GAME_TYPE.
        /// </summary>
        void OnMail()
        {
            PlaySoundById(UISound.CLICK_SOUND);

            if (RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null);
                return;
            }

            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("SessionResultShareScore", "Mail");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.SessionResult_ShareScore.ToString(), data);

            if (SnowboardConst.GAME_TYPE == eGameType.Multiplayer)
            {
                RRPlugin.RRPlugins.GetInstance().Mail.SharePost(SnowboardConst.APP_NAME, GetSocialMMMSG());
            }
            else
            {
                RRPlugin.RRPlugins.GetInstance().Mail.SharePost(SnowboardConst.APP_NAME, GetSocialRegularMSG());
            }
        }

        /// <summary>
        /// Offline shows the warning popup and stops. When the user is not logged in, only Login is
        /// called here; twitterLogin posts after the login event. When logged in, the status is
        /// posted now, and the outcome arrives through twitterPostSucceeded or twitterPostFailed.
        /// </summary>
        void OnTwitter()
        {
            PlaySoundById(UISound.CLICK_SOUND);

            if (RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null);
                return;
            }

            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("SessionResultShareScore", "Twitter");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.SessionResult_ShareScore.ToString(), data);

            if (!RRPlugin.RRPlugins.GetInstance().Twitter.IsLoggedIn())
            {
                RRPlugin.RRPlugins.GetInstance().Twitter.Login();
            }
            else
            {
                RRPlugin.RRPlugins.GetInstance().Twitter.PostStatusUpdate(GetSocialTwitterMSG());
            }
        }

        /// <summary>
        /// Hides everything under MM_RESULT, picks RESULT_TEXT_BC for Boardercross or RESULT_TEXT
        /// otherwise, and deactivates the other label. Outside multiplayer the chosen label stays
        /// hidden.
        /// </summary>
        void ConfigMMResult()
        {
            GameObject mmTextGO = null;
            SpriteText spriteText = null;

            mmResultGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);

            mmTextGO = Utils.FindChildByName(mmResultGO, RRWorldInfo.Instance.previousGameResults.gameMode == eSnowboardGameMode.Boardercross ? "RESULT_TEXT_BC" : "RESULT_TEXT");
            spriteText = mmTextGO.GetComponent<SpriteText>();
            GameObject mmTextChildGO = Utils.FindChildByName(mmResultGO, RRWorldInfo.Instance.previousGameResults.gameMode == eSnowboardGameMode.Boardercross ? "RESULT_TEXT" : "RESULT_TEXT_BC");
            mmTextChildGO.SetActive(false);
            // Compares local and remote scores. 1500 vs 1200 shows the win text, 1200 vs 1500 the
            // loss text, and equal scores the draw text. The label is then made visible.
            if (SnowboardConst.GAME_TYPE == eGameType.Multiplayer)
            {
                if (LocalPlayerResults.Score > RemotePlayerResults.Score)
                {
                    spriteText.Text = Language.Get("result_you_win_text");
                }
                else if (LocalPlayerResults.Score < RemotePlayerResults.Score)
                {
                    spriteText.Text = Language.Get("result_you_lost_text");
                }
                else
                {
                    spriteText.Text = Language.Get("result_you_draw_text");
                }
                spriteText.SendMessage("Hide", false);
            }
        }

        void SaveParseData()
        {
        }
        
        /// <summary>
        /// Fills the statistics panel from the local results, with different fields for
        /// Boardercross and the other modes. The multiplayer opponent block at the end applies to
        /// every mode.
        /// </summary>
        void ConfigStat()
        {
            GameObject statChildGO = null;

            if (RRWorldInfo.Instance.previousGameResults.gameMode == eSnowboardGameMode.Boardercross)
            {
                statOtherGO.SetActive(false);

                // Rounds to one decimal: 3.46 × 10 = 34.6, rounded to 35, then divided by 10 gives
                // 3.5.
                float totalTime = Mathf.Round(LocalPlayerResults.totalAirTime * 10.0f) / 10.0f;
                float totalBoost = Mathf.Round(LocalPlayerResults.totalBoostTime * 10.0f) / 10.0f;

                TimeSpan ts = TimeSpan.FromSeconds(LocalPlayerResults.totalTime);
                TimeSpan ts2 = TimeSpan.FromSeconds(LocalPlayerResults.timeLeft);

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TOTAL_TIME");
                totalTimeText = statChildGO.GetComponent<SpriteText>();
                // Format items 1 to 3 take minutes, seconds and the first two digits of
                // milliseconds; item 0, hours, is never shown. For example, 83.456 s gives "01",
                // "23" and "456" cut to "45", so the text is "01:23:45".
                totalTimeText.Text = string.Format("{1:D2}:{2:D2}:{3:D2}", new object[] { ts.Hours.ToString("D2").Substring(0, 2), ts.Minutes.ToString("D2").Substring(0, 2), ts.Seconds.ToString("D2").Substring(0, 2), ts.Milliseconds.ToString("D2").Substring(0, 2) });

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TIME_LEFT");
                timeLeftText = statChildGO.GetComponent<SpriteText>();
                timeLeftText.Text = string.Format("{1:D2}:{2:D2}:{3:D2}", new object[] { ts2.Hours.ToString("D2").Substring(0, 2), ts2.Minutes.ToString("D2").Substring(0,2), ts2.Seconds.ToString("D2").Substring(0,2), ts2.Milliseconds.ToString("D2").Substring(0,2) });

                statChildGO = Utils.FindChildByName(statGO, "TEXT_FLAGS_MISSED");
                flagsMissedText = statChildGO.GetComponent<SpriteText>();
                flagsMissedText.Text = LocalPlayerResults.flagsMissed.ToString();
                flagsMissedTextMesh = statChildGO.GetComponent<TextMesh>();

                statChildGO = Utils.FindChildByName(statGO, "TEXT_FLAGS_MISSED_LABEL");
                flagsMissedLabelTextMesh = statChildGO.GetComponent<TextMesh>();

                // Any missed flag turns the value and its label red. Otherwise the value gets a
                // fixed RGB colour and the label white.
                if (LocalPlayerResults.flagsMissed > 0)
                {
                    flagsMissedTextMesh.color = Color.red;
                    flagsMissedLabelTextMesh.color = Color.red;
                } else
                {
                    flagsMissedTextMesh.color = new Color((0.0f / 255.0f), (209.0f / 255.0f), (243.0f / 255.0f), 1.0f);
                    flagsMissedLabelTextMesh.color = Color.white;
                }

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TRICKS_LANDED_BC");
                trickLandedBCText = statChildGO.GetComponent<SpriteText>();
                trickLandedBCText.Text = LocalPlayerResults.tricksLanded.ToString();

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TRICKS_BAILED_BC");
                trickBailedBCText = statChildGO.GetComponent<SpriteText>();
                trickBailedBCText.Text = LocalPlayerResults.tricksBailed.ToString();

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TOP_SPEED");
                topSpeedText = statChildGO.GetComponent<SpriteText>();
                topSpeedText.Text = SnowboardConst.GetMeasurementValue(LocalPlayerResults.topSpeed, eMeasurementType.KilometersOrMilesPerHour, currentProfile, "N1", true, false);

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TOTAL_AIR_TIME");
                totalAirTimeText = statChildGO.GetComponent<SpriteText>();
                totalAirTimeText.Text = totalTime.ToString("N1", Language.GetCultureForCurrentLanguage());
                statChildGO = Utils.FindChildByName(statGO, "TEXT_TOTAL_AIR_TIME_EXT");
                totalAirTimeTextExt = statChildGO.GetComponent<SpriteText>();
                totalAirTimeTextExt.Text = TimeSuffix(totalTime);

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TOTAL_BOOST_TIME");
                totalBoostTimeText = statChildGO.GetComponent<SpriteText>();
                totalBoostTimeText.Text = totalBoost.ToString("N1", Language.GetCultureForCurrentLanguage());
                statChildGO = Utils.FindChildByName(statGO, "TEXT_TOTAL_BOOST_TIME_EXT");
                totalBoostTimeTextExt = statChildGO.GetComponent<SpriteText>();
                totalBoostTimeTextExt.Text = TimeSuffix(totalBoost);
            } else
            {
                // Freestyle, Big Air and Halfpipe stats: best combo, longest air and grab (rounded
                // to one decimal), longest slide, trick count, bails and landings.
                statBoardercrossGO.SetActive(false);

                statChildGO = Utils.FindChildByName(statGO, "TEXT_BEST_COMBO");
                bestComboText = statChildGO.GetComponent<SpriteText>();
                bestComboText.Text = LocalPlayerResults.bestCombo.ToString("N0", Language.GetCultureForCurrentLanguage());
                float longestAir = Mathf.Round(LocalPlayerResults.longestAir * 10.0f) / 10.0f;
                float longestGrab = Mathf.Round(LocalPlayerResults.longestGrab * 10.0f) / 10.0f;


                statChildGO = Utils.FindChildByName(statGO, "TEXT_LONG_AIR");
                longAirText = statChildGO.GetComponent<SpriteText>();
                longAirText.Text = longestAir.ToString("N1", Language.GetCultureForCurrentLanguage());

                statChildGO = Utils.FindChildByName(statGO, "TEXT_LONG_AIR_EXT");
                longAirTextExt = statChildGO.GetComponent<SpriteText>();
                longAirTextExt.Text = TimeSuffix(longestAir);

                statChildGO = Utils.FindChildByName(statGO, "TEXT_LONG_GRAB");
                longGrabText = statChildGO.GetComponent<SpriteText>();
                longGrabText.Text = longestGrab.ToString("N1", Language.GetCultureForCurrentLanguage());

                statChildGO = Utils.FindChildByName(statGO, "TEXT_LONG_GRAB_EXT");
                longGrabTextExt = statChildGO.GetComponent<SpriteText>();
                longGrabTextExt.Text = TimeSuffix(longestGrab);

                statChildGO = Utils.FindChildByName(statGO, "TEXT_LONG_SLIDE");
                longSlideText = statChildGO.GetComponent<SpriteText>();
                // The longest slide is halved before unit conversion; OnSessionInfoDone halves it
                // the same way when adding to TotalMetersGrinded. A raw 12.4 is passed as 6.2.
                longSlideText.Text = SnowboardConst.GetMeasurementValue(LocalPlayerResults.longestSlide/2.0f, eMeasurementType.MetersOrFeet, currentProfile, "N1", true, false);

                statChildGO = Utils.FindChildByName(statGO, "TEXT_NUM_TRICKS");
                numTrickText = statChildGO.GetComponent<SpriteText>();
                numTrickText.Text = LocalPlayerResults.numberOfTricks.ToString();

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TRICKS_BAILED");
                trickBailedText = statChildGO.GetComponent<SpriteText>();
                trickBailedText.Text = LocalPlayerResults.tricksBailed.ToString();

                statChildGO = Utils.FindChildByName(statGO, "TEXT_TRICKS_LANDED");
                trickLandedText = statChildGO.GetComponent<SpriteText>();
                trickLandedText.Text = LocalPlayerResults.tricksLanded.ToString();
            }

            //MM related
            GameObject textGroup = statGO.transform.Find("STAT_TEXT_GROUP").gameObject;
            GameObject mmGroup = statGO.transform.Find("MM_TEXT_GROUP").gameObject;
            // In multiplayer the stat text group moves down to make room for the opponent's name
            // and points. Single player hides the opponent group.
            if (SnowboardConst.GAME_TYPE == eGameType.Multiplayer)
            {
                textGroup.transform.localPosition = new Vector3(0, -0.7f, 0);

                //MM opponent name
                SpriteText spriteText = null;
                GameObject opponentNameGO = statGO.transform.Find("MM_TEXT_GROUP/TEXT_OPPONENT_NAME_LABEL").gameObject;
                spriteText = opponentNameGO.GetComponent<SpriteText>();
                spriteText.Text = RemotePlayerResults.name + ":";
                // An empty or null opponent name replaces the "name:" label with the localized
                // opponent word.
                if (string.IsNullOrEmpty(RemotePlayerResults.name))
                {
                    spriteText.Text = Language.Get("ingame_opponent");
                }
                Debug.Log("opponentName: " + RemotePlayerResults.name + " spText.Text: " + spriteText.Text);

                opponentNameGO = statGO.transform.Find("MM_TEXT_GROUP/TEXT_OPPONENT_NAME").gameObject;
                spriteText = opponentNameGO.GetComponent<SpriteText>();
                spriteText.Text = string.Format(Language.Get("pts_text_generic"), RemotePlayerResults.Score.ToString("N0", Language.GetCultureForCurrentLanguage()));
            }
            else
            {
                mmGroup.SetActive(false);
            }
        }

        string LengthSuffix(int length)
        {
            if (length == 1)
            {
                return Language.Get("result_meter_text");
            }
            return Language.Get("result_meters_text");
        }

        /// <summary>
        /// Singular only when the value is exactly 1. Callers pass values already rounded to one
        /// decimal, so 0.96 becomes 1.0 and is singular, while 1.2 is plural.
        /// </summary>
        string TimeSuffix(float timeLength)
        {
            if (timeLength == 1)
            {
                return Language.Get("result_second_text");
            }
            return Language.Get("result_seconds_text");
        }

        string SpeedSuffix()
        {
            return Language.Get("result_speed_kph_text");
        }

        /// <summary>
        /// Fills the record panel with score, career total and session gain. The career total here
        /// is read in Start, before OnSessionInfoDone adds this session's score, so it shows the
        /// total before the session until the roll-up rewrites it.
        /// </summary>
        void ConfigRecord()
        {
            GameObject profileChildGO = null;

            long totalCashGain = 0L;

            if (RRWorldInfo.Instance.previousGameResults.gameMode == eSnowboardGameMode.Boardercross)
            {
                recordOtherGO.SetActive(false);
                expGlowOther.SetActive(false);
                // Gain rules, repeated in CurrentExpGain, InitSimulation and FinishCalculation: a
                // completed track earns GetLevelGain(score) scaled by GetEXPReward; an uncompleted
                // track without a multiplayer disconnect earns 0; a disconnect from a multiplayer
                // game earns GetLevelGainWithoutBase(score), scaled.
                if (LocalPlayerResults.hasCompletedTrack)
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGain(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }
                else if (!LocalPlayerResults.hasDisconnectedFromMultiplayerGame)
                {
                    totalCashGain = 0L;
                }
                else
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGainWithoutBase(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }

                if (isPrivateMatchComplete)
                {
                    totalCashGain = totalCashGain * 2;
                }

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_FLAG_PENALTY");
                careerText = profileChildGO.GetComponent<SpriteText>();
                // Flag penalty equals the per-flag constant times flags missed, so 3 missed flags
                // show three times the constant. careerText only borrows this label; it is
                // reassigned below.
                careerText.Text = (SnowboardConst.BOARDERCROSS_SCORE_REDUCTION_PENALTY * LocalPlayerResults.flagsMissed).ToString("N0", Language.GetCultureForCurrentLanguage());
                flagPenaltyTextMesh = profileChildGO.GetComponent<TextMesh>();

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_FLAG_PENALTY_EXT");
                flagPenaltyTextMeshExt = profileChildGO.GetComponent<TextMesh>();

                if (LocalPlayerResults.flagsMissed > 0)
                {
                    flagPenaltyTextMesh.color = Color.red;
                    flagPenaltyTextMeshExt.color = Color.red;
                } else
                {
                    flagPenaltyTextMesh.color = new Color((0.0f / 255.0f), (209.0f / 255.0f), (243.0f / 255.0f), 1.0f);
                    flagPenaltyTextMeshExt.color = new Color((0.0f / 255.0f), (209.0f / 255.0f), (243.0f / 255.0f), 1.0f);
                }

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_BASE_SCORE");
                careerText = profileChildGO.GetComponent<SpriteText>();
                careerText.Text = LocalPlayerResults.BaseTimeAttackScore.ToString("N0", Language.GetCultureForCurrentLanguage());

                // The last assignment of careerText in this branch. It ends on the Boardercross
                // career-total label, which the roll-up and FinishCalculation rewrite.
                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_CAREER_TOTAL_BC");
                careerText = profileChildGO.GetComponent<SpriteText>();
                careerText.Text = currentProfile.GetCareerPoints().ToString("N0", Language.GetCultureForCurrentLanguage());

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_GAIN_BC");
                gainText = profileChildGO.GetComponent<SpriteText>();
                gainText.Text = totalCashGain.ToString("N0", Language.GetCultureForCurrentLanguage());

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_TOTAL_SCORE_BC");
                totalText = profileChildGO.GetComponent<SpriteText>();
                totalText.Text = LocalPlayerResults.Score.ToString("N0", Language.GetCultureForCurrentLanguage());
            }
            else
            {
                recordBoardercrossGO.SetActive(false);
                expGlowBoardercross.SetActive(false);
                if (LocalPlayerResults.hasCompletedTrack)
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGain(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }
                else if (!LocalPlayerResults.hasDisconnectedFromMultiplayerGame)
                {
                    totalCashGain = 0L;
                }
                else
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGainWithoutBase(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }

                if (isPrivateMatchComplete)
                {
                    totalCashGain = totalCashGain * 2;
                }

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_CAREER_TOTAL");
                careerText = profileChildGO.GetComponent<SpriteText>();
                careerText.Text = currentProfile.GetCareerPoints().ToString("N0", Language.GetCultureForCurrentLanguage());

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_GAIN");
                gainText = profileChildGO.GetComponent<SpriteText>();
                // In this branch a positive gain gets a leading "+", while zero or a negative
                // value is shown as is. The Boardercross branch above never adds the "+".
                if (totalCashGain <= 0)
                {
                    gainText.Text = totalCashGain.ToString("N0", Language.GetCultureForCurrentLanguage());
                } else
                {
                    gainText.Text = "+" + totalCashGain.ToString("N0", Language.GetCultureForCurrentLanguage());
                }
                

                profileChildGO = Utils.FindChildByName(recordGO, "TEXT_TOTAL_SCORE");
                totalText = profileChildGO.GetComponent<SpriteText>();
                totalText.Text = LocalPlayerResults.Score.ToString("N0", Language.GetCultureForCurrentLanguage());
            }
        }
        /// <summary>
        /// Total EXP for the session, recomputed on every read: the level gain under the usual
        /// three-way rule, doubled for private matches, plus the three bonuses. For example, a
        /// level gain of 400 doubled to 800, plus 750 objective and 100 daily-reward EXP, gives
        /// 1650. Only the level gain is doubled.
        /// </summary>
        long CurrentExpGain
        {
            get
            {
                // Makes sure the objective bonus is filled even if this is read before Start's
                // call; the done-flag turns later calls into no-ops.
                UpdateUnlockedObjectives();
                bonusTotalEXP = bonusObjectiveEXP + bonusAchievementEXP + bonusDailyRewardEXP;
                long totalCashGain = 0L;

                if (LocalPlayerResults.hasCompletedTrack)
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGain(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }
                else if (!LocalPlayerResults.hasDisconnectedFromMultiplayerGame)
                {
                    totalCashGain = 0L;
                }
                else
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGainWithoutBase(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }

                if (isPrivateMatchComplete)
                {
                    totalCashGain = totalCashGain * 2;
                }

                return (totalCashGain + bonusTotalEXP);
            }
        }

        /// <summary>
        /// With no stored high score (0 or less), this score is stored without a popup, even if it
        /// is 0. A higher positive score is stored and shown in a popup that calls CheckObjective
        /// by name when closed. For example, a stored 5000 and a new 6200 gives the popup. Any
        /// other case goes straight on.
        /// </summary>
        void CheckNewHighScore()
        {
            if (currentProfile.GetLevelProgress(lbLevel.ID).highScore <= 0)
            {
                currentProfile.SetHighScoreForLevel(lbLevel.ID, LocalPlayerResults.Score);
                CheckObjective();
            }
            else if (currentProfile.GetLevelProgress(lbLevel.ID).highScore < LocalPlayerResults.Score && LocalPlayerResults.Score > 0)
            {
                currentProfile.SetHighScoreForLevel(lbLevel.ID, LocalPlayerResults.Score);
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("session_high_score_popup"), Language.Get("congrats_title"), this, "CheckObjective", LocalPlayerResults.Score);
            }
            else
            {
                CheckObjective();
            }
        }

        /// <summary>
        /// Shows one popup per queued objective. Each popup names CheckObjective as its callback,
        /// so the queue empties one closed popup at a time; an empty queue moves on to
        /// CheckTrackUnlock.
        /// </summary>
        void CheckObjective()
        {
            if (unlockedObjectives.Count > 0)
            {
                RRAchievement objective = unlockedObjectives.Dequeue();
                PopUpController.GetInstance().ShowLargeInfoPopup(string.Format(Language.Get("session_objective_desc_popup"), objective.GetDescription(false), objective.EXPValue.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("congrats_title"), this, "CheckObjective", -1);
            }
            else
            {
                CheckTrackUnlock();
            }
        }

        /// <summary>
        /// If the achievement controller recorded new achievements, GetAchievement shows them and
        /// the chain resumes in OnAchievementUnlocked when the controller's queue-complete event
        /// fires. Otherwise InitSimulation runs at once.
        /// </summary>
        void CheckAchievement()
        {
            if (SnowboardAchievementController.instance.wasAchievementAdded)
            {
                SnowboardAchievementController.instance.GetAchievement();
            }
            else
            {
                
                InitSimulation();
            }
        }

        void CheckTrackUnlock()
        {
            if (SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.SESSION_HAS_NEW_TRACK)
            {
                // Shows the new-track popup with a count of 1; closing it leads to
                // CheckAchievement.
                PopUpController.GetInstance().ShowLargeInfoPopup(String.Format(Language.Get("session_new_track_popup"), 1), Language.Get("congrats_title"), this, "CheckAchievement");
            }
            else
            {
                CheckAchievement();
            }
        }

        /// <summary>
        /// Results already consumed, for example when the screen is built again after leaving it,
        /// skip the roll entirely. The gain and current career total are written directly and
        /// simulation ends. Fresh results go to StartSimulation.
        /// </summary>
        void InitSimulation()
        {
            if (LocalPlayerResults.expWasConsumed)
            {
                if (RRWorldInfo.Instance.previousGameResults.isMultiplayerGame && RRWorldInfo.Instance.previousGameResults.isPrivateMatch)
                {
                    isPrivateMatchComplete = true;
                }
                isSimulating = false;
                gainText.SendMessage("Hide", false);
                // Same gain rules as ConfigRecord, with no separate Boardercross case for a
                // disconnected player.
                long totalCashGain = 0L;

                if (LocalPlayerResults.hasCompletedTrack)
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGain(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }
                else if (!LocalPlayerResults.hasDisconnectedFromMultiplayerGame)
                {
                    totalCashGain = 0L;
                }
                else
                {
                    totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGainWithoutBase(LocalPlayerResults.Score);
                    totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
                }

                if (isPrivateMatchComplete)
                {
                    totalCashGain = totalCashGain * 2;
                }

                if (totalCashGain > 0)
                {
                    gainText.Text = "+" + totalCashGain.ToString("N0", Language.GetCultureForCurrentLanguage());
                } else
                {
                    gainText.Text = totalCashGain.ToString("N0", Language.GetCultureForCurrentLanguage());
                }
                
                careerText.Text = currentProfile.GetCareerPoints().ToString("N0", Language.GetCultureForCurrentLanguage());
                // With a controller active, focus moves to the next navigable button so selection
                // works without touch.
                if (RRInput_Old.AnyActiveController())
                {
                    FindNextNav();
                }
            }
            else
            {
                StartSimulation();
            }

        }
        

        /// <summary>
        /// Reopens the empty name prompt after the invalid-name warning closes, with OnKeyboardDone
        /// and OnKeyboardCancel as callbacks again.
        /// </summary>
        void OnInvalidNameClose()
        {
			PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnKeyboardDone", "OnKeyboardCancel", false, false, "popup_title_profile_name", "popup_new_profile_text", true);
        }
        
        /// <summary>
        /// Turns auto-submit on and records that the question was asked. An invalid stored name
        /// opens the name prompt first, and simulation starts after it; a valid name starts
        /// simulation now.
        /// </summary>
        void OnAutoSubmitYes()
        {
			currentProfile.SetAutoSubmitScore(ToggleValue.ON);
            currentProfile.SetHasShownAutoSubmitPopup(true);

            if (!Utils.IsValidPlayerName(currentProfile.GetPlayerName()))
            {
                TakeInput(currentProfile.GetPlayerName());
            }
            else
            {
                StartSimulation();
            }
        }

        /// <summary>
        /// Records that the question was asked without changing the auto-submit setting, then
        /// starts simulation.
        /// </summary>
        void OnAutoSubmitNo()
        {
            currentProfile.SetHasShownAutoSubmitPopup(true);
            StartSimulation();
        }

        /// <summary>
        /// Starts the results chain, after the session-info popup closes or directly from Start.
        /// </summary>
        void OnSessionInfoDone()
        {
            //check daily reward
            long totalCashGain = SnowboardDailyReward.TryConsumeReward(this, "OnSessionInfoDone");
            // A positive daily reward is stored as the daily bonus and ends this call. The method
            // hands its own name to TryConsumeReward as the callback, and the rest of the chain
            // runs only on a call where the return is not positive.
            if (totalCashGain > 0)
            {
                bonusDailyRewardEXP = totalCashGain;
            } else
            {

                // Session bookkeeping runs only for results not yet consumed. The career total is
                // cached before the score is added, so the roll has a start and an end. For
                // example, 10,000 career points and a score of 2,500 give cached = 10,000 and a
                // profile total of 12,500.
                if (!LocalPlayerResults.expWasConsumed)
                {
                    cachedCareerTotal = currentProfile.GetCareerPoints();
                    currentProfile.AddCareerPoints(LocalPlayerResults.Score);
                    currentProfile.TotalMetersGrinded += LocalPlayerResults.longestSlide / 2;

                    // When the session ended because time ran out, an analytics event with the
                    // level's analytics name is logged.
                    if (RRWorldInfo.Instance.previousGameResults.didTimeRunOut)
                    {
                        string name = SnowboardConst.GetLocalyticNameForScene(RRWorldInfo.Instance.previousGameResults.levelName);
                        Dictionary<string, string> data = new Dictionary<string, string>();
                        data.Add("GameTimeRunOut", name);
                        RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Game_TimeRunOut.ToString(), data);
                    }


                    if (RRWorldInfo.Instance.previousGameResults.isMultiplayerGame && RRWorldInfo.Instance.previousGameResults.isPrivateMatch)
                    {
                        isPrivateMatchComplete = true;
                    }

                    // Completed matches add to the multiplayer counter when it was a multiplayer
                    // game, and to the counter for the mode. Modes without a case are only logged.
                    if (RRWorldInfo.Instance.previousGameResults.isMatchComplete)
                    {
                        if (RRWorldInfo.Instance.previousGameResults.isMultiplayerGame)
                        {
                            currentProfile.CompletedMultiplayerSessions++;
                        }

                        switch (RRWorldInfo.Instance.previousGameResults.gameMode)
                        {
                            case eSnowboardGameMode.BigAir:
                                currentProfile.CompletedBigairSessions++;
                                break;
                            case eSnowboardGameMode.Freestyle:
                                currentProfile.CompletedFreestyleSessions++;
                                break;
                            case eSnowboardGameMode.Halfpipe:
                                currentProfile.CompletedHalfpipeSessions++;
                                break;
                            case eSnowboardGameMode.Boardercross:
                                currentProfile.CompletedBoardercrossSessions++;
                                break;
                            default:
                                Debug.Log("No case for this enum state.");
                                break;
                        }
                    }

                    // Level unlocks and achievement checks run after the new career points and
                    // session counters are stored, so they can take this session into account.
                    SnowboardConst.NextLevelUnlock(currentProfile, RRWorldInfo.Instance.previousGameResults.gameMode);

                    foreach (GameObject objectiveGO in SnowboardGameDatabase.Instance.AchievementDefinitions)
                    {
                        RRAchievement objective = objectiveGO.GetComponent<RRAchievement>();
                        objective.IsUnlocked(currentProfile); /// Checks and unlocks the achievement if the requirements are met.
                    }


                    // Begins the popup chain; InitSimulation is reached only after the high-score,
                    // objective, track and achievement steps.
                    CheckNewHighScore();
                }
                else
                {
                    // Already-consumed results go straight to InitSimulation, which takes its
                    // no-roll branch.
                    InitSimulation();
                }

            }
            // Runs on every call, including the daily-reward branch that returns early from the
            // logic above.
            SaveLocalProfiles();
        }


        /// <summary>
        /// The current name in nameStr is not used; the prompt opens empty with the same callbacks
        /// as OnInvalidNameClose.
        /// </summary>
        void TakeInput(string nameStr)
        {
			PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnKeyboardDone", "OnKeyboardCancel", false, false, "popup_title_profile_name", "popup_new_profile_text", true);
		}

        /// <summary>
        /// The entered name is validated and upper-cased. A valid but empty result opens the prompt
        /// again. A valid name is set on the main player, the profile labels are refreshed and
        /// simulation starts. An invalid name shows a warning whose close callback reopens the
        /// prompt.
        /// </summary>
        void OnKeyboardDone(string str)
        {
            str = Utils.ValidateName(str).ToUpper();
            if (Utils.IsValidPlayerName(str))
            {
                if (str.Length == 0)
                {
					PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnKeyboardDone", "OnKeyboardCancel", false, false, "popup_title_profile_name", "popup_new_profile_text", true);
					return;
                }
                RRWorldInfo.Instance.GetMainPlayer().SetName(str);

                ConfigProfile();
                StartSimulation();
            }
            else
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT), this, "OnInvalidNameClose");
            }
        }

        /// <summary>
        /// Cancelling name entry turns auto-submit off and starts simulation anyway.
        /// </summary>
        void OnKeyboardCancel()
        {
            currentProfile.SetAutoSubmitScore(ToggleValue.OFF);

            StartSimulation();
        }

        /// <summary>
        /// Starts the career roll-up, reports level score, best combo and career points to the game
        /// network, saves the local leaderboards and then runs the lite-build ad logic. The career
        /// points reported already include this session's score.
        /// </summary>
        void StartSimulation()
        {
            if (RRInput_Old.AnyActiveController())
            {
                FindNextNav();
            }

            Debug.Log("StartSimulation");

            // Roll the career total up
            RollCareerTotal();

            string bestComboID = string.Empty;
            string careerID = string.Empty;

            bestComboID = "YOUR_BEST_COMBO_LEADERBOARD_ID";
            careerID = "YOUR_CAREER_LEADERBOARD_ID";

            RRPlugins.GetInstance().GameNetwork.ReportLeaderboardScore(LocalPlayerResults.Score, lbLevel.LeaderboardGCId);
            RRPlugins.GetInstance().GameNetwork.ReportLeaderboardScore(LocalPlayerResults.bestCombo, bestComboID);
            RRPlugins.GetInstance().GameNetwork.ReportLeaderboardScore(currentProfile.GetCareerPoints(), careerID);
            SubmitLocalScore();

            ShowAd();
        }

        /// <summary>
        /// With T as SESSION_TIME_ROLLING_TIME, the step per frame is (cached + score) / (60T). For
        /// example, with 10,000 cached and 2,500 scored, the step is 12,500 / (60T), so the 2,500
        /// gap closes in 12T frames unless Update's T-second time cap stops it first.
        /// </summary>
        void RollCareerTotal()
        {
            m_timeLeft = 0;
            m_isCalculating = true;
            m_currentValue = (float)cachedCareerTotal;
            m_increment = (cachedCareerTotal + LocalPlayerResults.Score) / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60.0f);
        }

        /// <summary>
        /// Prepares the time-limited EXP roll, starting from profileEXP minus the gain. The step
        /// per frame is gain / (60T), and the "+N" value counts down from the full gain.
        /// </summary>
        void RollEXPTotal()
        {
            m_timeLeftEXP = 0;
            m_isCalculatingEXP = true;
            m_currentValueEXP = currentProfile.profileEXP - m_cashGainAmount.Data;
            m_currentAddValueEXP = m_cashGainAmount.Data;
            m_incrementEXP = m_cashGainAmount.Data / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60.0f);
        }

        /// <summary>
        /// Saves score, best combo and career total to the local leaderboards, with the current
        /// character's leaderboard key attached to the first two.
        /// </summary>
        void SubmitLocalScore()
        {
            SnowboardLocalLeaderboard.SaveLocalScore(currentProfile.GetPlayerName(), lbLevel.ID, LocalPlayerResults.Score, SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LeaderboardLocalizationKey);
            SnowboardLocalLeaderboard.SaveLocalCombo(currentProfile.GetPlayerName(), LocalPlayerResults.bestCombo, SnowboardGameDatabase.Instance.GetCharacterDefinition(currentProfile.GetCurrentCharacterID()).LeaderboardLocalizationKey);
            SnowboardLocalLeaderboard.SaveLocalCareerScore(currentProfile.GetPlayerName(), currentProfile.GetCareerPoints());
        }

        /// <summary>
        /// Advances up to three independent counters each frame. Steps are per frame, not per
        /// second, so roll speed depends on frame rate; only the second and third counters also
        /// stop on elapsed time.
        /// </summary>
        public void Update()
        {
            // First EXP roll, started by HideCashGain. The profile already holds the gain, so the
            // label shows profileEXP − gain + currentEXP and rises from the old total to the new
            // one. A gain of 1200 moves 1200 / (60T) per frame while the "+N" text counts down.
            if (isCalculatingEXP)
            {
                incrementEXP = m_cashGainAmount.Data / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60.0f);
                amountToRoll -= incrementEXP;
                currentEXP += incrementEXP;

                expTextExt.Text = "+" + String.Format(Language.Get("profile_exp_text"), amountToRoll.ToString("N0", Language.GetCultureForCurrentLanguage()));
                spText.Text = String.Format(Language.Get("profile_exp_text"), (currentProfile.profileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));

                if (amountToRoll > 0)
                {
                    PlaySoundById(UISound.GAIN_EXP);
                }

                // Float steps can overshoot below zero, so the roll clamps and resets its state.
                // It then hides the "+N" label and lets ConfigProfile write the exact total.
                if (amountToRoll <= 0)
                {
                    amountToRoll = 0;
                    currentEXP = 0;
                    incrementEXP = 0;
                    isCalculatingEXP = false;
                    expTextExt.SendMessage("Hide", true);
                    ConfigProfile();
                }
            }

            if (m_isCalculating)
            {
                // The career roll stops when T seconds have passed or the target is reached.
                // FinishCalculation then writes the exact career total, so a roll cut short by
                // time still ends on the right number.
                if (m_timeLeft >= (SnowboardConst.SESSION_TIME_ROLLING_TIME) || m_currentValue >= cachedCareerTotal + LocalPlayerResults.Score)
                {
                    m_isCalculating = false;
                    FinishCalculation();
                }
                else
                {
                    m_currentValue += m_increment;
                    // The shown value is truncated to int; the float keeps its fraction between
                    // frames.
                    careerText.Text = ((int)m_currentValue).ToString("N0", Language.GetCultureForCurrentLanguage());
                }

                m_timeLeft += Time.deltaTime;
            }

            if (m_isCalculatingEXP)
            {
                // The second EXP roll stops on the time cap or at its target value, then hides the
                // "+N" label and refreshes the profile labels.
                if (m_timeLeftEXP >= (SnowboardConst.SESSION_TIME_ROLLING_TIME) || m_currentValueEXP >= currentProfile.profileEXP + m_cashGainAmount.Data)
                {
                    m_isCalculatingEXP = false;
                    expTextExt.SendMessage("Hide", true);
                    ConfigProfile();
                }
                else
                {
                    m_currentValueEXP += m_incrementEXP;
                    m_currentAddValueEXP -= m_incrementEXP;

                    if (m_currentAddValueEXP > 0)
                    {
                        expTextExt.Text = "+" + String.Format(Language.Get("profile_exp_text"), m_currentAddValueEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
                    }
                    else
                    {
                        expTextExt.Text = String.Format(Language.Get("profile_exp_text"), m_currentAddValueEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
                    }

                    spText.Text = String.Format(Language.Get("profile_exp_text"), m_currentValueEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
                }

                m_timeLeftEXP += Time.deltaTime;
            }
        }

        /// <summary>
        /// Settles the session: it writes the final gain text, adds CurrentExpGain to the profile,
        /// starts the EXP counter through UpdateCashGain, logs a resource event for the four known
        /// modes and snaps the career label to the stored total.
        /// </summary>
        void FinishCalculation()
        {
            bonusTotalEXP = bonusObjectiveEXP + bonusAchievementEXP + bonusDailyRewardEXP;
            gainText.SendMessage("Hide", false);
            long totalCashGain = 0L;

            if (LocalPlayerResults.hasCompletedTrack)
            {
                totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGain(LocalPlayerResults.Score);
                totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
            }
            else if (!LocalPlayerResults.hasDisconnectedFromMultiplayerGame)
            {
                totalCashGain = 0L;
            }
            else if (RRWorldInfo.Instance.previousGameResults.gameMode == eSnowboardGameMode.Boardercross)
            {
                totalCashGain = SnowboardConst.BOARDERCROSS_MULTIPLAYER_BASE_EXP;
                totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
            }
            else
            {
                totalCashGain = ((SnowboardGame)RRWorldInfo.Instance.ActiveGamePrefab).GetLevelGainWithoutBase(LocalPlayerResults.Score);
                totalCashGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, totalCashGain);
            }

            if (isPrivateMatchComplete)
            {
                totalCashGain = totalCashGain * 2;
            }

            if (totalCashGain > 0)
            {
                gainText.Text = "+" + totalCashGain.ToString("N0", Language.GetCultureForCurrentLanguage());
            } else
            {
                gainText.Text = totalCashGain.ToString("N0", Language.GetCultureForCurrentLanguage());
            }


            // CurrentExpGain is recomputed on each read below, so the counter, the analytics
            // events and AddEXP each get their own evaluation of the same formula.
            UpdateCashGain(CurrentExpGain);

           switch (RRWorldInfo.Instance.previousGameResults.gameMode)
            {
                case eSnowboardGameMode.Freestyle:
                    SnowboardAnalyticsHelper.LogResourceEvent(CurrentExpGain, SnowboardAnalyticsHelper.eResourceEventItemType.FreeStyle ,RRWorldInfo.Instance.previousGameResults.levelID);
                    break;
                case eSnowboardGameMode.BigAir:
                    SnowboardAnalyticsHelper.LogResourceEvent(CurrentExpGain, SnowboardAnalyticsHelper.eResourceEventItemType.BigAir, RRWorldInfo.Instance.previousGameResults.levelID);
                    break;
                case eSnowboardGameMode.Halfpipe:
                    SnowboardAnalyticsHelper.LogResourceEvent(CurrentExpGain, SnowboardAnalyticsHelper.eResourceEventItemType.HalfPipe, RRWorldInfo.Instance.previousGameResults.levelID);
                    break;
                case eSnowboardGameMode.Boardercross:
                    SnowboardAnalyticsHelper.LogResourceEvent(CurrentExpGain, SnowboardAnalyticsHelper.eResourceEventItemType.Boardercross, RRWorldInfo.Instance.previousGameResults.levelID);
                    break;
            }
            currentProfile.AddEXP(CurrentExpGain);

            careerText.Text = currentProfile.GetCareerPoints().ToString("N0", Language.GetCultureForCurrentLanguage());

            m_isCalculating = false;
            isSimulating = false;

            // Marks the flag after the call, so another FinishCalculation skips SaveParseData.
            if (!didSendParseData)
            {
                SaveParseData();
                didSendParseData = true;
            }
        }

        /// <summary>
        /// Stores the gain truncated to int. A positive gain shows "+N" for 3 seconds before
        /// HideCashGain starts the counter roll; CancelInvoke restarts that delay when a new gain
        /// arrives within it. Zero or negative goes to HideCashGain at once, and that roll ends on
        /// its first frame because amountToRoll is already 0 or less.
        /// </summary>
        void UpdateCashGain(long amount)
        {
            m_cashGainAmount.Data = (int)amount;
            Debug.Log(amount);
            if (amount > 0)
            {
                expTextExt.Hide(false); /// Make it visible to the player.
                expTextExt.Text = "+" + String.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
                CancelInvoke("HideCashGain");
                Invoke("HideCashGain", 3f);
            }
            else
            {
                HideCashGain();
            }
        }

        /// <summary>
        /// Starts the first EXP roll in Update with the whole stored gain as the amount still to
        /// roll.
        /// </summary>
        void HideCashGain()
        {
            isCalculatingEXP = true;
            amountToRoll = m_cashGainAmount.Data;
        }

        /// <summary>
        /// State of the first EXP roll in Update: amount still to roll, per-frame step, amount
        /// already rolled, and the running flag.
        /// </summary>
        private float amountToRoll;
        private float incrementEXP;
        private float currentEXP;
        private bool isCalculatingEXP = false;

        /// <summary>
        /// Set when ShowAd opens the reward popup, so OnDontShowVideoAd can tell a declined offer
        /// from no offer.
        /// </summary>
        private bool offerState = false;

        /// <summary>
        /// Regular share text: player name, score formatted for the current language, and the
        /// level's sharing name.
        /// </summary>
        string GetSocialRegularMSG()
        {
            string msg = string.Format(Language.Get("result_regular_message_share"), currentProfile.GetPlayerName(), LocalPlayerResults.Score.ToString("N0", Language.GetCultureForCurrentLanguage()), lbLevel.SocialSharingName);
            return msg;
        }

        /// <summary>
        /// Multiplayer tweets choose the win, draw or loss template by comparing scores and include
        /// both names and the store link. Single-player tweets use the player name, formatted score
        /// and level sharing name.
        /// </summary>
        string GetSocialTwitterMSG()
        {
            string msg = null;
            if (SnowboardConst.GAME_TYPE == eGameType.Multiplayer)
            {
                if (LocalPlayerResults.Score > RemotePlayerResults.Score)
                {
                    msg = string.Format(Language.Get("social_share_mm_win"), currentProfile.GetPlayerName(), RemotePlayerResults.name, SnowboardConst.AppStoreURL);
                }
                else if (LocalPlayerResults.Score == RemotePlayerResults.Score)
                {
                    msg = string.Format(Language.Get("social_share_mm_draw"), currentProfile.GetPlayerName(), RemotePlayerResults.name, SnowboardConst.AppStoreURL);
                }
                else
                {
                    msg = string.Format(Language.Get("social_share_mm_lost"), currentProfile.GetPlayerName(), RemotePlayerResults.name, SnowboardConst.AppStoreURL);
                }
            }
            else
            {
                msg = string.Format(Language.Get("result_tw_message_share"), currentProfile.GetPlayerName(), LocalPlayerResults.Score.ToString("N0", Language.GetCultureForCurrentLanguage()), lbLevel.SocialSharingName);
            }

            return msg;
        }

        /// <summary>
        /// Mail text for multiplayer. Win and loss share one template that takes a localized won or
        /// lost word, both names and the level. A draw uses the social draw template with the store
        /// link instead.
        /// </summary>
        string GetSocialMMMSG()
        {
            string playerName = currentProfile.GetPlayerName();
            string who;
            string levelName = lbLevel.SocialSharingName;

            if (LocalPlayerResults.Score > RemotePlayerResults.Score)
            {

                who = Language.Get("mm_text_won");

                string msg = string.Format(Language.Get("result_mm_message_share"), playerName, who, RemotePlayerResults.name, levelName);
                return msg;
            }
            else if (LocalPlayerResults.Score == RemotePlayerResults.Score)
            {
                return string.Format(Language.Get("social_share_mm_draw"), currentProfile.GetPlayerName(), RemotePlayerResults.name, SnowboardConst.AppStoreURL);
            }
            else
            {
                who = Language.Get("mm_text_lost");

                string msg = string.Format(Language.Get("result_mm_message_share"), playerName, who, RemotePlayerResults.name, levelName);
                return msg;
            }
        }
        private void InActiveSocialBtns()
        {

            m_fbButton.controlIsEnabled = false;
            m_twButton.controlIsEnabled = false;
            m_emailButton.controlIsEnabled = false;
        }

        private void ActiveSocialBtns()
        {

            m_fbButton.controlIsEnabled = true;
            m_twButton.controlIsEnabled = true;
            m_emailButton.controlIsEnabled = true;
        }

        #region Controller

        /// <summary>
        /// True between the popup-open and popup-done events. While it is set, back input is
        /// ignored and focus is not restored.
        /// </summary>
        bool isLocalPopupOpen = false;
        UIButtonNavigation m_lastNav;


        /// <summary>
        /// Remembers the focused button and clears its highlight, so focus can come back when the
        /// popup closes.
        /// </summary>
        void OnPopupOpen()
        {

            isLocalPopupOpen = true;

            m_lastNav = currentNav;
            ItemDeselect();
        }

        /// <summary>
        /// For controller users, focus returns to the remembered button if it is still active in
        /// the hierarchy; otherwise the next navigable button is chosen.
        /// </summary>
        void OnPopupDone()
        {
            isLocalPopupOpen = false;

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
        /// Opening the controller overlay is ignored while UI input is blocked.
        /// </summary>
        protected override void OnGamePadOpen()
        {
            if (!UIManager.instance.blockInput)
            {
                base.OnGamePadOpen();
            }

        }

        /// <summary>
        /// Non-toggle buttons always pass to the base handler. A toggle passes only if its callback
        /// contains "switchto" and its name differs from the current language, so the toggle for
        /// the active language is left as it is.
        /// </summary>
        protected override void OnGamePadClose()
        {
            if (!UIManager.instance.blockInput && CanUseCaurrentNav)
            {

                UIStateToggleBtn uivtb = currentNav.owner.GetComponent<UIStateToggleBtn>();

                if (uivtb == null)
                {
                    base.OnGamePadClose();
                }
                else
                {
                    if (currentNav.CallBack.ToLower().Contains("switchto") && uivtb.name != Language.CurrentLanguage().ToString())
                    {
                        base.OnGamePadClose();
                    }
                }
            }
        }

        /// <summary>
        /// The event is marked dirty before dispatch so later handlers skip it. SendMessage then
        /// calls the method named in the focused button's navigation entry on this GameObject.
        /// </summary>
        private void OnItemSelect(ref eInputEvent evt)
        {

            if (!UIManager.instance.blockInput && !evt.isDirty && CanUseCaurrentNav && CanBeActiveNav())
            {
                evt.isDirty = true;

                SendMessage(currentNav.CallBack);
            }

        }

        /// <summary>
        /// Moves focus to the neighbour found for the direction. The old control is un-highlighted
        /// in the way its type needs, and the new one is highlighted. With no neighbour, only a log
        /// line is printed.
        /// </summary>
        private void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
        {

            if (!UIManager.instance.blockInput && CanUseCaurrentNav && CanBeActiveNav() && navButtonList.Count > 0)
            {

                UIButtonNavigation navObj = GetNavigationObject(currentNav.owner, direction);


                if (navObj != null)
                {

                    UIStateToggleBtn uivtb = currentNav.owner.GetComponent<UIStateToggleBtn>();
                    UISlider uis = currentNav.owner.GetComponent<UISlider>();

                    // A language toggle loses its ON state when focus leaves, unless it stands for
                    // the current language.
                    if (uivtb)
                    {
                        print(currentNav.CallBack);
                        if (currentNav.CallBack.ToLower().Contains("switchto"))
                        {
                            if (uivtb.name != Language.CurrentLanguage().ToString())
                            {
                                uivtb.SetToggleState("OFF");
                            }


                        }

                    }
                    else if (uis)
                    {

                        // A slider is un-highlighted through its knob child, found by the slider's
                        // own name plus " - Knob".
                        GameObject knob = currentNav.owner.transform.Find(currentNav.owner.name + " - Knob").gameObject;
                        knob.GetComponent<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);


                    }
                    else
                    {

                        SetUIControlState(currentNav.owner, false);
                    }

                    currentNav = navObj;



                    UIStateToggleBtn uivtb2 = currentNav.owner.GetComponent<UIStateToggleBtn>();
                    UISlider sli2 = currentNav.owner.GetComponent<UISlider>();

                    // A language toggle turns ON under focus, and the toggle just left is turned
                    // ON again if it is the current language, so the active language stays marked.
                    // Moving between two non-language toggles selects the new one straight away
                    // through OnItemSelect.
                    if (uivtb2)
                    {
                        print(currentNav.CallBack);
                        if (currentNav.CallBack.ToLower().Contains("switchto"))
                        {
                            uivtb2.SetToggleState("ON");

                            if (uivtb != null && uivtb.name == Language.CurrentLanguage().ToString())
                            {
                                uivtb.SetToggleState("ON");
                            }

                        }
                        else if (uivtb)
                        {
                            OnItemSelect(ref evt);

                        }

                    }
                    else if (sli2)
                    {
                        GameObject knob = currentNav.owner.transform.Find(currentNav.owner.name + " - Knob").gameObject;
                        knob.GetComponent<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.OVER);


                    }
                    else
                    {

                        SetUIControlState(currentNav.owner, true);
                    }
                }
                else
                {
                    print("OnChangeNavigation -> " + direction + " no Nav!" + currentNav.owner.name);
                }


            }

        }
        #endregion




    }
}
