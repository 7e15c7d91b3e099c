// Stand-in for UnityEngine's physics step, Collision and ContactPoint: bodies move, rest on solid boxes, and touch triggers.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 normal { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 impulse { get; internal set; }
	}

	public static partial class Physics
	{
		// A pair of objects compared by reference, so destroyed objects stay distinct keys.
		private struct Pair : IEquatable<Pair>
		{
			public Object A;
			public Collider B;

			public bool Equals(Pair other)
			{
				return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(A) * 31 + RuntimeHelpers.GetHashCode(B);
			}
		}

		private struct Box
		{
			public Vector3 Center;
			public Quaternion Rotation;
			public Vector3 Half;
		}

		private static Dictionary<Pair, Collision> s_contacts = new Dictionary<Pair, Collision>();
		private static HashSet<Pair> s_overlaps = new HashSet<Pair>();

		// One fixed step, called by the player loop after FixedUpdate.
		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			Box unused;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
				if (collider.IsLive && GetBox(collider, out unused))
					colliders.Add(collider);
			Dictionary<Pair, Collision> contacts = new Dictionary<Pair, Collision>();
			HashSet<Pair> overlaps = new HashSet<Pair>();
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body == null)
					continue;
				foreach (WheelCollider wheel in body.GetComponentsInChildren<WheelCollider>())
					if (wheel.Body == body)
						wheel.ApplyTyreForces(body, dt);
				body.Integrate(dt);
				if (!body.isKinematic)
					Rest(body, colliders, contacts);
				Touch(body, colliders, overlaps);
			}

			Dictionary<Pair, Collision> previousContacts = s_contacts;
			HashSet<Pair> previousOverlaps = s_overlaps;
			s_contacts = contacts;
			s_overlaps = overlaps;
			foreach (KeyValuePair<Pair, Collision> contact in contacts)
			{
				string message = previousContacts.ContainsKey(contact.Key) ? "OnCollisionStay" : "OnCollisionEnter";
				Send(contact.Key.A, message, contact.Value);
				Collider own = contact.Key.A as Collider;
				Collision back = new Collision { collider = own, impulse = -contact.Value.impulse, contacts = new ContactPoint[] { new ContactPoint { normal = -contact.Value.contacts[0].normal } } };
				Send(contact.Key.B, message, back);
			}
			foreach (Pair pair in overlaps)
				if (!previousOverlaps.Contains(pair))
					SendBoth(pair, "OnTriggerEnter");
			foreach (Pair pair in previousOverlaps)
				if (!overlaps.Contains(pair) && ((Collider)pair.A).IsLive && pair.B.IsLive)
					SendBoth(pair, "OnTriggerExit");
		}

		// Pushes the body out of the solid colliders of the world (static or kinematic) and stops its motion into them.
		private static void Rest(Rigidbody body, List<Collider> colliders, Dictionary<Pair, Collision> contacts)
		{
			List<Collider> own = new List<Collider>();
			foreach (Collider collider in colliders)
				if (!collider.isTrigger && collider.Body == body)
					own.Add(collider);
			bool usePosition = body.GetComponentInChildren<Collider>(true) == null;
			foreach (Collider obstacle in colliders)
			{
				Rigidbody other = obstacle.Body;
				if (obstacle.isTrigger || other == body || (other != null && !other.isKinematic))
					continue;
				Box wall;
				GetBox(obstacle, out wall);
				for (int i = usePosition ? -1 : 0; i < own.Count; i++)
				{
					Box shape;
					if (i < 0)
						shape = new Box { Center = body.transform.position, Rotation = Quaternion.identity };
					else
						GetBox(own[i], out shape);
					float depth;
					Vector3 normal;
					if (!Overlap(shape, wall, out depth, out normal))
						continue;
					body.transform.position += normal * depth;
					float into = Vector3.Dot(body.velocity, normal);
					if (into > 0f)
						into = 0f;
					body.velocity -= normal * into;
					Pair key = new Pair { A = i < 0 ? (Object)body : own[i], B = obstacle };
					contacts[key] = new Collision { collider = obstacle, impulse = normal * (-into * body.mass), contacts = new ContactPoint[] { new ContactPoint { normal = normal } } };
				}
			}
		}

		// Records the pairs of the body's colliders and other colliders that overlap where one of the two is a trigger.
		private static void Touch(Rigidbody body, List<Collider> colliders, HashSet<Pair> overlaps)
		{
			foreach (Collider own in colliders)
			{
				if (own.Body != body)
					continue;
				Box shape;
				GetBox(own, out shape);
				foreach (Collider other in colliders)
				{
					Box box;
					float depth;
					Vector3 normal;
					if ((!own.isTrigger && !other.isTrigger) || other.Body == body)
						continue;
					GetBox(other, out box);
					if (!Overlap(shape, box, out depth, out normal))
						continue;
					bool ordered = own.GetInstanceID() < other.GetInstanceID();
					overlaps.Add(new Pair { A = ordered ? own : other, B = ordered ? other : own });
				}
			}
		}

		private static bool GetBox(Collider collider, out Box box)
		{
			box = new Box();
			return collider.GetBox(out box.Center, out box.Rotation, out box.Half);
		}

		// Separating-axis test on the axes of both boxes; gives the shortest way to push a out of b.
		private static bool Overlap(Box a, Box b, out float depth, out Vector3 normal)
		{
			depth = float.MaxValue;
			normal = Vector3.up;
			for (int i = 0; i < 6; i++)
			{
				Vector3 axis = (i < 3 ? a.Rotation : b.Rotation) * Collider.Axis(i % 3);
				float ca = Vector3.Dot(a.Center, axis), ra = Reach(a, axis);
				float cb = Vector3.Dot(b.Center, axis), rb = Reach(b, axis);
				float up = cb + rb - (ca - ra), down = ca + ra - (cb - rb);
				if (up <= 0f || down <= 0f)
					return false;
				if (up < depth)
				{
					depth = up;
					normal = axis;
				}
				if (down < depth)
				{
					depth = down;
					normal = -axis;
				}
			}
			return true;
		}

		private static float Reach(Box box, Vector3 axis)
		{
			float reach = 0f;
			for (int i = 0; i < 3; i++)
				reach += box.Half[i] * Mathf.Abs(Vector3.Dot(axis, box.Rotation * Collider.Axis(i)));
			return reach;
		}

		private static void SendBoth(Pair pair, string message)
		{
			Send(pair.A, message, pair.B);
			Send(pair.B, message, pair.A);
		}

		// To the object's GameObject, and to its body's GameObject when that is another one.
		private static void Send(Object target, string message, object argument)
		{
			Component component = target as Component;
			if (component == null)
				return;
			component.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Collider collider = component as Collider;
			Rigidbody body = collider != null ? collider.Body : null;
			if (body != null && body.gameObject != component.gameObject)
				body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}
	}
}
