using UnityEngine;

namespace EldaDor
{
	// Reaches the grabbing hand to the part of the board the grab holds, by a weight that moves to its target
	// over a given time (the animation component raises it as a grab starts and lowers it as it ends).
	public class SnowboardHandIK : MonoBehaviour
	{
		[SerializeField] Transform m_frontHand = null;
		[SerializeField] Transform m_rearHand = null;

		// Grab points on the board
		[SerializeField] Transform m_nose = null;
		[SerializeField] Transform m_tail = null;
		[SerializeField] Transform m_toeEdge = null;
		[SerializeField] Transform m_heelEdge = null;

		Transform m_hand = null;
		Transform m_grabPoint = null;

		float m_weight = 0.0f;
		float m_targetWeight = 0.0f;
		float m_weightSpeed = 0.0f;

		// Moves the weight to aWeight (0..1) evenly over aTime seconds (at once when aTime is 0).
		public void TransitionToIKWeight(float aWeight, float aTime)
		{
			m_targetWeight = Mathf.Clamp01(aWeight);
			if (aTime <= 0.0f)
			{
				m_weight = m_targetWeight;
			}
			m_weightSpeed = (aTime > 0.0f) ? Mathf.Abs(m_targetWeight - m_weight) / aTime : 0.0f;
		}

		// Picks the hand and the part of the board the grab holds.
		public void UpdateHandOffsetInfo(SnowboardGrabTrick aGrabTrick)
		{
			switch (aGrabTrick.Type)
			{
			case SnowboardGrabTrick.eGrabType.Indy:      SetGrab(m_rearHand, m_toeEdge); break;
			case SnowboardGrabTrick.eGrabType.Melon:     SetGrab(m_frontHand, m_heelEdge); break;
			case SnowboardGrabTrick.eGrabType.Method:    SetGrab(m_frontHand, m_heelEdge); break;
			case SnowboardGrabTrick.eGrabType.Mute:      SetGrab(m_frontHand, m_toeEdge); break;
			case SnowboardGrabTrick.eGrabType.NoseGrab:  SetGrab(m_frontHand, m_nose); break;
			case SnowboardGrabTrick.eGrabType.Tail:      SetGrab(m_rearHand, m_tail); break;
			case SnowboardGrabTrick.eGrabType.Stalefish: SetGrab(m_rearHand, m_heelEdge); break;
			case SnowboardGrabTrick.eGrabType.Crail:     SetGrab(m_rearHand, m_nose); break;
			case SnowboardGrabTrick.eGrabType.Roastbeef: SetGrab(m_rearHand, m_heelEdge); break;
			case SnowboardGrabTrick.eGrabType.Seatbelt:  SetGrab(m_frontHand, m_tail); break;
			default:                                     SetGrab(null, null); break;
			}
		}

		void SetGrab(Transform aHand, Transform aGrabPoint)
		{
			m_hand = aHand;
			m_grabPoint = aGrabPoint;
		}

		void LateUpdate()
		{
			m_weight = Mathf.MoveTowards(m_weight, m_targetWeight, m_weightSpeed * Time.deltaTime);
			if (m_weight > 0.0f && m_hand != null && m_grabPoint != null)
			{
				m_hand.position = Vector3.Lerp(m_hand.position, m_grabPoint.position, m_weight);
			}
		}
	}
}
