using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EldaDor.UI
{
	// What UISoundController does to its music source: pause it, resume it where it was, and play a track to its end
	// and then call back (to play the next in-game track).
	public static class AudioSourceExtensions
	{
		private static readonly HashSet<AudioSource> s_pausedSources = new HashSet<AudioSource>();

		public static void PauseAudio(this AudioSource aSource)
		{
			if (aSource.isPlaying)
			{
				aSource.Pause();
				s_pausedSources.Add(aSource);
			}
		}

		// Goes on from where the source was paused, or plays its clip from the start when it was not paused.
		public static void ResumeAudio(this AudioSource aSource)
		{
			if (s_pausedSources.Remove(aSource))
			{
				aSource.UnPause();
			}
			else
			{
				aSource.Play();
			}
		}

		// Plays the source's clip and, when it has played to its end, calls aCallback. A clip that is replaced or
		// removed before then (the music changed or stopped) calls nothing; a paused one is waited for.
		public static IEnumerator playAudio(this AudioSource aSource, Action aCallback)
		{
			AudioClip clip = aSource.clip;
			s_pausedSources.Remove(aSource);
			aSource.Play();

			while (aSource != null && aSource.clip == clip && (aSource.isPlaying || s_pausedSources.Contains(aSource)))
			{
				yield return null;
			}

			if (aSource != null && aSource.clip == clip && aCallback != null)
			{
				aCallback();
			}
		}
	}
}
