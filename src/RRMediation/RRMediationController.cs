using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RRPlugin;
using PlatformServices;

namespace RRMediation
{
	// The game's ad mediation: asks the ad networks added to it, in turn, for banners, full screen ads, reward videos and
	// offer walls, and tells the screens what came of it. The full version shows no banners or full screen ads.
	public class RRMediationController : MonoBehaviour
	{
		private const float BANNER_RETRY_TIME = 30f;

		private static RRMediationController sInstance = null;

		public static bool IsFullVersion = false;

		public event Action videoAdReadyEevent;
		public event Action videoAdRequestFailedEevent;
		public event Action videoAdRequestCancelledEvent;
		public event Action offerRequestFinishedEevent;
		public event Action offerRequestFailedEevent;
		public event Action<int> rewardReceivedEvent;
		public event Action pendingRewardReceivedEvent;
		public event Action fullscreenAdClosedEvent;
		public event Func<eSceneAdSize> getBannerTypeForScene;

		private readonly List<KeyValuePair<eMediator, Hashtable>> m_mediators = new List<KeyValuePair<eMediator, Hashtable>>();
		private bool m_isStarted = false;
		private bool m_wantsBanner = false;
		private bool m_isAutoUpdateLocked = false;
		private float m_lastBannerRequestTime = 0f;
		private string m_bannerNetwork = null;
		private AdKind m_bannerKind = AdKind.Banner;
		private string m_fullscreenNetwork = null;
		private string m_videoNetwork = null;
		private bool m_isVideoRewarded = false;
		private bool m_isVideoShowing = false;
		private string m_offerNetwork = null;
		private int m_pendingReward = 0;

		public static RRMediationController INSTANCE
		{
			get { return sInstance; }
		}

		public static bool IsVaild()
		{
			return sInstance != null && sInstance.IsImplemented();
		}

		// The EXP a watched reward video gives, as the networks' settings say.
		public int RewardAmount
		{
			get
			{
				int amount = 0;
				foreach (KeyValuePair<eMediator, Hashtable> mediator in m_mediators)
				{
					if (mediator.Value != null && mediator.Value["RewardAmount"] is int)
						amount = Math.Max(amount, (int)mediator.Value["RewardAmount"]);
				}
				return amount;
			}
		}

		void Awake()
		{
			sInstance = this;
		}

		void OnDestroy()
		{
			if (ReferenceEquals(sInstance, this))
				sInstance = null;
		}

		void Update()
		{
			if (m_wantsBanner && m_bannerNetwork == null && !m_isAutoUpdateLocked && Time.unscaledTime >= m_lastBannerRequestTime + BANNER_RETRY_TIME)
				RequestBanner();
		}

		public void AddMediator(eMediator aMediator, Hashtable aSettings)
		{
			m_mediators.Add(new KeyValuePair<eMediator, Hashtable>(aMediator, aSettings));
		}

		// On a live device aMediationURL reorders the networks; here they stay in the order added.
		public void StartMediation(string aMediationURL)
		{
			foreach (KeyValuePair<eMediator, Hashtable> mediator in m_mediators)
			{
				AdNetworkService.Start(mediator.Key.ToString(), mediator.Value);
			}
			m_isStarted = m_mediators.Count > 0;
		}

		public bool IsImplemented()
		{
			return m_isStarted;
		}

		public bool HasRewardSupport()
		{
			return m_isStarted && RewardAmount > 0;
		}

		public void ShowBannerAd()
		{
			m_wantsBanner = true;
			m_isAutoUpdateLocked = false;
			RequestBanner();
		}

		public void CloseBannerAd()
		{
			m_wantsBanner = false;
			if (m_bannerNetwork != null)
			{
				AdNetworkService.Hide(m_bannerNetwork, m_bannerKind);
				m_bannerNetwork = null;
			}
		}

		// Stops asking again for a banner until the next ShowBannerAd.
		public void LockAutoUpdate()
		{
			m_isAutoUpdateLocked = true;
		}

		public bool ShowFullScreenAd()
		{
			return ShowFullScreen(eSceneAdSize.FULLSCREEN);
		}

		public void ShowFullScreenMediumAd()
		{
			ShowFullScreen(eSceneAdSize.MEDIUM_RECTANGLE);
		}

		public void CloseFullScreenAd()
		{
			if (m_fullscreenNetwork != null)
			{
				AdNetworkService.Hide(m_fullscreenNetwork, AdKind.Interstitial);
				OnFullScreenClosed();
			}
		}

