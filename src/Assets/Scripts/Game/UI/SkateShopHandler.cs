/*
 * Runs the shop screen, where the player buys experience bundles and unlock items, or earns
 * experience through a reward video or an offer wall. Start finds the prefab's profile, button and
 * page children and points each button at a handler by method name. It then fills in store prices,
 * builds a controller navigation grid and queues the opening popups. A purchase handler stores the
 * product, shows a blocking activity overlay and asks the IAP plugin to buy it. Plugin and
 * mediation callbacks, bound in OnEnableImpl and removed in OnDisableImpl, clear the overlay, log
 * analytics and show the result, and experience gains roll into the profile total in Update.
 */
namespace EldaDor.UI
{
    using System.Collections.Generic;
    using UnityEngine;
    using TelneFen;
    using RRPlugin;
    using RRMediation;
    using EldaDor.LegacyInput;

    /// <summary>
    /// Builds on UIController, which supplies prefabGO, the navigation list, currentNav, the popup
    /// queue and the LoadLevelByName coroutine used here.
    /// </summary>
    public class SkateShopHandler: UIController
    {
        /// <summary>
        /// Set in Start after the page is configured; ShopPageSlideIn tweens the page back to this
        /// y each time it slides in.
        /// </summary>
        private Vector3 shopPageDefaultPos = Vector3.zero;
        /// <summary>
        /// The offer button's slide-in target uses the y of the whole buttons container, not the
        /// offer button's own start position.
        /// </summary>
        private Vector3 buttonsDefaultPos = Vector3.zero;
        private SnowboardPlayerProfile currentProfile  = null;
        /// <summary>
        /// Duration in seconds of both spring tweens in ShopPageSlideIn.
        /// </summary>
        private float simulationTime = 0.350f;

        /// <summary>
        /// Stored by OnBuy so that OnPurchaseConfirm can request the same product again.
        /// </summary>
        private IAPKeys.ProductKeys lastSelectedBundle;

        private GameObject profileGO = null;
        private GameObject buttonsGO = null;
        private GameObject iapPageGO = null;
        private GameObject bgLayerGO = null;
        private GameObject backBtn = null;
        private GameObject offerBtn = null;
        private GameObject expPanelTextOffer = null;
        private GameObject expPanelText = null;

        /* IAP BUTTONS */
        private GameObject amateurBtn = null;
        private GameObject semiproBtn = null;
        private GameObject proBtn = null;
        private GameObject legendBtn = null;
        private GameObject hofBtn = null;
        private GameObject quadEXPBtn = null;
        private GameObject unlockBoardsBtn = null;
        private GameObject unlockRidersBtn = null;

        private SpriteText expSubTextExt;
        private SpriteText expText;

        private bool isConsumable = true;
        /// <summary>
        /// Each purchase handler writes a popup key for its item here before calling OnBuy.
        /// </summary>
        private string iapKey = string.Empty;

        /// <summary>
        /// Summed into expToGain and then emptied by CalculateAchievementEXPGain.
        /// </summary>
        private List<int> expToAdd = new List<int>();

        private int achievementCount = 0;
        /// <summary>
        /// Set only when the player asks for a video, so that video-ready or video-failed events
        /// that arrive without a request do nothing.
        /// </summary>
        private bool m_wantedToWatch = false;

        /// <summary>
        /// Holds the expGain from the last purchase callback until UpdateEXPBuy displays it and
        /// sets it back to zero.
        /// </summary>
        private long UIExpGain = 0;
        /// <summary>
        /// Working total for achievement experience; AchievementUnlocked resets it to zero after
        /// applying it.
        /// </summary>
        private long expToGain = 0;

        /// <summary>
        /// The gain currently shown on the "+N" line; UpdateCashGain sets it and Update reads it
        /// every frame while rolling.
        /// </summary>
        private SecuredInt m_cashGainAmount = new SecuredInt();

        #region Engage logic

        /// <summary>
        /// prefabName is set before base.Awake runs, so the base class sees the shop prefab name
        /// during its own Awake.
        /// </summary>
        public override void Awake()
        {
            SnowboardConst.GAME_STATE = GameState.UI;
            prefabName = "SKATE_SHOP_";
            base.Awake();
        }

