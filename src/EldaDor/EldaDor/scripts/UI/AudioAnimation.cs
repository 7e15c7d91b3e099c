using System.Collections.Generic;
using UnityEngine;

namespace EldaDor.UI
{
	// Makes objects (the main menu's logo shapes) pulse and turn with the spectrum of the music RefAudio plays.
	public class AudioAnimation : MonoBehaviour
	{
		private const int SPECTRUM_SIZE = 64;

		public AudioSource RefAudio;

		private List<AudioAnimationObject> m_objects = new List<AudioAnimationObject>();
		private float[] m_spectrum = new float[SPECTRUM_SIZE];

		public void AddObject(AudioAnimationObject aObject)
		{
			m_objects.Add(aObject);
		}

		private void Update()
		{
			if (RefAudio != null && RefAudio.isPlaying)
			{
				RefAudio.GetSpectrumData(m_spectrum, 0, FFTWindow.Blackman);
			}
			else
			{
				System.Array.Clear(m_spectrum, 0, m_spectrum.Length);
			}

			foreach (AudioAnimationObject animationObject in m_objects)
			{
				float level = animationObject.m_spectrum >= 0 && animationObject.m_spectrum < m_spectrum.Length ? m_spectrum[animationObject.m_spectrum] : 0f;
				animationObject.Animate(level, Time.deltaTime);
			}
		}
	}
}
