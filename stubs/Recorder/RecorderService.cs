// Stand-in for the gameplay video recorder (Kamcord): logs what it is asked; its sharing view closes at once, nothing uploaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlatformServices
{
	public static class RecorderService
	{
		public static bool IsSupported
		{
			get { return true; }
		}

		public static void SetLowQuality(bool lowQuality)
		{
			Debug.Log("Recorder: low quality " + lowQuality);
		}

		public static void StartRecording()
		{
			Debug.Log("Recorder: start");
		}

		public static void StopRecording()
		{
			Debug.Log("Recorder: stop");
		}

		public static void SetMetadata(IDictionary<string, object> metadata)
		{
			Debug.Log("Recorder: metadata {" + string.Join(", ", metadata.Select(m => m.Key + "=" + m.Value)) + "}");
		}

		// onClosed gets the id of the uploaded video, 0 when nothing was uploaded.
		public static void ShowSharing(Action<int> onClosed)
		{
			Debug.Log("Recorder: sharing view");
			onClosed(0);
		}
	}
}
