using System;
using System.Collections.Generic;
using UnityEngine;
using RRMediation;
using PlatformServices;

namespace RRPlugin
{
	// The game's plug-in layer: one object kept across scenes, with a part for each platform service.
	// The services' answers are handled on the next frame, as the messages of native plug-ins are.
	public class RRPlugins : MonoBehaviour
	{
		private static RRPlugins sInstance = null;

		private readonly Queue<Action> m_messages = new Queue<Action>();

		public RRIAP IAP { get; private set; }
		public SoltaTroNetwork GameNetwork { get; private set; }
		public RRAnalytics Analytics { get; private set; }
		public RRMediationController MediationController { get; private set; }
		public RRTwitter Twitter { get; private set; }
		public RRFacebook Facebook { get; private set; }
		public RRMail Mail { get; private set; }
		public RRRecorder Recorder { get; private set; }
		public RRAlert Alert { get; private set; }
		public RRActivityView ActivityView { get; private set; }
		public RRVersionCheck VersionCheck { get; private set; }
		public RRAppPermission AppPermission { get; private set; }
		public RRScreen Screen { get; private set; }
		public RRDailyReward DailyReward { get; private set; }

		public static RRPlugins GetInstance()
		{
			if (sInstance == null)
			{
				GameObject go = new GameObject("RRPlugins");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<RRPlugins>();
			}
			return sInstance;
		}

		// Queues a service's answer for the next frame.
		public static void Post(Action aMessage)
		{
			GetInstance().m_messages.Enqueue(aMessage);
		}

		void Awake()
		{
			sInstance = this;
			IAP = gameObject.AddComponent<RRIAP>();
			GameNetwork = gameObject.AddComponent<SoltaTroNetwork>();
			Analytics = gameObject.AddComponent<RRAnalytics>();
			MediationController = gameObject.AddComponent<RRMediationController>();
			Twitter = gameObject.AddComponent<RRTwitter>();
			Facebook = gameObject.AddComponent<RRFacebook>();
			Mail = gameObject.AddComponent<RRMail>();
			Recorder = gameObject.AddComponent<RRRecorder>();
			Alert = gameObject.AddComponent<RRAlert>();
			ActivityView = gameObject.AddComponent<RRActivityView>();
			VersionCheck = gameObject.AddComponent<RRVersionCheck>();
			AppPermission = gameObject.AddComponent<RRAppPermission>();
			Screen = gameObject.AddComponent<RRScreen>();
			DailyReward = gameObject.AddComponent<RRDailyReward>();
		}

		void Update()
		{
			// Each message is handled on its own, as a native plug-in message is: one that fails does not hold up the others.
			for (int count = m_messages.Count; count > 0; count--)
			{
				Action message = m_messages.Dequeue();
				try
				{
					message();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		public void EnableUnityCrashReporting(string aProjectId, string aGameVersion, string aUserId)
		{
			AnalyticsService.EnableCrashReports(aProjectId, aGameVersion, aUserId);
		}
	}
}
