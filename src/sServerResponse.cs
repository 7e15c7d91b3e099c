using UnityEngine;

public struct sServerResponse
{
	public float m_responseTime;
	public WWW m_requestedWWW;
	public int m_jobId;
}
