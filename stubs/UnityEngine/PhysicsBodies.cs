// Stand-in for UnityEngine's Rigidbody, RigidbodyConstraints and ForceMode (plain integration, no engine).
using System;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationZ = 64
	}

	public class Rigidbody : Component
	{
		private float m_mass = 1f;
		private float m_angularDrag = 0.05f;
		private float m_maxAngularVelocity = 7f;
		private bool m_useGravity = true;
		private Vector3? m_centerOfMass;
		private Vector3? m_inertiaTensor;
		private Vector3 m_force, m_impulse, m_torque, m_angularImpulse;
		private Vector3? m_movePosition;
		private Quaternion? m_moveRotation;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

		public float mass
		{
			get { return m_mass; }
			set { m_mass = Mathf.Max(value, 1e-7f); }
		}

		public float angularDrag
		{
			get { return m_angularDrag; }
			set { m_angularDrag = value; }
		}

		public float maxAngularVelocity
		{
			get { return m_maxAngularVelocity; }
			set { m_maxAngularVelocity = value; }
		}

		public bool useGravity
		{
			get { return m_useGravity; }
			set { m_useGravity = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
		}

		// Local to the body (unscaled); by default the centre of the body's own box or sphere.
		public Vector3 centerOfMass
		{
			get
			{
				if (m_centerOfMass.HasValue)
					return m_centerOfMass.Value;
				BoxCollider box = GetComponent<BoxCollider>();
				SphereCollider sphere = GetComponent<SphereCollider>();
				Vector3 center = box != null ? box.center : sphere != null ? sphere.center : Vector3.zero;
				return Vector3.Scale(center, transform.lossyScale);
			}
			set { m_centerOfMass = value; }
		}

		public Vector3 worldCenterOfMass
		{
			get { return transform.position + transform.rotation * centerOfMass; }
		}

		// By default that of the body's own box or sphere, else one in each axis.
		public Vector3 inertiaTensor
		{
			get
			{
				if (m_inertiaTensor.HasValue)
					return m_inertiaTensor.Value;
				BoxCollider box = GetComponent<BoxCollider>();
				SphereCollider sphere = GetComponent<SphereCollider>();
				if (box != null)
				{
					Vector3 s = Vector3.Scale(box.size, transform.lossyScale);
					Vector3 q = Vector3.Scale(s, s) * (m_mass / 12f);
					return new Vector3(q.y + q.z, q.x + q.z, q.x + q.y);
				}
				if (sphere != null)
				{
					Vector3 s = transform.lossyScale;
					float r = sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
					return Vector3.one * (0.4f * m_mass * r * r);
				}
				return Vector3.one;
			}
			set { m_inertiaTensor = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse)
				m_impulse += force;
			else
				m_force += force;
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse)
				m_angularImpulse += torque;
			else
				m_torque += torque;
		}

		public void MovePosition(Vector3 position)
		{
			m_movePosition = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			m_moveRotation = rot;
		}

		// One fixed step: moves asked for, forces, gravity, drag, constraints, then velocity into the transform.
		internal void Integrate(float dt)
		{
			if (m_movePosition.HasValue)
				transform.position = m_movePosition.Value;
			if (m_moveRotation.HasValue)
				transform.rotation = m_moveRotation.Value;
			m_movePosition = null;
			m_moveRotation = null;
			Vector3 force = m_force, impulse = m_impulse, torque = m_torque, angularImpulse = m_angularImpulse;
			m_force = m_impulse = m_torque = m_angularImpulse = Vector3.zero;
			if (isKinematic)
				return;

			Vector3 v = velocity + (force * dt + impulse) / m_mass;
			if (m_useGravity)
				v += Physics.gravity * dt;
			v *= Mathf.Clamp01(1f - drag * dt);

			Quaternion frame = transform.rotation * inertiaTensorRotation;
			Vector3 local = Quaternion.Inverse(frame) * (torque * dt + angularImpulse);
			Vector3 tensor = inertiaTensor;
			for (int i = 0; i < 3; i++)
				local[i] = tensor[i] > 1e-7f ? local[i] / tensor[i] : 0f;
			Vector3 w = angularVelocity + frame * local;
			w *= Mathf.Clamp01(1f - m_angularDrag * dt);
			w = Vector3.ClampMagnitude(w, m_maxAngularVelocity);

			RigidbodyConstraints c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0)
				v.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0)
				v.z = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0)
				w.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0)
				w.z = 0f;
			velocity = v;
			angularVelocity = w;

			// The centre of mass moves with the velocity and the body turns about it.
			Vector3 com = worldCenterOfMass + v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 1e-6f)
				transform.rotation = Quaternion.AngleAxis(angle, w.normalized) * transform.rotation;
			transform.position = com - transform.rotation * centerOfMass;
		}
	}
}
