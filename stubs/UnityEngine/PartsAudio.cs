// Stand-in for UnityEngine's audio components: AudioSource, AudioClip, AudioReverbZone (state only, no sound).
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		bool m_isPlaying;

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
		}

		public void Stop()
		{
			m_isPlaying = false;
		}
	}

	public class AudioReverbZone : Behaviour
	{
	}
}
