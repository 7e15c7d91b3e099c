using UnityEngine;

namespace TelneFen.Support
{
	// A renderer RROverscanUtils resizes to fit the overscan area, with the centre it had when taken, so that it can be put back
	// there once it has been scaled.
	public class RROverscanContainer
	{
		public Renderer renderer;

		private Vector3 m_center;

		public RROverscanContainer(Renderer aRenderer)
		{
			renderer = aRenderer;
			m_center = aRenderer.bounds.center;
		}

		// Moves the renderer so that its centre is back where it was on the given axes.
		public void Recenter(eOverscanAxis aOverscanAxis)
		{
			Vector3 offset = m_center - renderer.bounds.center;
			Vector3 move = new Vector3(
				(aOverscanAxis & eOverscanAxis.X) != 0 ? offset.x : 0f,
				(aOverscanAxis & eOverscanAxis.Y) != 0 ? offset.y : 0f,
				(aOverscanAxis & eOverscanAxis.Z) != 0 ? offset.z : 0f);
			renderer.transform.position += move;
		}
	}
}
