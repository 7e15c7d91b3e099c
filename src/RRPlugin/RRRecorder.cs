using System;
using System.Collections.Generic;
using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// The gameplay video recorder: records a session and offers to share the video.
	public class RRRecorder : MonoBehaviour
	{
		public static event Action OnRecorderHideEvent;
		public static event Action<int> OnUploadStartedEvent;

		public bool Enabled { get; set; } = true;

		public bool IsSupported()
		{
			return RecorderService.IsSupported;
		}

		public void SetLowQualityDevice(bool aIsLowQuality)
		{
			RecorderService.SetLowQuality(aIsLowQuality);
		}

		public void StartRecording()
		{
			RecorderService.StartRecording();
		}

		public void StopRecording()
		{
			RecorderService.StopRecording();
		}

		public void SetMetadata(Dictionary<string, object> aMetadata)
		{
			RecorderService.SetMetadata(aMetadata);
		}

		public void ShowSharingModal()
		{
			RecorderService.ShowSharing(videoId => RRPlugins.Post(() =>
			{
				if (videoId != 0 && OnUploadStartedEvent != null)
					OnUploadStartedEvent(videoId);
				if (OnRecorderHideEvent != null)
					OnRecorderHideEvent();
			}));
		}

		// The layer lets go of its listeners when it shuts down.
		void OnDestroy()
		{
			OnRecorderHideEvent = null;
			OnUploadStartedEvent = null;
		}
	}
}
