using UnityEngine;
using PlatformServices;

namespace RRPlugin
{
	// The phone's own busy spinner, shown over the game while waiting on a service; it goes by itself after its time-out.
	public class RRActivityView : MonoBehaviour
	{
		private bool m_isShown = false;
		private float m_hideTime = float.MaxValue;

		public void SetActivityViewEnabled(bool aEnabled, float aTimeout)
		{
			if (aEnabled != m_isShown)
				DeviceService.ShowSpinner(aEnabled);
			m_isShown = aEnabled;
			m_hideTime = aEnabled && aTimeout > 0f ? Time.unscaledTime + aTimeout : float.MaxValue;
		}

		void Update()
		{
			if (m_isShown && Time.unscaledTime >= m_hideTime)
				SetActivityViewEnabled(false, 0f);
		}
	}
}
