using UnityEngine;

namespace EldaDor.UI
{
	// One object AudioAnimation moves with the music: the spectrum band it follows, the band level that counts as full,
	// the scale (times its own) it reaches at full level, how many seconds it takes to get there, and how many degrees a
	// second it turns at full level.
	public class AudioAnimationObject
	{
		public int m_spectrum = 0;
		public float m_spectrumCap = 0.1f;
		public Vector3 m_scaleFactor = Vector3.one;
		public float m_scaleSmoothing = 0f;
		public float m_rotationScale = 0f;

		private Transform m_transform;
		private Vector3 m_restScale;

		public AudioAnimationObject(Transform aTransform)
		{
			m_transform = aTransform;
			m_restScale = aTransform.localScale;
		}

		// Moves the object one frame towards the look of the band level aLevel (raw spectrum value).
		public void Animate(float aLevel, float aDeltaTime)
		{
			if (m_transform == null)
			{
				return;
			}

			float level = m_spectrumCap > 0f ? Mathf.Clamp01(aLevel / m_spectrumCap) : 0f;
			Vector3 fullScale = Vector3.Scale(m_restScale, m_scaleFactor);
			Vector3 target = Vector3.Lerp(m_restScale, fullScale, level);
			float blend = m_scaleSmoothing > 0f ? Mathf.Clamp01(aDeltaTime / m_scaleSmoothing) : 1f;
			m_transform.localScale = Vector3.Lerp(m_transform.localScale, target, blend);

			if (m_rotationScale != 0f)
			{
				m_transform.Rotate(0f, 0f, level * m_rotationScale * aDeltaTime);
			}
		}
	}
}