        public override void Start()
        {
            base.Start();

            // The profile must be fetched before ConfigProfile, which reads the player name and
            // experience from it.
            currentProfile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
            profileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO", false);
            buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS", false);
            iapPageGO = Utils.FindChildByName(prefabGO, "PAGE_EXP", false);
            bgLayerGO = Utils.FindChildByName(prefabGO, "BG_LAYER", false);

            // Order matters: ConfigButtons reads iapPageGO and buttonsGO, and ConfigIAP assigns
            // the button fields that the navigation setup below links together.
            ConfigProfile();
            ConfigButtons();
            ConfigBuyExp();
            ConfigIAP();
            ConfigIAPPrices();      

            // Captured after configuration and before ShopPageSlideIn, which moves the page and
            // offer button away to y 20.
            shopPageDefaultPos = iapPageGO.transform.position;
            buttonsDefaultPos = buttonsGO.transform.position;

            //Setup nav buttons
            AddNavButton(backBtn, null, new GameObject[] { hofBtn }, new GameObject[] { hofBtn }, null, "OnBack", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            // Each call links a button to neighbour buttons in four directions, with null where
            // there is none, and names the handler that OnItemSelect sends when the button is
            // confirmed. For example, amateur links to back, semi-pro, offer and hall of fame, and
            // confirming it sends "OnAmateur".
            AddNavButton(offerBtn, null, null, null, new GameObject[] { legendBtn }, "OnMoreExp", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(amateurBtn, new GameObject[] { backBtn }, new GameObject[] { semiproBtn }, new GameObject[] { offerBtn }, new GameObject[] { hofBtn }, "OnAmateur", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(semiproBtn, new GameObject[] { amateurBtn }, new GameObject[] { proBtn }, new GameObject[] { offerBtn }, new GameObject[] { unlockRidersBtn}, "OnSemiPro", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(proBtn, new GameObject[] { semiproBtn }, new GameObject[] { legendBtn }, new GameObject[] { offerBtn }, new GameObject[] { unlockBoardsBtn }, "OnPro", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(legendBtn, new GameObject[] { proBtn }, null, new GameObject[] { offerBtn }, new GameObject[] { quadEXPBtn }, "OnLegend", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(hofBtn, new GameObject[] { backBtn }, new GameObject[] { unlockRidersBtn }, new GameObject[] { amateurBtn }, new GameObject[] { backBtn }, "OnHOF", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(unlockRidersBtn, new GameObject[] { hofBtn }, new GameObject[] { unlockBoardsBtn }, new GameObject[] { semiproBtn }, new GameObject[] { backBtn }, "OnAllRiders", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(unlockBoardsBtn, new GameObject[] { unlockRidersBtn }, new GameObject[] { quadEXPBtn }, new GameObject[] { proBtn }, new GameObject[] { backBtn }, "OnAllBoards", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
            AddNavButton(quadEXPBtn, new GameObject[] { unlockBoardsBtn }, null, new GameObject[] { legendBtn }, new GameObject[] { backBtn }, "OnQuadEXP", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            // Items the profile already owns are grayed right away, so the first frame already
            // shows which buttons only play the locked sound.
            ShopPageSlideIn();
            UpdateItemButtonLocks();

            // Title and bottom bar are moved inward on devices whose definition reports overscan.
            if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            {
                AdaptTitleForTV();
                AdaptBottomBarForTV();
            }

            // The popups run one at a time: each one hands control to NextPopup when it closes,
            // and OnQueueComplete runs once the queue is empty.
            m_popupQueue.Enqueue(CheckDoubleExpPopup);
            m_popupQueue.Enqueue(CheckPendingReward);
            NextPopup();
        }

        /// <summary>
        /// Shows the double-experience tip only until the first bundle is bought; otherwise it goes
        /// straight on to NextPopup so the queue keeps moving.
        /// </summary>
        void CheckDoubleExpPopup()
        {
            if (!currentProfile.HasPurchasedFirstBundle)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_shop_doubleexp_tip"), Language.Get("popup_tips_title"), this, "NextPopup");
            }
            else
            {
                NextPopup();
            }
        }

        /// <summary>
        /// With a controller connected, a button gets focus 0.3 seconds after the last startup
        /// popup; touch users get no highlighted button.
        /// </summary>
        protected override void OnQueueComplete()
        {
            if (LegacyInput.RRInput_Old.AnyActiveController())
            {
                Invoke("FindNextNav", 0.3f);
            }
        }

        /// <summary>
        /// Snaps the page and the offer button to local y 20, then springs each of them to the y
        /// captured in Start over simulationTime seconds.
        /// </summary>
        public void ShopPageSlideIn()
        {
            iapPageGO.transform.localPosition = new Vector3(iapPageGO.transform.localPosition.x, 20, iapPageGO.transform.localPosition.z);
            iTween.MoveTo(iapPageGO, iTween.Hash("y", shopPageDefaultPos.y, "islocal", true, "time", simulationTime, "easeType", "spring"));

            offerBtn.transform.localPosition = new Vector3(offerBtn.transform.localPosition.x, 20, offerBtn.transform.localPosition.z);
            iTween.MoveTo(offerBtn, iTween.Hash("y", buttonsDefaultPos.y, "islocal", true, "time", simulationTime, "easeType", "spring"));
        }

        /// <summary>
        /// Every binding here has a matching removal in OnDisableImpl, so handlers do not pile up
        /// when the screen is enabled more than once.
        /// </summary>
        protected override void OnEnableImpl()
        {
            RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
            RRInput_Old.Instance.BindOkEvent(OnItemSelect);
            RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
            RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);

            PopUpController.onPopupOpen += OnPopupOpen;
            PopUpController.onPopupDone += OnPopupDone;

            SnowboardPluginHandler.productPurchasedDone += productPurchased;
            SnowboardPluginHandler.productPurchasedFailed += productPurchasedFail;
            SnowboardPluginHandler.productPurchaseCanceled += productPurchaseCanceledByUser;

            SnowboardAchievementController.OnAchievementQueueComplete += AchievementUnlocked;

            // Registers a cheat named "ShowIAPErrorPopup" that shows the IAP error popup without
            // making a purchase.
            SnowboardCheat.AddCheat("ShowIAPErrorPopup", ShowIAPErrorPopup);

            // Mediation handlers are attached only when the mediation singleton exists; the same
            // check guards their removal.
            if (RRMediationController.INSTANCE != null)
            {
                RRMediationController.INSTANCE.videoAdReadyEevent += HandleVideoAdReady;
                RRMediationController.INSTANCE.videoAdRequestFailedEevent += HandleVideoAdFailed;
                RRMediationController.INSTANCE.offerRequestFailedEevent += HandleOfferWallFailed;
                RRMediationController.INSTANCE.offerRequestFinishedEevent += HandleOfferWallFinished;
                RRMediationController.INSTANCE.videoAdRequestCancelledEvent += MediationController_videoAdRequestCancelledEvent;
                RRMediationController.INSTANCE.getBannerTypeForScene += INSTANCE_getBannerTypeForScene;
                RRMediationController.INSTANCE.pendingRewardReceivedEvent += CheckPendingReward;
            }
        }

        /// <summary>
        /// Input unbinding is skipped while the application quits. Every other handler is still
        /// removed, and the activity overlay is turned off.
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

            SnowboardPluginHandler.productPurchasedDone -= productPurchased;
            SnowboardPluginHandler.productPurchasedFailed -= productPurchasedFail;
            SnowboardPluginHandler.productPurchaseCanceled -= productPurchaseCanceledByUser;

            SnowboardAchievementController.OnAchievementQueueComplete -= AchievementUnlocked;

            SnowboardCheat.RemoveCheat("ShowIAPErrorPopup");

            if (RRMediationController.INSTANCE != null)
            {
                RRMediationController.INSTANCE.videoAdReadyEevent -= HandleVideoAdReady;
                RRMediationController.INSTANCE.videoAdRequestFailedEevent -= HandleVideoAdFailed;
                RRMediationController.INSTANCE.offerRequestFailedEevent -= HandleOfferWallFailed;
                RRMediationController.INSTANCE.offerRequestFinishedEevent -= HandleOfferWallFinished;
                RRMediationController.INSTANCE.videoAdRequestCancelledEvent -= MediationController_videoAdRequestCancelledEvent;
                RRMediationController.INSTANCE.getBannerTypeForScene -= INSTANCE_getBannerTypeForScene;
                RRMediationController.INSTANCE.pendingRewardReceivedEvent -= CheckPendingReward;
            }

            RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
        }

        /// <summary>
        /// Resolution text is checked first, then TV, then large device, and anything else gets
        /// 640x100. For example, "1136" returns 468x60 even on a TV, because that check comes
        /// earlier.
        /// </summary>
        private eSceneAdSize INSTANCE_getBannerTypeForScene()
        {
            if (SnowboardConst.GetResolutionText() == "960")
            {
                return eSceneAdSize._640x100;
            }

            if (SnowboardConst.GetResolutionText() == "1024")
            {
                return eSceneAdSize._728x90;
            }

            if (SnowboardConst.GetResolutionText() == "1136")
            {
                return eSceneAdSize._468x60;
            }

            if (isTV)
            {
                return eSceneAdSize._640x100;
            }

            if (RREtcetera.isLargeDevice())
            {
                return eSceneAdSize._468x60;
            }

            return eSceneAdSize._640x100;
        }

        #endregion Engage logic

        #region Video Reward
        /// <summary>
        /// Restarts the UI music that OnShowOfferWall stopped, collects any reward the offer wall
        /// left pending, and brings the banner back.
        /// </summary>
        public void HandleOfferWallFinished()
        {
            UISoundController.GetInstance().PlayUIMusic(false);
            CheckPendingReward();

            if (RRMediationController.IsVaild()) RRMediationController.INSTANCE.ShowBannerAd();
        }

        public void HandleOfferWallFailed()
        {
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_failed_title"), null, null);
        }
        #endregion Video Reward

        #region Achievement
        /// <summary>
        /// Turns an achievement's raw experience into the profile's reward through GetEXPReward,
        /// shows it and adds it to the profile, then sets expToGain back to zero.
        /// </summary>
        void AchievementUnlocked(int aExpValue)
        {
            expToGain = aExpValue;
            expToGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, expToGain);
            UpdateCashGain(expToGain);
            currentProfile.AddEXP(expToGain);

            expToGain = 0;
        }
        #endregion Achievement

        #region Cheats

        private void ShowIAPErrorPopup()
        {
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null);
        }

        #endregion Cheats

        #region General

        /// <summary>
        /// Writes the name and total experience into the profile panel and caches the PTS and EXP
        /// text objects that UpdateCashGain and Update use later. It also runs after a rolling
        /// animation ends and after an unlimited-experience purchase, so the shown total matches
        /// the profile.
        /// </summary>
        private void ConfigProfile()
        {
            GameObject child = null;
            SpriteText text = null;

            child = Utils.FindChildByName(profileGO, "NAME", false);
            text = child.GetComponent<SpriteText>() as SpriteText;
            text.Text = string.Format(Language.Get("profile_name_text"), currentProfile.GetPlayerName());

            child = Utils.FindChildByName(profileGO, "PTS", false);
            expText = child.GetComponent<SpriteText>() as SpriteText;
            // "N0" prints a whole number with the current language's group separators, for example
            // 12345 as "12,345" in English.
            expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));

            child = Utils.FindChildByName(profileGO, "EXP", false);
            expSubTextExt = child.GetComponent<SpriteText>() as SpriteText;
            // The "+N" gain line starts hidden and appears only when UpdateCashGain runs.
            expSubTextExt.SendMessage("Hide", true);
        }

        #region Callbacks

        /// <summary>
        /// Rewrites only the name line of the profile panel, using the same format string as
        /// ConfigProfile.
        /// </summary>
        protected override void ChangeNameText(string nameText)
        {
            GameObject child = null;
            SpriteText text = null;

            child = Utils.FindChildByName(profileGO, "NAME", false);
            text = child.GetComponent<SpriteText>() as SpriteText;
            text.Text = string.Format(Language.Get("profile_name_text"), nameText);
        }

        /// <summary>
        /// The caller must already have added exp to the profile: this only starts the gain display
        /// and shows a success popup, whose callback name is empty.
        /// </summary>
        protected override void UpdateProfileExpInfo(int exp)
        {
            UpdateCashGain(exp);
            PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, string.Empty);
        }
        #endregion Callbacks

        #endregion General

        #region IAP Page
        /// <summary>
        /// Requires a child with this name and a UIButton on it. The button's press is routed to
        /// methodToInvoke on this component, and the button is returned so the caller can keep it
        /// or adjust it.
        /// </summary>
        UIButton ConfigButton(GameObject root, string buttonName, string methodToInvoke)
        {
            GameObject child = Utils.FindChildByName(root, buttonName, false);
            UIButton button = child.GetComponent<UIButton>();

            //Callbacks
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = methodToInvoke;
            return button;
        }

        void ConfigIAP()
        {
            amateurBtn = ConfigButton(iapPageGO, "BTN_AMATEUR", "OnAmateur").gameObject;
            semiproBtn = ConfigButton(iapPageGO, "BTN_SEMI_PRO", "OnSemiPro").gameObject;
            proBtn = ConfigButton(iapPageGO, "BTN_PRO", "OnPro").gameObject;
            legendBtn = ConfigButton(iapPageGO, "BTN_LEGEND", "OnLegend").gameObject;
            hofBtn = ConfigButton(iapPageGO, "BTN_HALL_OF_FAME", "OnHOF").gameObject;
            unlockRidersBtn = ConfigButton(iapPageGO, "BTN_ALL_RIDERS", "OnAllRiders").gameObject;
            unlockBoardsBtn = ConfigButton(iapPageGO, "BTN_ALL_BOARDS", "OnAllBoards").gameObject;
            quadEXPBtn = ConfigButton(iapPageGO, "BTN_QUAD_BOOST", "OnQuadEXP").gameObject;        
        }

        /// <summary>
        /// Reads the store price for the product's key. An empty string means no price is known
        /// yet, so the generic purchase label is shown instead. Both hover and normal states get
        /// the same text, so the label does not change when highlighted.
        /// </summary>
        void ConfigPrice(GameObject root, string buttonName, IAPKeys.ProductKeys iapID)
        {
            GameObject child = Utils.FindChildByName(root, buttonName, false);

            SpriteText hoverPrice = child.transform.FindChild("HOVER/PRICE").GetComponent<SpriteText>();
            SpriteText normalPrice = child.transform.FindChild("NORMAL/PRICE").GetComponent<SpriteText>();

            string formattedPrice = RRPlugins.GetInstance().IAP.GetFormattedPrice(PluginDatabase.Instance.GetProductDefinition(iapID).ProductKey);
            if (formattedPrice == string.Empty)
            {
                normalPrice.Text = Language.Get("track_select_btn_purchase");
                hoverPrice.Text = Language.Get("track_select_btn_purchase");
            }
            else
            {
                normalPrice.Text = formattedPrice;
                hoverPrice.Text = formattedPrice;
            }
        }

        void ConfigIAPPrices()
        {
            ConfigPrice(iapPageGO, "BTN_AMATEUR", IAPKeys.ProductKeys.EXP_BUNDLE_AMATEUR);
            ConfigPrice(iapPageGO, "BTN_SEMI_PRO", IAPKeys.ProductKeys.EXP_BUNDLE_SEMI_PRO);
            ConfigPrice(iapPageGO, "BTN_PRO", IAPKeys.ProductKeys.EXP_BUNDLE_PRO);
            ConfigPrice(iapPageGO, "BTN_LEGEND", IAPKeys.ProductKeys.EXP_BUNDLE_LEGEND);
            ConfigPrice(iapPageGO, "BTN_HALL_OF_FAME", IAPKeys.ProductKeys.EXP_BUNDLE_HALL_OF_FAME);
            ConfigPrice(iapPageGO, "BTN_ALL_RIDERS", IAPKeys.ProductKeys.UNLOCK_ALL_RIDERS);
            ConfigPrice(iapPageGO, "BTN_ALL_BOARDS", IAPKeys.ProductKeys.UNLOCK_ALL_BOARDS);
            ConfigPrice(iapPageGO, "BTN_QUAD_BOOST", IAPKeys.ProductKeys.ITEM_QUADEXPGEN);
        }

        /// <summary>
        /// When the plugin database enables offers, an offer is requested before the choice popup
        /// opens, so it may be ready by the time the player picks the offer wall. Otherwise the
        /// video path starts directly.
        /// </summary>
        void OnMoreExp()
        {
            PlaySoundById(UISound.CLICK_SOUND);
            CheckLocationPermission();

            if (PluginDatabase.Instance.FyberEnabled)
            {
                if (RRMediationController.INSTANCE != null)
                    RRMediationController.INSTANCE.RequestOffer();

                PopUpController.GetInstance().ShowRewardPopup(this, "OnWatchVideo", "OnShowOfferWall");
            }
            else
            {
                OnWatchVideo();
            }
        }

        /// <summary>
        /// Logs the choice, then, only if mediation exists, locks input, marks that a video was
        /// asked for and shows the activity overlay. A loaded ad is played at once; otherwise a
        /// request goes out and HandleVideoAdReady or HandleVideoAdFailed picks up the result. The
        /// input lock is cleared after five seconds whatever happens.
        /// </summary>
        void OnWatchVideo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("GetExpBy", "WatchVideo");

            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.GetExpClicked.ToString(), dictionary);

            if (RRMediationController.INSTANCE != null)
            {
                UIManager.instance.LockInput();
                m_wantedToWatch = true;

                RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10);

                if (RRMediationController.INSTANCE.IsVideoAdLoaded())
                {
                    HandleVideoAdReady();
                }
                else
                {
                    RRPlugins.GetInstance().MediationController.RequestRichMedia(true);
                }

                Invoke("ClearVideoInputLock", 5);
            }
        }

