using UnityEngine;

namespace EldaDor.Effects
{
	// The rider's shadow cast along the sun's direction; its opacity is the alpha of its renderer's colour.
	public class DirectionalShadow : MonoBehaviour
	{
		public void SetOpacity(float aOpacity)
		{
			Renderer shadowRenderer = GetComponent<Renderer>();
			if (shadowRenderer != null)
			{
				Color color = shadowRenderer.material.color;
				color.a = Mathf.Clamp01(aOpacity);
				shadowRenderer.material.color = color;
			}
		}
	}
}
