using UnityEngine;

namespace EldaDor.Effects
{
	// The soft round shadow under a rider: a shadow object of its own that DestroyShadow removes
	// (replays and multiplayer games drop it).
	public class BlobShadow : MonoBehaviour
	{
		[SerializeField] GameObject m_shadow = null;

		public void DestroyShadow()
		{
			if (m_shadow != null)
			{
				Destroy(m_shadow);
				m_shadow = null;
			}
		}
	}
}