        /// <summary>
        /// Called by the five-second timer and by the failure and cancel handlers.
        /// </summary>
        void ClearVideoInputLock()
        {
            UIManager.instance.ClearInputLock();
        }

        /// <summary>
        /// Music is stopped before the offer wall opens; HandleOfferWallFinished starts it again.
        /// </summary>
        void OnShowOfferWall()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("GetExpBy", "OfferWall");

            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.GetExpClicked.ToString(), dictionary);

            UISoundController.GetInstance().StopUIMusic(false);

            if (RRMediationController.INSTANCE != null)
                RRMediationController.INSTANCE.ShowOffer();
        }

        /// <summary>
        /// The flag is cleared before playing, so a second ready event for the same request does
        /// not play another video.
        /// </summary>
        void HandleVideoAdReady()
        {
            if (m_wantedToWatch && RRPlugins.GetInstance().MediationController != null)
            {
                m_wantedToWatch = false;
                UISoundController.GetInstance().StopUIMusic(false);
                RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);

				RRPlugins.GetInstance().MediationController.ShowVideoAd();
			}
        }

        /// <summary>
        /// Undoes what OnWatchVideo set up (input lock, music, overlay) and brings the banner back,
        /// then tells the player that no video was available.
        /// </summary>
        void HandleVideoAdFailed()
        {
            if (m_wantedToWatch)
            {
                m_wantedToWatch = false;
                ClearVideoInputLock();
                UISoundController.GetInstance().PlayUIMusic(false);
                RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);

                if (RRMediationController.IsVaild())
                    RRMediationController.INSTANCE.ShowBannerAd();

                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("reward_video_player_novideo"), Language.Get("reward_popup_sessionresults_title"), null, null);
            }
        }

        /// <summary>
        /// The raw reward is scaled by GetEXPReward and cast to int before being logged and added.
        /// For example, a reward of 100 becomes whatever GetEXPReward returns for this profile. The
        /// profile is fetched again from the main player here instead of using currentProfile.
        /// </summary>
        protected override void HandleUserReward(int reward)
        {
            UISoundController.GetInstance().PlayUIMusic(false);

            SnowboardPlayerProfile profile = RRWorldInfo.Instance.GetMainPlayer().SavedProfile as SnowboardPlayerProfile;
            reward = (int)SnowboardEXPGenerator.GetEXPReward(profile, reward);
            Debug.Log("Received reward of " + reward);

            SnowboardAnalyticsHelper.LogResourceEvent(reward, SnowboardAnalyticsHelper.eResourceEventItemType.Reward, "VideoAd");

            profile.AddEXP(reward);
            UpdateProfileExpInfo(reward);

            if (RRMediationController.IsVaild())
                RRMediationController.INSTANCE.ShowBannerAd();
        }

        /// <summary>
        /// Restores music, input and the banner when the video request is cancelled.
        /// </summary>
        void MediationController_videoAdRequestCancelledEvent()
        {
            UISoundController.GetInstance().PlayUIMusic(false);
            ClearVideoInputLock();

            if (RRMediationController.IsVaild())
                RRMediationController.INSTANCE.ShowBannerAd();
        }

        /// <summary>
        /// When the profile's _bool_prof_p2 flag is set, only the locked sound plays;
        /// UpdateItemButtonLocks grays this button under the same flag.
        /// </summary>
        void OnQuadEXP()
        {
            if (currentProfile._bool_prof_p2)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_quadexp_items_2";
                OnBuy(IAPKeys.ProductKeys.ITEM_QUADEXPGEN);
            }
        }

        /// <summary>
        /// _bool_prof_f2() gates this button, the same check that grays unlockBoardsBtn.
        /// </summary>
        void OnAllBoards()
        {
            if (currentProfile._bool_prof_f2())
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_unlockboards_items_5";
                OnBuy(IAPKeys.ProductKeys.UNLOCK_ALL_BOARDS);
            }
        }

        /// <summary>
        /// _bool_prof_f3() gates this button, the same check that grays unlockRidersBtn.
        /// </summary>
        void OnAllRiders()
        {
            if (currentProfile._bool_prof_f3())
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_unlockriders_items_6";
                OnBuy(IAPKeys.ProductKeys.UNLOCK_ALL_RIDERS);
            }
        }

        /// <summary>
        /// All five bundle handlers gate on _bool_prof_p3, the same flag that grays every bundle
        /// button in UpdateItemButtonLocks.
        /// </summary>
        void OnAmateur()
        {
            if (currentProfile._bool_prof_p3)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_amateur_bundle";
                OnBuy(IAPKeys.ProductKeys.EXP_BUNDLE_AMATEUR);
            }
        }

        void OnSemiPro()
        {
            if (currentProfile._bool_prof_p3)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_semipro_bundle";
                OnBuy(IAPKeys.ProductKeys.EXP_BUNDLE_SEMI_PRO);
            }
        }

        void OnPro()
        {
            if (currentProfile._bool_prof_p3)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_pro_bundle";
                OnBuy(IAPKeys.ProductKeys.EXP_BUNDLE_PRO);
            }
        }

        void OnLegend()
        {
            if (currentProfile._bool_prof_p3)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_legend_bundle";
                OnBuy(IAPKeys.ProductKeys.EXP_BUNDLE_LEGEND);
            }
        }

        void OnHOF()
        {
            if (currentProfile._bool_prof_p3)
            {
                PlaySoundById(UISound.LOCKED_SOUND);
            }
            else
            {
                iapKey = "in_app_popop_halloffame_bundle";
                OnBuy(IAPKeys.ProductKeys.EXP_BUNDLE_HALL_OF_FAME);
            }
        }

        /// <summary>
        /// Records the product for OnPurchaseConfirm, then buys it using the store key from the
        /// plugin database's product definition.
        /// </summary>
        void OnBuy(IAPKeys.ProductKeys bundleKey)
        {
            isConsumable = true;
            PlaySoundById(UISound.CLICK_SOUND);
            lastSelectedBundle = bundleKey;
            PurchaseItem(PluginDatabase.Instance.GetProductDefinition(lastSelectedBundle).ProductKey);
        }

        /// <summary>
        /// Relies on OnBuy having run first; before that, lastSelectedBundle holds the enum's
        /// default value.
        /// </summary>
        void OnPurchaseConfirm()
        {
            PurchaseItem(PluginDatabase.Instance.GetProductDefinition(lastSelectedBundle).ProductKey);
        }

        #endregion IAP Page

        #region General Shop
        /// <summary>
        /// Sets up the back and offer buttons and the two description panels. The offer button is
        /// hidden when mediation is missing, when it has no reward support, or on the two TV device
        /// types checked below. On the lite build away from TV, the page title is hidden; large
        /// devices show the banner, and others lock banner auto-update and close it.
        /// </summary>
        void ConfigButtons()
        {
            UIButton button = null;

            button = ConfigButton(buttonsGO, "BTN_BACK", "OnBack");
            // Doubles the touch scale on x and y and leaves z at 1.
            button.touchScaleFactor = new Vector3(2, 2, 1);
            backBtn = button.gameObject;
            expPanelText = Utils.FindChildByName(iapPageGO.gameObject,"PANEL_TEXT",false);
            expPanelTextOffer = Utils.FindChildByName(iapPageGO.gameObject, "PANEL_TEXT_OFFER", false);

            offerBtn = buttonsGO.transform.FindChild("BTN_OFFER").gameObject;
            button = offerBtn.GetComponent<UIButton>();
            button.scriptWithMethodToInvoke = this;
            button.methodToInvoke = "OnMoreExp";

            if (RRMediationController.INSTANCE != null)
            {
                if (!RRMediationController.INSTANCE.HasRewardSupport())
                {
                    offerBtn.SetActive(false);
                }

                if (SnowboardConst.APP_TYPE == AppType.lite && !isTV)
                {
                    if (RRMediationController.IsVaild())
                    {
                        RRUtils.TrySetChildActive(iapPageGO, "TITLE_TEXT", false);

                        if (RREtcetera.isLargeDevice())
                        {
                            RRMediationController.INSTANCE.ShowBannerAd();
                        }
                        else
                        {
                            RRMediationController.INSTANCE.LockAutoUpdate();
                            RRMediationController.INSTANCE.CloseBannerAd();
                        }
                    }
                }
            }
            else
            {
                offerBtn.SetActive(false);
            }

            if (RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV())
            {
                offerBtn.SetActive(false);
            }

            // Must run after every decision about the offer button's visibility, because it picks
            // the panel from that state.
            UpdateTextDescription();
        }

        /// <summary>
        /// activeInHierarchy is also false when a parent is inactive, so a hidden buttons container
        /// selects the panel without the offer text as well.
        /// </summary>
        void UpdateTextDescription()
        {
            if(offerBtn.activeInHierarchy)
            {
                expPanelText.SetActive(false);
                expPanelTextOffer.SetActive(true);
            }
            else
            {
                expPanelText.SetActive(true);
                expPanelTextOffer.SetActive(false);
            }
        }

        void ConfigBuyExp()
        {
        }

        /// <summary>
        /// Goes back to the previous scene. If that scene was the congrats screen, the congrats
        /// helper's own previous scene is used instead, so back skips over congrats. The banner is
        /// shown unless the target is the main menu.
        /// </summary>
        public void OnBack()
        {
            PlaySoundById(UISound.BACK_SOUND);
            string nextLevel = SnowboardMenuHelper.Instance.KEY_PREV_SCENE;
            Debug.Log(nextLevel);
            if (nextLevel == SnowboardConst.CONGRATS)
            {
                nextLevel = SnowboardMenuHelper.Instance.CongratsHandlerHelper.PREV_SCENE;
            }

            if (RRMediationController.IsVaild() && nextLevel != SnowboardConst.MAIN_MENU)
                RRMediationController.INSTANCE.ShowBannerAd();

            StartCoroutine(LoadLevelByName(nextLevel, true));
        }

        /// <summary>
        /// Simply goes back through OnBack.
        /// </summary>
        public void OnContinue()
        {
            Debug.LogWarning("Why continue?");
            OnBack();
        }
        #endregion General Shop

        #region Purchase and IAP

        /// <summary>
        /// The overlay and input lock go up before the plugin call, so the player cannot start a
        /// second purchase; the quantity is always 1.
        /// </summary>
        void PurchaseItem(string productId)
        {

            Debug.Log("Trying to purchase: " + productId);

            ShowBuyOverLay();
            RRPlugins.GetInstance().IAP.PurchaseProduct(productId, 1);
        }

        /// <summary>
        /// CleanUpShop is scheduled after IAP_TIME_OUT, so the overlay and input lock clear even if
        /// the plugin never calls back.
        /// </summary>
        void ShowBuyOverLay()
        {
            RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(true, 10);
            UIManager.instance.LockInput();
            Invoke("CleanUpShop", SnowboardConst.IAP_TIME_OUT);
        }

        /// <summary>
        /// Cancels the pending timeout, so that when a purchase callback calls this first, the
        /// timer does not fire later during another purchase.
        /// </summary>
        void CleanUpShop()
        {
            RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
            CancelInvoke("CleanUpShop");
            UIManager.instance.ClearInputLock();
        }

        #region Callbacks

        /// <summary>
        /// Logs the sale, stores expGain for UpdateEXPBuy and removes the overlay, then maps the
        /// product key to an analytics label through the chain below. For example, the semi-pro key
        /// gives "04_SemiPro". A key that matches nothing leaves the label empty and skips every
        /// branch, so only the button locks are refreshed.
        /// </summary>
        void productPurchased(string productId, int expGain, bool showPopup)
        {
            SnowboardAnalyticsHelper.LogBusinessEvent(productId,SnowboardAnalyticsHelper.eBusinessEventCartType.UNKNOWN);

            UIExpGain = expGain;
            CleanUpShop();

            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            string purchasedItem = string.Empty;

            if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_AMATEUR).ProductKey)
            {
                purchasedItem = "02_Amateur";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_HALL_OF_FAME).ProductKey)
            {
                purchasedItem = "50_HallOfFame";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_LEGEND).ProductKey)
            {
                purchasedItem = "25_Legend";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_MASTER).ProductKey)
            {
                purchasedItem = "10_Master";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_NOVICE).ProductKey)
            {
                purchasedItem = "03_Novice";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_POSEUR).ProductKey)
            {
                purchasedItem = "01_Poseur";            
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_PRO).ProductKey)
            {
                purchasedItem = "05_Pro";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_SEMI_PRO).ProductKey)
            {
                purchasedItem = "04_SemiPro";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_DOUBLEEXPGEN).ProductKey)
            {
                purchasedItem = "02_DoubleEXPGen";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_QUADEXPGEN).ProductKey)
            {
                purchasedItem = "10_QuadEXPGen";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_UNLIMITED_EXP).ProductKey)
            {
                purchasedItem = "70_UnlimitedEXP";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_UNLOCK_ALL_LOCATIONS).ProductKey)
            {
                purchasedItem = "14_UnlockAllTracks";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.UNLOCK_ALL_BOARDS).ProductKey)
            {
                purchasedItem = "20_UnlockAllBoards";
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.UNLOCK_ALL_RIDERS).ProductKey)
            {
                purchasedItem = "10_UnlockAllCharacters";
            }

            // The eight experience bundles share one path. The first-purchase events are logged
            // once, and the flag is then set so CheckDoubleExpPopup stops showing its tip.
            // UpdateEXPBuy then shows the expGain from this callback.
            if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_AMATEUR).ProductKey || productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_HALL_OF_FAME).ProductKey ||
                productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_LEGEND).ProductKey || productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_MASTER).ProductKey ||
                productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_NOVICE).ProductKey || productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_POSEUR).ProductKey ||
                productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_PRO).ProductKey || productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.EXP_BUNDLE_SEMI_PRO).ProductKey)
            {
                if (!currentProfile.HasPurchasedFirstBundle)
                {
                    Dictionary<string, string> firstPurchase = new Dictionary<string, string>();
                    firstPurchase.Add("FirstTimeEXPPurchase", purchasedItem);

                    RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_FirstTimeEXPBundlePurchased.ToString(), firstPurchase);


                    Dictionary<string, string> sessionsBeforePurchase = new Dictionary<string, string>();
                    sessionsBeforePurchase.Add("SessionsBeforePurchase", currentProfile.TotalSessionsBeforeIAP.ToString());

                    RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_SessionsBeforeFirstPurchase.ToString(), sessionsBeforePurchase);

                    currentProfile.HasPurchasedFirstBundle = true;
                }

                dictionary.Add("EXPBundlePurchased", purchasedItem);
                RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_EXPPurchased_NEW.ToString(), dictionary);
                
                UpdateEXPBuy();
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_DOUBLEEXPGEN).ProductKey)
            {
                // Item purchases are logged under "ItemPurchased", and the success popup appears
                // only when the plugin asks for it.
                dictionary.Add("ItemPurchased", purchasedItem);
                RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), dictionary);

                if (showPopup)
                    PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_doubleexp_text"), Language.Get("popup_sucessful_title"), null, null);
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_QUADEXPGEN).ProductKey)
            {
                dictionary.Add("ItemPurchased", purchasedItem);
                RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), dictionary);

                if (showPopup)
                    PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_quadexp_text"), Language.Get("popup_sucessful_title"), null, null);
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_UNLIMITED_EXP).ProductKey)
            {
                dictionary.Add("ItemPurchased", purchasedItem);
                RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), dictionary);

                if (showPopup)
                    PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlimitedexp_text"), Language.Get("popup_sucessful_title"), null, null);

                // Rebuilds the profile panel so the new item's effect on the experience text shows
                // at once.
                ConfigProfile();
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.ITEM_UNLOCK_ALL_LOCATIONS).ProductKey)
            {
                dictionary.Add("ItemPurchased", purchasedItem);
                RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), dictionary);

                // For unlock items, achievements are checked after the player closes the popup, or
                // immediately when no popup is shown.
                if (showPopup)
                    PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlocklocation_text"), Language.Get("popup_sucessful_title"), this, "CheckAchievementUnlock");
                else
                    CheckAchievementUnlock();
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.UNLOCK_ALL_BOARDS).ProductKey)
            {
                dictionary.Add("ItemPurchased", purchasedItem);
                RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), dictionary);

                if (showPopup)
                    PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlockboards_text"), Language.Get("popup_sucessful_title"), this, "CheckAchievementUnlock");
                else
                    CheckAchievementUnlock();
            }
            else if (productId == PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.UNLOCK_ALL_RIDERS).ProductKey)
            {
                dictionary.Add("ItemPurchased", purchasedItem);
                RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.Shop_ItemPurchased_NEW.ToString(), dictionary);

                if (showPopup)
                    PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlockriders_text"), Language.Get("popup_sucessful_title"), this, "CheckAchievementUnlock");
                else
                    CheckAchievementUnlock();
            }

            // Runs after every successful purchase, so a newly owned item turns gray at once.
            UpdateItemButtonLocks();
        }

        /// <summary>
        /// Only ever grays buttons and never restores their color; the click handlers check the
        /// same flags on their own. The quad button is grayed when either _bool_prof_p2 or
        /// _bool_prof_p3 is set.
        /// </summary>
        private void UpdateItemButtonLocks()
        {
            if (currentProfile._bool_prof_p2)
            {
                UIToggleExtension button = quadEXPBtn.GetComponent<UIToggleExtension>();
                SetItemButtonColor(quadEXPBtn, Color.gray);
            }
            if (currentProfile._bool_prof_p3)
            {//all the EXP bundles
                SetItemButtonColor(amateurBtn, Color.gray);
                SetItemButtonColor(semiproBtn, Color.gray);
                SetItemButtonColor(proBtn, Color.gray);
                SetItemButtonColor(legendBtn, Color.gray);
                SetItemButtonColor(hofBtn, Color.gray);
                SetItemButtonColor(quadEXPBtn, Color.gray);
            }
            if (currentProfile._bool_prof_f3())
            {
                SetItemButtonColor(unlockRidersBtn, Color.gray);
            }
            if (currentProfile._bool_prof_f2())
            {
                SetItemButtonColor(unlockBoardsBtn, Color.gray);
            }
        }

        /// <summary>
        /// Tints the button's material and the text controllers under NORMAL and HOVER, including
        /// their TITLE, EXP_NUM and EXP children. A missing NORMAL or HOVER transform makes Find
        /// return null, and that group is skipped. Reading Renderer.material gives this renderer
        /// its own material instance, so other buttons keep their color.
        /// </summary>
        private void SetItemButtonColor(GameObject rootGo, Color col)
        {
            UIButton but = rootGo.GetComponent<UIButton>();            
            but.GetComponent<Renderer>().material.color = col;
            Utils.TrySetRRTextControllerColor(rootGo.transform, "NORMAL", col);
            Utils.TrySetRRTextControllerColor(rootGo.transform, "HOVER", col);

            Transform normalStateTr = rootGo.transform.Find("NORMAL");
            if (normalStateTr != null)
            {
                Utils.TrySetRRTextControllerColor(normalStateTr, "TITLE", col);
                Utils.TrySetRRTextControllerColor(normalStateTr, "EXP_NUM", col);
                Utils.TrySetRRTextControllerColor(normalStateTr, "EXP", col);            
            }

            Transform hovereStateTr = rootGo.transform.Find("HOVER");
            if (hovereStateTr != null)
            {
                Utils.TrySetRRTextControllerColor(hovereStateTr, "TITLE", col);
                Utils.TrySetRRTextControllerColor(hovereStateTr, "EXP_NUM", col);
                Utils.TrySetRRTextControllerColor(hovereStateTr, "EXP", col);            
            }      
        }

        /// <summary>
        /// Shows the gain stored by productPurchased, then sets it back to zero so a later display
        /// cannot repeat it.
        /// </summary>
        void UpdateEXPBuy()
        {
            UpdateCashGain(UIExpGain);
            UIExpGain = 0;
        }

        /// <summary>
        /// Evaluates every achievement definition against the current profile, then asks the
        /// achievement controller to deliver results. The experience reported by its queue-complete
        /// event arrives in AchievementUnlocked.
        /// </summary>
        void CheckAchievementUnlock()
        {
            foreach (GameObject go in SnowboardGameDatabase.Instance.AchievementDefinitions)
            {
                RRAchievement achievement = go.GetComponent<RRAchievement>();
                achievement.IsUnlocked(currentProfile);
            }
            SnowboardAchievementController.instance.GetAchievement();
        }

        /// <summary>
        /// Adds the queued values to whatever is already in expToGain, then scales the total with
        /// GetEXPReward. For example, [100, 250] with expToGain at 0 gives 350 before scaling. The
        /// list and achievementCount are reset afterwards.
        /// </summary>
        void CalculateAchievementEXPGain()
        {
            for (int i = 0; i < expToAdd.Count; i++)
            {
                expToGain += expToAdd[i];
            }

            expToGain = SnowboardEXPGenerator.GetEXPReward(currentProfile, expToGain);
            expToAdd.Clear();
            achievementCount = 0;
        }

        /// <summary>
        /// Clears the overlay and lock, then shows the generic purchase error.
        /// </summary>
        void productPurchasedFail()
        {
            Debug.Log(GetType().Name + " -->> productPurchasedFail ");
            CleanUpShop();
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_failed_title"), null, null);
        }

        /// <summary>
        /// A cancel only clears the overlay and lock, with no popup.
        /// </summary>
        void productPurchaseCanceledByUser()
        {
            Debug.Log(GetType().Name + " -->> productPurchaseCanceledByUser ");
            CleanUpShop();
        }
        #endregion Callbacks

        #endregion Purchase and IAP

        #region Callbacks

        #region Input Callbacks
        /// <summary>
        /// Acts only when the event's isDirty flag is not set.
        /// </summary>
        void OnControllerBack(ref eInputEvent evt)
        {
            if (!evt.isDirty) OnBack();
        }

        /// <summary>
        /// Sends the handler name given to AddNavButton for the focused button, for example
        /// "OnAmateur", as a Unity message to this object.
        /// </summary>
        void OnItemSelect(ref eInputEvent evt)
        {
            if (!evt.isDirty && CanUseCaurrentNav && CanBeActiveNav())
            {
                SendMessage(currentNav.CallBack);
            }
        }

        /// <summary>
        /// When the focused button has no neighbour in the pressed direction, GetNavigationObject
        /// returns null and the highlight stays where it is.
        /// </summary>
        void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
        {

            if (CanUseCaurrentNav && CanBeActiveNav() && navButtonList.Count > 0)
            {
                UIButtonNavigation tmp = null;
                tmp = GetNavigationObject(currentNav.owner, direction);
                if (tmp != null)
                {
                    // The old button is unhighlighted before currentNav changes, so only one
                    // button is highlighted at a time.
                    SetUIControlState(currentNav.owner, false);
                    //Change current to the new button
                    currentNav = tmp;
                    SetUIControlState(currentNav.owner, true);
                }
            }
        }
        #endregion Input Callbacks

        #region UI Message Callbacks
        /// <summary>
        /// Remembers which button had focus when a popup opened, so OnPopupDone can give focus back
        /// to it.
        /// </summary>
        private UIButtonNavigation m_lastNav;

        void OnPopupOpen()
        {
            m_lastNav = currentNav;

            ItemDeselect();
            
        }

        /// <summary>
        /// Truncates the long to int and shows it as "+N". It restarts the three-second timer, so a
        /// second gain within three seconds replaces the first rather than adding to it. For
        /// example, 500 and then 200 shows "+200" and rolls 200.
        /// </summary>
        void UpdateCashGain(long amount)
        {
            m_cashGainAmount.Data = (int)amount;
            expSubTextExt.Hide(false);
            expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            CancelInvoke("HideCashGain");
            Invoke("HideCashGain", 3.0f);
        }

        /// <summary>
        /// Starts the rolling animation in Update, beginning from the full gain.
        /// </summary>
        void HideCashGain()
        {
            isCalculatingEXP = true;
            amountToRoll = (float)m_cashGainAmount.Data;
        }

        /// <summary>
        /// Rolling state used by Update: what remains to roll, the amount per frame, and how much
        /// has been counted into the total so far.
        /// </summary>
        float amountToRoll, incrementEXP = 0, currentEXP = 0;
        bool isCalculatingEXP = false;
        /// <summary>
        /// Each frame moves gain/(SESSION_TIME_ROLLING_TIME×60) from the "+N" line into the total,
        /// so at 60 frames per second it takes about that many seconds. For example, a gain of 600
        /// with a rolling time of 2 moves 5 per frame over 120 frames. The total shown is
        /// profileEXP minus the gain plus what has been counted so far, because the profile already
        /// includes the gain.
        /// </summary>
        void Update()
        {
            if(isCalculatingEXP)
            {
                incrementEXP = m_cashGainAmount.Data / (SnowboardConst.SESSION_TIME_ROLLING_TIME * 60f);
                amountToRoll -= incrementEXP;
                currentEXP += incrementEXP;
                expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), amountToRoll.ToString("N0", Language.GetCultureForCurrentLanguage()));
                expText.Text = string.Format(Language.Get("profile_exp_text"), (currentProfile.profileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
                PlaySoundById(UISound.GAIN_EXP);
                // Float steps can overshoot below zero, so the state is reset and ConfigProfile
                // rewrites the exact totals from the profile.
                if(amountToRoll <= 0)
                {
                    amountToRoll = 0;
                    currentEXP = 0;
                    incrementEXP = 0;
                    isCalculatingEXP = false;
                    expSubTextExt.SendMessage("Hide", true);
                    ConfigProfile();
                }
            }
        }

        /// <summary>
        /// With a controller connected, focus returns to the button saved at popup open; if none
        /// was saved, the next available button is chosen.
        /// </summary>
        void OnPopupDone()
        {
            if (LegacyInput.RRInput_Old.AnyActiveController())
            {
                if (m_lastNav != null)
                    SetNavBy(m_lastNav.owner);
                else
                    FindNextNav();
            }
        }
        #endregion UI Message Callbacks

        #endregion Callbacks
    }
}
