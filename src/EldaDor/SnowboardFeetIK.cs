using UnityEngine;

namespace EldaDor
{
	// Keeps the rider's feet and ankles where they stood on the board when the character was dressed, over
	// whatever the animation does, by a weight that moves to its target over a given time (the animation
	// component lets go in the air, in a bail and on grinds other than the 50-50).
	public class SnowboardFeetIK : MonoBehaviour
	{
		Transform[] m_bones = new Transform[0];
		Vector3[] m_boundPositions = new Vector3[0];

		float m_weight = 1.0f;
		float m_targetWeight = 1.0f;
		float m_weightSpeed = 0.0f;

		public void Initialize(Transform aLeftFoot, Transform aRightFoot, Transform aLeftAnkle, Transform aRightAnkle)
		{
			m_bones = new Transform[] { aLeftFoot, aRightFoot, aLeftAnkle, aRightAnkle };
			m_boundPositions = new Vector3[m_bones.Length];
			for (int i = 0; i < m_bones.Length; ++i)
			{
				if (m_bones[i] != null)
				{
					m_boundPositions[i] = transform.InverseTransformPoint(m_bones[i].position);
				}
			}
		}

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

		void LateUpdate()
		{
			m_weight = Mathf.MoveTowards(m_weight, m_targetWeight, m_weightSpeed * Time.deltaTime);
			if (m_weight <= 0.0f)
			{
				return;
			}

			for (int i = 0; i < m_bones.Length; ++i)
			{
				if (m_bones[i] != null)
				{
					m_bones[i].position = Vector3.Lerp(m_bones[i].position, transform.TransformPoint(m_boundPositions[i]), m_weight);
				}
			}
		}
	}
}
