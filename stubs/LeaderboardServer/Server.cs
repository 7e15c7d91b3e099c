// Stand-in for the game's online leaderboard server (KEYS.SCORE_URL_LIVE .../viewscore.php and KEYS.EMAIL_URL_LIVE
// .../update_email.php): plain HTTP on 127.0.0.1, scores and emails kept in memory while it runs.
/*
	Requests: a POST of the url-encoded form ServerManager sends (fields data, user, pwd); the path picks the service.
	Score (any path but the email one): data = uuid#device#name#track#score#combo#career#reqfor#type#platform#hash#date#charname
		(SCORE.FormatScore). hash must be Md5(name + uuid + key) with the server's key, else 403 "ERROR: bad hash" and nothing kept.
		type postdata: keeps the player's (uuid's) best of score on the track's board, combo on the combo board and career on
			the career board; answers as getdata for the track.
		type getdata: reqfor score -> the track's board, career -> the career board, combo -> the combo board.
		Answer: {"rank": "<the asker's place, 0 if not on the board>", "payload": [{"name","score","date","char_name"}, ...]}
			best first, at most TopCount entries, score as a string (LeaderBoardHandler.Callback reads it so).
	Email (path ending in update_email.php): data = uuid#email#fb_email#auth_code#date (OptionMenuHandler.FormatEmailData);
		auth_code must be Md5(uuid + key), else 403. Answer: a short text line.
	Every request is logged on standard output.
*/
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LeaderboardServer
{
	public sealed class Server : IDisposable
	{
		public const int DefaultPort = 8090;
		public const int TopCount = 10;
		// The key KEYS.SERVER_HASH_KEY holds in the game's code.
		public const string DefaultHashKey = "YOUR_SERVER_HASH_KEY";

		class Entry
		{
			public string Name;
			public long Score;
			public string Date;
			public string CharName;
		}

		readonly string m_hashKey;
		readonly object m_lock = new object();
		// board name ("score:<track>", "career", "combo") -> uuid -> that player's best
		readonly Dictionary<string, Dictionary<string, Entry>> m_boards = new Dictionary<string, Dictionary<string, Entry>>();
		readonly Dictionary<string, string> m_emails = new Dictionary<string, string>();
		readonly List<string> m_received = new List<string>();
		readonly TcpListener m_listener;
		readonly CancellationTokenSource m_stop = new CancellationTokenSource();

		// port 0: a free port, see Port.
		public Server(int port, string hashKey)
		{
			m_hashKey = hashKey;
			m_listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		// The data field of every request, as it came.
		public string[] Received
		{
			get { lock (m_lock) return m_received.ToArray(); }
		}

		public void Start()
		{
			m_listener.Start();
			Task.Run(AcceptLoop);
		}

		public void Dispose()
		{
			m_stop.Cancel();
			m_listener.Stop();
		}

		async Task AcceptLoop()
		{
			while (!m_stop.IsCancellationRequested)
			{
				TcpClient client;
				try
				{
					client = await m_listener.AcceptTcpClientAsync(m_stop.Token);
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		async Task Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 10000;
					string requestLine = ReadLine(stream);
					if (string.IsNullOrEmpty(requestLine))
						return;
					int length = 0;
					bool expectContinue = false;
					for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
					{
						int colon = line.IndexOf(':');
						if (colon < 0)
							continue;
						string name = line.Substring(0, colon).Trim();
						string value = line.Substring(colon + 1).Trim();
						if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
							int.TryParse(value, out length);
						else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
							expectContinue = true;
					}
					if (expectContinue)
						stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
					byte[] body = new byte[length];
					for (int read = 0; read < length; )
					{
						int n = await stream.ReadAsync(body, read, length - read);
						if (n == 0)
							break;
						read += n;
					}
					string[] parts = requestLine.Split(' ');
					string path = parts.Length > 1 ? parts[1] : "/";
					Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body));
					int status;
					string type;
					string answer = Handle(path, form, out status, out type);
					byte[] answerBytes = Encoding.UTF8.GetBytes(answer);
					string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 403 ? " Forbidden" : " Bad Request") + "\r\n" +
						"Content-Type: " + type + "; charset=utf-8\r\nContent-Length: " + answerBytes.Length + "\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(head));
					stream.Write(answerBytes);
				}
				catch (Exception e)
				{
					Console.WriteLine("leaderboard: " + e.Message);
				}
			}
		}

		static string ReadLine(Stream stream)
		{
			StringBuilder sb = new StringBuilder();
			for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
				if (b != '\r')
					sb.Append((char)b);
			return sb.ToString();
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}

		string Handle(string path, Dictionary<string, string> form, out int status, out string type)
		{
			string data;
			form.TryGetValue("data", out data);
			data = data ?? "";
			lock (m_lock)
				m_received.Add(data);
			string[] f = data.Split('#');
			type = "text/plain";
			if (path.Split('?')[0].EndsWith("update_email.php"))
			{
				if (f.Length < 5)
					return Answer(path, out status, 400, "ERROR: bad data");
				if (f[3] != Md5(f[0] + m_hashKey))
					return Answer(path, out status, 403, "ERROR: bad auth code");
				string email = f[1] != "" ? f[1] : f[2];
				lock (m_lock)
					m_emails[f[0]] = email;
				return Answer(path, out status, 200, "OK: email " + email + " saved");
			}
			if (f.Length < 13)
				return Answer(path, out status, 400, "ERROR: bad data");
			string uuid = f[0], name = f[2], track = f[3], reqfor = f[7], reqtype = f[8], hash = f[10], date = f[11], charName = f[12];
			if (hash != Md5(name + uuid + m_hashKey))
				return Answer(path, out status, 403, "ERROR: bad hash");
			long score, combo, career;
			long.TryParse(f[4], out score);
			long.TryParse(f[5], out combo);
			long.TryParse(f[6], out career);
			string board = reqfor == "career" ? "career" : reqfor == "combo" ? "combo" : "score:" + track;
			if (reqtype == "postdata")
			{
				Keep("score:" + track, uuid, name, score, date, charName);
				Keep("combo", uuid, name, combo, date, charName);
				Keep("career", uuid, name, career, date, charName);
			}
			else if (reqtype != "getdata")
				return Answer(path, out status, 400, "ERROR: bad type");
			type = "application/json";
			return Answer(path + " " + reqtype + " " + board + " for " + name, out status, 200, BoardJson(board, uuid));
		}

		static string Answer(string what, out int status, int code, string text)
		{
			status = code;
			Console.WriteLine("leaderboard: " + what + " -> " + code + " " + text);
			return text;
		}

		// Keeps the player's best on the board.
		void Keep(string board, string uuid, string name, long score, string date, string charName)
		{
			lock (m_lock)
			{
				Dictionary<string, Entry> entries;
				if (!m_boards.TryGetValue(board, out entries))
					m_boards[board] = entries = new Dictionary<string, Entry>();
				Entry old;
				if (entries.TryGetValue(uuid, out old) && old.Score >= score)
					return;
				entries[uuid] = new Entry { Name = name, Score = score, Date = date, CharName = charName };
			}
		}

		string BoardJson(string board, string uuid)
		{
			List<KeyValuePair<string, Entry>> sorted;
			lock (m_lock)
			{
				Dictionary<string, Entry> entries;
				sorted = m_boards.TryGetValue(board, out entries)
					? entries.OrderByDescending(e => e.Value.Score).ThenBy(e => e.Value.Name, StringComparer.Ordinal).ToList()
					: new List<KeyValuePair<string, Entry>>();
			}
			int rank = sorted.FindIndex(e => e.Key == uuid) + 1;
			StringBuilder sb = new StringBuilder();
			sb.Append("{\"rank\": \"").Append(rank).Append("\", \"payload\": [");
			for (int i = 0; i < sorted.Count && i < TopCount; i++)
			{
				Entry e = sorted[i].Value;
				if (i > 0)
					sb.Append(", ");
				sb.Append("{\"name\": ").Append(Quote(e.Name)).Append(", \"score\": \"").Append(e.Score).Append("\", \"date\": ")
					.Append(Quote(e.Date)).Append(", \"char_name\": ").Append(Quote(e.CharName)).Append('}');
			}
			return sb.Append("]}").ToString();
		}

		static string Quote(string s)
		{
			return System.Text.Json.JsonSerializer.Serialize(s ?? "");
		}

		static string Md5(string s)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
		}
	}
}
