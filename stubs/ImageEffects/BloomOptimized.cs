// Stand-in for Unity Standard Assets' image effect BloomOptimized (keeps its settings; no image is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[RequireComponent(typeof(Camera))]
	public class BloomOptimized : MonoBehaviour
	{
		public enum Resolution
		{
			Low = 0,
			High = 1,
		}

		public enum BlurType
		{
			Standard = 0,
			Sgx = 1,
		}

		[Range(0.0f, 1.5f)]
		public float threshold = 0.25f;
		[Range(0.0f, 2.5f)]
		public float intensity = 0.75f;
		[Range(0.25f, 5.5f)]
		public float blurSize = 1.0f;
		public Resolution resolution = Resolution.Low;
		[Range(1, 4)]
		public int blurIterations = 1;
		public BlurType blurType = BlurType.Standard;
		public Shader fastBloomShader = null;
	}
}
