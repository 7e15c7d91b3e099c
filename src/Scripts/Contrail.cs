using UnityEngine;

namespace EldaDor.Effects
{
	// A streak of air behind a point of the rider while spinning fast in the air. No strip is built here: the
	// contrail keeps whether it emits and its opacity (the alpha of its renderer's colour).
	public class Contrail : MonoBehaviour
	{
		[SerializeField] bool m_emit = false;

		public bool Emit
		{
			get { return m_emit; }
			set { m_emit = value; }
		}

		public void SetOpacity(float aOpacity)
		{
			Renderer contrailRenderer = GetComponent<Renderer>();
			if (contrailRenderer != null)
			{
				Color color = contrailRenderer.material.color;
				color.a = Mathf.Clamp01(aOpacity);
				contrailRenderer.material.color = color;
			}
		}
	}
}
