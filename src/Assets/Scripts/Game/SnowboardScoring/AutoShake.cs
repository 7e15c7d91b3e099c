using UnityEngine;

namespace EldaDor.UI
{
	// Shakes its object around the place it rests at, from Shake() until StopShake() puts it back (a HUD text trembling
	// while a bonus is about to run out). Shake() may be called every frame: it starts the shake only once.
	public class AutoShake : MonoBehaviour
	{
		private const float SHAKE_AMOUNT = 0.05f;

		private bool m_isShaking = false;
		private Vector3 m_restPosition = Vector3.zero;

		public void Shake()
		{
			if (!m_isShaking)
			{
				m_restPosition = transform.localPosition;
				m_isShaking = true;
			}
		}

		public void StopShake()
		{
			if (m_isShaking)
			{
				m_isShaking = false;
				transform.localPosition = m_restPosition;
			}
		}

		private void Update()
		{
			if (m_isShaking)
			{
				transform.localPosition = m_restPosition + new Vector3(Random.Range(-SHAKE_AMOUNT, SHAKE_AMOUNT), Random.Range(-SHAKE_AMOUNT, SHAKE_AMOUNT), 0f);
			}
		}

		private void OnDisable()
		{
			StopShake();
		}
	}
}
