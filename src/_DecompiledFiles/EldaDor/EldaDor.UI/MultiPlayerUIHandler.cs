/*
 * Drives the multiplayer lobby menu, where the player picks online or local play, host or join, a
 * game mode, a track and public or private availability, and then starts a network game. The
 * choices live partly in fields here and partly in shared state: SnowboardConst.GAME_MODE, plus
 * the connection modes and host name on the menu helper. The Sync* methods repaint the panels from
 * that state after every change. Continue leads to StartDelayedConnect, which fills a pending game
 * description and asks the multiplayer interface to host or matchmake. A countdown popup then runs
 * until the ready-to-load event arrives or a 20-second timeout offers a retry, and controller
 * input moves a highlight over a navigation graph that calls the same handlers the touch buttons
 * call by name.
 */
using System;
using System.Collections.Generic;
using Fyber;
using TelneFen;
using EldaDor.LegacyInput;
using RRPlugin;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace EldaDor.UI
{
    /// <summary>
    /// Builds on UIController, which supplies prefabGO, the navigation list and currentNav, scene
    /// loading and the sounds used throughout this class.
    /// </summary>
    public class MultiPlayerUIHandler : UIController
    {
        /// <summary>
        /// Saved profile of the main player, read in Start. The track choice, tip flags, experience
        /// and purchase counters are read from it and written to it.
        /// </summary>
        private SnowboardPlayerProfile currentProfile;
        private GameObject m_lockIcon;
        private GameObject m_connectGO;
        private GameObject m_buttonsGO;
        private GameObject m_settingsPanelGO;
        private GameObject m_hostGO;
        private GameObject m_joinGO;
        private GameObject m_joinPrvate;
        private GameObject m_profileGO;
        private GameObject m_listGO;
        private GameObject m_onlineJoin;
        private GameObject m_availGO;
        /// <summary>
        /// SetConnectionType reads 0 as online play and 1 as local play, and the connect-tab
        /// handlers flip between just these two values.
        /// </summary>
        private int m_connectionType;
        private SpriteText m_typeText;
        private SpriteText m_coureName;
        private SpriteText m_playerCountInfo;
        private SpriteText m_availType;
        private SpriteText m_minText;
        private SpriteText m_nameText;
        private SpriteText m_availText;
        private GameObject m_joinGameModeLeftArrow;
        private GameObject m_joinGameModeRightArrow;
        private GameObject m_joinGameModeLabel;
        private SpriteText m_joinGameModeText;
        private SpriteText m_hostGameModeText;
        private UIButton m_infoBtn;
        private UIStateToggleBtn m_hostBtn;
        private UIStateToggleBtn m_joinBtn;
        /// <summary>
        /// Alias of m_joinBtn that SyncSessionType uses for the join toggle. ConfigButtons and
        /// SetConnectionType both point it at m_joinBtn.
        /// </summary>
        private UIStateToggleBtn m_joinBtnTemp;
        /// <summary>
        /// True when the selected track is not unlocked for the profile. SyncTrack sets it, and
        /// OnContinue checks it only in host state.
        /// </summary>
        private bool m_isLocked;
        /// <summary>
        /// Seconds shown in the connecting popup. StartDelayedConnect sets it to 20 and
        /// OnPopupTextUpdate counts it down.
        /// </summary>
        private int m_countDown;
        private SpriteText expSubTextExt;
        private SpriteText expText;
        /// <summary>
        /// Host or join once SetConnectionType has run. CurrentGameMode and the game mode arrows
        /// read it, so it must be assigned before the game mode is resolved.
        /// </summary>
        private eMMState m_currentState = eMMState.none;
        /// <summary>
        /// ID of the selected level. CurrentLevelDefinition turns it into a definition on every
        /// read.
        /// </summary>
        private string m_currentTrack = string.Empty;
        /// <summary>
        /// Resting local positions captured in Start. The slide-in tweens return both panels to
        /// these positions.
        /// </summary>
        private Vector3 m_connectGOdefaultPos = Vector3.zero;
        private Vector3 m_settingsPanelGOdefaultPos = Vector3.zero;
        /// <summary>
        /// Local x that each panel jumps to before sliding in: negative for the connection panel,
        /// positive for the settings panel.
        /// </summary>
        private float xOffSet = 20f;
        /// <summary>
        /// Duration in seconds of each slide-in tween.
        /// </summary>
        private float simulationTime = 0.35f;
        /// <summary>
        /// Records whether the join picker was left on the all-available choice, so that switching
        /// back to join restores Any. It starts true, and both game mode arrows update it.
        /// </summary>
        private bool AllAvailableSelected = true;
        private int MAX_TIME_COUNT = 5;

        /// <summary>
        /// Shared helper on the SnowboardMenuHelper singleton, fetched again on every access. It
        /// holds the host and guest connection modes, the host name and the last connection and
        /// session types, and these persist beyond this controller.
        /// </summary>
        private MultiplayerUIHandlerHelper CachedHelper
        {
            get
            {
                return SnowboardMenuHelper.Instance.MultiplayerUIHandlerHelper;
            }
        }

        /// <summary>
        /// Reading this property normalises the global SnowboardConst.GAME_MODE as a side effect,
        /// then returns it. Any is kept only for a public join: a private guest connection or host
        /// state rewrites it to Freestyle, and None or Tutorial also become Freestyle. Example:
        /// while hosting with GAME_MODE set to Any, a read writes Freestyle and returns it, so
        /// every later read also sees Freestyle.
        /// </summary>
        private eSnowboardGameMode CurrentGameMode
        {
            get
            {
                if (SnowboardConst.GAME_MODE == eSnowboardGameMode.Any)
                {
                    if (CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private)
                    {
                        SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
                    }
                    else if (m_currentState == eMMState.host)
                    {
                        SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
                    }
                    else
                    {
                        SnowboardConst.GAME_MODE = eSnowboardGameMode.Any;
                    }
                }
                else if (SnowboardConst.GAME_MODE == eSnowboardGameMode.None || SnowboardConst.GAME_MODE == eSnowboardGameMode.Tutorial)
                {
                    SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
                }
                return SnowboardConst.GAME_MODE;
            }
        }

        /// <summary>
        /// Localised label for CurrentGameMode, so reading it can also rewrite GAME_MODE.
        /// Boardercross shows the time attack label, and unlisted modes fall back to the freestyle
        /// label.
        /// </summary>
        private string CurrentGameModeText
        {
            get
            {
                switch (CurrentGameMode)
                {
                    case eSnowboardGameMode.Freestyle:
                        return Language.Get("main_menu_btn_freestyle");
                    case eSnowboardGameMode.BigAir:
                        return Language.Get("main_menu_btn_bigair");
                    case eSnowboardGameMode.Halfpipe:
                        return Language.Get("main_menu_btn_halfpipe");
                    case eSnowboardGameMode.Boardercross:
                        return Language.Get("main_menu_btn_timeattack");
                    case eSnowboardGameMode.Any:
                        return Language.Get("mm_allavailable_text");
                    default:
                        return Language.Get("main_menu_btn_freestyle");
                }
            }
        }

        /// <summary>
        /// Looks up the database entry for m_currentTrack on every read. SyncTrack, the course
        /// arrows and StartDelayedConnect all need m_currentTrack to name an existing level.
        /// </summary>
        private SnowboardLevelDefinition CurrentLevelDefinition
        {
            get
            {
                return SnowboardGameDatabase.Instance.GetLevelDefinition(m_currentTrack);
            }
        }

#region Extention
#region Launch
        /// <summary>
        /// Sets the UI game state, the MM_ prefab name and the loading delay, then calls
        /// base.Awake. After that it resets both connection modes to Public and drops any network
        /// interface, pending game and remote players left from an earlier session.
        /// </summary>
        public override void Awake()
        {
            SnowboardConst.GAME_STATE = GameState.UI;
            prefabName = "MM_";
            loadingDelay = 0.3f;
            base.Awake();
            CachedHelper.HOST_CONNECTION_MODE = eConnectionMode.Public;
            CachedHelper.GUEST_CONNECTION_MODE = eConnectionMode.Public;
            RRWorldInfo.Instance.ClearNetworkInterface();
            RRWorldInfo.Instance.SetPendingGame(null);
            RRWorldInfo.Instance.RemoveRemotePlayers();
            SnowboardConst.GAME_TYPE = eGameType.Multiplayer;
        }

        /// <summary>
        /// Wires up the scene after the base has loaded prefabGO, and the order of steps matters.
        /// Panels are found before the Config methods use them. GAME_MODE and a default track are
        /// set before SetConnectionType repaints the panels. Resting positions are captured before
        /// the slide-in moves the panels.
        /// </summary>
        public override void Start()
        {
            base.Start();
            currentProfile = (SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile;
            // When the track selection helper exists, its new-track flag is cleared and its newly
            // unlocked track becomes the profile's current track.
            if (SnowboardMenuHelper.Instance != null && SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper != null)
            {
                SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.SESSION_HAS_NEW_TRACK = false;
                currentProfile.SetCurrentTrack(SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.NEW_UNLOCKED_TRACK);
            }
            // Panels are found by fixed child names in the loaded prefab. If a child is missing,
            // the .gameObject access on the null result throws.
            m_connectGO = prefabGO.transform.FindChild("UIConnectionPanel").gameObject;
            m_buttonsGO = prefabGO.transform.FindChild("BUTTONS").gameObject;
            m_profileGO = prefabGO.transform.FindChild("PROFILE_INFO").gameObject;
            m_settingsPanelGO = prefabGO.transform.FindChild("UIGameSettingsPanel").gameObject;
            m_hostGO = m_settingsPanelGO.transform.FindChild("HOSTMODE").gameObject;
            m_joinGO = m_settingsPanelGO.transform.FindChild("JOINMODE").gameObject;
            m_availGO = m_hostGO.transform.Find("AVAILABILITY").gameObject;
            ConfigProfile();
            ConfigButtons();
            ConfigMisc();
            // GAME_MODE starts at Any. SetConnectionType below keeps it for a public join or turns
            // it into Freestyle for hosting.
            SnowboardConst.GAME_MODE = eSnowboardGameMode.Any;
            // The default track is the first Freestyle level in database order. SyncSessionType
            // replaces it when hosting.
            m_currentTrack = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(0, eSnowboardGameMode.Freestyle, false).ID;
            // Restores the online or local choice stored in the helper. Through SetConnectionType
            // this also selects join or host and repaints the panels.
            SetConnectionType((int)CachedHelper.LAST_CONNECTION_TYPE);
            // Starts the player count poll, which reschedules itself every two seconds.
            UpdatePlayerInfo();
            m_connectGOdefaultPos = m_connectGO.transform.localPosition;
            m_settingsPanelGOdefaultPos = m_settingsPanelGO.transform.localPosition;
            string previousScene = SnowboardMenuHelper.Instance.KEY_PREV_SCENE;
            // When returning from the character or session results scene, the slide-in waits
            // loadingDelay seconds. From any other scene it starts at once, after the resting
            // positions above are stored.
            if (previousScene == SnowboardConst.CHARA_MOD || previousScene == SnowboardConst.SESSION_RESULT)
            {
                Invoke("MultiplayerSlideIn", loadingDelay);
            }
            else
            {
                MultiplayerSlideIn();
            }
            SyncHostMode();
            // With a controller connected, the first navigation target is chosen after 0.3
            // seconds.
            if (RRInput_Old.AnyActiveController())
            {
                Invoke("FindNextNav", 0.3f);
            }
            RRQualitySettings.ResetQualityBias();
            SnowboardMenuHelper.Instance.SessionResultHandlerHelper.didUploadSessionVideo = false;
            if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            {
                AdaptTitleForTV();
                AdaptBottomBarForTV();
            }
        }

        /// <summary>
        /// Places each panel at a fixed local x and tweens it back to the x captured in Start,
        /// keeping y and z. With xOffSet 20 and simulationTime 0.35, the connection panel starts at
        /// x -20 and the settings panel at x 20, and both reach their resting x linearly in 0.35
        /// seconds.
        /// </summary>
        private void MultiplayerSlideIn()
        {
            Vector3 connectPos = m_connectGO.transform.localPosition;
            m_connectGO.transform.localPosition = new Vector3(-xOffSet, connectPos.y, connectPos.z);
            iTween.MoveTo(m_connectGO, iTween.Hash("x", m_connectGOdefaultPos.x, "islocal", true, "time", simulationTime, "easeType", "linear"));
            Vector3 settingsPos = m_settingsPanelGO.transform.localPosition;
            m_settingsPanelGO.transform.localPosition = new Vector3(xOffSet, settingsPos.y, settingsPos.z);
            iTween.MoveTo(m_settingsPanelGO, iTween.Hash("x", m_settingsPanelGOdefaultPos.x, "islocal", true, "time", simulationTime, "easeType", "linear"));
        }

        /// <summary>
        /// Fills the profile block. Name and experience go through localised format strings, and
        /// experience uses N0 grouping in the current language's culture, so 12345 shows as 12,345
        /// under an English culture. The EXP sub-label is hidden.
        /// </summary>
        private void ConfigProfile()
        {
            GameObject child = Utils.FindChildByName(m_profileGO, "NAME", false);
            SpriteText nameLabel = child.GetComponent<SpriteText>();
            nameLabel.Text = string.Format(Language.Get("profile_name_text"), currentProfile.GetPlayerName());
            child = Utils.FindChildByName(m_profileGO, "PTS", false);
            expText = child.GetComponent<SpriteText>();
            expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
            child = Utils.FindChildByName(m_profileGO, "EXP", false);
            expSubTextExt = child.GetComponent<SpriteText>();
            expSubTextExt.SendMessage("Hide", true);
        }

        /// <summary>
        /// Repaints the name label with the given text instead of the profile name.
        /// OnPrivateHostNameUserPromptOK calls this after renaming the main player.
        /// </summary>
        protected override void ChangeNameText(string nameText)
        {
            GameObject child = Utils.FindChildByName(m_profileGO, "NAME", false);
            SpriteText nameLabel = child.GetComponent<SpriteText>();
            nameLabel.Text = string.Format(Language.Get("profile_name_text"), nameText);
        }

        /// <summary>
        /// Shows the profile's current experience total, then a small popup reporting the gained
        /// amount exp. The exp value is only displayed here and is not added to anything.
        /// </summary>
        protected override void UpdateProfileExpInfo(int exp)
        {
            GameObject child = Utils.FindChildByName(m_profileGO, "PTS", false);
            expText = child.GetComponent<SpriteText>();
            expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
            string gainedText = string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage()));
            PopUpController.GetInstance().ShowSmallInfoPopup(gainedText, Language.Get("popup_sucessful_title"), this, string.Empty, false);
        }
#endregion
#region Exit
        /// <summary>
        /// Leaves for the shop scene using the base class's level-loading coroutine.
        /// </summary>
        private void OnBuyPts()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            StartCoroutine(LoadLevelByName(SnowboardConst.SKATE_SHOP, true));
        }

        /// <summary>
        /// Disconnects if a network interface exists and starts loading the character scene. It
        /// then clears the interface, pending game and remote players, the same reset that Awake
        /// and onDisconnected perform.
        /// </summary>
        private void OnBack()
        {
            PlaySoundById(UISound.BACK_SOUND);
            if (RRWorldInfo.Instance.HasNetworkInterface)
            {
                RRWorldInfo.Instance.MultiplayerInterface.Disconnect();
            }
            StartCoroutine(LoadLevelByName(SnowboardConst.CHARA_MOD, true));
            RRWorldInfo.Instance.ClearNetworkInterface();
            RRWorldInfo.Instance.SetPendingGame(null);
            RRWorldInfo.Instance.RemoveRemotePlayers();
        }

        /// <summary>
        /// Gate before connecting. A host on a locked track gets the lock popup, and a private
        /// joiner whose HOST_NAME fails IsValidName gets the missing-name popup. Otherwise the
        /// track is saved and the connection starts 0.2 seconds later. A public joiner is never
        /// stopped by the lock, because the lock check applies only in host state.
        /// </summary>
        private void OnContinue()
        {
            if (m_isLocked && m_currentState == eMMState.host)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(EN_LANG.LOCKED_INFO), Language.Get(EN_LANG.LOCK_TEXT), this, null, -1L);
            }
            else if (m_currentState == eMMState.join && CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private && !IsValidName(CachedHelper.HOST_NAME))
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_mm_private_missingname_text"), Language.Get("popup_important_title"), this, null, -1L);
            }
            else
            {
                PlaySoundById(UISound.CONTINUE_SOUND);
                // The host branch of StartDelayedConnect reads the game mode prefab from the
                // profile's current level, so saving m_currentTrack here keeps that prefab in step
                // with the chosen track.
                currentProfile.SetCurrentTrack(m_currentTrack);
                Invoke("StartDelayedConnect", 0.2f);
            }
        }

        /// <summary>
        /// Builds the game request and starts the wait. Without internet it shows an error and
        /// returns before changing anything, so no countdown or timeout is scheduled. Otherwise it
        /// records the session type, fills a pending start description, and calls HostGame or
        /// MatchmakeJoinGame. It then schedules the countdown and a TryAgainPopup 20 seconds later,
        /// and OnMMReadyToLoad cancels both on success.
        /// </summary>
        private void StartDelayedConnect()
        {
            if (RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                PopUpController.GetInstance().ShowInfoPopup(Language.Get("popup_connection_error_text"), Language.Get("mm_connection"), null, string.Empty, false);
                return;
            }

            // The helper keeps host or join here for use beyond this scene.
            CachedHelper.LAST_SESSION_TYPE = m_currentState;
            if (!RRWorldInfo.Instance.HasNetworkInterface)
            {
                // A new interface is created only when none exists. A retry therefore reuses the
                // current interface unless onDisconnected has already cleared it.
                RRWorldInfo.Instance.SetNetworkInterface(new RRSmartfoxInterface("203.0.113.10", 9933, "Snowboarding_2"));
            }
            if (RRWorldInfo.Instance.HasNetworkInterface)
            {
                string sceneName = string.Empty;
                int gameMode = 0;
                // Host: the scene comes from the chosen track and the mode from CurrentGameMode.
                // The pending game takes its prefab from the profile's current level, which
                // OnContinue set.
                if (m_currentState == eMMState.host)
                {
                    sceneName = CurrentLevelDefinition.SceneName;
                    gameMode = (int)CurrentGameMode;
                    RRWorldInfo.Instance.MultiplayerInterface.isWaitingMode = false;
                    SoltaTroStartInfo hostStartInfo = new SoltaTroStartInfo();
                    hostStartInfo.GameModePrefab = currentProfile.GetCurrentLevelDefinition().GameModePrefab;
                    hostStartInfo.GameOverScene = "session_results";
                    hostStartInfo.GameQuitScene = Application.loadedLevelName;
                    hostStartInfo.IsMultiplayer = true;
                    RRWorldInfo.Instance.SetPendingGame(hostStartInfo);
                }
                else
                {
                    // Joining with Any draws one of four fixed mode numbers with equal chance,
                    // because Random.Range with int bounds returns 0 to 3. The default case cannot
                    // occur with these bounds.
                    if (CurrentGameMode == eSnowboardGameMode.Any)
                    {
                        switch (UnityEngine.Random.Range(0, 4))
                        {
                            case 0:
                                gameMode = 3;
                                break;
                            case 1:
                                gameMode = 4;
                                break;
                            case 2:
                                gameMode = 2;
                                break;
                            case 3:
                                gameMode = 5;
                                break;
                            default:
                                gameMode = 2;
                                break;
                        }
                    }
                    else
                    {
                        gameMode = (int)CurrentGameMode;
                    }
                    // Collects every level whose Type, as an int, equals the chosen mode, then
                    // picks one uniformly. At least one such level must exist, because indexing an
                    // empty list throws.
                    List<SnowboardLevelDefinition> candidates = new List<SnowboardLevelDefinition>();
                    foreach (SnowboardLevelDefinition level in SnowboardGameDatabase.Instance.LevelDefinitions)
                    {
                        if ((int)level.Type == gameMode)
                        {
                            candidates.Add(level);
                        }
                    }
                    int pick = UnityEngine.Random.Range(0, candidates.Count);
                    sceneName = candidates[pick].SceneName;
                    RRWorldInfo.Instance.MultiplayerInterface.isWaitingMode = false;
                    SoltaTroStartInfo joinStartInfo = new SoltaTroStartInfo();
                    joinStartInfo.GameModePrefab = candidates[pick].GameModePrefab;
                    joinStartInfo.GameOverScene = "session_results";
                    joinStartInfo.GameQuitScene = Application.loadedLevelName;
                    joinStartInfo.IsMultiplayer = true;
                    RRWorldInfo.Instance.SetPendingGame(joinStartInfo);
                }
                // The loading screen gets the base scene name, assigned before the low-res suffix
                // is appended. The network calls below receive the suffixed name.
                LoadingScreenHandler.LevelToLoad = sceneName;
                if (RRQualitySettings.UseLowResScene)
                {
                    sceneName += "_LOWRES";
                }
                if (m_currentState == eMMState.host)
                {
                    RRWorldInfo.Instance.MultiplayerInterface.HostGame(sceneName, gameMode, CachedHelper.HOST_CONNECTION_MODE == eConnectionMode.Private);
                }
                else if (CurrentGameMode == eSnowboardGameMode.Any)
                {
                    RRWorldInfo.Instance.MultiplayerInterface.MatchmakeJoinGame(sceneName, (int)CurrentGameMode, CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private, CachedHelper.HOST_NAME);
                }
                else
                {
                    RRWorldInfo.Instance.MultiplayerInterface.MatchmakeJoinGame(sceneName, gameMode, CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private, CachedHelper.HOST_NAME);
                }
            }
            // The countdown and the timeout below both use 20. The first countdown repaint is
            // invoked with zero delay, so it shows 20.
            m_countDown = 20;
            Invoke("OnPopupTextUpdate", 0f);
            // The popup opens with the same text that the countdown repaints. The 00 format pads
            // the seconds to two digits, so 5 shows as 05.
            string waitText = Language.Get("popup_connecting_wait_text") + "\n\n" + m_countDown.ToString("00");
            PopUpController.GetInstance().ShowInfoPopup(waitText, Language.Get("text_please_wait"), null, null, true);
            Invoke("TryAgainPopup", 20f);
        }

        /// <summary>
        /// Repaints the wait text, schedules itself again one second ahead (scaled by
        /// Time.timeScale), then decrements. Once the count drops below zero, the call it just
        /// scheduled is cancelled. The popup therefore shows 20 down to 00, which is 21 repaints,
        /// and then stops.
        /// </summary>
        private void OnPopupTextUpdate()
        {
            string waitText = Language.Get("popup_connecting_wait_text") + "\n\n" + m_countDown.ToString("00");
            PopUpController.GetInstance().UpdateInfoText(waitText);
            Invoke("OnPopupTextUpdate", 1f * Time.timeScale);
            m_countDown--;
            if (m_countDown < 0)
            {
                CancelInvoke("OnPopupTextUpdate");
            }
        }

        /// <summary>
        /// Runs if no ready-to-load event has cancelled it within 20 seconds. It logs a timeout
        /// analytics event tagged with the session state and the matching host or guest connection
        /// mode, hides the popup and stops the countdown. It then offers a yes/no choice whose
        /// callbacks are InitiateDelayedConnection to retry and ForceClose to give up.
        /// </summary>
        private void TryAgainPopup()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ConnectionMode", m_currentState.ToString());
            if (m_currentState == eMMState.host)
            {
                parameters.Add("ConnectionType", CachedHelper.HOST_CONNECTION_MODE.ToString());
            }
            else if (m_currentState == eMMState.join)
            {
                parameters.Add("ConnectionType", CachedHelper.GUEST_CONNECTION_MODE.ToString());
            }
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Multiplayer_WaitTimeout.ToString(), parameters);
            PopUpController.GetInstance().HidePopup();
            CancelInvoke("OnPopupTextUpdate");
            PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("popup_unable_to_connect_text"), Language.Get("mm_connection"), this, "InitiateDelayedConnection", "ForceClose", false, 0);
        }

        /// <summary>
        /// Disconnects without clearing the interface itself. onDisconnected clears it when the
        /// disconnect event arrives.
        /// </summary>
        private void ForceClose()
        {
            if (RRWorldInfo.Instance.HasNetworkInterface)
            {
                RRWorldInfo.Instance.MultiplayerInterface.Disconnect();
            }
        }

        /// <summary>
        /// Retry path. Disconnects any current interface and reruns StartDelayedConnect after 0.2
        /// seconds, which shows a fresh countdown and schedules a new timeout.
        /// </summary>
        private void InitiateDelayedConnection()
        {
            if (RRWorldInfo.Instance.HasNetworkInterface)
            {
                RRWorldInfo.Instance.MultiplayerInterface.Disconnect();
            }
            Invoke("StartDelayedConnect", 0.2f);
        }
