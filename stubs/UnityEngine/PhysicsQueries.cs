// Stand-in for UnityEngine's Physics queries and RaycastHit (rays and sphere casts against the colliders' world boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	// Queries skip triggers and wheels, and do not hit a collider the ray starts inside.
	public static partial class Physics
	{
		private static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity
		{
			get { return s_gravity; }
			set { s_gravity = value; }
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask, null, false, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, radius, maxDistance, layerMask, null, false, out hitInfo);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return CastAll(origin, direction, radius, maxDistance, layerMask, null, false).ToArray();
		}

		// The nearest hit; colliders of ignoreBody are skipped, and hitInside counts a start inside a box as a hit at 0.
		internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, Rigidbody ignoreBody, bool hitInside, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in CastAll(origin, direction, radius, maxDistance, layerMask, ignoreBody, hitInside))
			{
				if (!found || hit.distance < hitInfo.distance)
					hitInfo = hit;
				found = true;
			}
			return found;
		}

		private static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, Rigidbody ignoreBody, bool hitInside)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float length = direction.magnitude;
			if (length < 1e-6f)
				return hits;
			Vector3 dir = direction / length;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				Vector3 center, half;
				Quaternion rotation;
				if (!collider.IsLive || collider.isTrigger || (layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				if (ignoreBody != null && collider.Body == ignoreBody)
					continue;
				if (!collider.GetBox(out center, out rotation, out half))
					continue;
				float distance;
				Vector3 normal;
				if (!RayBox(origin, dir, center, rotation, half + Vector3.one * radius, hitInside, out distance, out normal) || distance > maxDistance)
					continue;
				RaycastHit hit = new RaycastHit();
				hit.distance = distance;
				hit.normal = normal;
				hit.point = origin + dir * distance - normal * radius;
				hit.collider = collider;
				hits.Add(hit);
			}
			return hits;
		}

		// Slab test of a ray against an oriented box.
		private static bool RayBox(Vector3 origin, Vector3 dir, Vector3 center, Quaternion rotation, Vector3 half, bool hitInside, out float distance, out Vector3 normal)
		{
			Quaternion inverse = Quaternion.Inverse(rotation);
			Vector3 o = inverse * (origin - center);
			Vector3 d = inverse * dir;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 localNormal = -d;
			distance = 0f;
			normal = -dir;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (Mathf.Abs(o[i]) > half[i])
						return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i];
				float t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					localNormal = Collider.Axis(i) * (d[i] > 0f ? -1f : 1f);
				}
				tMax = Mathf.Min(tMax, t2);
			}
			if (tMin > tMax || tMax < 0f)
				return false;
			if (tMin < 0f)
				return hitInside;
			distance = tMin;
			normal = rotation * localNormal;
			return true;
		}
	}
}
