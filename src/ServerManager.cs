using System.Collections;
using UnityEngine;

// Posts the data SCORE and OptionMenuHandler format to the score and email servers, and hands the answer to the job's callback.
public class ServerManager : MonoBehaviour
{
	static ServerManager s_instance;

	public static ServerManager INSTANCE
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("ServerManager").AddComponent<ServerManager>();
				DontDestroyOnLoad(s_instance.gameObject);
			}
			return s_instance;
		}
	}

	public ServerJob UpdateLeaderBoard(string data, ServerCallback callback, string url, string user, string password)
	{
		return Post(data, callback, url, user, password);
	}

	public ServerJob UpdateEmail(string data, ServerCallback callback, string url, string user, string password)
	{
		return Post(data, callback, url, user, password);
	}

	ServerJob Post(string data, ServerCallback callback, string url, string user, string password)
	{
		ServerJob job = new ServerJob(callback);
		WWWForm form = new WWWForm();
		form.AddField("data", data);
		form.AddField("user", user);
		form.AddField("pwd", password);
		StartCoroutine(Send(job, new WWW(url, form)));
		return job;
	}

	IEnumerator Send(ServerJob job, WWW www)
	{
		float start = Time.realtimeSinceStartup;
		yield return www;
		if (job.m_callback != null)
			job.m_callback(new sServerResponse { m_responseTime = Time.realtimeSinceStartup - start, m_requestedWWW = www, m_jobId = job.JobId });
	}
}
