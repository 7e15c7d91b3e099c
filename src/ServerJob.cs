// One request to the score or email server; its callback can be dropped while it is on its way.
public class ServerJob
{
	static int s_lastJobId;

	public readonly int JobId = ++s_lastJobId;
	internal ServerCallback m_callback;

	public ServerJob(ServerCallback callback)
	{
		m_callback = callback;
	}

	public void RemoveCallBack()
	{
		m_callback = null;
	}
}