		public bool IsInterstitialOrVideoShowing()
		{
			return m_fullscreenNetwork != null || m_isVideoShowing;
		}

		public void RequestRichMedia(bool aIsRewarded)
		{
			m_isVideoRewarded = aIsRewarded;
			m_videoNetwork = FindNetwork(AdKind.Video, eSceneAdSize.FULLSCREEN);
			bool isLoaded = m_videoNetwork != null;
			RRPlugins.Post(() => Raise(isLoaded ? videoAdReadyEevent : videoAdRequestFailedEevent));
		}

		public bool IsVideoAdLoaded()
		{
			return m_videoNetwork != null;
		}

		public void ShowVideoAd()
		{
			if (m_videoNetwork == null)
			{
				RRPlugins.Post(() => Raise(videoAdRequestFailedEevent));
				return;
			}
			string network = m_videoNetwork;
			m_videoNetwork = null;
			m_isVideoShowing = true;
			AdNetworkService.Show(network, AdKind.Video, reward => RRPlugins.Post(() => OnVideoClosed(reward > 0)));
		}

		public void RequestOffer()
		{
			m_offerNetwork = FindNetwork(AdKind.Offers, eSceneAdSize.FULLSCREEN);
		}

		public void ShowOffer()
		{
			if (m_offerNetwork == null)
				RequestOffer();
			if (m_offerNetwork == null)
			{
				RRPlugins.Post(() => Raise(offerRequestFailedEevent));
				return;
			}
			string network = m_offerNetwork;
			m_offerNetwork = null;
			AdNetworkService.Show(network, AdKind.Offers, reward => RRPlugins.Post(() => OnOfferClosed(reward)));
		}

		// The EXP the offer walls gave since last asked.
		public int ConsumePendingReward()
		{
			int reward = m_pendingReward;
			m_pendingReward = 0;
			return reward;
		}

		private void RequestBanner()
		{
			m_lastBannerRequestTime = Time.unscaledTime;
			if (IsFullVersion || m_bannerNetwork != null)
				return;
			eSceneAdSize size = getBannerTypeForScene != null ? getBannerTypeForScene() : eSceneAdSize._640x100;
			m_bannerKind = size == eSceneAdSize.FULLSCREEN ? AdKind.Interstitial : AdKind.Banner;
			m_bannerNetwork = FindNetwork(m_bannerKind, size);
			if (m_bannerNetwork != null)
				AdNetworkService.Show(m_bannerNetwork, m_bannerKind, reward => { });
		}

		private bool ShowFullScreen(eSceneAdSize aSize)
		{
			if (IsFullVersion || m_fullscreenNetwork != null)
				return false;
			m_fullscreenNetwork = FindNetwork(AdKind.Interstitial, aSize);
			if (m_fullscreenNetwork == null)
				return false;
			AdNetworkService.Show(m_fullscreenNetwork, AdKind.Interstitial, reward => RRPlugins.Post(OnFullScreenClosed));
			return true;
		}

		private void OnFullScreenClosed()
		{
			m_fullscreenNetwork = null;
			Raise(fullscreenAdClosedEvent);
		}

		private void OnVideoClosed(bool aWasWatched)
		{
			m_isVideoShowing = false;
			if (!aWasWatched)
				Raise(videoAdRequestCancelledEvent);
			else if (m_isVideoRewarded && rewardReceivedEvent != null)
				rewardReceivedEvent(RewardAmount);
			else
				Raise(fullscreenAdClosedEvent);
		}

		private void OnOfferClosed(int aReward)
		{
			if (aReward > 0)
			{
				m_pendingReward += aReward;
				Raise(pendingRewardReceivedEvent);
			}
			Raise(offerRequestFinishedEevent);
		}

		// The first network, in order, with an ad of that kind to show.
		private string FindNetwork(AdKind aKind, eSceneAdSize aSize)
		{
			if (!m_isStarted)
				return null;
			foreach (KeyValuePair<eMediator, Hashtable> mediator in m_mediators)
			{
				if (AdNetworkService.HasAd(mediator.Key.ToString(), aKind, aSize.ToString()))
					return mediator.Key.ToString();
			}
			return null;
		}

		private static void Raise(Action aEvent)
		{
			if (aEvent != null)
				aEvent();
		}
	}
}
