using UnityEngine;

namespace EldaDor.UI
{
	// Makes a text swell by m_bumpScale and shrink back over m_totalBumpTime seconds, once or over and over.
	public class FontBumpEffect : MonoBehaviour
	{
		// The axes the text swells on.
		public enum eBumpDirection
		{
			ALL
		}

		public bool m_looping = false;
		public eBumpDirection m_direction = eBumpDirection.ALL;
		public float m_bumpScale = 0.1f;
		public float m_totalBumpTime = 0.5f;

		private Vector3 m_restScale = Vector3.one;
		private float m_time = 0f;
		private bool m_isBumping = true;

		private void Start()
		{
			m_restScale = transform.localScale;
		}

		private void Update()
		{
			if (!m_isBumping || m_totalBumpTime <= 0f)
			{
				return;
			}

			m_time += Time.deltaTime;
			if (m_time >= m_totalBumpTime)
			{
				if (m_looping)
				{
					m_time %= m_totalBumpTime;
				}
				else
				{
					m_isBumping = false;
					transform.localScale = m_restScale;
					return;
				}
			}

			float bump = 1f + m_bumpScale * Mathf.Sin(Mathf.PI * m_time / m_totalBumpTime);
			if (m_direction == eBumpDirection.ALL)
			{
				transform.localScale = new Vector3(m_restScale.x * bump, m_restScale.y * bump, m_restScale.z);
			}
		}
	}
}
