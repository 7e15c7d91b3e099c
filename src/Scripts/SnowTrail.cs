using System;
using UnityEngine;

namespace EldaDor.Effects
{
	// The track the board leaves in the snow. No strip is built here: the trail keeps whether it emits, its
	// opacity (the alpha of its renderer's colour) and its width.
	public class SnowTrail : MonoBehaviour
	{
		[Serializable]
		public class Data
		{
			// One width for the whole strip instead of a width curve over its life.
			public bool UsingSimpleSize = false;
			// The direction the strip faces (the ground's down when laid on snow).
			public Vector3 ForwardOverride = Vector3.zero;
		}

		public Data TrailData = new Data();

		[SerializeField] bool m_emit = false;
		[SerializeField] float m_width = 1.0f;

		public bool Emit
		{
			get { return m_emit; }
			set { m_emit = value; }
		}

		public void SetOpacity(float aOpacity)
		{
			Renderer trailRenderer = GetComponent<Renderer>();
			if (trailRenderer != null)
			{
				Color color = trailRenderer.material.color;
				color.a = Mathf.Clamp01(aOpacity);
				trailRenderer.material.color = color;
			}
		}

		public void UpdateWidth(float aWidth)
		{
			m_width = Mathf.Max(0.0f, aWidth);
		}
	}
}
