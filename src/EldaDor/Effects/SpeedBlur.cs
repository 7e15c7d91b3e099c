using UnityEngine;

namespace EldaDor.Effects
{
	// The camera's speed blur image effect; keeps its settings (no image is drawn).
	[RequireComponent(typeof(Camera))]
	public class SpeedBlur : MonoBehaviour
	{
		public Shader shader = null;
		public bool extraBlur = false;
		public float maxBlurAmount = 0.85f;
		public float maxBlurSpeed = 20.0f;
	}
}
