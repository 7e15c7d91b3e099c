using UnityEngine;

namespace EldaDor.Effects.Precipitaton
{
	// The weather around the camera; boostFX is the snow rush shown while the rider has a speed boost.
	public class PrecipitatonSpawner : MonoBehaviour
	{
		public PrecipitatonFX boostFX = null;
	}
}
