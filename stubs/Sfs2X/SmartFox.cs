// Stand-in for the Sfs2X SmartFox client: SmartFox talks to a server over TCP with the line protocol below and hands its events to listeners.
/*
	Wire protocol (the SmartFox server stand-in speaks it too): one JSON object per line, UTF-8, each line ends with "\n".
	SFSObject:  {"<key>": {"t": "int"|"bool"|"utf"|"bytes"|"obj", "v": <value>}, ...}   bytes are base64, obj is a nested SFSObject.
	User:       {"id": int, "name": string}
	Room:       {"id": int, "name": string, "isGame": bool, "users": [User, ...]}     (the client keeps the count of users)

	Client -> server
		{"t":"login", "user":string, "pwd":string, "zone":string}    LoginRequest (the game logs in with an empty user name)
		{"t":"join", "room":string}                                  JoinRoomRequest, by room name
		{"t":"ext", "cmd":string, "params":SFSObject}                ExtensionRequest (zone level: no room named; the server knows the sender's rooms)
	Server -> client
		{"t":"event", "type":<SFSEvent value>, "params":{...}}       an event for the listeners; in params "user" is a User, "room" a Room,
		                                                             "params" an SFSObject, any other value a JSON string, boolean or integer
		{"t":"room", "room":Room}                                    the users of the client's last joined room changed (no event)
	Exchanges
		accept          -> server first sends "connection" {"success":true, "token":string}; the client is connecting until then
		                   ("connection" {"success":false, "error":string} and close refuses it)
		login           -> "login" {"user":User (the one logged in, named by the server), "zone":string}  or  "loginError" {"errorMessage":string}
		join            -> "roomJoin" {"room":Room} (becomes LastJoinedRoom)  or  "roomJoinError" {"errorMessage":string};
		                   the server may also send "roomJoin" unasked when its extension puts the user in a room
		ext             -> handled by the server's extension; its answers come as "extensionResponse" {"cmd":string, "params":SFSObject}
		kick/close      -> "connectionLost" {"reason":string}, then the server closes; a close without it gives "connectionLost" {"reason":"unknown"}
		other events    -> e.g. "pingPong" {"lagValue":int}, passed to the listeners as they come
	The client alone answers: a failed TCP connect -> "connection" {"success":false, "error":string}; InitUDP -> "udpInit" {"success":false}
	(there is no UDP: everything goes over the TCP line).
	Address: Connect goes to a loopback host as asked; any other host goes to PROGRAM_SMARTFOX ("host:port"), and with that unset the connect fails.
*/
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;

namespace Sfs2X
{
	public class SmartFox
	{
		class Pending
		{
			public Dictionary<string, List<EventListenerDelegate>> Listeners;
			public BaseEvent Event;
		}

		// Where connects to a non-loopback host go ("host:port"); null: nowhere.
		public static string ServerAddress = Environment.GetEnvironmentVariable("PROGRAM_SMARTFOX");

		static readonly Encoding s_utf8 = new UTF8Encoding(false);

		readonly bool m_debug;
		readonly object m_queueLock = new object();
		readonly Queue<Pending> m_queue = new Queue<Pending>();
		readonly Dictionary<string, List<EventListenerDelegate>> m_listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly Dictionary<string, List<EventListenerDelegate>> m_logListeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly object m_sendLock = new object();
		volatile TcpClient m_client;
		volatile bool m_connecting;
		volatile bool m_connected;
		volatile bool m_joining;
		volatile string m_zone;
		volatile string m_token;
		volatile Room m_lastJoinedRoom;
		volatile User m_mySelf;

		public SmartFox(bool debug)
		{
			m_debug = debug;
		}

		// true: events wait in a queue for ProcessEvents; false: listeners are called on the socket thread.
		public bool ThreadSafeMode { get; set; }

		public bool IsConnected
		{
			get { return m_connected; }
		}

		public bool IsConnecting
		{
			get { return m_connecting; }
		}

		public bool IsJoining
		{
			get { return m_joining; }
		}

		public string CurrentZone
		{
			get { return m_zone; }
		}

		public Room LastJoinedRoom
		{
			get { return m_lastJoinedRoom; }
		}

		public User MySelf
		{
			get { return m_mySelf; }
		}

		public string SessionToken
		{
			get { return m_token; }
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			AddListener(m_listeners, eventType, listener);
		}

		public void RemoveAllEventListeners()
		{
			lock (m_listeners)
			{
				m_listeners.Clear();
			}
		}