#endregion
#endregion

#region Internal Setting
        /// <summary>
        /// Binds every touch control to a handler by method name through scriptWithMethodToInvoke
        /// and methodToInvoke, so renaming a handler means changing its string here too. Arrow
        /// controls get a touch scale of 2 in x and y. The GameObjects kept in locals are linked
        /// into the controller navigation graph at the end.
        /// </summary>
        private void ConfigButtons()
        {
            GameObject child;
            UIButton button;

            child = Utils.FindChildByName(m_settingsPanelGO, "INFO_BTN", false);
            m_infoBtn = child.GetComponent<UIButton>();
            m_infoBtn.scriptWithMethodToInvoke = this;
            m_infoBtn.methodToInvoke = "OnInfo";
            m_infoBtn.touchScaleFactor = new Vector3(2f, 2f, 1f);
            GameObject infoGO = child;

            child = Utils.FindChildByName(m_buttonsGO, "BTN_BACK", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnBack";
            button.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
            GameObject backGO = child;

            child = Utils.FindChildByName(m_buttonsGO, "BTN_CONTINUE", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnContinue";
            button.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
            GameObject continueGO = child;

            child = Utils.FindChildByName(m_buttonsGO, "BTN_BUY_PTS", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnBuyPts";
            GameObject buyPtsGO = child;

            child = Utils.FindChildByName(m_hostGO, "BTN_LEFT_ARROW", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnCourseLeft";
            button.touchScaleFactor = new Vector3(2f, 2f, 1f);
            GameObject courseLeftGO = child;

            child = Utils.FindChildByName(m_hostGO, "BTN_RIGHT_ARROW", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnCourseRight";
            button.touchScaleFactor = new Vector3(2f, 2f, 1f);
            GameObject courseRightGO = child;

            child = Utils.FindChildByName(m_hostGO, "BTN_GAMEMODE_ARROW_LEFT", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnGameModeLeft";
            button.touchScaleFactor = new Vector3(2f, 2f, 1f);
            GameObject hostModeLeftGO = child;

            child = Utils.FindChildByName(m_hostGO, "BTN_GAMEMODE_ARROW_RIGHT", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnGameModeRight";
            button.touchScaleFactor = new Vector3(2f, 2f, 1f);
            GameObject hostModeRightGO = child;

            child = Utils.FindChildByName(m_hostGO, "BTN_AVAIL_LEFT", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnPrevHostConnectMode";
            GameObject availLeftGO = child;

            child = Utils.FindChildByName(m_hostGO, "BTN_AVAIL_RIGHT", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnNextHostConnectMode";
            GameObject availRightGO = child;

            child = Utils.FindChildByName(m_hostGO, "BTN_AVAIL_TAB", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnNextHostConnectMode";

            child = Utils.FindChildByName(m_connectGO, "TOGGLE_HOST", false);
            m_hostBtn = child.GetComponent<UIStateToggleBtn>();
            m_hostBtn.scriptWithMethodToInvoke = this;
            m_hostBtn.methodToInvoke = "OnHost";
            GameObject hostToggleGO = child;

            child = Utils.FindChildByName(m_connectGO, "TOGGLE_JOIN", false);
            m_joinBtn = child.GetComponent<UIStateToggleBtn>();
            m_joinBtn.scriptWithMethodToInvoke = this;
            m_joinBtn.methodToInvoke = "OnJoin";
            // The join toggle is also stored as m_joinBtnTemp for SyncSessionType.
            m_joinBtnTemp = m_joinBtn;
            GameObject joinToggleGO = child;

            // The three connection tab buttons get handlers but are deactivated at setup.
            child = Utils.FindChildByName(m_connectGO, "BTN_CONNECT_TAB_L", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnToggleConnectPrev";
            child.SetActive(false);

            child = Utils.FindChildByName(m_connectGO, "BTN_CONNECT_TAB_R", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnToggleConnectNext";
            child.SetActive(false);

            child = Utils.FindChildByName(m_connectGO, "BTN_CONNECT_TAB", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnToggleConnectNext";
            child.SetActive(false);

            child = Utils.FindChildByName(m_joinGO, "BTN_MODE_LEFT", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnPrevConnectMode";
            GameObject joinModeLeftGO = child;

            child = Utils.FindChildByName(m_joinGO, "BTN_MODE_RIGHT", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnNextConnectMode";
            GameObject joinModeRightGO = child;

            m_joinGameModeLeftArrow = Utils.FindChildByName(m_joinGO, "BTN_GAMEMODE_LEFT", false);
            button = m_joinGameModeLeftArrow.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnGameModeLeft";
            GameObject joinGameModeLeftGO = m_joinGameModeLeftArrow;

            m_joinGameModeRightArrow = Utils.FindChildByName(m_joinGO, "BTN_GAMEMODE_RIGHT", false);
            button = m_joinGameModeRightArrow.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnGameModeRight";
            GameObject joinGameModeRightGO = m_joinGameModeRightArrow;

            child = Utils.FindChildByName(m_joinGO, "BTN_MODE_TAB", false);
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnNextConnectMode";

            // The host name button sits under PRIVATE_MODE, which SyncJoinMode shows only for
            // private joins.
            child = m_joinGO.transform.FindChild("PRIVATE_MODE/BTN_NAME").gameObject;
            button = child.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnHostName";
            GameObject hostNameGO = child;

            // Each call registers one control with four neighbour lists and the handler name to
            // run when it is confirmed. Many lists name several candidates that mix host and join
            // panel controls, since only one of those panels is active at a time.
            AddNavButton(continueGO, new GameObject[] { buyPtsGO, backGO }, null, new GameObject[] { hostNameGO, availRightGO, joinGameModeRightGO, hostModeRightGO, joinToggleGO }, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(backGO, null, new GameObject[] { buyPtsGO, continueGO }, new GameObject[] { joinToggleGO }, null, "OnBack", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(buyPtsGO, new GameObject[] { backGO }, new GameObject[] { continueGO }, new GameObject[] { hostNameGO, availRightGO, hostModeRightGO, joinGameModeRightGO, joinToggleGO }, null, "OnBuyPts", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(hostToggleGO, new GameObject[] { backGO }, new GameObject[] { joinGameModeLeftGO, hostNameGO, hostModeLeftGO, courseLeftGO }, null, new GameObject[] { joinToggleGO }, "OnHost", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(joinToggleGO, new GameObject[] { backGO }, new GameObject[] { joinGameModeLeftGO, hostNameGO, availLeftGO }, new GameObject[] { hostToggleGO }, new GameObject[] { backGO }, "OnJoin", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(courseLeftGO, new GameObject[] { hostToggleGO }, new GameObject[] { courseRightGO }, null, new GameObject[] { hostModeLeftGO }, "OnCourseLeft", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(courseRightGO, new GameObject[] { courseLeftGO }, null, new GameObject[] { infoGO }, new GameObject[] { hostModeRightGO }, "OnCourseRight", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(hostModeLeftGO, new GameObject[] { hostToggleGO }, new GameObject[] { hostModeRightGO }, new GameObject[] { courseLeftGO }, new GameObject[] { availLeftGO, buyPtsGO, continueGO }, "OnGameModeLeft", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(hostModeRightGO, new GameObject[] { hostModeLeftGO }, null, new GameObject[] { courseRightGO }, new GameObject[] { availRightGO, buyPtsGO, continueGO }, "OnGameModeRight", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(availLeftGO, new GameObject[] { joinToggleGO }, new GameObject[] { availRightGO }, new GameObject[] { hostModeLeftGO }, new GameObject[] { buyPtsGO, continueGO }, "OnPrevHostConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(availRightGO, new GameObject[] { availLeftGO }, null, new GameObject[] { hostModeRightGO, infoGO }, new GameObject[] { buyPtsGO, continueGO }, "OnNextHostConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(infoGO, null, null, null, new GameObject[] { courseRightGO, joinModeRightGO }, "OnInfo", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(joinGameModeLeftGO, new GameObject[] { joinToggleGO }, new GameObject[] { joinGameModeRightGO }, new GameObject[] { joinModeLeftGO }, new GameObject[] { hostNameGO, buyPtsGO, continueGO }, "OnGameModeLeft", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(joinGameModeRightGO, new GameObject[] { joinGameModeLeftGO }, null, new GameObject[] { joinModeRightGO }, new GameObject[] { hostNameGO, buyPtsGO, continueGO }, "OnGameModeRight", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(joinModeLeftGO, new GameObject[] { hostToggleGO }, new GameObject[] { joinModeRightGO }, null, new GameObject[] { hostNameGO, joinGameModeLeftGO, buyPtsGO }, "OnPrevConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(joinModeRightGO, new GameObject[] { joinModeLeftGO }, null, new GameObject[] { infoGO }, new GameObject[] { hostNameGO, joinGameModeRightGO, buyPtsGO }, "OnNextConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(hostNameGO, new GameObject[] { joinToggleGO }, null, new GameObject[] { joinModeLeftGO }, new GameObject[] { buyPtsGO, continueGO }, "OnHostName", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        }

        /// <summary>
        /// Caches the labels and sub-panels that the Sync methods repaint, found by fixed child
        /// paths. The player count starts empty until UpdatePlayerInfo fills it.
        /// </summary>
        private void ConfigMisc()
        {
            m_typeText = m_connectGO.transform.FindChild("UIConnectType").GetComponent<SpriteText>();
            m_coureName = m_hostGO.transform.Find("LOCATION_NAME_TEXT").GetComponent<SpriteText>();
            m_playerCountInfo = m_joinGO.transform.FindChild("UIUserCount").GetComponent<SpriteText>();
            m_lockIcon = m_hostGO.transform.FindChild("LOCKPAD").gameObject;
            m_availText = m_hostGO.transform.Find("AVAILABILITY/AVAIL_TEXT").GetComponent<SpriteText>();
            m_nameText = m_joinGO.transform.Find("PRIVATE_MODE/UINameText").GetComponent<SpriteText>();
            m_hostGameModeText = m_hostGO.transform.FindChild("GAMEMODE_TEXT").GetComponent<SpriteText>();
            m_joinGameModeText = m_joinGO.transform.FindChild("ONLINE_JOIN/UIGameModeType").GetComponent<SpriteText>();
            m_joinGameModeLabel = m_joinGO.transform.FindChild("ONLINE_JOIN/UIGameMode").gameObject;
            m_joinPrvate = m_joinGO.transform.FindChild("PRIVATE_MODE").gameObject;
            m_listGO = m_hostGO.transform.Find("LEVEL_LIST").gameObject;
            m_onlineJoin = m_joinGO.transform.FindChild("ONLINE_JOIN").gameObject;
            m_availType = m_onlineJoin.transform.Find("UIModeType").GetComponent<SpriteText>();
            m_playerCountInfo.Text = string.Empty;
        }
#endregion

#region Host/Join
#region Host/Join Panel
        /// <summary>
        /// Stores the index and applies it. 0 means online and selects join; 1 means local and
        /// selects host; both make sure the join toggle is active. MM_MODE is set before
        /// SyncSessionType because the host branch reads it to show or hide the availability
        /// selector. Any other index is stored and nothing else changes.
        /// </summary>
        private void SetConnectionType(int index)
        {
            m_connectionType = index;
            switch (index)
            {
                case 0:
                    m_typeText.Text = Language.Get("mm_online_text_label");
                    m_joinBtnTemp = m_joinBtn;
                    m_joinBtn.gameObject.SetActive(true);
                    SnowboardConst.MM_MODE = eMMType.Online;
                    SyncSessionType(eMMState.join);
                    break;
                case 1:
                    m_typeText.Text = Language.Get("mm_local_text_label");
                    m_joinBtnTemp = m_joinBtn;
                    m_joinBtn.gameObject.SetActive(true);
                    SnowboardConst.MM_MODE = eMMType.Local;
                    SyncSessionType(eMMState.host);
                    break;
            }
        }

        /// <summary>
        /// Switches between host and join and repaints the toggles and panels. Both branches assign
        /// m_currentState before SyncGameMode, because CurrentGameMode reads it to decide whether
        /// Any survives.
        /// </summary>
        private void SyncSessionType(eMMState type)
        {
            switch (type)
            {
                case eMMState.host:
                    // The host tip appears once per profile. The flag is written to the profile
                    // before the popup opens.
                    if (!currentProfile.HasShownHostModeTip)
                    {
                        currentProfile.HasShownHostModeTip = true;
                        PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_mm_tips_info_text"), Language.Get("popup_tips_title"), this, null, -1L);
                    }
                    // Any is turned into Freestyle for hosting, which is what CurrentGameMode
                    // would also do.
                    if (SnowboardConst.GAME_MODE == eSnowboardGameMode.Any)
                    {
                        SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
                    }
                    m_hostBtn.SetToggleState("ON");
                    m_joinBtnTemp.SetToggleState("OFF");
                    m_hostBtn.gameObject.SendMessage("SetHover", SendMessageOptions.DontRequireReceiver);
                    m_joinBtnTemp.gameObject.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
                    m_joinGO.SetActive(false);
                    m_hostGO.SetActive(true);
                    m_currentState = eMMState.host;
                    SyncGameMode();
                    // The public/private availability selector is shown only for online hosting.
                    if (SnowboardConst.MM_MODE == eMMType.Online)
                    {
                        m_availGO.SetActive(true);
                    }
                    else
                    {
                        m_availGO.SetActive(false);
                    }
                    // After the Any check above and SyncGameMode, this condition holds, so hosting
                    // always resets the track to the first level of the current mode and repaints
                    // it.
                    if (SnowboardConst.GAME_MODE != eSnowboardGameMode.Any)
                    {
                        m_currentTrack = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(0, CurrentGameMode, false).ID;
                        SyncTrack();
                    }
                    break;
                case eMMState.join:
                    // Restores Any if the join picker was last left on it. Otherwise the concrete
                    // mode carries over from hosting.
                    if (AllAvailableSelected)
                    {
                        SnowboardConst.GAME_MODE = eSnowboardGameMode.Any;
                    }
                    m_hostBtn.SetToggleState("OFF");
                    m_joinBtnTemp.SetToggleState("ON");
                    m_joinBtnTemp.gameObject.SendMessage("SetHover", SendMessageOptions.DontRequireReceiver);
                    m_hostBtn.gameObject.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
                    m_currentState = eMMState.join;
                    m_joinGO.SetActive(true);
                    m_hostGO.SetActive(false);
                    // SyncJoinMode runs before SyncGameMode, so the join mode picker is already
                    // shown or hidden for the guest connection mode when its label is set.
                    SyncJoinMode();
                    SyncGameMode();
                    break;
            }
        }

        /// <summary>
        /// Repaints the join panel for the guest connection mode and shows the join tip once per
        /// profile. Private shows the friend name field and hides the player count and the game
        /// mode picker. Public does the opposite.
        /// </summary>
        private void SyncJoinMode()
        {
            if (!currentProfile.HasShownJoinTip)
            {
                currentProfile.HasShownJoinTip = true;
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_mm_join_earntwiceexp_text"), Language.Get("popup_tips_title"), this, null, -1L);
            }
            if (CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private)
            {
                m_playerCountInfo.Hide(true);
                m_joinPrvate.SetActive(true);
                m_availType.Text = Language.Get("mm_private");
                m_joinPrvate.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
                m_joinGameModeLeftArrow.SetActive(false);
                m_joinGameModeRightArrow.SetActive(false);
                m_joinGameModeText.gameObject.SetActive(false);
                m_joinGameModeLabel.SetActive(false);
                // A stored host name is shown in upper case only when it passes the player name
                // check and is non-empty. Otherwise the localised placeholder is shown and
                // HOST_NAME is cleared, so OnContinue refuses a private join until a name is
                // entered.
                if (Utils.IsValidPlayerName(CachedHelper.HOST_NAME.ToUpper()) && CachedHelper.HOST_NAME != string.Empty)
                {
                    m_nameText.Text = CachedHelper.HOST_NAME.ToUpper();
                }
                else
                {
                    m_nameText.Text = Language.Get("mm_text_friend_name_title");
                    CachedHelper.HOST_NAME = string.Empty;
                }
            }
            else
            {
                m_playerCountInfo.Hide(false);
                m_availType.Text = Language.Get("mm_public");
                m_joinPrvate.SetActive(false);
                m_joinGameModeLeftArrow.SetActive(true);
                m_joinGameModeRightArrow.SetActive(true);
                m_joinGameModeText.gameObject.SetActive(true);
                m_joinGameModeLabel.SetActive(true);
            }
        }

        /// <summary>
        /// Only the availability label depends on HOST_CONNECTION_MODE. The rest of the host panel
        /// is left as it is.
        /// </summary>
        private void SyncHostMode()
        {
            if (CachedHelper.HOST_CONNECTION_MODE == eConnectionMode.Private)
            {
                m_availText.Text = Language.Get("mm_host_private");
            }
            else
            {
                m_availText.Text = Language.Get("mm_host_public");
            }
        }
#endregion
#region Host/Join Helper
        /// <summary>
        /// A name passes only when four conditions hold: it is ASCII-only, it is not a placeholder
        /// label (both checked in IsValidHostName), it is non-empty, and Utils.IsValidPlayerName
        /// accepts it after trimming and upper-casing. For example, FRIEND NAME is refused even if
        /// it would be a valid player name.
        /// </summary>
        private bool IsValidName(string name)
        {
            if (!IsValidHostName(name) || name.Equals(string.Empty) || !Utils.IsValidPlayerName(name.Trim().ToUpper()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects non-ASCII text and any exact match of the friend-name placeholder, either in the
        /// listed translations or in the current language. The comparisons are case-sensitive, and
        /// OnConfirmSaveProfile upper-cases names before calling this.
        /// </summary>
        private bool IsValidHostName(string name)
        {
            if (!Utils.ContainsOnlyASCIICharacter(name))
            {
                return false;
            }
            string[] placeholderNames = new string[] { "FRIEND NAME", "NOM D'AMI", "FREUND-NAME", "NOMBRE DEL AMIGO", "NOME AMICO", "NOME DO AMIGO" };
            foreach (string placeholder in placeholderNames)
            {
                if (name.Equals(placeholder))
                {
                    return false;
                }
            }
            if (name.Equals(Language.Get("mm_text_friend_name_title")))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reschedules itself every two seconds. The count label is shown only for a public join
        /// with a network interface and at least one user, using the singular text for exactly 1.
        /// In a public join without an interface, the label keeps its previous visibility.
        /// </summary>
        private void UpdatePlayerInfo()
        {
            if (m_currentState == eMMState.join && CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Public)
            {
                if (RRWorldInfo.Instance.HasNetworkInterface)
                {
                    int userCount = RRWorldInfo.Instance.MultiplayerInterface.UserCount();
                    if (userCount > 0)
                    {
                        m_playerCountInfo.Hide(false);
                        if (userCount == 1)
                        {
                            m_playerCountInfo.Text = string.Format(Language.Get("mm_player_online_single"), userCount);
                        }
                        else
                        {
                            m_playerCountInfo.Text = string.Format(Language.Get("mm_player_online"), userCount);
                        }
                    }
                    else
                    {
                        m_playerCountInfo.Hide(true);
                    }
                }
            }
            else
            {
                m_playerCountInfo.Hide(true);
            }
            Invoke("UpdatePlayerInfo", 2f);
        }
#endregion
#region Host/Join Event Handler
        /// <summary>
        /// Both connect tab handlers flip between online (0) and local (1). With two choices,
        /// previous and next behave the same.
        /// </summary>
        private void OnToggleConnectPrev()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            m_connectionType = m_connectionType == 0 ? 1 : 0;
            SetConnectionType(m_connectionType);
        }

        private void OnToggleConnectNext()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            m_connectionType = m_connectionType == 0 ? 1 : 0;
            SetConnectionType(m_connectionType);
        }

        /// <summary>
        /// Previous and next likewise flip the guest mode between public and private, then repaint
        /// the join panel.
        /// </summary>
        private void OnPrevConnectMode()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            CachedHelper.GUEST_CONNECTION_MODE = CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
            SyncJoinMode();
        }

        private void OnNextConnectMode()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            CachedHelper.GUEST_CONNECTION_MODE = CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
            SyncJoinMode();
        }

        /// <summary>
        /// Callback for the name prompt that opens when switching to private hosting without a
        /// valid profile name. The input is normalised by Utils.ValidateName and upper-cased. A
        /// rejected or empty name shows a warning and reverts hosting to public. An accepted name
        /// renames the main player and updates the profile label.
        /// </summary>
        private void OnPrivateHostNameUserPromptOK(string textInput)
        {
            textInput = Utils.ValidateName(textInput).ToUpper();
            if (!Utils.IsValidPlayerName(textInput) || textInput.Length == 0)
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT), this, null, -1L);
                OnPrivateHostNameUserPromptCANCEL();
            }
            else
            {
                RRWorldInfo.Instance.GetMainPlayer().SetName(textInput);
                ChangeNameText(textInput);
            }
        }

        /// <summary>
        /// Cancelling the name prompt also reverts hosting to public and repaints the availability
        /// label.
        /// </summary>
        private void OnPrivateHostNameUserPromptCANCEL()
        {
            CachedHelper.HOST_CONNECTION_MODE = eConnectionMode.Public;
            SyncHostMode();
        }

        /// <summary>
        /// Flips host availability and repaints it. If the result is private and the profile name
        /// fails IsValidName, a name prompt opens whose OK and cancel callbacks are the two methods
        /// above. OnNextHostConnectMode does the same, since there are only two modes.
        /// </summary>
        private void OnPrevHostConnectMode()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            CachedHelper.HOST_CONNECTION_MODE = CachedHelper.HOST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
            SyncHostMode();
            if (!IsValidName(currentProfile.GetPlayerName()) && CachedHelper.HOST_CONNECTION_MODE == eConnectionMode.Private)
            {
                PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnPrivateHostNameUserPromptOK", "OnPrivateHostNameUserPromptCANCEL", false, false, "popup_title_profile_name", "popup_new_profile_text", true);
            }
        }

        private void OnNextHostConnectMode()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            CachedHelper.HOST_CONNECTION_MODE = CachedHelper.HOST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
            SyncHostMode();
            if (!IsValidName(currentProfile.GetPlayerName()) && CachedHelper.HOST_CONNECTION_MODE == eConnectionMode.Private)
            {
                PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnPrivateHostNameUserPromptOK", "OnPrivateHostNameUserPromptCANCEL", false, false, "popup_title_profile_name", "popup_new_profile_text", true);
            }
        }

        private void OnHost()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            SyncSessionType(eMMState.host);
        }

        private void OnJoin()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            SyncSessionType(eMMState.join);
        }

        /// <summary>
        /// Opens the friend name prompt prefilled with the current HOST_NAME. The result goes to
        /// OnConfirmSaveProfile.
        /// </summary>
        private void OnHostName()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            PopUpController.GetInstance().TakeUserName(CachedHelper.HOST_NAME, this, "OnConfirmSaveProfile", null, false, false, "mm_text_friend_name_title", "mm_text_friend_name_desc", true);
        }

        /// <summary>
        /// Normalises and upper-cases the entered name and stores it as HOST_NAME when IsValidName
        /// accepts it. Otherwise the warning popup's callback is OnHostName, which reopens the
        /// prompt.
        /// </summary>
        private void OnConfirmSaveProfile(string name)
        {
            name = Utils.ValidateName(name).ToUpper();
            if (IsValidName(name))
            {
                m_nameText.Text = name.ToUpper();
                CachedHelper.HOST_NAME = name.ToUpper();
            }
            else
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT), this, "OnHostName", -1L);
            }
        }
#endregion

#region Game Mode
#region Game Mode Panel
        /// <summary>
        /// Repaints the host course area from CurrentLevelDefinition: the multiplayer name, the
        /// lock flag and the lock icon, where Hide false shows and Hide true hides. It then hides
        /// every child of the level list and shows the one named with the level ID, so each level
        /// needs a child of that name.
        /// </summary>
        private void SyncTrack()
        {
            m_coureName.Text = CurrentLevelDefinition.MultiplayerName;
            m_isLocked = !CurrentLevelDefinition.IsUnlocked(currentProfile);
            if (m_isLocked)
            {
                m_lockIcon.SendMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                m_lockIcon.SendMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
            }
            m_listGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
            GameObject trackGO = m_listGO.transform.FindChild(CurrentLevelDefinition.ID).gameObject;
            trackGO.SendMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Steps to the previous level of the current mode, wrapping around. Adding levelCount
        /// keeps the value non-negative: with Order 0 and 4 levels, (0 - 1 + 4) % 4 = 3, the last
        /// level. The mode must have at least one level.
        /// </summary>
        private void OnCourseLeft()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int order = CurrentLevelDefinition.Order;
            int levelCount = SnowboardGameDatabase.Instance.GetModeLevelCount(CurrentGameMode);
            order = (order - 1 + levelCount) % levelCount;
            m_currentTrack = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(order, CurrentGameMode, false).ID;
            SyncTrack();
        }

        /// <summary>
        /// Steps to the next level with wrap-around: with Order 3 and 4 levels, (3 + 1) % 4 = 0.
        /// Both arrows treat Order as the level's index within the current mode's ordering.
        /// </summary>
        private void OnCourseRight()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int order = CurrentLevelDefinition.Order;
            int levelCount = SnowboardGameDatabase.Instance.GetModeLevelCount(CurrentGameMode);
            order = (order + 1) % levelCount;
            m_currentTrack = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(order, CurrentGameMode, false).ID;
            SyncTrack();
        }
#endregion
#region Game Mode Helper
        /// <summary>
        /// Both labels read CurrentGameModeText, which normalises GAME_MODE, so calling this also
        /// settles Any for host and private joins.
        /// </summary>
        private void SyncGameMode()
        {
            m_hostGameModeText.Text = CurrentGameModeText;
            m_joinGameModeText.Text = CurrentGameModeText;
        }
#endregion
#region Game Mode Event Handler
        /// <summary>
        /// Steps the mode back by one enum value. From Freestyle it wraps to Boardercross when
        /// hosting or joining privately, and to Any on a public join. A concrete result sets
        /// AllAvailableSelected to false and resets the current track to the mode's first level.
        /// Any sets it to true and leaves the track unchanged.
        /// </summary>
        private void OnGameModeLeft()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            if (SnowboardConst.GAME_MODE == eSnowboardGameMode.Freestyle)
            {
                if (m_currentState == eMMState.host || CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private)
                {
                    SnowboardConst.GAME_MODE = eSnowboardGameMode.Boardercross;
                }
                else
                {
                    SnowboardConst.GAME_MODE = eSnowboardGameMode.Any;
                }
            }
            else
            {
                SnowboardConst.GAME_MODE = SnowboardConst.GAME_MODE - 1;
            }
            SyncGameMode();
            if (SnowboardConst.GAME_MODE != eSnowboardGameMode.Any)
            {
                AllAvailableSelected = false;
                m_currentTrack = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(0, CurrentGameMode, false).ID;
                SyncTrack();
            }
            else
            {
                AllAvailableSelected = true;
            }
        }

        /// <summary>
        /// Mirror of OnGameModeLeft. Hosting or a private join wraps from Boardercross to
        /// Freestyle. A public join goes from Any to Freestyle. Every other mode steps up by one
        /// enum value.
        /// </summary>
        private void OnGameModeRight()
        {
            PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            if (m_currentState == eMMState.host || CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private)
            {
                if (SnowboardConst.GAME_MODE == eSnowboardGameMode.Boardercross)
                {
                    SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
                }
                else
                {
                    SnowboardConst.GAME_MODE = SnowboardConst.GAME_MODE + 1;
                }
            }
            else if (SnowboardConst.GAME_MODE == eSnowboardGameMode.Any)
            {
                SnowboardConst.GAME_MODE = eSnowboardGameMode.Freestyle;
            }
            else
            {
                SnowboardConst.GAME_MODE = SnowboardConst.GAME_MODE + 1;
            }
            SyncGameMode();
            if (SnowboardConst.GAME_MODE != eSnowboardGameMode.Any)
            {
                AllAvailableSelected = false;
                m_currentTrack = SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(0, CurrentGameMode, false).ID;
                SyncTrack();
            }
            else
            {
                AllAvailableSelected = true;
            }
        }
#endregion
#endregion

#region Info TextField
        /// <summary>
        /// Shows the help popup for the current state, and in join state also picks it by guest
        /// mode. Any other value is only logged as an error.
        /// </summary>
        private void OnInfo()
        {
            switch (m_currentState)
            {
                case eMMState.host:
                    PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("mm_popup_info_hostmode_content"), Language.Get("mm_popup_info_hostmode_title"), this, null, -1L);
                    break;
                case eMMState.join:
                    if (CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Private)
                    {
                        PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("mm_popup_info_join_private_content"), Language.Get("mm_popup_info_join_private_title"), this, null, -1L);
                    }
                    else if (CachedHelper.GUEST_CONNECTION_MODE == eConnectionMode.Public)
                    {
                        PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("mm_popup_info_join_public_content"), Language.Get("mm_popup_info_join_public_title"), this, null, -1L);
                    }
                    else
                    {
                        Debug.LogError("INVALID GUEST_CONNECTION_MODE" + CachedHelper.GUEST_CONNECTION_MODE.ToString());
                    }
                    break;
                default:
                    Debug.LogError("INVALID CURRENT STATE" + m_currentState.ToString());
                    break;
            }
        }
#endregion
#endregion

        /// <summary>
        /// Subscribes input and network events while enabled, and OnDisableImpl removes the same
        /// handlers. The network events are static on RRMultiplayerInterface, so they stay attached
        /// until removed there.
        /// </summary>
        protected override void OnEnableImpl()
        {
            RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
            RRInput_Old.Instance.BindOkEvent(OnItemSelect);
            RRInput_Old.Instance.BindUpdateEvent(OnXperiaUpdate);
            RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
            RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);
            RRMultiplayerInterface.mmReadyToLoadEvent += OnMMReadyToLoad;
            RRMultiplayerInterface.EventNetworkConnected += onConnected;
            RRMultiplayerInterface.EventNetworkDisconnected += onDisconnected;
            RRMultiplayerInterface.EventLoadingMultiplayerLevel += onLevelLoad;
        }

        protected override void OnDisableImpl()
        {
            // Input unbinding is skipped while the application is quitting. The network events are
            // unsubscribed in every case.
            if (!RRWorldInfo.ApplicationQuitting)
            {
                RRInput_Old.Instance.UnbindNavigateEvent(OnChangeNavigation);
                RRInput_Old.Instance.UnbindOkEvent(OnItemSelect);
                RRInput_Old.Instance.UnbindUpdateEvent(OnXperiaUpdate);
                RRInput_Old.Instance.UnbindCancelEvent(OnControllerBack);
                RRInput_Old.Instance.UnbindDeviceBackEvent(OnControllerBack);
            }
            RRMultiplayerInterface.mmReadyToLoadEvent -= OnMMReadyToLoad;
            RRMultiplayerInterface.EventNetworkConnected -= onConnected;
            RRMultiplayerInterface.EventNetworkDisconnected -= onDisconnected;
            RRMultiplayerInterface.EventLoadingMultiplayerLevel -= onLevelLoad;
        }

        /// <summary>
        /// Success path. The countdown and the timeout retry are cancelled before logging. The
        /// analytics event records the character, its outfit (looked up through the character's
        /// saved outfitIndex), the board, the session state and the matching connection mode.
        /// TotalSessionsBeforeIAP counts sessions only until the first bundle purchase.
        /// </summary>
        protected override void OnMMReadyToLoad(string aLevel, eNetworkMode netMode)
        {
            base.OnMMReadyToLoad(aLevel, netMode);
            CancelInvoke("OnPopupTextUpdate");
            CancelInvoke("TryAgainPopup");
            string characterId = currentProfile.GetCurrentCharacterID();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("CharacterUsed", characterId);
            parameters.Add("OutfitUsed", SnowboardGameDatabase.Instance.GetCharacterDefinition(characterId).Outfits[currentProfile.GetCharacterProgress(characterId).outfitIndex].ToString());
            parameters.Add("BoardUsed", currentProfile.GetCurrentBoardID());
            parameters.Add("ConnectionMode", m_currentState.ToString());
            if (m_currentState == eMMState.host)
            {
                parameters.Add("ConnectionType", CachedHelper.HOST_CONNECTION_MODE.ToString());
            }
            else if (m_currentState == eMMState.join)
            {
                parameters.Add("ConnectionType", CachedHelper.GUEST_CONNECTION_MODE.ToString());
            }
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Multiplayer_ConnectionSuccessful.ToString(), parameters);
            if (!currentProfile.HasPurchasedFirstBundle)
            {
                currentProfile.TotalSessionsBeforeIAP++;
            }
        }

        private void onConnected()
        {
            Debug.Log("onConnected");
        }

        /// <summary>
        /// Applies the same network reset as Awake and OnBack, so the next StartDelayedConnect
        /// creates a fresh interface.
        /// </summary>
        private void onDisconnected()
        {
            Debug.Log("onDisconnected");
            RRWorldInfo.Instance.ClearNetworkInterface();
            RRWorldInfo.Instance.SetPendingGame(null);
            RRWorldInfo.Instance.RemoveRemotePlayers();
        }

        /// <summary>
        /// Once the multiplayer level starts loading, the waiting popup closes and UI input is
        /// locked.
        /// </summary>
        private void onLevelLoad()
        {
            PopUpController.GetInstance().HidePopup();
            UIManager.instance.LockInput();
        }

        /// <summary>
        /// Cancel and device back share this handler. Only events not flagged isDirty trigger
        /// OnBack.
        /// </summary>
        private void OnControllerBack(ref eInputEvent evt)
        {
            if (!evt.isDirty)
            {
                OnBack();
            }
        }

        /// <summary>
        /// Confirms the highlighted control by sending its callback name as a Unity message to this
        /// object. This reaches the handlers bound by name in ConfigButtons.
        /// </summary>
        private void OnItemSelect(ref eInputEvent evt)
        {
            if (!evt.isDirty && CanUseCaurrentNav && CanBeActiveNav())
            {
                SendMessage(currentNav.CallBack);
            }
        }

        /// <summary>
        /// Tells whether a toggle is the tab of the active session. Join compares against
        /// m_joinBtn, and state none gives false.
        /// </summary>
        private bool IsCurrentStateTab(GameObject tabGO)
        {
            switch (m_currentState)
            {
                case eMMState.host:
                    return tabGO == m_hostBtn.gameObject;
                case eMMState.join:
                    return tabGO == m_joinBtn.gameObject;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Toggle buttons get a combined state name: HOVER when highlighted, followed by ON or OFF
        /// from IsCurrentStateTab. Highlighting the host tab while hosting gives HOVERON, and
        /// unhighlighting the join tab while hosting gives OFF. All other controls use the base
        /// behaviour.
        /// </summary>
        protected override void SetUIControlState(GameObject target, bool active)
        {
            UIStateToggleBtn toggleBtn = target.GetComponent<UIStateToggleBtn>();
            if (toggleBtn != null)
            {
                string state = (active ? "HOVER" : string.Empty) + (IsCurrentStateTab(target) ? "ON" : "OFF");
                toggleBtn.SetToggleState(state);
            }
            else
            {
                base.SetUIControlState(target, active);
            }
        }

        /// <summary>
        /// Moves the highlight to the neighbour in the given direction, unhighlighting the old
        /// control first. With no neighbour in that direction, it only logs.
        /// </summary>
        private void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
        {
            if (CanUseCaurrentNav && CanBeActiveNav() && navButtonList.Count > 0)
            {
                UIButtonNavigation next = GetNavigationObject(currentNav.owner, direction);
                if (next != null)
                {
                    SetUIControlState(currentNav.owner, false);
                    currentNav = next;
                    SetUIControlState(currentNav.owner, true);
                }
                else
                {
                    print("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
                }
            }
        }
    }
}
