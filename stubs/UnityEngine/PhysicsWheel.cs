// Stand-in for UnityEngine's WheelCollider, WheelFrictionCurve and JointSpring (grounded by a ray; a grounded wheel's suspension
// spring holds its body off the ground, and its sideways friction and brake push the body along the ground as a tyre would).
using System;

namespace UnityEngine
{
	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip { get; set; }
		public float extremumValue { get; set; }
		public float asymptoteSlip { get; set; }
		public float asymptoteValue { get; set; }
		public float stiffness { get; set; }
	}

	public class WheelCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public WheelFrictionCurve forwardFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
		public float brakeTorque { get; set; }

		// A ray of the suspension length down from the wheel hits a solid collider of something other than its own body.
		public bool isGrounded
		{
			get
			{
				if (!IsLive)
					return false;
				RaycastHit hit;
				return Physics.Cast(transform.position, -transform.up, 0f, suspensionDistance + radius, ~0, Body, true, out hit);
			}
		}

		// The wheel's forces of one fixed step, on the ground. The suspension pushes the body out along the ground's normal: its
		// spring toward the target extension (targetPosition of suspensionDistance, 1 fully extended), its damper against the
		// motion into the ground (at most what stops that motion within the step); it never pulls. The sideways slip is
		// resisted by the sideways friction curve and the brake resists rolling, each at most the curve's value times its
		// stiffness times the wheel's load (the body's weight pressed into the ground), and never more than stops the slip
		// within the step.
		internal void ApplyTyreForces(Rigidbody body, float dt)
		{
			RaycastHit hit;
			if (!IsLive || body.isKinematic || !Physics.Cast(transform.position, -transform.up, 0f, suspensionDistance + radius, ~0, Body, true, out hit))
				return;
			JointSpring spring = suspensionSpring;
			float extension = Mathf.Clamp(hit.distance - radius, 0f, suspensionDistance);
			float push = spring.spring * (spring.targetPosition * suspensionDistance - extension) - Mathf.Min(spring.damper, body.mass / dt) * Vector3.Dot(body.velocity, hit.normal);
			body.AddForce(hit.normal * Mathf.Max(0f, push));
			float load = body.mass * Mathf.Max(0f, Vector3.Dot(-Physics.gravity, hit.normal));
			Vector3 side = Vector3.ProjectOnPlane(transform.right, hit.normal).normalized;
			Vector3 forward = Vector3.ProjectOnPlane(transform.forward, hit.normal).normalized;
			float slip = Vector3.Dot(body.velocity, side);
			WheelFrictionCurve curve = sidewaysFriction;
			float grip = (Mathf.Abs(slip) < curve.extremumSlip ? curve.extremumValue * Mathf.Abs(slip) / curve.extremumSlip : curve.extremumValue) * curve.stiffness * load;
			float sideForce = Mathf.Min(grip, Mathf.Abs(slip) * body.mass / dt) * -Mathf.Sign(slip);
			float roll = Vector3.Dot(body.velocity, forward);
			float brake = Mathf.Min(brakeTorque / Mathf.Max(radius, 0.01f), forwardFriction.extremumValue * forwardFriction.stiffness * load);
			float brakeForce = Mathf.Min(brake, Mathf.Abs(roll) * body.mass / dt) * -Mathf.Sign(roll);
			body.AddForce(side * sideForce + forward * brakeForce);
		}
	}
}
