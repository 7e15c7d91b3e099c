/*
 * Runs the options screen, which has three tab panels: game settings, profile and languages. Start
 * finds the prefab's child objects by name and runs the Config* methods. Each button gets a
 * handler name to call on this object, and each control is added to a controller navigation graph
 * through AddNavButton. Start then reopens the tab stored in the static currentState. Every
 * setting change is written straight into the saved player profile by a Set* helper, which also
 * refreshes the row's label. Controller events bound in OnEnableImpl move focus through the graph
 * (OnChangeNavigation) or fire the focused entry's handler by name (OnItemSelect). Popup events
 * pause the back action while an experience gain counts up frame by frame in Update.
 */
using TelneFen;
using EldaDor.LegacyInput;
using static RREtcetera;
using RRMediation;
using RRPlugin;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EldaDor.UI
{
    /// <summary>
    /// Overrides the Awake, Start, enable/disable, popup-queue, gamepad and control-state hooks of
    /// UIController, and adds the handlers that the prefab buttons and navigation entries call by
    /// name.
    /// </summary>
    public class OptionMenuHandler : UIController
    {
        /// <summary>
        /// Selects which of the three panels is visible. NotDefined is written when leaving the
        /// screen, so the next Start falls through to the game settings branch.
        /// </summary>
        private enum OptionMenuState
        {
            GameSettings,
            ProfileSettings,
            LangPage,
            NotDefined
        }

        /// <summary>
        /// The main player's saved profile, cast in Start. Setting handlers write into it as soon
        /// as a value changes. Only the old* snapshot and OnCancelGameSettings can write earlier
        /// values back.
        /// </summary>
        private SnowboardPlayerProfile currentProfile;
        /// <summary>
        /// Root children of the loaded prefab, found by name in Start. ShowGameSettings,
        /// ShowProfileSettings and ShowLangSettings each activate one of langGO, gameOptionsGO and
        /// profilesGO and deactivate the other two.
        /// </summary>
        private GameObject buttonsGO;
        private GameObject langGO;
        private GameObject gameOptionsGO;
        private GameObject profilesGO;
        private GameObject userProfileGO;

        private UIButton backBTN;
        /// <summary>
        /// Holds the BTN_BACK button. ConfigSharedBTN points it at OnBack, SetDefaultPos records
        /// its resting position, and ProfileSlideOut tweens it.
        /// </summary>
        private UIButton continueBTN;

        /// <summary>
        /// Tab buttons for the three panels. Their ON/OFF toggle state is kept in line with the
        /// open tab by Start and SyncSettingsBTN, and with focus by SetUIControlState.
        /// </summary>
        private UIStateToggleBtn gameSettingsBTN;
        private UIStateToggleBtn profileSettingsBTN;
        private UIStateToggleBtn creditSettingsBTN;
        private UIStateToggleBtn langSettingsBTN;
        private UIStateToggleBtn partnersSettingsBTN;
        private UIButton buyPtsBTN;
        /// <summary>
        /// Components of the BTN_OWN_MUSIC object. When focus enters or leaves that button,
        /// OnChangeNavigation switches toggleBtn between its hover and normal looks.
        /// </summary>
        private UIStateToggleBtn stateBtn;
        private UIToggleExtension toggleBtn;

        private GameObject settingsLeftGO;
        private GameObject settingsRightGO;

        /// <summary>
        /// Shows either the stored email upper-cased or a prompt to enter one. Its wrap mode is
        /// switched together with the text.
        /// </summary>
        private SpriteText m_emailId;
        /// <summary>
        /// The toggle extensions of the Facebook and Twitter buttons. Their text is forced to the
        /// disconnect label while logged in and to the connect label right after a logout.
        /// </summary>
        private UIToggleExtension m_facebookExt;
        private UIToggleExtension m_twitterExt;
        private GameObject profileLeftGO;
        private GameObject profileRightGO;
        private UIStateToggleBtn[] slotList = new UIStateToggleBtn[5];

        /// <summary>
        /// Snapshot of the profile's game settings, taken by SyncGameSettings. OnCancelGameSettings
        /// and OnRollBack push these values back through the Set* helpers.
        /// </summary>
        public SteeringSystem oldSteeringSystem;
        public SensitivityLevel oldSensitivityLevel;
        public ToggleValue oldVideoRecording;
        public eUnitType oldUnitType;
        public AudioLevel oldMusicLevel;
        public AudioLevel oldSfxLevel;
        public ToggleValue oldLeaderboardState;
        public ToggleValue oldAutoSubmitScore;

        private GameObject titleGO;
        private SpriteText titleText;
        private SpriteText expSubTextExt;
        private SpriteText expText;
        /// <summary>
        /// The tab button GameObject last chosen. SetUIControlState compares a tab against it to
        /// pick the ON or OFF half of the state name, and OnGamePadClose uses it to restore that
        /// tab.
        /// </summary>
        private GameObject m_selectedTab = null;
        /// <summary>
        /// True from OnPopupOpen until OnPopupDone, which also covers the trick list and the
        /// tutorial. While it is set, OnControllerBack does not leave the screen and OnGamePadOpen
        /// skips the base behaviour.
        /// </summary>
        private bool m_localPopupOpend = false;
        /// <summary>
        /// The navigation entry that was focused when a popup opened. OnPopupDone moves focus back
        /// to its owner.
        /// </summary>
        private UIButtonNavigation m_lastNav = null;
        /// <summary>
        /// Static, so it survives the options scene being reloaded by ReloadLanguagePrefabs. Start
        /// reads it to reopen the same tab, and OnBack sets it to NotDefined.
        /// </summary>
        static private OptionMenuState currentState = OptionMenuState.GameSettings;
        /// <summary>
        /// Set by TryOpenURL before the yes/no popup. Read by OnOpenURL, which runs only on the yes
        /// answer.
        /// </summary>
        private string urlToOpen = string.Empty;
        /// <summary>
        /// Resting local positions, captured by SetDefaultPos once Start has found the objects.
        /// ShowGameSettings tweens the settings panels back to their x values, and ProfileSlideOut
        /// moves the title relative to its x.
        /// </summary>
        private Vector3 continueBTNdefaultPos = new Vector3();
        private Vector3 titleGOdefaultPos = new Vector3();
        private Vector3 settingsRightGOdefaultPos = new Vector3();
        private Vector3 settingsLeftGOdefaultPos = new Vector3();
        /// <summary>
        /// True until the game settings panel has been shown once. The first showing fills the rows
        /// from the profile and slides the panels in; later showings only resync through
        /// SyncGameSettings.
        /// </summary>
        private bool isFirstViewing = true;
        /// <summary>
        /// Slide distance in local units and tween time in seconds. For example, ShowGameSettings
        /// places the left panel at x = -20 and moves it to its default x over 0.35 s.
        /// </summary>
        private float xOffSet = 20f;
        private float simulationTime = .35f;

        /// <summary>
        /// Size of the latest experience gain. UpdateCashGain sets it, and Update divides it into
        /// per-frame steps during the count-up.
        /// </summary>
        private SecuredInt m_cashGainAmount = new SecuredInt();

        /// <summary>
        /// Sets the game state to UI and picks the prefab name before base.Awake runs. TV devices
        /// (IsAmazonFireTV or IsGoogleTV) get the FIRE_TV variant.
        /// </summary>
        public override void Awake()
        {
            SnowboardConst.GAME_STATE = GameState.UI;
            prefabName = "OPTION_MENU_";
            if(RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
            {
                prefabName = "OPTION_MENU_FIRE_TV_";
            }
            base.Awake();
        }

        /// <summary>
        /// The panel lookups must happen first, because ConfigSharedBTN, ConfigProfile and
        /// ConfigGameSettings look up children of profileLeftGO, langGO, gameOptionsGO and
        /// profilesGO.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // The as cast gives null if the saved profile is not a SnowboardPlayerProfile. Every
            // later step reads currentProfile, so this type is a precondition of the screen.
            currentProfile = TelneFen.RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
            buttonsGO = Utils.FindChildByName(this.prefabGO, "BUTTONS");
            langGO = Utils.FindChildByName(this.prefabGO, "LANGUAGES");
            gameOptionsGO = Utils.FindChildByName(this.prefabGO, "SETTINGS");
            profilesGO = Utils.FindChildByName(this.prefabGO, "PROFILES");
            userProfileGO = Utils.FindChildByName(this.prefabGO, "PROFILE_INFO");
            profileLeftGO = Utils.FindChildByName(profilesGO, "LEFT_SIDE");
            profileRightGO = Utils.FindChildByName(profilesGO, "RIGHT_SIDE");
            // Order matters here. ConfigSharedBTN sets profileSettingsBTN, which ConfigProfile
            // links into navigation. SetDefaultPos reads titleGO, continueBTN and the settings
            // panels, which come from ConfigCommon, ConfigSharedBTN and ConfigGameSettings.
            ConfigCommon();
            ConfigUserInfo();
            ConfigSharedBTN();
            ConfigProfile();
            ConfigGameSettings();
            SetDefaultPos();
            ConfigLanguage();

            // Reopens the tab stored from the previous visit. After a language switch the scene
            // reloads with LangPage still stored, so the language panel returns. Clearing
            // isFirstViewing here means a later move to game settings takes the SyncGameSettings
            // path without sliding in.
            if (currentState == OptionMenuState.LangPage)
            {
                isFirstViewing = false;				
                this.langSettingsBTN.SetToggleState("ON");
                this.profileSettingsBTN.SetToggleState("OFF");
                this.gameSettingsBTN.SetToggleState("OFF");

                m_selectedTab = langSettingsBTN.gameObject;

				this.ShowLangSettings();
            }
            else if (currentState == OptionMenuState.ProfileSettings)
            {
                // Profile branch. isFirstViewing stays true, so the first move to game settings
                // still fills the rows and slides the panels in.
                this.langSettingsBTN.SetToggleState("OFF");
                this.profileSettingsBTN.SetToggleState("ON");
                this.gameSettingsBTN.SetToggleState("OFF");

                m_selectedTab = profileSettingsBTN.gameObject;

				this.ShowProfileSettings();
            }
            else
            {
                // Covers GameSettings and NotDefined, so a visit that follows OnBack always opens
                // game settings.
                this.langSettingsBTN.SetToggleState("OFF");
                this.profileSettingsBTN.SetToggleState("OFF");
                this.gameSettingsBTN.SetToggleState("ON");

                m_selectedTab = gameSettingsBTN.gameObject;

                this.ShowGameSettings();
            }

            // On devices with overscan, the three tab buttons are moved inside the visible area
            // and the title and bottom bar are adapted. ConfigCommon also re-runs AdaptTitleForTV
            // whenever the title text is edited.
            if (RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            {
                Camera uICamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
                TelneFen.Support.RROverscanUtils.MoveRendererGroupInsideOverscan(uICamera, new string[] { "BUTTONS/SETTINGS_BTN", "BUTTONS/PROFILES_BTN", "BUTTONS/LANGUAGES_BTN" }, new string[] { "BUTTONS/LANGUAGES_BTN" }, TelneFen.Support.eOverscanAxis.XY);
                AdaptTitleForTV();
                AdaptBottomBarForTV();
            }

            // In the lite build on non-TV devices with a valid mediation controller, a banner ad
            // is shown and the top black bar and the title text are hidden.
            if ((SnowboardConst.APP_TYPE == AppType.lite) && (!isTV) && RRMediationController.IsVaild())
            {
                RRMediationController.INSTANCE.ShowBannerAd();
                prefabGO.transform.FindChild("BG_LAYER/BLACK_TOP").gameObject.SetActive(false);
                prefabGO.transform.FindChild("BG_LAYER/TITLE_TEXT").gameObject.SetActive(false);
            }
            // CheckPendingReward goes through the shared popup queue. When the queue empties,
            // OnQueueComplete may hand focus to a navigation entry.
            m_popupQueue.Enqueue(CheckPendingReward);
            NextPopup();
        }

        /// <summary>
        /// Looks for a navigation entry only when a controller is active, and does so 0.3 s later
        /// through Invoke.
        /// </summary>
        protected override void OnQueueComplete()
        {
            if (RRInput_Old.AnyActiveController())
            {
                base.Invoke("FindNextNav", 0.3f);
            }
        }

        /// <summary>
        /// Every subscription made here is removed in OnDisableImpl, so disabling and enabling
        /// again does not double any handler.
        /// </summary>
        protected override void OnEnableImpl()
        {
            RRIAP.OnProductRestoredEvent += onIAPRestored;
            RRIAP.OnProductRestoreFailedEvent += onIAPRestorFailed;

            SnowboardPluginHandler.productPurchasedDone += productPurchased;
            RRTwitter.OnLoginSucceededEvent += twitterLogin;
            RRFacebook.OnFacebookLoginSuccessfulEvent += facebookLogin;
            RRFacebook.OnFacebookRetrieveEmailSuccessfulEvent += facebookEmailRetrieved;
            // Cancel and the device back key both route to OnControllerBack.
            RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
            RRInput_Old.Instance.BindOkEvent(OnItemSelect);
            RRInput_Old.Instance.BindUpdateEvent(OnXperiaUpdate);
            RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
            RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);
            
            // The popup, trick list and tutorial open/close events all share one pair of handlers.
            // Any of them therefore pauses back handling and saves the focused entry.
            PopUpController.onPopupOpen += this.OnPopupOpen;
            PopUpController.onPopupDone += this.OnPopupDone;
            TrickListHandler.onTrickListOpen += this.OnPopupOpen;
            TrickListHandler.onTrickListDone += this.OnPopupDone;
            TutorialHandler.onTutorialDone += this.OnPopupDone;
            TutorialHandler.onTutorialOpen += this.OnPopupOpen;
            SnowboardCheat.AddCheat("Show Internet Error Popup", ShowInternetErrorPopup);
        }

        /// <summary>
        /// Removes what OnEnableImpl added. The RRInput_Old bindings are removed only when the
        /// application is not quitting; every other handler is removed on every call.
        /// </summary>
        protected override void OnDisableImpl()
        {
            RRIAP.OnProductRestoredEvent -= onIAPRestored;
            RRIAP.OnProductRestoreFailedEvent -= onIAPRestorFailed;

            SnowboardPluginHandler.productPurchasedDone -= productPurchased;
            SnowboardCheat.RemoveCheat("Show Internet Error Popup");
            if (!RRWorldInfo.ApplicationQuitting)
            {
                RRInput_Old.Instance.UnbindNavigateEvent(OnChangeNavigation);
                RRInput_Old.Instance.UnbindOkEvent(OnItemSelect);
                RRInput_Old.Instance.UnbindUpdateEvent(OnXperiaUpdate);
                RRInput_Old.Instance.UnbindCancelEvent(OnControllerBack);
                RRInput_Old.Instance.UnbindDeviceBackEvent(OnControllerBack);
            }
            PopUpController.onPopupOpen -= this.OnPopupOpen;
            PopUpController.onPopupDone -= this.OnPopupDone;
            TrickListHandler.onTrickListOpen -= this.OnPopupOpen;
            TrickListHandler.onTrickListDone -= this.OnPopupDone;
            TutorialHandler.onTutorialDone -= this.OnPopupDone;
            TutorialHandler.onTutorialOpen -= this.OnPopupOpen;
            RRTwitter.OnLoginSucceededEvent -= twitterLogin;
            RRFacebook.OnFacebookLoginSuccessfulEvent -= facebookLogin;
            RRFacebook.OnFacebookRetrieveEmailSuccessfulEvent -= facebookEmailRetrieved;
            // Turns the activity spinner off when the screen goes away, since RestoreIAP turns it
            // on.
            RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
        }

        /// <summary>
        /// TITLE_TEXT is optional. Without it titleText stays null, and every Show* method checks
        /// for null before setting the title.
        /// </summary>
        private void ConfigCommon()
        {
            titleGO = Utils.FindChildByName(this.prefabGO, "TITLE_TEXT");
            if (titleGO!=null)
            {
                titleText = titleGO.GetComponent<SpriteText>();
                if (RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
                {
                    titleText.delOnTextEdit += AdaptTitleForTV;
                }
            }
        }

        /// <summary>
        /// Fills the header name and experience labels from the profile. It also caches expText and
        /// expSubTextExt, which Update writes during the count-up. Because DisplayProfileDetail and
        /// UpdateRestoreUI call it again, each call re-reads the components and hides the gain
        /// label again.
        /// </summary>
        private void ConfigUserInfo()
        {
            SpriteText st = null;
            GameObject nameGO = null;
            GameObject expGO = null;

            nameGO = Utils.FindChildByName(this.userProfileGO, "NAME");
            expGO = Utils.FindChildByName(this.userProfileGO, "PTS");
            expText = expGO.GetComponent<SpriteText>();
            GameObject expSubText = Utils.FindChildByName(this.userProfileGO, "EXP");
            expSubTextExt = expSubText.GetComponent<SpriteText>();
            expSubTextExt.SendMessage("Hide", true);

            st = nameGO.GetComponent<SpriteText>();
            st.Text = string.Format(Language.Get("profile_name_text"), currentProfile.GetPlayerName());

            st = expGO.GetComponent<SpriteText>();
            // N0 gives group separators and no decimals in the current language's culture. For
            // example, 12345 shows as 12,345 under an English culture.
            st.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
        }

        /// <summary>
        /// Writes nameText into the header. The detail panel is rebuilt only when the profile tab
        /// is the stored state.
        /// </summary>
        protected override void ChangeNameText(string nameText)
        {
            GameObject go = null;
            SpriteText st = null;
            go = Utils.FindChildByName(this.userProfileGO, "NAME");
            st = go.GetComponent<SpriteText>();
            st.Text = string.Format(Language.Get("profile_name_text"), nameText);
            if (currentState == OptionMenuState.ProfileSettings)
                this.DisplayProfileDetail();
        }

        /// <summary>
        /// The label shows the profile's total experience. The exp argument appears only in the
        /// success popup, formatted the same way.
        /// </summary>
        protected override void UpdateProfileExpInfo(int exp)
        {
            GameObject expGO = null;
            SpriteText st = null;

            expGO = Utils.FindChildByName(this.userProfileGO, "PTS");
            this.expText = expGO.GetComponent<SpriteText>();
            this.expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
            PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, string.Empty);
        }
		
        /// <summary>
        /// Wires the back, buy and three tab buttons to handler names and links them into the
        /// navigation graph. Handlers are given as strings, so renaming a method such as OnBack
        /// means changing the string here too.
        /// </summary>
        private void ConfigSharedBTN()
        {
            GameObject go = null;

            go = Utils.FindChildByName(this.buttonsGO, "BTN_BACK");
            continueBTN = go.GetComponent<UIButton>();
            continueBTN.scriptWithMethodToInvoke = this;
            continueBTN.methodToInvoke = "OnBack";
            continueBTN.touchScaleFactor = new Vector3(2f, 2f, 1f);
            GameObject bkGO = go;

            go = Utils.FindChildByName(this.buttonsGO, "LANGUAGES_BTN");
            langSettingsBTN = go.GetComponent<UIStateToggleBtn>();
            langSettingsBTN.scriptWithMethodToInvoke = this;
            langSettingsBTN.methodToInvoke = "OnLanguageSelection";

            go = Utils.FindChildByName(this.buttonsGO, "SETTINGS_BTN");
            gameSettingsBTN = go.GetComponent<UIStateToggleBtn>();
            gameSettingsBTN.scriptWithMethodToInvoke = this;
            gameSettingsBTN.methodToInvoke = "OnGameSettings";

            go = Utils.FindChildByName(this.buttonsGO, "PROFILES_BTN");
            profileSettingsBTN = go.GetComponent<UIStateToggleBtn>();
            profileSettingsBTN.scriptWithMethodToInvoke = this;
            profileSettingsBTN.methodToInvoke = "OnProfileSetting";

            go = Utils.FindChildByName(this.buttonsGO, "BTN_BUY_PTS");
            buyPtsBTN = go.GetComponent<UIButton>();
            buyPtsBTN.scriptWithMethodToInvoke = this;
            buyPtsBTN.methodToInvoke = "OnBuyPts";
            buyPtsBTN.touchScaleFactor = new Vector3(2f, 2f, 1f);

            // Objects from other panels are looked up only to serve as navigation neighbours. As
            // written, jpnGO holds ZH, enGO holds FR and zhnGO holds JA.
            go = profileLeftGO.transform.FindChild("BTN_FB").gameObject;
            GameObject fbGO = go;
            go = langGO.transform.FindChild("ZH").gameObject;
            GameObject jpnGO = go;
            go = langGO.transform.FindChild("FR").gameObject;
            GameObject enGO = go;
            go = langGO.transform.FindChild("JA").gameObject;
            GameObject zhnGO = go;

            // The LEFT arrow of the music row and the RIGHT arrow of the auto-submit row are the
            // entry points into the game settings panel from the shared buttons.
            go = Utils.FindChildByName(gameOptionsGO, "MUSIC_FX");
            go = go.transform.Find("LEFT").gameObject;
            GameObject musicLeftGO = go;

            go = Utils.FindChildByName(gameOptionsGO, "LB_AUTO_SUBMIT");
            go = go.transform.Find("RIGHT").gameObject;
            GameObject autoSubmitRightGO = go;

            go = Utils.FindChildByName(profilesGO, "BTN_RESTORE");
            GameObject restoreGO = go;
            go = Utils.FindChildByName(profilesGO, "BTN_RESET");
            GameObject resetGO = go;
            go = Utils.FindChildByName(profilesGO, "BTN_MAIL");
            GameObject emailGO = go;
            go = Utils.FindChildByName(profilesGO, "BTN_TWITTER");
            GameObject twtGO = go;

            GameObject hwGO = Utils.FindChildByName(gameOptionsGO, "BTN_HOW_TO_PLAY");
            GameObject termGO = Utils.FindChildByName(gameOptionsGO, "BTN_TERMS");
            GameObject autoRightGO = Utils.FindChildByName(gameOptionsGO, "LB_AUTO_SUBMIT");
            autoRightGO = autoRightGO.transform.Find("RIGHT").gameObject;


            GameObject soundGO = Utils.FindChildByName(gameOptionsGO, "SOUND_FX");
            GameObject soudLeftGO = soundGO.transform.Find("LEFT").gameObject;

            // After the owner come four neighbour lists in left, right, up, down order. The tab
            // row shows this: game links to profile through the second list, and profile links
            // back through the first. Then come the handler name sent on select and two
            // NavigationAction values.
            AddNavButton(bkGO, null,
                new GameObject[] { buyPtsBTN.gameObject, hwGO, twtGO, resetGO },
                new GameObject[] { hwGO, fbGO, twtGO, jpnGO, emailGO },
                null,
                "OnBack",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                buyPtsBTN.gameObject,
                new GameObject[] { bkGO },
                null,
                new GameObject[] { termGO, autoSubmitRightGO, soudLeftGO, restoreGO, resetGO, zhnGO },
                null,
                "OnBuyPts",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            // The tab row is linked game → profile → language through the left and right lists.
            // Each tab's last list points down into panel contents, with candidates from every
            // panel because only one panel is shown.
            AddNavButton(
                gameSettingsBTN.gameObject,
                null,
                new GameObject[] { profileSettingsBTN.gameObject },
                null,
                new GameObject[] { musicLeftGO, restoreGO, resetGO, enGO },
                "OnGameSettings",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                profileSettingsBTN.gameObject,
                new GameObject[] { gameSettingsBTN.gameObject },
                new GameObject[] { langSettingsBTN.gameObject },
                null,
                new GameObject[] { restoreGO, resetGO, musicLeftGO, enGO },
                "OnProfileSetting",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                langSettingsBTN.gameObject,
                new GameObject[] { profileSettingsBTN.gameObject },
                null,
                null,
                new GameObject[] { enGO, restoreGO, resetGO, musicLeftGO },
                "OnLanguageSelection",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        }

        /// <summary>
        /// Wires the profile panel: Facebook, Twitter and email buttons, rename, reset and restore.
        /// It sets the login labels and the email text from current state and links everything into
        /// navigation. UpdateRestoreUI and the end of the experience count-up call it again, so the
        /// wiring and AddNavButton calls are repeated each time.
        /// </summary>
        private void ConfigProfile()
        {
            UIButton button = null;
            SpriteText st = null;
            GameObject go = null;
            GameObject deactivedGO = null;
            go = profileLeftGO.transform.FindChild("BTN_FB").gameObject;
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnFaceBook";
            m_facebookExt = go.GetComponent<UIToggleExtension>();
            // deactivedGO is the Facebook button as a navigation node. It is set to null when the
            // button is hidden (plugin off or Google TV), so the lists below that name it get null
            // there.
            deactivedGO = go;
            if (!RRPlugin.PluginDatabase.Instance.FacebookEnabled)
            {
                go.SetActive(false);
                deactivedGO = null;
                m_facebookExt.gameObject.SetActive(false);
            }
            
            // With a valid Facebook session the label is forced to the disconnect text. Otherwise
            // the label keeps whatever text it had.
            if( RRPlugin.RRPlugins.GetInstance().Facebook.IsSessionValid() )
            {
                m_facebookExt.SetTextByForce(Language.Get("game_options_profile_disconnect"));
            }
            // On Google TV the Facebook button is hidden even when the plugin is enabled.
            if( RREtcetera.IsGoogleTV() )
            {
                deactivedGO = null;
                go.SetActive(false);
            }

            m_emailId = profileLeftGO.transform.Find("PLAYER_EMAIL").GetComponent<SpriteText>();
            // With no stored email, the prompt text is shown with newline wrapping. With a stored
            // email, the address is shown upper-cased with cutend wrapping.
            if (string.IsNullOrEmpty(currentProfile.GetPlayerEmail()))
            {
                m_emailId.GetComponent<RRTextController>().m_wrapMode = RRTextController.eWrapMode.newline;
                m_emailId.Text = Language.Get("profile_enter_email_text");
            }
            else
            {
                m_emailId.GetComponent<RRTextController>().m_wrapMode = RRTextController.eWrapMode.cutend;
                m_emailId.Text = currentProfile.GetPlayerEmail().ToUpper();
            }
            go = profileLeftGO.transform.FindChild("BTN_MAIL").gameObject;
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnEmail";

            GameObject mailGO = go;

            go = profileLeftGO.transform.FindChild("BTN_TWITTER").gameObject;
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnTwitter";
            m_twitterExt = go.GetComponent<UIToggleExtension>();
            // twtGO follows the same rule as deactivedGO. It is set to null when the Twitter
            // plugin is off or on Google TV, and the navigation calls pass that null on.
            GameObject twtGO = go;
            if (!RRPlugin.PluginDatabase.Instance.TwitterEnabled)
            {
                go.SetActive(false);
                twtGO = null;
                m_twitterExt.gameObject.SetActive(false);
            }
            
            if (RRPlugin.RRPlugins.GetInstance().Twitter.IsLoggedIn())
            {
                m_twitterExt.SetTextByForce(Language.Get("game_options_profile_disconnect"));
            }
            if (RREtcetera.IsGoogleTV())
            {
                twtGO = null;
                go.SetActive(false);
            }
            go = Utils.FindChildByName(profileLeftGO, "TEXT_PROFILE_TITLE");
            st = go.GetComponent<SpriteText>();
            st.Text = Language.Get(EN_LANG.PROFILE_TITLE_TEXT);

            go = Utils.FindChildByName(profileRightGO, "TEXT_DETAIL_TITLE");
            st = go.GetComponent<SpriteText>();
            st.Text = Language.Get(EN_LANG.PROFILE_DETAIL_TEXT);

            go = Utils.FindChildByName(this.profilesGO, "BTN_RENAME");
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "ProfileRename";
            GameObject renameGO = go;

            go = Utils.FindChildByName(this.profilesGO, "BTN_RESET");
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "ProfileResetData";
            GameObject resetGO = go;

            go = Utils.FindChildByName(this.profilesGO, "BTN_RESTORE");
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "RestoreIAP";
            GameObject restoreGO = go;

            // Puts the player name into TEXT_NAME before the detail panel is filled.
            this.AdjustProfile(profilesGO, 0);

            this.DisplayProfileDetail();

            go = Utils.FindChildByName(this.buttonsGO, "BTN_BACK");
            GameObject backGO = go;

            go = Utils.FindChildByName(this.buttonsGO, "BTN_BUY_PTS");
            GameObject buyGO = go;

            // The Facebook and Twitter entries are registered with deactivedGO and twtGO as
            // owners, which may be null at this point.
            AddNavButton(deactivedGO, null,
                new GameObject[] { resetGO },
                new GameObject[] { twtGO, mailGO },
                new GameObject[] { backGO },
                "OnFaceBook",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(twtGO, new GameObject[] { backGO },
                new GameObject[] { resetGO },
                new GameObject[] { mailGO },
                new GameObject[] { deactivedGO, backGO },
                "OnTwitter",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(renameGO, new GameObject[] { backGO },
                new GameObject[] { resetGO },
                new GameObject[] { profileSettingsBTN.gameObject },
                new GameObject[] { mailGO },
                "ProfileRename",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(mailGO, new GameObject[] { backGO },
                new GameObject[] { resetGO },
                new GameObject[] { renameGO },
                new GameObject[] { twtGO, backGO },
                "OnEmail",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            // Reset is the one entry that lists all three left-column buttons as alternatives
            // above it, so it can reach whichever of them is present.
            AddNavButton(resetGO,
                new GameObject[] { deactivedGO, twtGO, mailGO },
                new GameObject[] { restoreGO },
                new GameObject[] { profileSettingsBTN.gameObject },
                new GameObject[] { buyGO, backGO },
                "ProfileResetData",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(restoreGO, new GameObject[] { resetGO },
                                null,
                                new GameObject[] { profileSettingsBTN.gameObject },
                                new GameObject[] { buyGO },
            "RestoreIAP",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        }

        /// <summary>
        /// Takes the profile's current values as the new snapshot, then reapplies that snapshot.
        /// The net effect is that every row label is refreshed from the profile and the snapshot
        /// now matches it.
        /// </summary>
        private void SyncGameSettings()
        {
            oldUnitType = currentProfile.GetUnitType();
            this.oldSteeringSystem = currentProfile.GetSteeringSystem();
            this.oldSensitivityLevel = currentProfile.GetSensitivityLevel();
            this.oldVideoRecording = currentProfile.GetVideoRecording();
            oldMusicLevel = currentProfile.GetMusicLevel();
            oldSfxLevel = currentProfile.GetSfxLevel();
            oldLeaderboardState = currentProfile.GetLeaderboardState();
            oldAutoSubmitScore = currentProfile.GetAutoSubmitScore();
            this.OnCancelGameSettings();
        }

        /// <summary>
        /// Writes the snapshot back through the Set* helpers, each of which updates both the label
        /// and the profile. Steering is skipped on TV devices, where its row is hidden, and
        /// SetSteering returns early there as well.
        /// </summary>
        private void OnCancelGameSettings()
        {
            this.SetMusicFX(this.oldMusicLevel);
            this.SetSoundFX(this.oldSfxLevel);
            this.SetLBSubmitMode(this.oldAutoSubmitScore);
            this.SetLBMode(this.oldLeaderboardState);
            // The auto-submit and leaderboard setters are called like the others, but they write
            // neither a label nor the profile.
            if(!(RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV()))
            {
                this.SetSteering(this.oldSteeringSystem);
            }
            this.SetSensitivity(this.oldSensitivityLevel);
            this.SetUnitType(oldUnitType);
            this.SetVideo(this.oldVideoRecording);
        }

        /// <summary>
        /// Sets up each arrow row by pointing its LEFT and RIGHT children at handler names, hides
        /// rows that do not apply, and builds the panel's navigation graph. Hidden rows are hidden
        /// after their LEFT and RIGHT objects are fetched, so those objects still appear as
        /// neighbour candidates below.
        /// </summary>
        private void ConfigGameSettings()
        {
            UIButton button = null;
            GameObject go = null;

            this.settingsLeftGO = Utils.FindChildByName(this.gameOptionsGO, "LEFT_SIDE");
            this.settingsRightGO = Utils.FindChildByName(this.gameOptionsGO, "RIGHT_SIDE");

            // The TRUCKS_FX row drives the sensitivity level through SensitivityLeft and
            // SensitivityRight.
            go = Utils.FindChildByName(this.gameOptionsGO, "MUSIC_FX");
            SetArrowCallBack(go, "AudioLeft", "AudioRight");
            GameObject musicLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject musicRightGO = go.transform.Find("RIGHT").gameObject;

            go = Utils.FindChildByName(gameOptionsGO, "SOUND_FX");
            SetArrowCallBack(go, "SoundLeft", "SoundRight");
            GameObject soundLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject soundRightGO = go.transform.Find("RIGHT").gameObject;

            go = Utils.FindChildByName(gameOptionsGO, "STEERING");
            this.SetArrowCallBack(go, "SteeringLeft", "SteeringRight");
            // The steering row is hidden on TV devices after its arrows are wired.
            if(RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
            {
                go.SetActive(false);
            }
            GameObject steeringLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject steeringRightGO = go.transform.Find("RIGHT").gameObject;

            go = Utils.FindChildByName(gameOptionsGO, "UNIT");
            this.SetArrowCallBack(go, "UnitLeft", "UnitRight");
            GameObject unitLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject unitRightGO = go.transform.Find("RIGHT").gameObject;

            go = Utils.FindChildByName(gameOptionsGO, "TRUCKS_FX");
            this.SetArrowCallBack(go, "SensitivityLeft", "SensitivityRight");
            GameObject truckLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject truckRightGO = go.transform.Find("RIGHT").gameObject;

            // The video row stays only when the recorder is supported and enabled. SetVideo tests
            // the same condition before it touches the label or the profile.
            go = Utils.FindChildByName(gameOptionsGO, "VIDEO");
            if (RRPlugin.RRPlugins.GetInstance().Recorder.IsSupported() && RRPlugin.RRPlugins.GetInstance().Recorder.Enabled)
            {
                this.SetArrowCallBack(go, "VideoLeft", "VideoRight");
            }
            else
            {
                go.SetActive(false);
            }
            GameObject videoLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject videoRightGO = go.transform.Find("RIGHT").gameObject;
            go = Utils.FindChildByName(gameOptionsGO, "BTN_HOW_TO_PLAY");
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "HowToPlay";
            GameObject howGO = go;

            go = Utils.FindChildByName(this.gameOptionsGO, "BTN_TRICK_LIST");
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "MoveList";
            GameObject trickGO = go;

            go = Utils.FindChildByName(this.gameOptionsGO, "BTN_OWN_MUSIC");
            this.stateBtn = go.GetComponent<UIStateToggleBtn>();
            this.toggleBtn = go.GetComponent<UIToggleExtension>();
            this.stateBtn.scriptWithMethodToInvoke = this;
            this.stateBtn.methodToInvoke = "OwnMusic";
            // The own-music button is wired to OwnMusic and then hidden right away. Its object is
            // still kept as a navigation neighbour.
            go.SetActive(false);
            GameObject musicGO = go;

            go = Utils.FindChildByName(this.gameOptionsGO, "BTN_TERMS");
            button = go.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnTermsSite";
            if (RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
            {
                go.SetActive(false);
            }
            GameObject termGO = go;

            go = Utils.FindChildByName(gameOptionsGO, "LB_AUTO_SUBMIT");
            this.SetArrowCallBack(go, "AutoSubmitLeft", "AutoSubmitRight");
            GameObject autoLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject autoRightGO = go.transform.Find("RIGHT").gameObject;
            // Both leaderboard rows and the TEXT_LB label are hidden once their arrows are wired.
            go.SetActive(false);

            go = Utils.FindChildByName(gameOptionsGO, "LB_DEFAULT");
            this.SetArrowCallBack(go, "LBDefaultLeft", "LBDefaultRight");
            GameObject onlineLeftGO = go.transform.Find("LEFT").gameObject;
            GameObject onlineRightGO = go.transform.Find("RIGHT").gameObject;
            go.SetActive(false);

            go = Utils.FindChildByName(this.gameOptionsGO, "TEXT_LB");
            go.SetActive(false);

            GameObject backGO = Utils.FindChildByName(this.buttonsGO, "BTN_BACK");
            GameObject settingsGO = Utils.FindChildByName(this.buttonsGO, "SETTINGS_BTN");
            GameObject buyGO = Utils.FindChildByName(this.buttonsGO, "BTN_BUY_PTS");

            // Panel layout read from the links below: how-to-play, terms and the trick list on one
            // side, then video, unit, sensitivity and steering rows. Music and sound sit on the
            // other side, and the bottom edges lead to the back and buy buttons.
            AddNavButton(
                howGO, new GameObject[] { backGO },
                new GameObject[] { termGO, autoLeftGO, soundLeftGO },
                new GameObject[] { trickGO },
                new GameObject[] { backGO },
                "HowToPlay",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                termGO,
                new GameObject[] { howGO },
                null,
                new GameObject[] { autoLeftGO, musicGO, soundLeftGO },
                new GameObject[] { buyGO, backGO },
                "OnTermsSite",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            
            AddNavButton(
                trickGO, new GameObject[] { backGO },
                            new GameObject[] { onlineLeftGO, termGO, soundLeftGO },
                            new GameObject[] { videoLeftGO, unitLeftGO },
                            new GameObject[] { howGO },
                "MoveList",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            
            AddNavButton(
                videoLeftGO,
                new GameObject[] { backGO },
                new GameObject[] { videoRightGO },
                new GameObject[] { unitLeftGO },
                new GameObject[] { trickGO },
                "VideoLeft",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                videoRightGO,
                new GameObject[] { videoLeftGO },
                new GameObject[] { musicGO, soundLeftGO },
                new GameObject[] { unitRightGO },
                new GameObject[] { trickGO },
                "VideoRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                unitLeftGO,
                new GameObject[] { backGO },
                new GameObject[] { unitRightGO },
                new GameObject[] { truckLeftGO },
                new GameObject[] { videoLeftGO, trickGO },
                "UnitLeft",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                unitRightGO,
                new GameObject[] { unitLeftGO },
                new GameObject[] { musicGO, soundLeftGO },
                new GameObject[] { truckRightGO },
                new GameObject[] { videoRightGO, trickGO },
                "UnitRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                 truckLeftGO,
                 new GameObject[] { backGO },
                 new GameObject[] { truckRightGO },
                 new GameObject[] { steeringLeftGO, settingsGO },
                 new GameObject[] { unitLeftGO },
                 "SensitivityLeft",
                 NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                truckRightGO,
                new GameObject[] { truckLeftGO },
                new GameObject[] { soundLeftGO },
                new GameObject[] { steeringRightGO, settingsGO },
                new GameObject[] { unitRightGO },
                "SensitivityRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);
           
            AddNavButton(
                steeringLeftGO,
                new GameObject[] { backGO },
                new GameObject[] { steeringRightGO },
                new GameObject[] { settingsGO },
                new GameObject[] { truckLeftGO },
                "SteeringLeft",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                steeringRightGO,
                new GameObject[] { steeringLeftGO },
                new GameObject[] { musicLeftGO },
                new GameObject[] { settingsGO },
                new GameObject[] { truckRightGO },
                "SteeringRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);
           
            AddNavButton(
               musicLeftGO,
                 new GameObject[] { steeringRightGO, truckRightGO },
                 new GameObject[] { musicRightGO },
                 new GameObject[] { settingsGO },
                 new GameObject[] { soundLeftGO },
                 "AudioLeft",
                 NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            
            AddNavButton(
                musicRightGO,
                new GameObject[] { musicLeftGO },
                null,
                new GameObject[] { settingsGO },
                new GameObject[] { soundRightGO },
                "AudioRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            // The sound row's down list has five candidates, covering the hidden own-music and
            // leaderboard rows and the buttons below them.
            AddNavButton(
                soundLeftGO,
                new GameObject[] { truckRightGO } ,
                new GameObject[] { soundRightGO },
                new GameObject[] { musicLeftGO },
                new GameObject[] { musicGO, onlineLeftGO, termGO, buyGO, trickGO },
                "SoundLeft",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                soundRightGO,
                new GameObject[] { soundLeftGO },
                null,
                new GameObject[] { musicRightGO },
                new GameObject[] { musicGO, onlineRightGO, termGO, buyGO, trickGO },
                "SoundRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                musicGO,
                new GameObject[] { videoRightGO },
                null,
                new GameObject[] { soundLeftGO },
                new GameObject[] { onlineLeftGO },
                "OwnMusic",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                onlineLeftGO,
                new GameObject[] { howGO },
                new GameObject[] { onlineRightGO },
                new GameObject[] { musicGO, soundLeftGO },
                new GameObject[] { autoLeftGO },
                "LBDefaultLeft",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                 onlineRightGO,
                 new GameObject[] { onlineLeftGO },
                 null,
                 new GameObject[] { musicGO, soundRightGO },
                 new GameObject[] { autoRightGO },
                 "LBDefaultRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                autoLeftGO,
                new GameObject[] { trickGO },
                new GameObject[] { autoRightGO },
                new GameObject[] { onlineLeftGO },
                new GameObject[] { termGO, buyGO },
                "AutoSubmitLeft",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                autoRightGO,
                new GameObject[] { autoLeftGO },
                null,
                new GameObject[] { onlineRightGO },
                new GameObject[] { termGO, buyGO },
                "AutoSubmitRight",
                NavigationAction.HighLightItem, NavigationAction.HighLightItem);                  
        }

        /// <summary>
        /// Points a UIStateToggleBtn at a handler name on this object, the same way the buttons
        /// above are wired.
        /// </summary>
        private void SetToggleAction(GameObject go, string callBack)
        {
            UIStateToggleBtn button = null;
            button = go.GetComponent<UIStateToggleBtn>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = callBack;
        }

        /// <summary>
        /// Wires the LEFT and RIGHT children of an arrow row to the two handler names. Both
        /// children must exist.
        /// </summary>
        private void SetArrowCallBack(GameObject go, string leftCallBack, string rightCallBack)
        {
            UIButton button = null;

            GameObject leftGO = Utils.FindChildByName(go, "LEFT");
            GameObject rightGO = Utils.FindChildByName(go, "RIGHT");
            GameObject tabGO = Utils.FindChildByName(go, "TAB");

            button = leftGO.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = leftCallBack;

            button = rightGO.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = rightCallBack;

            // The optional TAB child also calls the right-arrow handler, so tapping the row steps
            // the value the same way as the right arrow.
            if (tabGO != null)
            {
                button = tabGO.GetComponent<UIButton>();
                button.scriptWithMethodToInvoke = this;
                button.methodToInvoke = rightCallBack;
            }
        }

        /// <summary>
        /// Sends the steering, sensitivity, volume and language values as one analytics event, then
        /// plays a sound, resets the stored tab and loads the main menu.
        /// </summary>
        public void OnBack()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("SteeringModeUsed", currentProfile.GetSteeringSystem().ToString());
            args.Add("SensitivityUsed", currentProfile.GetSensitivityLevel().ToString());
            args.Add("MusicVolumeUsed", currentProfile.GetMusicLevel().ToString());
            args.Add("SFXVolumeUsed", currentProfile.GetSfxLevel().ToString());
            args.Add("LanguageUsed", currentProfile.profileLanguage.ToString());
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Options_AllData.ToString(), args);
            this.PlaySoundById(UISound.CONTINUE_SOUND);
            // With NotDefined stored, the next Start shows game settings instead of the last tab.
            OptionMenuHandler.currentState = OptionMenuState.NotDefined;//reset Current State
            base.StartCoroutine(this.LoadLevelByName(SnowboardConst.MAIN_MENU, true));
        }

        /// <summary>
        /// Puts the game settings back to the old* snapshot before loading the main menu.
        /// </summary>
        void OnRollBack()
        {
            this.OnCancelGameSettings();
            base.StartCoroutine(this.LoadLevelByName(SnowboardConst.MAIN_MENU, true));
        }

        void OnRollBackCencel()
        {
        }

        /// <summary>
        /// Each tab handler records the chosen tab before SyncSettingsBTN, so SetUIControlState
        /// already knows which tab counts as selected.
        /// </summary>
        public void OnGameSettings()
        {
            m_selectedTab = gameSettingsBTN.gameObject;
            this.SyncSettingsBTN(OptionMenuState.GameSettings);
        }

        public void OnProfileSetting()
        {
            m_selectedTab = profileSettingsBTN.gameObject;
            this.SyncSettingsBTN(OptionMenuState.ProfileSettings);
        }

        public void OnLanguageSelection()
        {
            m_selectedTab = langSettingsBTN.gameObject;
            this.SyncSettingsBTN(OptionMenuState.LangPage);
        }

        /// <summary>
        /// Plays the selection sound and opens name entry through ForceForProfile.
        /// </summary>
        public void Slot1()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            this.ForceForProfile();
        }
		
        /// <summary>
        /// Leaves for the shop scene.
        /// </summary>
        void OnBuyPts()
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
            base.StartCoroutine(this.LoadLevelByName(SnowboardConst.SKATE_SHOP, true));
        }

        /// <summary>
        /// All three tab toggles are set first, so pressing the open tab again still reasserts its
        /// ON state. Only a real change plays the sound, shows the new panel and stores the new
        /// state.
        /// </summary>
        private void SyncSettingsBTN(OptionMenuState state)
        {
            this.langSettingsBTN.SetToggleState((state == OptionMenuState.LangPage) ? "ON" : "OFF");
            this.profileSettingsBTN.SetToggleState((state == OptionMenuState.ProfileSettings) ? "ON" : "OFF");
            this.gameSettingsBTN.SetToggleState((state == OptionMenuState.GameSettings) ? "ON" : "OFF");
            if (OptionMenuHandler.currentState != state)
            {
                this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
                if (state == OptionMenuState.GameSettings)
                {
                    this.ShowGameSettings();
                }
                else if (state == OptionMenuState.ProfileSettings)
                {
                    // The profile branch also rebuilds the stats, because ShowProfileSettings only
                    // refreshes the name label.
                    this.ShowProfileSettings();
                    this.DisplayProfileDetail();
                }
                else
                {
                    this.ShowLangSettings();
                }
                OptionMenuHandler.currentState = state;
            }
        }

        /// <summary>
        /// Sets the title and activates the game settings panel. The first showing fills every row
        /// from the profile and slides both halves in; later showings call SyncGameSettings, which
        /// also takes a fresh snapshot.
        /// </summary>
        private void ShowGameSettings()
        {
            if (titleText != null)
            {
                titleText.Text = Language.Get("game_options_title");
            }

            this.langGO.SetActive(false);
            this.profilesGO.SetActive(false);
            this.gameOptionsGO.SetActive(true);
            if (isFirstViewing)
            {
                this.SetMusicFX(currentProfile.GetMusicLevel());
                this.SetSoundFX(currentProfile.GetSfxLevel());
                if(!(RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV()))
                {
                    this.SetSteering(currentProfile.GetSteeringSystem());
                }
                this.SetSensitivity(currentProfile.GetSensitivityLevel());
                this.SetVideo(currentProfile.GetVideoRecording());
                this.SetUnitType(currentProfile.GetUnitType());
                this.SetLBSubmitMode(currentProfile.GetAutoSubmitScore());
                this.SetLBMode(currentProfile.GetLeaderboardState());
                // The panels start at absolute local x = -20 and +20, not offset from their
                // defaults. iTween then moves them to the stored default x values in 0.35 s with
                // linear easing.
                settingsLeftGO.transform.localPosition = new Vector3(-xOffSet, settingsLeftGO.transform.localPosition.y, settingsLeftGO.transform.localPosition.z);
                iTween.MoveTo(settingsLeftGO, iTween.Hash("x", settingsLeftGOdefaultPos.x, "islocal", true, "time", simulationTime, "easeType", "linear"));
                settingsRightGO.transform.localPosition = new Vector3(xOffSet, settingsRightGO.transform.localPosition.y, settingsRightGO.transform.localPosition.z);
                iTween.MoveTo(this.settingsRightGO, iTween.Hash("x", settingsRightGOdefaultPos.x, "islocal", true, "time", simulationTime, "easeType", "linear"));
            }
            else
            {
                this.SyncGameSettings();
            }
            isFirstViewing = false;
        }

        /// <summary>
        /// Slides both halves out to absolute x = -20 and +20. When the target is the profile tab,
        /// ShowProfileSettings is invoked after the same 0.35 s, so the switch happens as the tween
        /// ends.
        /// </summary>
        private void GameSettingSlideOut(OptionMenuState toState)
        {
            if (toState == OptionMenuState.ProfileSettings)
            {
                Invoke("ShowProfileSettings", simulationTime);
            }
			iTween.MoveTo(this.settingsLeftGO, iTween.Hash("x", -xOffSet, "islocal", true, "time", simulationTime, "easeType", "linear"));
            iTween.MoveTo(this.settingsRightGO, iTween.Hash("x", xOffSet, "islocal", true, "time", simulationTime, "easeType", "linear"));
        }

        /// <summary>
        /// Label text comes from the enum name through GetAudioLevelTxt. The profile is updated
        /// before AdjustUIMusicVolume is called.
        /// </summary>
        private void SetMusicFX(AudioLevel level)
        {
            GameObject go = null;
            GameObject stGO = null;
            SpriteText st = null;

            go = Utils.FindChildByName(this.gameOptionsGO, "MUSIC_FX");
            stGO = Utils.FindChildByName(go, "TOGGLE_TEXT");
            st = stGO.GetComponent<SpriteText>();
            st.Text = this.GetAudioLevelTxt(level.ToString());
            this.currentProfile.SetMusicLevel(level);
            UISoundController.GetInstance().AdjustUIMusicVolume();
        }

        private void AdjustMusicFX()
        {
            UISoundController.GetInstance().AdjustUIMusicVolume();
        }

        /// <summary>
        /// The global SFX volume comes from SOUNDFX_FACTOR at the level's integer value. The arrows
        /// cycle through 0–4, so the table needs at least five entries.
        /// </summary>
        private void SetSoundFX(AudioLevel level)
        {
            GameObject go = null;
            GameObject stGO = null;
            SpriteText st = null;

            go = Utils.FindChildByName(this.gameOptionsGO, "SOUND_FX");
            stGO = Utils.FindChildByName(go, "TOGGLE_TEXT");
            st = stGO.GetComponent<SpriteText>();
            st.Text = this.GetAudioLevelTxt(level.ToString());
            this.currentProfile.SetSfxLevel(level);
            SnowboardConst.GLOBAL_SFX_VOLUME = SnowboardConst.SOUNDFX_FACTOR[(int)level];
        }

        /// <summary>
        /// Returns at once on TV devices, so there neither the label nor the profile's steering
        /// value changes.
        /// </summary>
        private void SetSteering(SteeringSystem value)
        {
            if(RREtcetera.IsGoogleTV() || RREtcetera.IsAmazonFireTV())
            {
                return;
            }
            GameObject go = null;
            GameObject stGO = null;
            SpriteText st = null;

            go = Utils.FindChildByName(this.gameOptionsGO, "STEERING");
            stGO = Utils.FindChildByName(go, "TOGGLE_TEXT");
            st = stGO.GetComponent<SpriteText>();
            st.Text = this.GetSteeringSystemTxt(value.ToString());
            this.currentProfile.SetSteeringSystem(value);
        }

        /// <summary>
        /// Shows the unit name through GetUnitTxt and stores the unit in the profile.
        /// </summary>
        void SetUnitType(eUnitType value)
        {
            GameObject go = null;
            GameObject stGO = null;
            SpriteText st = null;

            go = Utils.FindChildByName(this.gameOptionsGO, "UNIT");
            stGO = Utils.FindChildByName(go, "TOGGLE_TEXT");
            st = stGO.GetComponent<SpriteText>();
            st.Text = this.GetUnitTxt(value.ToString());
            this.currentProfile.SetUnitType(value);
        }

        /// <summary>
        /// The TRUCKS_FX row shows the sensitivity. Its text comes from GetTruckLevelTxt using the
        /// enum name.
        /// </summary>
        private void SetSensitivity(SensitivityLevel level)
        {
            GameObject go = null;
            GameObject stGO = null;
            SpriteText st = null;

            go = Utils.FindChildByName(this.gameOptionsGO, "TRUCKS_FX");
            stGO = Utils.FindChildByName(go, "TOGGLE_TEXT");
            st = stGO.GetComponent<SpriteText>();
            st.Text = this.GetTruckLevelTxt(level.ToString());
            this.currentProfile.SetSensitivityLevel(level);
        }

        private void SetLBSubmitMode(ToggleValue value)
        {
        }

        private void SetLBMode(ToggleValue value)
        {
        }

        /// <summary>
        /// Shows the profile panel and refreshes only the name label. SyncSettingsBTN adds
        /// DisplayProfileDetail for the full stats.
        /// </summary>
        private void ShowProfileSettings()
        {
            if (titleText != null)
            {
                titleText.Text = Language.Get("game_options_profiles_title");
            }
            this.langGO.SetActive(false);
            this.profilesGO.SetActive(true);
            this.gameOptionsGO.SetActive(false);
            this.AdjustProfile(profilesGO, 0);
        }

        /// <summary>
        /// Slides the profile halves and the back button to absolute x = -20 and +20, and the title
        /// to its default x minus 20. When the target is game settings, ShowGameSettings runs after
        /// the 0.35 s tween time.
        /// </summary>
        private void ProfileSlideOut(OptionMenuState toState)
        {
            if (toState == OptionMenuState.GameSettings)
            {
                Invoke("ShowGameSettings", simulationTime);
            }
            iTween.MoveTo(profileLeftGO, iTween.Hash("x", -xOffSet, "islocal", true, "time", simulationTime, "easeType", "linear"));
            iTween.MoveTo(titleGO.gameObject, iTween.Hash("x", titleGOdefaultPos.x - xOffSet, "islocal", true, "time", simulationTime, "easeType", "linear"));
            iTween.MoveTo(profileRightGO, iTween.Hash("x", xOffSet, "islocal", true, "time", simulationTime, "easeType", "linear"));
            iTween.MoveTo(continueBTN.gameObject, iTween.Hash("x", -xOffSet, "islocal", true, "time", simulationTime, "easeType", "linear"));
        }
        /// <summary>
        /// Handler for the name entry popup. An invalid name gets a warning whose confirm reopens
        /// entry through ForceForProfile. An empty name reopens entry at once. Any other name is
        /// set on the main player and the stats are refreshed.
        /// </summary>
        private void OnConfirmSaveProfile(string textInput)
        {
            // The name is normalised by ValidateName and upper-cased before any check, so the
            // validity test and the stored name see the same text.
            textInput = Utils.ValidateName(textInput).ToUpper();

            if (!Utils.IsValidPlayerName(textInput))
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT), this, "ForceForProfile");
            }
            else
            {
                // This branch runs when an empty name passes IsValidPlayerName. The popup is then
                // reopened with no cancel handler.
                if (textInput.Length == 0)
                {
                    PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmSaveProfile", null, false, false);
                }
                else
                {
                    m_localPopupOpend = false;
                    RRWorldInfo.Instance.GetMainPlayer().SetName(textInput);
                    Debug.Log(textInput);
                    this.DisplayProfileDetail();
                }
            }
        }

        private void ShowInvalidPlayerNamePopup()
        {
            PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT), null, null);
        }
		
        /// <summary>
        /// Opens name entry with OnRenameCancel as its cancel handler. ProfileRename passes null
        /// instead.
        /// </summary>
        private void ForceForProfile()
        {
            PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmSaveProfile", "OnRenameCancel", false, false);
        }

        public void OnRenameCancel()
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
        }
        /// <summary>
        /// Plays a click and opens name entry with OnConfirmSaveProfile as the confirm handler.
        /// </summary>
        public void ProfileRename()
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
            PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmSaveProfile", null, false, false);
        }

        /// <summary>
        /// Asks for confirmation. Only the yes answer reaches OnRestYes, and the no answer has no
        /// handler.
        /// </summary>
        public void ProfileResetData()
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
            PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get(EN_LANG.ARE_YOU_SURE), Language.Get(EN_LANG.RESET_TITLE), this, "OnRestYes", null);
        }

        /// <summary>
        /// Logs the reset, wipes the profile and resets the player name, previous results and
        /// achievements both locally and on the game network. It then reapplies music volume and
        /// refreshes the stats and the email label.
        /// </summary>
        private void OnRestYes()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("ProfileReset", "ProfileReset");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Options_ProfileReset.ToString(), args);

            // The shown-update-popup flag is read before Reset and written back afterwards only if
            // it was true, so a reset does not bring that popup back.
            bool showContentUpdate = currentProfile.GetHasShownUpdatePopup();
            this.PlaySoundById(UISound.CLICK_SOUND);
            this.currentProfile.Reset();
            string currentPlayerName = UIController.GetDefaultPlayerName();
            // If the default name fails validation, RRPlayerInfo.DEFAULT_PLAYERNAME is used
            // instead.
            if (!Utils.IsValidPlayerName(currentPlayerName))
            {
                currentPlayerName = RRPlayerInfo.DEFAULT_PLAYERNAME;
            }
            RRWorldInfo.Instance.GetMainPlayer().SetName(currentPlayerName);
            RRWorldInfo.Instance.previousGameResults = null;
            SnowboardAchievementController.instance.ClearAchievementQueue();
            if (showContentUpdate)
            {
                currentProfile.SetHasShownUpdatePopup(true);
            }
            Debug.Log(currentProfile.HasDoneContentUpdate);
            RRPlugins.GetInstance().GameNetwork.ResetAchievements();
            this.AdjustMusicFX();
            this.DisplayProfileDetail();
            this.m_emailId.Text = Language.Get("profile_enter_email_text");
        }
        /// <summary>
        /// Logs the request, locks input and turns the activity spinner on with a 10 s argument,
        /// then asks the store to restore purchases. CleanUpShop is also scheduled after
        /// IAP_TIME_OUT, so the lock is released even if no restore event arrives.
        /// </summary>
        private void RestoreIAP()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("RestorePurchases", "RestorePurchases");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Options_RestorePurchases.ToString(), args);
            this.PlaySoundById(UISound.CLICK_SOUND);
            UIManager.instance.LockInput();
            RRPlugin.RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10f);
            RRPlugin.RRPlugins.GetInstance().IAP.RestoreIAP();
            base.Invoke("CleanUpShop", SnowboardConst.IAP_TIME_OUT);
        }

        /// <summary>
        /// Releases the lock on any result. The confirmation popup is shown only when products were
        /// restored.
        /// </summary>
        private void onIAPRestored(bool aWereProductsRestored)
        {
            CleanUpShop();
            if (aWereProductsRestored)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_restore_text"),Language.Get("popup_btn_confirm"),null,null, false);
            }
        }

        /// <summary>
        /// Releases the input lock and the spinner.
        /// </summary>
        private void onIAPRestorFailed()
        {
            CleanUpShop();
        }

        /// <summary>
        /// Logs the purchase and debounces the refresh. Each purchase cancels a pending
        /// UpdateRestoreUI and schedules it for 1 s later, so three purchases within a second
        /// trigger one refresh.
        /// </summary>
        private void productPurchased(string productId, int expGain, bool showPopup)
        {
            SnowboardAnalyticsHelper.LogBusinessEvent(productId, SnowboardAnalyticsHelper.eBusinessEventCartType.OPTIONS);
            CancelInvoke("UpdateRestoreUI");
            Invoke("UpdateRestoreUI", 1);
        }

        /// <summary>
        /// Hides the spinner. On the profile tab it also rebuilds the header, the profile panel
        /// wiring and the stats.
        /// </summary>
        private void UpdateRestoreUI()
        {
            RRPlugin.RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
            if (currentState == OptionMenuState.ProfileSettings)
            {
                ConfigUserInfo();
                ConfigProfile();
                DisplayProfileDetail();
            }
        }

        /// <summary>
        /// Sets the TEXT_NAME label under slotGo to the current player name.
        /// </summary>
        private void AdjustProfile(GameObject slotGo, int index)
        {
            SpriteText st = null;
            GameObject go = null;
            go = Utils.FindChildByName(slotGo, "TEXT_NAME");
            st = go.GetComponent<SpriteText>();
            st.Text = currentProfile.GetPlayerName();
        }

        /// <summary>
        /// Fills the nine DETAILS labels with name, career points, experience, unlocked/total
        /// counts and progress. The initial "EMPTY" and zero strings are replaced before any label
        /// is written. Returns true only when the player's name is the literal "EMPTY".
        /// </summary>
        private bool DisplayProfileDetail()
        {
            GameObject go = null;
            AdjustProfile(profilesGO, 0);
            Debug.LogWarning("TODO: Datadrive achievement count!");
            if (!TelneFen.RRSmartfoxCrashWorkaround.s_bDidRun)
            {
                RRSmartfoxCrashWorkaround workaround = new RRSmartfoxCrashWorkaround();
            }
            int totalAchievementCount  = SnowboardGameDatabase.Instance.GetTotalAchievementCount();
            int totalLevelCount = SnowboardGameDatabase.Instance.GetLevelCountForProgress();
            int totalOutfitCount = SnowboardGameDatabase.Instance.GetCharacterCountForProgress();
            int totalObjectiveCount =  SnowboardGameDatabase.Instance.GetTotalObjectiveCount();
            int totalWheelCount = SnowboardGameDatabase.Instance.GetOutfitCountForProgress();
            int totalBoardCount = SnowboardGameDatabase.Instance.GetBoardCountForProgress();

            string name = "EMPTY";
            string career = "0";
            string exp = "0";
            string achievement = "0/" + totalAchievementCount;
            string objective = "0/" + totalObjectiveCount;
            string location = "0/" + totalLevelCount;
            // The outfit total adds the character count and the outfit count. The unlocked figure
            // adds the unlocked outfit and character counts, for example 3 + 2 unlocked of 6 + 4
            // shows 5/10.
            string outfit = "0/" + (totalOutfitCount + totalWheelCount);
            string board = "0/" + totalBoardCount;
            string progress = "0%";

            name = currentProfile.GetPlayerName();
            career = currentProfile.GetCareerPoints().ToString("N0", Language.GetCultureForCurrentLanguage());
            exp = currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage());
            int levelUnlockCount = SnowboardGameDatabase.Instance.GetUnlockedLevelCountForProgress(currentProfile);
            // The lite build clamps the unlocked level count to 0..total, so 12 unlocked with 8
            // levels shows 8/8.
            if(SnowboardConst.APP_TYPE == AppType.lite)
            {
                levelUnlockCount = Mathf.Clamp(levelUnlockCount, 0, totalLevelCount);
            }
            achievement = SnowboardGameDatabase.Instance.GetUnlockedAchievementCount(currentProfile) + "/" + totalAchievementCount;
            objective = SnowboardGameDatabase.Instance.GetTotalUnlockedObjectiveCount(currentProfile) + "/" + totalObjectiveCount;
            location = levelUnlockCount + "/" + totalLevelCount;
            outfit = (SnowboardGameDatabase.Instance.GetUnlockedOutfitCountForProgress() + SnowboardGameDatabase.Instance.GetUnlockedCharacterCountForProgress()) + "/" + (totalOutfitCount + totalWheelCount);
            board = (SnowboardGameDatabase.Instance.GetUnlockedBoardCountForProgress()) + "/" + totalBoardCount;
            progress = currentProfile.GetProgress() + "%";

            // Also refreshes the header name and experience labels, so both views show the same
            // values.
            this.ConfigUserInfo();

            GameObject detailsGO = Utils.FindChildByName(profilesGO, "DETAILS");
            SpriteText st = null;

            go = Utils.FindChildByName(detailsGO, "1_NAME");
            st = go.GetComponent<SpriteText>();
            st.Text = name;

            go = Utils.FindChildByName(detailsGO, "2_CAREER_TOTAL");
            st = go.GetComponent<SpriteText>();
            st.Text = career;

            go = Utils.FindChildByName(detailsGO, "3_EXP_POINT");
            st = go.GetComponent<SpriteText>();
            st.Text = exp;

            go = Utils.FindChildByName(detailsGO, "4_ACHIEVEMENT");
            st = go.GetComponent<SpriteText>();
            st.Text = achievement.ToString();

            go = Utils.FindChildByName(detailsGO, "5_OBJECTIVES");
            st = go.GetComponent<SpriteText>();
            st.Text = objective.ToString();

            go = Utils.FindChildByName(detailsGO, "6_LOCATION");
            st = go.GetComponent<SpriteText>();
            st.Text = location.ToString();

            go = Utils.FindChildByName(detailsGO, "7_OUTFIT");
            st = go.GetComponent<SpriteText>();
            st.Text = outfit.ToString();

            go = Utils.FindChildByName(detailsGO, "8_BOARD_TRUCK_WHEEL");
            st = go.GetComponent<SpriteText>();
            st.Text = board.ToString();

            go = Utils.FindChildByName(detailsGO, "9_PROGRESS");
            st = go.GetComponent<SpriteText>();
            st.Text = progress.ToString();

            if (name == "EMPTY")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets every language button to OFF with the normal look and its SwitchTo handler. Then
        /// it marks the button for Language.CurrentLanguage() ON with the hover look. The lookup
        /// needs each child to be named exactly like the LanguageCode value; SwitchLanguage and
        /// IsCurrentLanguageGO use the same naming.
        /// </summary>
        private void ConfigLanguage()
        {
            GameObject languateGO = null;
            UIStateToggleBtn langBTN = null;
            languateGO = langGO.transform.FindChild("DE").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToDutch";
            langBTN.SetToggleState("OFF");
            GameObject deGO = languateGO;
            languateGO = langGO.transform.FindChild("EN").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToEnglish";
            langBTN.SetToggleState("OFF");
            GameObject enGO = languateGO;

            languateGO = langGO.transform.FindChild("ES").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToEspano";
            langBTN.SetToggleState("OFF");
            GameObject esGO = languateGO;

            languateGO = langGO.transform.FindChild("FR").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToFrench";
            langBTN.SetToggleState("OFF");
            GameObject frGO = languateGO;

            languateGO = langGO.transform.FindChild("IT").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToItalian";
            langBTN.SetToggleState("OFF");
            GameObject itGO = languateGO;

            languateGO = langGO.transform.FindChild("ZH").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToChinese";
            langBTN.SetToggleState("OFF");
            GameObject zhGO = languateGO;

            languateGO = langGO.transform.FindChild("KO").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToKorean";
            langBTN.SetToggleState("OFF");
            GameObject koGO = languateGO;

            languateGO = langGO.transform.FindChild("PT").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToPortugues";
            langBTN.SetToggleState("OFF");
            GameObject ptGO = languateGO;

            languateGO = langGO.transform.FindChild("RU").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToRussian";
            langBTN.SetToggleState("OFF");
            GameObject ruGO = languateGO;

            languateGO = langGO.transform.FindChild("JA").gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetNormal();
            langBTN.scriptWithMethodToInvoke = this;
            langBTN.methodToInvoke = "SwitchToJap";
            langBTN.SetToggleState("OFF");
            GameObject jaGO = languateGO;

            // FindChild returns null when no child has the current language's name, and reading
            // .gameObject then throws. Every supported language needs a child here.
            languateGO = langGO.transform.FindChild(Language.CurrentLanguage().ToString()).gameObject;
            langBTN = languateGO.GetComponent<UIStateToggleBtn>();
            languateGO.GetComponent<UIToggleExtension>().SetHover();
            langBTN.SetToggleState("ON");

            GameObject langBtnGO = Utils.FindChildByName(this.buttonsGO, "LANGUAGES_BTN");
            GameObject backGO = Utils.FindChildByName(this.buttonsGO, "BTN_BACK");
            GameObject buyGO = Utils.FindChildByName(this.buttonsGO, "BTN_BUY_PTS");

            // The grid has two columns. EN, IT, DE, PT and ZH run down the left, and FR, ES, RU,
            // KO and JA down the right. The top row leads up to the LANGUAGES tab, and the left
            // column leads left to the back button.
            AddNavButton(
                enGO, new GameObject[] { backGO },
                            new GameObject[] { frGO },
                            new GameObject[] { langBtnGO },
                            new GameObject[] { itGO },
                            "SwitchToEnglish",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                itGO, new GameObject[] { backGO },
                            new GameObject[] { esGO },
                            new GameObject[] { enGO },
                            new GameObject[] { deGO },
                            "SwitchToItalian",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                deGO, new GameObject[] { backGO },
                            new GameObject[] { ruGO },
                            new GameObject[] { itGO },
                            new GameObject[] { ptGO },
                            "SwitchToDutch",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                ptGO, new GameObject[] { backGO },
                            new GameObject[] { koGO },
                            new GameObject[] { deGO },
                            new GameObject[] { zhGO },
                            "SwitchToPortugues",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                zhGO, new GameObject[] { backGO },
                            new GameObject[] { jaGO },
                            new GameObject[] { ptGO },
                            new GameObject[] { backGO },
                            "SwitchToChinese",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            // Right-column entries have no right neighbour. Left leads back to the left column
            // entry in the same row.
            AddNavButton(
                frGO, new GameObject[] { enGO },
                            null,
                            new GameObject[] { langBtnGO },
                            new GameObject[] { esGO },
                            "SwitchToFrench",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

           AddNavButton(
                esGO, new GameObject[] { itGO },
                            null,
                            new GameObject[] { frGO },
                            new GameObject[] { ruGO },
                            "SwitchToEspano",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                ruGO, new GameObject[] { deGO },
                            null,
                            new GameObject[] { esGO },
                            new GameObject[] { koGO },
                            "SwitchToRussian",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                koGO, new GameObject[] { ptGO },
                            null,
                            new GameObject[] { ruGO },
                            new GameObject[] { jaGO },
                            "SwitchToKorean",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            AddNavButton(
                jaGO, new GameObject[] { zhGO },
                            null,
                            new GameObject[] { koGO },
                            new GameObject[] { buyGO, backGO },
                            "SwitchToJap",
                            NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            
        }

        /// <summary>
        /// Same name lookup as ConfigLanguage, and the same need for a matching child.
        /// </summary>
        private bool IsCurrentLanguageGO(GameObject go)
        {
            return langGO.transform.FindChild(Language.CurrentLanguage().ToString()).gameObject == go;
        }

        private void ShowPartnerSettings()
        {
            if (titleText != null)
            {
                titleText.Text = Language.Get("game_options_partners_title");
            }
            this.langGO.SetActive(false);
            this.profilesGO.SetActive(false);
            this.gameOptionsGO.SetActive(false);
        }

        /// <summary>
        /// Offline, shows a warning and stops. Online, stores the URL and asks yes/no, and
        /// OnOpenURL opens it only on yes.
        /// </summary>
        private void TryOpenURL(string url)
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
            if (RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get(EN_LANG.WARNING_TEXT), null, null);
            }
            else
            {
                this.urlToOpen = url;
                PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get(EN_LANG.OPEN_URL), Language.Get(EN_LANG.WARNING_TEXT), this, "OnOpenURL", null);
            }
        }

        private void OnOpenURL()
        {
            Application.OpenURL(this.urlToOpen);
        }

        private void ShowCreditSettings()
        {
            if (titleText != null)
            {
                titleText.Text = Language.Get("game_options_credits_title");
            }
            this.langGO.SetActive(false);
            this.profilesGO.SetActive(false);
            this.gameOptionsGO.SetActive(false);
        }

        private void ShowLangSettings()
        {
            if (titleText != null)
            {
                titleText.Text = Language.Get("language_languages");
            }
            this.langGO.SetActive(true);
            this.profilesGO.SetActive(false);
            this.gameOptionsGO.SetActive(false);
        }

        /// <summary>
        /// Steps the music level down with wrap-around over five levels using (level - 1 + 5) % 5.
        /// Level 0 becomes 4 and level 3 becomes 2. Adding range first keeps the dividend
        /// non-negative, since C#'s % keeps the sign of the dividend.
        /// </summary>
        public void AudioLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int level = (int)this.currentProfile.GetMusicLevel();
            int range = 5;
            level = (level - 1 + range) % range;
            this.SetMusicFX((AudioLevel)level);
        }

        /// <summary>
        /// (level + 1) % 5 wraps 4 back to 0. The cast back to AudioLevel has no range check, so
        /// the enum is expected to cover 0..4.
        /// </summary>
        public void AudioRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int level = (int)this.currentProfile.GetMusicLevel();
            int range = 5;
            level = (level + 1) % range;
            this.SetMusicFX((AudioLevel)level);
        }

        /// <summary>
        /// The sound effects row uses the same five-step wrap as music. SetSoundFX also sets the
        /// global SFX factor.
        /// </summary>
        public void SoundLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int level = (int)this.currentProfile.GetSfxLevel();
            int range = 5;
            level = (level - 1 + range) % range;
            this.SetSoundFX((AudioLevel)level);
        }

        /// <summary>
        /// Steps the sound effects level up, wrapping 4 back to 0.
        /// </summary>
        public void SoundRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int level = (int)this.currentProfile.GetSfxLevel();
            int range = 5;
            level = (level + 1) % range;
            this.SetSoundFX((AudioLevel)level);
        }

        /// <summary>
        /// Left and right both flip between OFF and ON. Any value other than OFF becomes OFF.
        /// </summary>
        public void LBDefaultLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetLeaderboardState();
            currentValue = (currentValue == (int)ToggleValue.OFF ? (int)ToggleValue.ON : (int)ToggleValue.OFF);
            this.SetLBMode((ToggleValue)currentValue);
        }

        public void LBDefaultRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetLeaderboardState();
            currentValue = (currentValue == (int)ToggleValue.OFF ? (int)ToggleValue.ON : (int)ToggleValue.OFF);
            this.SetLBMode((ToggleValue)currentValue);
        }

        /// <summary>
        /// The auto-submit arrows flip the same way, and the result goes to SetLBSubmitMode.
        /// </summary>
        public void AutoSubmitLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetAutoSubmitScore();
            currentValue = (currentValue == (int)ToggleValue.OFF ? (int)ToggleValue.ON : (int)ToggleValue.OFF);
            this.SetLBSubmitMode((ToggleValue)currentValue);
        }

        public void AutoSubmitRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetAutoSubmitScore();
            currentValue = (currentValue == (int)ToggleValue.OFF ? (int)ToggleValue.ON : (int)ToggleValue.OFF);
            this.SetLBSubmitMode((ToggleValue)currentValue);
        }

        /// <summary>
        /// Left and right both toggle, giving TILT from STICK and STICK from any other value. On TV
        /// devices SetSteering ignores the result.
        /// </summary>
        public void SteeringLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetSteeringSystem();
            currentValue = (currentValue == (int)SteeringSystem.STICK ? (int)SteeringSystem.TILT : (int)SteeringSystem.STICK);
            this.SetSteering((SteeringSystem)currentValue);
        }

        public void SteeringRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetSteeringSystem();
            currentValue = (currentValue == (int)SteeringSystem.STICK ? (int)SteeringSystem.TILT : (int)SteeringSystem.STICK);
            this.SetSteering((SteeringSystem)currentValue);
			RRDebug.Log(currentValue);
        }

        /// <summary>
        /// Toggles between METRIC and IMPERIAL. Any value other than METRIC becomes METRIC.
        /// </summary>
        public void UnitLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetUnitType();
            currentValue = (currentValue == (int)eUnitType.METRIC ? (int)eUnitType.IMPERIAL : (int)eUnitType.METRIC);
            this.SetUnitType((eUnitType)currentValue);
        }

        public void UnitRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetUnitType();
            currentValue = (currentValue == (int)eUnitType.METRIC ? (int)eUnitType.IMPERIAL : (int)eUnitType.METRIC);
            this.SetUnitType((eUnitType)currentValue);
        }

        /// <summary>
        /// Five-step wrap downwards, like the audio rows. For example, 0 becomes 4.
        /// </summary>
        public void SensitivityLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetSensitivityLevel();
            int range = 5;
            currentValue = (currentValue - 1 + range) % range;
            this.SetSensitivity((SensitivityLevel)currentValue);
        }

        /// <summary>
        /// Five-step wrap upwards, for example 4 becomes 0. The cast has no range check, so
        /// SensitivityLevel is expected to cover 0..4.
        /// </summary>
        public void SensitivityRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetSensitivityLevel();
            int range = 5;
            currentValue = (currentValue + 1) % range;
            this.SetSensitivity((SensitivityLevel)currentValue);
        }

        /// <summary>
        /// Left and right both flip between OFF and ON, and the result goes to SetVideo.
        /// </summary>
        public void VideoLeft()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetVideoRecording();
            currentValue = (currentValue == (int)ToggleValue.OFF ? (int)ToggleValue.ON : (int)ToggleValue.OFF);
            this.SetVideo((ToggleValue)currentValue);
        }

        public void VideoRight()
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            int currentValue = (int)this.currentProfile.GetVideoRecording();
            currentValue = (currentValue == (int)ToggleValue.OFF ? (int)ToggleValue.ON : (int)ToggleValue.OFF);
            this.SetVideo((ToggleValue)currentValue);
        }

        /// <summary>
        /// Does nothing unless the recorder is supported and enabled, the same test that decides
        /// whether the row is shown. GetToggleValueTxt supplies the label.
        /// </summary>
        private void SetVideo(ToggleValue value)
        {
            if (RRPlugin.RRPlugins.GetInstance().Recorder.IsSupported() && RRPlugin.RRPlugins.GetInstance().Recorder.Enabled)
            {
                GameObject go = null;
                GameObject stGO = null;
                SpriteText st = null;

                go = Utils.FindChildByName(this.gameOptionsGO, "VIDEO");
                stGO = Utils.FindChildByName(go, "TOGGLE_TEXT");
                st = stGO.GetComponent<SpriteText>();
                st.Text = this.GetToggleValueTxt(value.ToString());
                this.currentProfile.SetVideoRecording(value);
            }
        }

        /// <summary>
        /// Logs the click and asks yes/no. Only yes reaches OnShowTutorial.
        /// </summary>
        public void HowToPlay()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("MiscFeaturesClicked", "TutorialShowing");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Options_MiscFeaturesClicked.ToString(), args);
            this.PlaySoundById(UISound.CLICK_SOUND);
            PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("tutorialv2_popup_desc_tutorial_start"), Language.Get("tutorialv2_popup_title_tutorial"), this, "OnShowTutorial", string.Empty);
        }

        /// <summary>
        /// Saves the current game mode in PRE_TUTORIAL_GAME_MODE before switching to the
        /// single-player tutorial. It then registers a pending game whose game-over and quit scenes
        /// are main_menu.
        /// </summary>
        private void OnShowTutorial()
        {
            SnowboardConst.PRE_TUTORIAL_GAME_MODE = SnowboardConst.GAME_MODE;
            SnowboardConst.GAME_MODE = eSnowboardGameMode.Tutorial;
            SnowboardConst.GAME_TYPE = eGameType.Singleplayer;

            SoltaTroStartInfo info = new SoltaTroStartInfo();
            info.GameModePrefab = "SnowboardTutorialGame";
            info.GameOverScene = "main_menu";
            info.GameQuitScene = "main_menu";

            RRWorldInfo.Instance.SetPendingGame(info);
            // The low-resolution or normal tutorial scene is chosen by
            // RRQualitySettings.UseLowResScene.
            if (RRQualitySettings.UseLowResScene)
                base.StartCoroutine(this.LoadLevelByName("tutorial_LOWRES", true));
            else
                base.StartCoroutine(this.LoadLevelByName("tutorial", true));
        }

        /// <summary>
        /// Logs the click and opens the trick list. Its open and done events reach OnPopupOpen and
        /// OnPopupDone.
        /// </summary>
        public void MoveList()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("MiscFeaturesClicked", "TricklistShowing");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Options_MiscFeaturesClicked.ToString(), args);
            this.PlaySoundById(UISound.CLICK_SOUND);
            SnowboardConst.ShowTrickList();
        }
   
        /// <summary>
        /// Logs the click and stops the UI music.
        /// </summary>
        public void OwnMusic()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("MiscFeaturesClicked", "OwnMusicUse");
            RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Options_MiscFeaturesClicked.ToString(), args);

            this.PlaySoundById(UISound.CLICK_SOUND);
            UISoundController.GetInstance().StopUIMusic();
        }

        private void mediaPlayerFinished(int count)
        {
            Debug.Log("chose " + count + " songs");
            int musicLevel = (int)currentProfile.GetMusicLevel();
        }

        private void mediaPlayerCancelled()
        {
        }

        /// <summary>
        /// Must run after ConfigCommon, ConfigSharedBTN and ConfigGameSettings have found these
        /// objects. The title is optional and is skipped when absent.
        /// </summary>
        private void SetDefaultPos()
        {
            this.continueBTNdefaultPos = continueBTN.transform.localPosition;
            if (titleGO != null)
            {
                this.titleGOdefaultPos = titleGO.transform.localPosition;
            }
            this.settingsRightGOdefaultPos = this.settingsRightGO.transform.localPosition;
            this.settingsLeftGOdefaultPos = this.settingsLeftGO.transform.localPosition;
        }

        /// <summary>
        /// Releases the lock and spinner and refreshes the header. The stats are rebuilt only on
        /// the profile tab.
        /// </summary>
        private void OnPurchaseDone(string id)
        {
            this.CleanUpShop();
            this.ConfigUserInfo();
            if (currentState == OptionMenuState.ProfileSettings)
            {
                DisplayProfileDetail();
            }
        }

        /// <summary>
        /// Logs the error and releases the lock and spinner.
        /// </summary>
        private void OnPurchaseCancel(string error)
        {
            Debug.Log("OnPurchaseCancel: " + error);
            this.CleanUpShop();
        }

        private void OnPurchaseFailed(string error)
        {
            Debug.Log("OnPurchaseFailed: " + error);
            this.CleanUpShop();
        }

        private void ShowBuyOverLay()
        {
        }

        /// <summary>
        /// Undoes what RestoreIAP turns on: the input lock and the activity spinner. It is reached
        /// from restore success, restore failure, purchase cancel and failure, and the timeout, so
        /// it can run more than once for one restore.
        /// </summary>
        private void CleanUpShop()
        {
            UIManager.instance.ClearInputLock();
            RRPlugin.RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
        }

        /// <summary>
        /// Maps AudioLevel names to localized text. Any name other than OFF, LOW, MEDIUM or HIGH
        /// gets the max text.
        /// </summary>
        private string GetAudioLevelTxt(string alText)
        {
            if (alText == "OFF")
            {
                return Language.Get("game_options_sound_fx_level_off");
            }
            else if (alText == "LOW")
            {
                return Language.Get("game_options_sound_fx_level_low");
            }
            else if (alText == "MEDIUM")
            {
                return Language.Get("game_options_sound_fx_level_medium");
            }
            else if (alText == "HIGH")
            {
                return Language.Get("game_options_sound_fx_level_high");
            }
            else
            {
                return Language.Get("game_options_sound_fx_level_max");
            }
        }

        /// <summary>
        /// Used for the video row. OFF gets the disabled text and anything else the enabled text.
        /// </summary>
        private string GetToggleValueTxt(string tvText)
        {
            if (tvText == "OFF")
            {
                return Language.Get("game_options_lb_autosubmit_disabled");
            }
            else
            {
                return Language.Get("game_options_lb_autosubmit_enabled");
            }
        }

        private string GetLBOnlineTxt(string valueText)
        {
            if (valueText == "OFF")
            {
                return Language.Get("game_options_lb_default_local");
            }
            else
            {
                return Language.Get("game_options_lb_default_online");
            }
        }

        private string GetQLevelTxt(string qlText)
        {
            if (qlText == "LOW")
            {
                return Language.Get("game_options_quality_low");
            }
            else if (qlText == "LOWEST")
            {
                return Language.Get("game_options_quality_lowest");
            }
            else if (qlText == "MEDIUM")
            {
                return Language.Get("game_options_quality_medium");
            }
            else if (qlText == "HIGH")
            {
                return Language.Get("game_options_quality_high");
            }
            else
            {
                return Language.Get("game_options_quality_highest");
            }
        }

        /// <summary>
        /// Maps sensitivity names to localized text. Any name other than LOWEST, LOW, MEDIUM or
        /// HIGH gets the max text.
        /// </summary>
        private string GetTruckLevelTxt(string tlText)
        {
            if (tlText == "LOWEST")
            {
                return Language.Get("game_options_trucks_lowest");
            }
            else  if (tlText == "LOW")
            {
                return Language.Get("game_options_trucks_low");
            }
            else if (tlText == "MEDIUM")
            {
                return Language.Get("game_options_trucks_medium");
            }
            else if (tlText == "HIGH")
            {
                return Language.Get("game_options_trucks_high");
            }
            else
            {
                return Language.Get("game_options_trucks_max");
            }
        }

        /// <summary>
        /// Any steering name other than STICK gets the tilt text.
        /// </summary>
        private string GetSteeringSystemTxt(string ssText)
        {
            if (ssText == "STICK")
            {
                return Language.Get("game_options_steering_stick");
            }
            else
            {
                return Language.Get("game_options_steering_tilt");
            }
        }

        /// <summary>
        /// Any unit name other than METRIC gets the imperial text.
        /// </summary>
        private String GetUnitTxt(string ssText)
        {
            if (ssText == "METRIC")
            {
                return Language.Get("game_options_unit_metric");
            }
            else
            {
                return Language.Get("game_options_unit_imperial");
            }
        }
        
        /// <summary>
        /// Each SwitchTo handler is reached by name from the button wiring in ConfigLanguage and
        /// from OnItemSelect's SendMessage. The method names must stay equal to those strings.
        /// </summary>
        private void SwitchToRussian()
        {
            this.SwitchLanguage(LanguageCode.RU);
        }
        private void SwitchToChinese()
        {
            this.SwitchLanguage(LanguageCode.ZH);
        }
        private void SwitchToDutch()
        {
            this.SwitchLanguage(LanguageCode.DE);
        }
        private void SwitchToEnglish()
        {
            this.SwitchLanguage(LanguageCode.EN);
        }
        private void SwitchToEspano()
        {
            this.SwitchLanguage(LanguageCode.ES);
        }
        private void SwitchToFrench()
        {
            this.SwitchLanguage(LanguageCode.FR);
        }

        private void SwitchToItalian()
        {
            this.SwitchLanguage(LanguageCode.IT);
        }
        private void SwitchToJap()
        {
            this.SwitchLanguage(LanguageCode.JA);
        }
        private void SwitchToKorean()
        {
            this.SwitchLanguage(LanguageCode.KO);
        }
        private void SwitchToPortugues()
        {
            this.SwitchLanguage(LanguageCode.PT);
        }

        /// <summary>
        /// Choosing the current language only sets its button ON again. Any other choice turns the
        /// old button OFF, switches the language, stores the code in the profile and reloads the
        /// options scene. The stored LangPage then makes Start reopen the language tab.
        /// </summary>
        private void SwitchLanguage(LanguageCode code)
        {
            this.PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
            GameObject lngGo = this.langGO.transform.FindChild(Language.CurrentLanguage().ToString()).gameObject;
            UIStateToggleBtn lngBtn = lngGo.GetComponent<UIStateToggleBtn>();
            // Compares with Language.CurrentLanguage(), not the profile's stored language.
            if (Language.CurrentLanguage() != code)
            {
                lngBtn.SetToggleState("OFF");
                Language.SwitchLanguage(code);
                currentProfile.profileLanguage = code;
                this.ReloadLanguagePrefabs();
            }
            else
            {
                lngBtn.SetToggleState("ON");
            }
        }

        /// <summary>
        /// The name check runs after the switch, so a replacement default name comes from the new
        /// language's strings. The popup prefab is rebuilt before the scene reload.
        /// </summary>
        private void ReloadLanguagePrefabs()
        {
            if (!Utils.IsValidPlayerName(currentProfile.GetPlayerName()))
            {
                currentProfile.SetPlayerName( Language.Get("default_player_name"));
            }
            PopUpController.GetInstance().RemakePrefab();
            base.StartCoroutine(this.LoadLevelByName(SnowboardConst.OPTION_MENU, true));
        }

        private void ShowInternetErrorPopup()
        {
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null);
        }

        /// <summary>
        /// Offline, shows the internet error. With a session, logs out and forces the connect label
        /// at once. Without one, starts a login, and facebookLogin handles success later.
        /// </summary>
        private void OnFaceBook()
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
            if (RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                this.ShowInternetErrorPopup();
            }
            else
            {
                if (RRPlugin.RRPlugins.GetInstance().Facebook.IsSessionValid())
                {
                    RRPlugin.RRPlugins.GetInstance().Facebook.Logout();
                    m_facebookExt.SetTextByForce(Language.Get("game_options_profile_connected_fb"));
                }
                else
                {
                    // Only the email read permission is requested. facebookLogin then fetches that
                    // email.
                    String[] perms = { "email" };
                    RRPlugin.RRPlugins.GetInstance().Facebook.LoginWithReadPermissions(perms);
                }
            }
        }

        /// <summary>
        /// Same flow as Facebook. With a login, logs out and forces the connect label; otherwise
        /// starts a login, and twitterLogin updates the label on success.
        /// </summary>
        private void OnTwitter()
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
            if (RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                this.ShowInternetErrorPopup();
            }
            else
            {
                if (RRPlugin.RRPlugins.GetInstance().Twitter.IsLoggedIn())
			    {
				    RRPlugin.RRPlugins.GetInstance().Twitter.Logout();
                    m_twitterExt.SetTextByForce(Language.Get("game_options_profile_connected_tw"));
			    }
			    else
			    {
				    RRPlugin.RRPlugins.GetInstance().Twitter.Login();
			    }
            }
        }

        /// <summary>
        /// Offline, shows the internet error. Online, opens the text entry popup with the email
        /// confirm and cancel handlers.
        /// </summary>
        private void OnEmail()
        {
            this.PlaySoundById(UISound.CLICK_SOUND);
            if (RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable)
            {
                this.ShowInternetErrorPopup();
            }
            else
            {
                PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnEmailEditConfirm", "OnEmailEditCancel", false, true);
            }
        }

        private void OnEmailEditCancel()
        {
        }

        /// <summary>
        /// Handles the text entry result. A valid address is sent to the server, shown and stored.
        /// An invalid one shows a yes/no popup whose yes reopens entry through OnEmail.
        /// </summary>
        private void OnEmailEditConfirm(string email)
        {
            // Drops a single trailing '|' from the entered text before validating it.
            if (email.EndsWith("|"))
            {
                email = email.Substring(0, email.Length - 1);
            }
            print("Email: " + email);
            bool validEmail = GameUtil.IsValidEmail(email);
            if (validEmail)
            {
                // The typed address goes lower-cased into the email field, with the Facebook field
                // empty. Label and profile are updated without waiting for the reply, which
                // Callback only logs.
                string data = FormatEmailData(email.ToLower(), string.Empty);
                ServerManager.INSTANCE.UpdateEmail(data, new ServerCallback(Callback), KEYS.EMAIL_URL_LIVE, "EMAIL_SERVICE_USER_PLACEHOLDER", "EMAIL_SERVICE_PASSWORD_PLACEHOLDER");
                m_emailId.GetComponent<RRTextController>().m_wrapMode = RRTextController.eWrapMode.cutend;
                m_emailId.Text = email.ToUpper();
                // The profile keeps the address in its original case. The label shows it
                // upper-cased and the server gets it lower-cased.
                this.currentProfile.SetPlayerEmail(email);
            }
            else
            {
                PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("text_invalid_email"), Language.Get("text_invalid"), this, "OnEmail", null);
            }
        }

        /// <summary>
        /// Forces the disconnect label once the Twitter login succeeds.
        /// </summary>
        private void twitterLogin(string username)
        {
            m_twitterExt.SetTextByForce(Language.Get("game_options_profile_disconnect"));
        }
        /// <summary>
        /// After a Facebook login, forces the disconnect label and requests the account email,
        /// which arrives in facebookEmailRetrieved.
        /// </summary>
        private void facebookLogin()
        {
            m_facebookExt.SetTextByForce(Language.Get("game_options_profile_disconnect"));
            RRPlugin.RRPlugins.GetInstance().Facebook.RetrieveFacebookEmail();
        }

        /// <summary>
        /// A null or empty email sends nothing. Otherwise the address goes into the Facebook field
        /// with the typed-email field empty.
        /// </summary>
        private void facebookEmailRetrieved(string aEmail)
        {
            if (!string.IsNullOrEmpty(aEmail))
            {
                string data = FormatEmailData(string.Empty, aEmail);
                ServerManager.INSTANCE.UpdateEmail(data, new ServerCallback(UpdateFBCallback), KEYS.EMAIL_URL_LIVE, "EMAIL_SERVICE_USER_PLACEHOLDER", "EMAIL_SERVICE_PASSWORD_PLACEHOLDER");
            }
        }

        private void UpdateFBCallback(sServerResponse serverResp)
        {
            Debug.Log(serverResp.m_responseTime);
            WWW www = serverResp.m_requestedWWW;

            if (www.error == null || www.error == string.Empty)
            {
                Debug.Log("Email Added!");
            }
            else
            {
                Debug.Log("ERROR:\n-------------------------\n" + www.error);
            }
        }

        /// <summary>
        /// Either address may be empty, which leaves an empty field between separators. With uuid
        /// U, email x and no Facebook email, the result is U#x##auth#date.
        /// </summary>
        private static string FormatEmailData(string email, string fbemail)
        {
            //uuid#email#fb_email#auth_code#date
            string uuid = GameUtil.GetUUID();

            // Removing '#' from both addresses stops user text from adding extra fields to the
            // '#'-separated record.
            string email2 = email.Replace("#", string.Empty);
            string fbemail2 = fbemail.Replace("#", string.Empty);

            // The auth field is Encription.Md5Sum of the uuid followed by SERVER_HASH_KEY, so it
            // depends only on the uuid and the key.
            string auth_code = Encription.Md5Sum(uuid + KEYS.SERVER_HASH_KEY);
            System.DateTime now = System.DateTime.Now;
            // ToShortDateString follows the current thread culture, so the date's format depends
            // on the device.
            string data = uuid + "#" + email2 + "#" + fbemail2 + "#" + auth_code + "#" + now.ToShortDateString();
            return data;
        }

        /// <summary>
        /// Logs the server's reply text on success or the error text otherwise.
        /// </summary>
        private void Callback(sServerResponse serverResp)
        {
            Debug.Log(serverResp.m_responseTime);
            WWW www = serverResp.m_requestedWWW;

            if (www.error == null || www.error == string.Empty)
            {
                string text = www.text;
                Debug.Log(text);
            }
            else
            {
                Debug.Log("ERROR:\n---------------\n" + www.error);
            }
        }

        /// <summary>
        /// Goes through TryOpenURL, so it asks first when online and only warns when offline.
        /// </summary>
        private void OnTermsSite()
        {
            this.TryOpenURL("http://en.gamestudio.example/terms/");
        }

        /// <summary>
        /// Ignores the event if something else has already consumed it (isDirty) or while a popup
        /// from this screen is open. Back leaves the screen only when neither is true.
        /// </summary>
        private void OnControllerBack( ref eInputEvent evt)
        {
            if (!evt.isDirty && !m_localPopupOpend)
            {
                this.OnBack();
            }
        }

        /// <summary>
        /// Saves the focused entry and removes the highlight while the popup is up.
        /// </summary>
        private void OnPopupOpen()
        {
            m_localPopupOpend = true;
            m_lastNav = currentNav;
            this.ItemDeselect();
        }

        /// <summary>
        /// With an active controller, moves focus back to the saved entry's owner, or searches for
        /// one if none was saved.
        /// </summary>
        private void OnPopupDone()
        {
            m_localPopupOpend = false;
            if (RRInput_Old.AnyActiveController())
            {
                if (m_lastNav != null)
                {
                    SetNavBy(m_lastNav.owner);
                }
                else
                {
                    this.FindNextNav();
                }
            }
        }

        /// <summary>
        /// Skips the base gamepad-open behaviour while a popup is open.
        /// </summary>
        protected override void OnGamePadOpen()
        {
            if (!m_localPopupOpend)
            {
                base.OnGamePadOpen();
            }
        }

        /// <summary>
        /// Non-toggle entries get the base behaviour. A toggle entry gets it only when it is the
        /// selected tab, and that tab is then set back to ON. Nothing happens when the current
        /// entry cannot be used.
        /// </summary>
        protected override void OnGamePadClose()
        {
            if (CanUseCaurrentNav)
            {
                UIStateToggleBtn stb = currentNav.owner.GetComponent<UIStateToggleBtn>();
                if (stb == null)
                {
                    base.OnGamePadClose();
                    return;
                }
                if (m_selectedTab != null)
                {
                    if (currentNav.owner == m_selectedTab)
                    {
                        base.OnGamePadClose();
                        stb.SetToggleState("ON");
                    }
                }
            }
        }
        /// <summary>
        /// Sends the focused entry's handler name to this object, unless the input was consumed or
        /// the entry cannot be active.
        /// </summary>
        private void OnItemSelect( ref eInputEvent evt)
        {
            if (!evt.isDirty && CanUseCaurrentNav && CanBeActiveNav())
            {
                    // Selecting the language already stored in the profile returns early, so no
                    // reload happens. For example, SwitchToFrench while profileLanguage is FR does
                    // nothing. Names are compared in lower case.
                    if ((this.currentProfile.profileLanguage == LanguageCode.EN) && (this.currentNav.CallBack.ToLower() == "switchtoenglish")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.FR) && (this.currentNav.CallBack.ToLower() == "switchtofrench")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.IT) && (this.currentNav.CallBack.ToLower() == "switchtoitalian")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.ES) && (this.currentNav.CallBack.ToLower() == "switchtoespano")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.DE) && (this.currentNav.CallBack.ToLower() == "switchtodutch")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.RU) && (this.currentNav.CallBack.ToLower() == "switchtorussian")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.PT) && (this.currentNav.CallBack.ToLower() == "switchtoportugues")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.KO) && (this.currentNav.CallBack.ToLower() == "switchtokorean")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.ZH) && (this.currentNav.CallBack.ToLower() == "switchtochinese")) { return; }
                else if ((this.currentProfile.profileLanguage == LanguageCode.JA) && (this.currentNav.CallBack.ToLower() == "switchtojap")) { return; }

                // SendMessage also reaches private methods, such as the SwitchTo handlers, by
                // name.
                base.SendMessage(this.currentNav.CallBack);
            }
        }
        /// <summary>
        /// Moves focus one step. It first restores the look of the entry being left, then sets
        /// currentNav and gives the new entry its focused look. With no neighbour in that direction
        /// it only prints a message. Language buttons, the own-music toggle and sliders each have
        /// their own handling, and other entries go through SetUIControlState.
        /// </summary>
        private void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
        {
            if (CanUseCaurrentNav && CanBeActiveNav() && navButtonList.Count > 0)
            {
                UIButtonNavigation nav = this.GetNavigationObject(this.currentNav.owner, direction);
                if (nav != null)
                {
                    UIStateToggleBtn stb = this.currentNav.owner.GetComponent<UIStateToggleBtn>();
                    UISlider slider = this.currentNav.owner.GetComponent<UISlider>();
                    if (stb)
                    {
                        // The first branch catches language buttons other than the current
                        // language. The FR and EN branches can only see the current language's
                        // button and keep it ON with hover when the profile holds that language.
                        if (this.currentNav.CallBack.ToLower().Contains("switchto") && stb.name != Language.CurrentLanguage().ToString())
                        {
                            stb.SetToggleState("OFF");
                        }
                        else if (this.currentNav.CallBack.ToLower().Contains("ownmusic") && !currentProfile.IsUsingOwnMusic)
                        {
                            stb.SetToggleState("OFF");
                            this.toggleBtn.SetNormal();
                        }
						else if (this.currentNav.CallBack.ToLower().Contains("switchtofrench") && (this.currentProfile.profileLanguage == LanguageCode.FR))
                        {
                            stb.SetToggleState("ON");
                            stb.gameObject.GetComponent<UIToggleExtension>().SetHover();
                        }
                        else if (this.currentNav.CallBack.ToLower().Contains("switchtoenglish") && (this.currentProfile.profileLanguage == LanguageCode.EN))
                        {
                            stb.SetToggleState("ON");
                            stb.gameObject.GetComponent<UIToggleExtension>().SetHover();
                        }
                        else
                        {
                            this.SetUIControlState(stb.gameObject, false);
                        }
                    }
                    else if (slider)
                    {
                        // A slider's knob is the child named after the slider with " - Knob"
                        // appended.
                        GameObject go = this.currentNav.owner.transform.Find(this.currentNav.owner.name + " - Knob").gameObject;
                        UIScrollKnob sk = go.GetComponent<UIScrollKnob>();
                        sk.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }
                    else
                    {
                        this.SetUIControlState(this.currentNav.owner, false);
                    }
                    // From here on, currentNav is the entry being entered. stb still refers to the
                    // toggle that was just left.
                    this.currentNav = nav;
                    UIStateToggleBtn nextStb = this.currentNav.owner.GetComponent<UIStateToggleBtn>();
                    UISlider nextSlider = this.currentNav.owner.GetComponent<UISlider>();

                    if (nextStb)
                    {
                        // A language button being entered is set OFF first. If the button just
                        // left is the current language, it is put back ON with its HOVER child
                        // shown and NORMAL hidden.
                        if (this.currentNav.CallBack.ToLower().Contains("switchto"))
                        {
                            nextStb.SetToggleState("OFF");

                            if (stb != null)
                            {
                                if (stb.name == Language.CurrentLanguage().ToString())
                                {
                                    stb.SetToggleState("ON");
                                    if (stb.HasState("HOVER"))
                                    {
                                        GameObject hoverGo = stb.transform.FindChild("HOVER").gameObject;
                                        GameObject normalGo = stb.transform.FindChild("NORMAL").gameObject;
                                        hoverGo.SetActive(true);
                                        normalGo.SetActive(false);
                                    }
                                }
                            }
                        }
                        else if (this.currentNav.CallBack.ToLower().Contains("ownmusic") && !currentProfile.IsUsingOwnMusic)
                        {
                            // The own-music toggle is set ON with the hover look while focused, as
                            // long as own music is not in use.
                            nextStb.SetToggleState("ON");
                            this.toggleBtn.SetHover();
                        }
                        else
                        {
                            // Other toggles get their focused look only when the entry just left
                            // was also a toggle.
                            if (stb != null)
                            {
                                this.SetUIControlState(nextStb.gameObject, true);
                            }
                        }
                    }
                    else if (nextSlider)
                    {
                        GameObject go = this.currentNav.owner.transform.Find(this.currentNav.owner.name + " - Knob").gameObject;
                        UIScrollKnob sk = go.GetComponent<UIScrollKnob>();
                        sk.SetControlState(UIButton.CONTROL_STATE.OVER);
                    }
                    else
                    {
                        this.SetUIControlState(this.currentNav.owner, true);
                    }
                }
                else
                {
                    print("OnChangeNavigation -> " + direction.ToString() + " no Nav!" + this.currentNav.owner.name);
                }
            }
        }

        /// <summary>
        /// Applies the focused or unfocused look to one control. Tab buttons combine focus and
        /// selection into one state name. Buttons switch CONTROL_STATE and broadcast SetHover or
        /// SetNormal to their children. Sliders set their knob. Toggles not already ON get HOVERON
        /// or HOVEROFF when they have those states, or ON otherwise, and are set OFF when
        /// unfocused.
        /// </summary>
        protected override void SetUIControlState(GameObject target, bool active)
        {
            UIButton button = target.GetComponent<UIButton>();
            UISlider slider = target.GetComponent<UISlider>();
            UIStateToggleBtn stb = target.GetComponent<UIStateToggleBtn>();

            if (stb && (target.name == "SETTINGS_BTN" || target.name == "PROFILES_BTN" || target.name == "LANGUAGES_BTN"))
            {
                // A focused, selected tab becomes HOVERON. A focused tab that is not selected
                // becomes HOVEROFF. Unfocused tabs become ON or OFF.
                string state = ((active) ? "HOVER" : string.Empty) + ((m_selectedTab == target)? "ON": "OFF");

                stb.SetToggleState(state);
            }
            else
            {
                if (active)
                {
                    if (button)
                    {
                        button.SetControlState(UIButton.CONTROL_STATE.OVER);
                        target.BroadcastMessage("SetHover", SendMessageOptions.DontRequireReceiver);
                    }
                    else if (slider)
                    {
                        GameObject go = target.transform.Find(target.name + " - Knob").gameObject;
                        UIScrollKnob sk = go.GetComponent<UIScrollKnob>();
                        sk.SetControlState(UIButton.CONTROL_STATE.OVER);
                    }
                    else if (stb)
                    {

                        // A toggle already ON keeps its state when focused.
                        if (stb.CurrentState() != "ON")
                        {
                            if (stb.HasState("HOVERON") && stb.HasState("HOVEROFF"))
                            {
                                // active is true in this branch, so the state is HOVERON for the
                                // current language's button and HOVEROFF for the others. The HOVER
                                // child is then hidden and NORMAL shown.
                                string state = ((active) ? "HOVER" : string.Empty) + ((this.IsCurrentLanguageGO(target)) ? "ON" : "OFF");
                                stb.SetToggleState(state);

                                GameObject hoverGo = stb.transform.FindChild("HOVER").gameObject;
                                GameObject normalGo = stb.transform.FindChild("NORMAL").gameObject;
                                hoverGo.SetActive(false);
                                normalGo.SetActive(true);
                            }
                            else
                            {
                                stb.SetToggleState("ON");
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning("UIButton, UISlider and UIStateToggleBtn are handled only!");
                    }
                }
                else
                {
                    // Unfocusing a button broadcasts SetNormal, and DontRequireReceiver lets
                    // children without that method ignore it.
                    if (button)
                    {
                        button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        target.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
                    }
                    else if (slider)
                    {
                        GameObject go = target.transform.Find(target.name + " - Knob").gameObject;
                        UIScrollKnob sk = go.GetComponent<UIScrollKnob>();
                        sk.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }
                    else if (stb)
                    {
                        stb.SetToggleState("OFF");
                    }
                    else
                    {
                        Debug.LogWarning("UIButton, UISlider and UIStateToggleBtn are handled only!");
                    }
                }
            }
        }

        /// <summary>
        /// Passes the achievement's experience value on to AddEXPToProfile.
        /// </summary>
        private void AchievementUnlocked(int aExpValue)
        {
            AddEXPToProfile(aExpValue);
        }

        /// <summary>
        /// SnowboardEXPGenerator computes the reward from the raw value. The gain display starts
        /// before the profile total is raised, and Update subtracts the gain from profileEXP so the
        /// shown total counts up from the old value.
        /// </summary>
        void AddEXPToProfile(int expToGain)
        {
            long expReward = SnowboardEXPGenerator.GetEXPReward(currentProfile, expToGain);
            UpdateCashGain(expReward);
            currentProfile.AddEXP(expReward);
        }

        /// <summary>
        /// Stores the gain in the SecuredInt as an int and shows it as "+gain". It then restarts a
        /// 3 s timer, cancelling any pending one, after which HideCashGain starts the count-up.
        /// </summary>
        private void UpdateCashGain(long amount)
        {
            m_cashGainAmount.Data = (int)amount;
            expSubTextExt.Hide(false);
            expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            CancelInvoke("HideCashGain");
            Invoke("HideCashGain", 3f);
        }

        /// <summary>
        /// Starts the count-up in Update, with the full gain still left to move into the total.
        /// </summary>
        private void HideCashGain()
        {
            isCalculatingEXP = true;
            amountToRoll = m_cashGainAmount.Data;
        }

        /// <summary>
        /// Count-up state for Update. amountToRoll is what remains on the "+gain" label, currentEXP
        /// is what has been added to the shown total so far, and incrementEXP is the step per
        /// frame.
        /// </summary>
        float amountToRoll = 0;
        float incrementEXP = 0;
        float currentEXP = 0;
        bool isCalculatingEXP = false;

        /// <summary>
        /// Runs once per frame during a count-up. Each frame it moves a fixed step from the "+gain"
        /// label to the total and plays the gain sound. When the label reaches zero it resets the
        /// counters, hides the label and rebuilds the profile panel.
        /// </summary>
        void Update()
        {
            if (isCalculatingEXP)
            {
                // The int gain is divided by a float, giving a float step, so the count-up always
                // takes about SESSION_TIME_ROLLING_TIME × 60 frames. For example, a gain of 600
                // with a rolling time of 2 adds 5 per frame over 120 frames.
                incrementEXP = (m_cashGainAmount.Data / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60f));
                amountToRoll -= incrementEXP;
                currentEXP += incrementEXP;
                expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), amountToRoll.ToString("N0", Language.GetCultureForCurrentLanguage()));
                // Shows profileEXP minus the gain plus currentEXP. The total climbs from the value
                // before the gain up to profileEXP.
                expText.Text = string.Format(Language.Get("profile_exp_text"), (currentProfile.profileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
                PlaySoundById(UISound.GAIN_EXP);
                // Float steps may not land exactly on zero, so any value at or below zero ends the
                // count-up and resets every counter for the next gain.
                if (amountToRoll <= 0)
                {
                    amountToRoll = 0;
                    currentEXP = 0;
                    incrementEXP = 0;
                    isCalculatingEXP = false;
                    expSubTextExt.SendMessage("Hide", true);
                    // ConfigProfile runs again, so the panel's labels and wiring are rebuilt once
                    // the count-up ends.
                    ConfigProfile();
                }
            }
        }
    }
}
