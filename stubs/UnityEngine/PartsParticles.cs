// Stand-in for UnityEngine's ParticleSystem and its renderer (state only, no particles are made).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		internal bool m_isPlaying;

		public bool enableEmission = true;
		public float emissionRate = 10f;
		public Color startColor = Color.white;

		public struct Particle
		{
		}

		public void Play()
		{
			m_isPlaying = true;
		}

		// No particles are simulated, so none are ever alive.
		public int GetParticles(Particle[] particles)
		{
			return 0;
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
