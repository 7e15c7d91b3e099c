// Stand-in for UnityEngine's audio components: AudioSource, AudioClip, AudioReverbZone, FFTWindow (state only, no sound).
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1
	}

	public enum FFTWindow
	{
		Rectangular = 0,
		Triangle = 1,
		Hamming = 2,
		Hanning = 3,
		Blackman = 4,
		BlackmanHarris = 5
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		bool m_isPlaying;
		bool m_isPaused;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;

		public bool isPlaying
		{
			get { return m_isPlaying && clip != null; }
		}

		public void Play()
		{
			m_isPlaying = true;
			m_isPaused = false;
		}

		public void Stop()
		{
			m_isPlaying = false;
			m_isPaused = false;
		}

		public void Pause()
		{
			if (m_isPlaying)
			{
				m_isPlaying = false;
				m_isPaused = true;
			}
		}

		public void UnPause()
		{
			if (m_isPaused)
			{
				m_isPlaying = true;
				m_isPaused = false;
			}
		}

		// No sound is played, so every band of the spectrum is silent.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			System.Array.Clear(samples, 0, samples.Length);
		}
	}

	public class AudioReverbZone : Behaviour
	{
	}
}
