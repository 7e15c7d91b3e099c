// Stand-in for UnityEngine's Camera: its settings, and the screen/world conversions done with real perspective and orthographic math.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float[] m_layerCullDistances = new float[32];

		public float fieldOfView = 60f;
		internal float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.enabled)
						continue;
					if (c.CompareTag("MainCamera"))
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		public float[] layerCullDistances
		{
			get { return (float[])m_layerCullDistances.Clone(); }
			set { m_layerCullDistances = (float[])value.Clone(); }
		}

		static float Aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// Half the view's height and width at one unit in front of a perspective camera, or in world units for an orthographic one.
		void HalfExtents(out float halfWidth, out float halfHeight)
		{
			halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = halfHeight * Aspect;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			HalfExtents(out float halfWidth, out float halfHeight);
			float depth = orthographic ? 1f : local.z;
			float nx = local.x / (halfWidth * depth);
			float ny = local.y / (halfHeight * depth);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			HalfExtents(out float halfWidth, out float halfHeight);
			float depth = orthographic ? 1f : position.z;
			float nx = position.x / Screen.width * 2f - 1f;
			float ny = position.y / Screen.height * 2f - 1f;
			Vector3 local = new Vector3(nx * halfWidth * depth, ny * halfHeight * depth, position.z);
			return transform.position + transform.rotation * local;
		}

		// The ray starts on the near plane and goes through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, direction);
		}
	}
}
