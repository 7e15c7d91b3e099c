// Stand-in for UnityEngine's WWW and WWWForm: real HTTP requests made in the background with System.Net.Http.
// Address: a loopback URL goes as asked; any other host (the code's fixed server addresses, e.g. KEYS.SCORE_URL_LIVE and
// KEYS.EMAIL_URL_LIVE) goes to PROGRAM_SCORE_SERVER ("host:port" or "http://host:port", path and query kept), and with
// that unset the request fails at once without contacting anything.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		// Where requests to a non-loopback host go; null: nowhere.
		public static string ServerAddress = Environment.GetEnvironmentVariable("PROGRAM_SCORE_SERVER");

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_isDone;
		byte[] m_bytes;
		string m_error;

		public WWW(string url) : this(url, null)
		{
		}

		// A GET, or a POST of the form's fields url-encoded.
		public WWW(string url, WWWForm form)
		{
			Uri target = Target(url, out m_error);
			if (target == null)
			{
				m_isDone = true;
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (form != null)
				request.Content = new FormUrlEncodedContent(form.m_fields);
			Task.Run(() => Send(request));
		}

		// The URL to ask: a loopback one as it is, any other one on ServerAddress; null (and why) when there is none.
		static Uri Target(string url, out string error)
		{
			error = null;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				error = "Malformed URL: " + url;
				return null;
			}
			if (uri.IsLoopback)
				return uri;
			string address = ServerAddress;
			Uri server;
			if (string.IsNullOrEmpty(address) || !Uri.TryCreate(address.Contains("://") ? address : "http://" + address, UriKind.Absolute, out server))
			{
				error = "Cannot resolve destination host: " + uri.Host + " (PROGRAM_SCORE_SERVER is not set)";
				return null;
			}
			return new UriBuilder(uri) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.Uri;
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			finally
			{
				request.Dispose();
				m_isDone = true;
			}
		}

		public bool isDone
		{
			get { return m_isDone; }
		}

		public override bool keepWaiting
		{
			get { return !m_isDone; }
		}

		public string error
		{
			get { return m_isDone ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return m_isDone && m_bytes != null ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public void Dispose()
		{
			if (!m_isDone)
				m_cancel.Cancel();
		}
	}
}
