// Stand-in for UnityEngine's WheelCollider, WheelFrictionCurve and JointSpring (grounded by a ray, no tyre forces).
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
	}
}