		public void AddLogListener(LogLevel level, EventListenerDelegate listener)
		{
			AddListener(m_logListeners, level.ToString(), listener);
		}

		public void Connect(string host, int port)
		{
			if (m_connected || m_connecting)
			{
				throw new InvalidOperationException("SmartFox: already connected or connecting");
			}
			m_connecting = true;
			Thread thread = new Thread(() => Run(host, port));
			thread.IsBackground = true;
			thread.Name = "SmartFox " + host + ":" + port;
			thread.Start();
		}

		public void Send(BaseRequest request)
		{
			TcpClient client = m_client;
			if (!m_connected || client == null)
			{
				Log(LogLevel.WARN, "Not connected: request dropped " + request.Message.ToJsonString());
				return;
			}
			if (request is JoinRoomRequest)
			{
				m_joining = true;
			}
			string line = request.Message.ToJsonString();
			Log(LogLevel.DEBUG, "Sent: " + line);
			byte[] bytes = s_utf8.GetBytes(line + "\n");
			try
			{
				lock (m_sendLock)
				{
					client.GetStream().Write(bytes, 0, bytes.Length);
				}
			}
			catch (Exception e)
			{
				// The socket thread sees the close and reports the connection lost.
				Log(LogLevel.ERROR, "Send failed: " + e.Message);
				client.Close();
			}
		}

		public void ProcessEvents()
		{
			int count;
			lock (m_queueLock)
			{
				count = m_queue.Count;
			}
			for (int i = 0; i < count; i++)
			{
				Pending item;
				lock (m_queueLock)
				{
					item = m_queue.Dequeue();
				}
				Dispatch(item);
			}
		}

		public void InitUDP(string udpHost, int udpPort)
		{
			Log(LogLevel.WARN, "No UDP to " + udpHost + ":" + udpPort + ": everything goes over TCP");
			Hashtable args = new Hashtable();
			args["success"] = false;
			Post(m_listeners, SFSEvent.UDP_INIT, args);
		}

		static void AddListener(Dictionary<string, List<EventListenerDelegate>> listeners, string key, EventListenerDelegate listener)
		{
			lock (listeners)
			{
				List<EventListenerDelegate> list;
				if (!listeners.TryGetValue(key, out list))
				{
					list = new List<EventListenerDelegate>();
					listeners[key] = list;
				}
				list.Add(listener);
			}
		}

		// The listeners are looked up when the event is handed out: one removed meanwhile no longer gets it.
		void Post(Dictionary<string, List<EventListenerDelegate>> listeners, string key, Hashtable args)
		{
			Pending item = new Pending();
			item.Listeners = listeners;
			item.Event = new BaseEvent(key, args);
			if (ThreadSafeMode)
			{
				lock (m_queueLock)
				{
					m_queue.Enqueue(item);
				}
			}
			else
			{
				Dispatch(item);
			}
		}

		static void Dispatch(Pending item)
		{
			EventListenerDelegate[] targets;
			lock (item.Listeners)
			{
				List<EventListenerDelegate> list;
				if (!item.Listeners.TryGetValue(item.Event.Type, out list))
				{
					return;
				}
				targets = list.ToArray();
			}
			foreach (EventListenerDelegate listener in targets)
			{
				listener(item.Event);
			}
		}

		void Log(LogLevel level, string message)
		{
			if (level == LogLevel.DEBUG && !m_debug)
			{
				return;
			}
			lock (m_logListeners)
			{
				if (!m_logListeners.ContainsKey(level.ToString()))
				{
					return;
				}
			}
			Hashtable args = new Hashtable();
			args["message"] = message;
			Post(m_logListeners, level.ToString(), args);
		}

		// The socket thread: connect, then read lines until the connection ends.
		void Run(string host, int port)
		{
			TcpClient client = new TcpClient();
			try
			{
				Route(ref host, ref port);
				Log(LogLevel.INFO, "Connecting to " + host + ":" + port);
				client.Connect(host, port);
			}
			catch (Exception e)
			{
				client.Dispose();
				Log(LogLevel.ERROR, "Connection failed: " + e.Message);
				Refused(e.Message);
				return;
			}
			m_client = client;
			string reason = "unknown";
			try
			{
				StreamReader reader = new StreamReader(client.GetStream(), s_utf8);
				string line;
				while (m_connecting || m_connected)
				{
					line = reader.ReadLine();
					if (line == null)
					{
						break;
					}
					if (line.Length > 0 && !Receive(line, ref reason))
					{
						break;
					}
				}
			}
			catch (Exception e)
			{
				Log(LogLevel.WARN, "Connection closed: " + e.Message);
			}
			client.Close();
			m_client = null;
			m_joining = false;
			if (m_connecting)
			{
				Refused("The server closed the connection before greeting");
			}
			else if (m_connected)
			{
				m_connected = false;
				Hashtable args = new Hashtable();
				args["reason"] = reason;
				Post(m_listeners, SFSEvent.CONNECTION_LOST, args);
			}
		}

