using UnityEngine;

namespace EldaDor.Effects.Precipitaton
{
	// A precipitation effect made of the particle systems under it, switched on and off together.
	public class PrecipitatonFX : MonoBehaviour
	{
		public void EnableEmission(bool aEnable)
		{
			foreach (ParticleSystem particleSystem in GetComponentsInChildren<ParticleSystem>())
			{
				particleSystem.enableEmission = aEnable;
			}
		}
	}
}
