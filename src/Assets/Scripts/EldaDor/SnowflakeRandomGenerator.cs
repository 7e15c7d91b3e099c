using System.Collections.Generic;
using UnityEngine;

namespace EldaDor.Effects
{
	// Scatters snowflake particle effects at random points of a box around itself when the level starts.
	// RemoveSnowflakes takes them away again in a replay or when the game runs below the frame rate they cost.
	public class SnowflakeRandomGenerator : MonoBehaviour
	{
		[SerializeField] GameObject m_snowflakePrefab = null;
		[SerializeField] int m_snowflakeCount = 10;
		[SerializeField] Vector3 m_areaSize = new Vector3(100.0f, 10.0f, 100.0f);
		[SerializeField] float m_minFrameRate = 30.0f;

		List<GameObject> m_snowflakes = new List<GameObject>();

		void Start()
		{
			if (m_snowflakePrefab == null)
			{
				return;
			}

			for (int i = 0; i < m_snowflakeCount; ++i)
			{
				Vector3 offset = new Vector3(
					Random.Range(-0.5f, 0.5f) * m_areaSize.x,
					Random.Range(-0.5f, 0.5f) * m_areaSize.y,
					Random.Range(-0.5f, 0.5f) * m_areaSize.z);
				GameObject snowflake = (GameObject)Instantiate(m_snowflakePrefab, transform.TransformPoint(offset), Quaternion.identity);
				snowflake.transform.parent = transform;
				m_snowflakes.Add(snowflake);
			}
		}

		public void RemoveSnowflakes(bool aIsReplay)
		{
			bool tooSlow = Time.smoothDeltaTime > 0.0f && (1.0f / Time.smoothDeltaTime) < m_minFrameRate;
			if (!aIsReplay && !tooSlow)
			{
				return;
			}

			foreach (GameObject snowflake in m_snowflakes)
			{
				if (snowflake != null)
				{
					Destroy(snowflake);
				}
			}
			m_snowflakes.Clear();
		}
	}
}