		void Refused(string error)
		{
			m_connecting = false;
			Hashtable args = new Hashtable();
			args["success"] = false;
			args["error"] = error;
			Post(m_listeners, SFSEvent.CONNECTION, args);
		}

		static void Route(ref string host, ref int port)
		{
			IPAddress ip;
			if (host == "localhost" || (IPAddress.TryParse(host, out ip) && IPAddress.IsLoopback(ip)))
			{
				return;
			}
			string address = ServerAddress;
			int colon = string.IsNullOrEmpty(address) ? -1 : address.LastIndexOf(':');
			if (colon < 0)
			{
				throw new InvalidOperationException("No SmartFox server is set for " + host + ":" + port + " (PROGRAM_SMARTFOX=host:port)");
			}
			host = address.Substring(0, colon);
			port = int.Parse(address.Substring(colon + 1));
		}

		// One line from the server; false ends the connection.
		bool Receive(string line, ref string reason)
		{
			Log(LogLevel.DEBUG, "Received: " + line);
			JsonObject msg;
			try
			{
				msg = JsonNode.Parse(line).AsObject();
			}
			catch (Exception e)
			{
				Log(LogLevel.ERROR, "Unreadable line from the server: " + e.Message);
				return true;
			}
			string t = (string)msg["t"];
			if (t == "room")
			{
				JsonObject room = msg["room"].AsObject();
				Room last = m_lastJoinedRoom;
				if (last != null && last.Id == room["id"].GetValue<int>())
				{
					last.Update(room);
				}
				return true;
			}
			if (t != "event")
			{
				Log(LogLevel.WARN, "Unknown message from the server: " + line);
				return true;
			}
			string type = (string)msg["type"];
			Hashtable args = ReadParams(msg["params"] as JsonObject);
			switch (type)
			{
				case SFSEvent.CONNECTION:
					if (!m_connecting)
					{
						return true;
					}
					if (!(args["success"] is bool) || !(bool)args["success"])
					{
						Refused(args["error"] as string ?? "Refused by the server");
						return false;
					}
					m_token = args["token"] as string;
					m_connected = true;
					m_connecting = false;
					break;
				case SFSEvent.CONNECTION_LOST:
					reason = args["reason"] as string ?? reason;
					return false;
				case SFSEvent.LOGIN:
					m_mySelf = args["user"] as User;
					m_zone = args["zone"] as string;
					break;
				case SFSEvent.ROOM_JOIN:
					m_lastJoinedRoom = args["room"] as Room;
					m_joining = false;
					break;
				case SFSEvent.ROOM_JOIN_ERROR:
					m_joining = false;
					break;
			}
			Post(m_listeners, type, args);
			return true;
		}

		static Hashtable ReadParams(JsonObject o)
		{
			Hashtable args = new Hashtable();
			if (o != null)
			{
				foreach (KeyValuePair<string, JsonNode> pair in o)
				{
					args[pair.Key] = ReadParam(pair.Key, pair.Value);
				}
			}
			return args;
		}

		static object ReadParam(string key, JsonNode node)
		{
			if (node == null)
			{
				return null;
			}
			if (node is JsonObject)
			{
				switch (key)
				{
					case "user":
						return User.FromWire(node.AsObject());
					case "room":
						return Room.FromWire(node.AsObject());
					case "params":
						return SFSObject.FromWire(node.AsObject());
				}
				return node.ToJsonString();
			}
			JsonValue val = node.AsValue();
			switch (val.GetValueKind())
			{
				case System.Text.Json.JsonValueKind.String:
					return val.GetValue<string>();
				case System.Text.Json.JsonValueKind.True:
					return true;
				case System.Text.Json.JsonValueKind.False:
					return false;
				case System.Text.Json.JsonValueKind.Number:
					int i;
					if (val.TryGetValue<int>(out i))
					{
						return i;
					}
					return val.GetValue<double>();
			}
			return node.ToJsonString();
		}
	}
}
