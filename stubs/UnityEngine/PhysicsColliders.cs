// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and PhysicMaterial (colliders are world boxes).
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
	}

	public class Collider : Component
	{
		private bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool isTrigger { get; set; }

		public PhysicMaterial material { get; set; }

		public Bounds bounds
		{
			get
			{
				Vector3 center, half;
				Quaternion rotation;
				if (!GetBox(out center, out rotation, out half))
					return new Bounds(transform.position, Vector3.zero);
				Vector3 extents = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					Vector3 axis = rotation * Axis(i);
					extents += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z)) * half[i];
				}
				return new Bounds(center, extents * 2f);
			}
		}

		// The world box this collider stands for: false for colliders without one (wheels).
		internal virtual bool GetBox(out Vector3 center, out Quaternion rotation, out Vector3 half)
		{
			center = transform.position;
			rotation = transform.rotation;
			half = Vector3.zero;
			return false;
		}

		// The nearest Rigidbody on this object or its parents, as Unity's attachedRigidbody.
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal bool IsLive
		{
			get { return this != null && m_enabled && gameObject.activeInHierarchy; }
		}

		internal static Vector3 Axis(int i)
		{
			return i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_size = Vector3.one;

		public Vector3 center { get; set; }

		public Vector3 size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		internal override bool GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 half)
		{
			Vector3 scale = transform.lossyScale;
			worldCenter = transform.TransformPoint(center);
			rotation = transform.rotation;
			half = new Vector3(Mathf.Abs(m_size.x * scale.x), Mathf.Abs(m_size.y * scale.y), Mathf.Abs(m_size.z * scale.z)) * 0.5f;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		private float m_radius = 0.5f;

		public Vector3 center { get; set; }

		public float radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		internal override bool GetBox(out Vector3 worldCenter, out Quaternion rotation, out Vector3 half)
		{
			Vector3 scale = transform.lossyScale;
			float r = Mathf.Abs(m_radius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			worldCenter = transform.TransformPoint(center);
			rotation = transform.rotation;
			half = new Vector3(r, r, r);
			return true;
		}
	}
}
