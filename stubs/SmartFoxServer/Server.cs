// Stand-in for the SmartFox server (SmartFoxServer 2X with the game's zone "Snowboarding_2" and its extension): TCP on 127.0.0.1,
// the line protocol of the client stand-in (stubs/Sfs2X/SmartFox.cs), users and rooms kept in memory while it runs.
/*
	Connect: greets with "connection" {"success":true, "token"}.
	login: any zone; an empty user name gets "Guest#NNNNN" (fixed width, so no name is part of another: the client takes a
		game room whose name contains its own name for its hosted one). A name already logged in gets "loginError".
	join: by room name ("The Lobby" is always there); a user is in one room at a time, so joining leaves the last room.
	Extension commands (the game's RRSmartfoxInterface):
		host_game {private, game_mode, host_id}: makes a game room named after the host's user name, for two, and puts him in
			it ("roomJoin" sent unasked).
		join_game {private, game_mode, host_id}: puts the joiner in a game room with one user waiting: private -> the private room
			whose host_id is the one asked (any case); public -> a public room of that game mode (game_mode Any (6): any mode).
			The joiner gets "roomJoin" and then the stored sendUserInfo of the user already there (sent before he came).
			None: "roomJoinError" {"errorMessage"}. (The commands carry no course: the host's loadLevel names the level.)
		sendUserInfo, loadLevel, sendTransform, heartbeat and the other game commands: relayed to the other users of the
			sender's game room as "extensionResponse" {"cmd": the answer name (userinfo, loadlevel, data, heartbeat, ...),
			"params": {"id": sender id, "data": the sender's SFSObject}}; sent outside a game room they go nowhere.
		disconnect_user: relayed like the others, then the user is disconnected ("connectionLost" {"reason":"manual"}).
	Leaving a room (joining another, disconnect_user, the connection closing): the room's other users get "userExitRoom"
	{"user", "room"}; every change of a room's users goes to its users as {"t":"room"}. An empty game room is removed.
	Every message is logged on the writer given.
*/
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace SmartFoxServer
{
	public sealed class Server : IDisposable
	{
		public const int DefaultPort = 9933;
		public const string LobbyName = "The Lobby";
		const int AnyGameMode = 6;
		const int GameRoomSize = 2;

		// The answer name each relayed command reaches the others by (RRSmartfoxInterface's SERVER_COMMAND_* -> SERVER_RESPONSE_*).
		static readonly Dictionary<string, string> s_relays = new Dictionary<string, string>
		{
			{ "sendUserInfo", "userinfo" }, { "loadLevel", "loadlevel" }, { "sendTransform", "data" }, { "getTime", "time" },
			{ "skipIntro", "skipintro" }, { "pauseGame", "pausegame" }, { "resumeGame", "resumegame" }, { "quitGame", "quitgame" },
			{ "sendReplayDone", "replaydone" }, { "startCountDown", "startcountdown" }, { "sendEndGame", "endgame" },
			{ "sendStartGame", "startgame" }, { "heartbeat", "heartbeat" }, { "disconnect_user", "disconnect_user" },
		};

		class User
		{
			public int Id;
			public string Name;
			public TcpClient Client;
			public Room Room;
			public JsonObject Info;
		}

		class Room
		{
			public int Id;
			public string Name;
			public bool IsGame;
			public bool IsPrivate;
			public int GameMode;
			public string HostId;
			public readonly List<User> Users = new List<User>();
		}

		static readonly Encoding s_utf8 = new UTF8Encoding(false);

		readonly object m_lock = new object();
		readonly TextWriter m_log;
		readonly TcpListener m_listener;
		readonly List<User> m_users = new List<User>();
		readonly List<Room> m_rooms = new List<Room>();
		int m_nextUserId = 1;
		int m_nextRoomId = 1;
		volatile bool m_stopped;

		// port 0: a free port, see Port. log: where each message is written (null: nowhere).
		public Server(int port, TextWriter log)
		{
			m_log = log ?? TextWriter.Null;
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_rooms.Add(new Room { Id = m_nextRoomId++, Name = LobbyName });
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		// The users in the named room; -1 when there is no such room.
		public int UserCount(string roomName)
		{
			lock (m_lock)
			{
				Room room = m_rooms.FirstOrDefault(r => r.Name == roomName);
				return room == null ? -1 : room.Users.Count;
			}
		}

		public void Start()
		{
			m_listener.Start();
			Thread thread = new Thread(AcceptLoop);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Dispose()
		{
			m_stopped = true;
			m_listener.Stop();
			lock (m_lock)
			{
				foreach (User user in m_users.ToArray())
				{
					user.Client.Close();
				}
			}
		}

		void AcceptLoop()
		{
			while (!m_stopped)
			{
				TcpClient client;
				try
				{
					client = m_listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Thread thread = new Thread(() => Serve(client));
				thread.IsBackground = true;
				thread.Start();
			}
		}

		// One client: greet, then handle its lines until it closes.
		void Serve(TcpClient client)
		{
			User user = new User { Client = client };
			lock (m_lock)
			{
				user.Id = m_nextUserId++;
				m_users.Add(user);
				SendEvent(user, "connection", new JsonObject { ["success"] = true, ["token"] = Guid.NewGuid().ToString("N") });
			}
			try
			{
				StreamReader reader = new StreamReader(client.GetStream(), s_utf8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length == 0)
					{
						continue;
					}
					m_log.WriteLine("smartfox <- " + user.Id + ": " + line);
					lock (m_lock)
					{
						if (!Handle(user, JsonNode.Parse(line).AsObject()))
						{
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
				m_log.WriteLine("smartfox: user " + user.Id + " dropped: " + e.Message);
			}
			lock (m_lock)
			{
				Leave(user);
				m_users.Remove(user);
			}
			client.Close();
		}

		// false: the connection ends.
		bool Handle(User user, JsonObject msg)
		{
			switch ((string)msg["t"])
			{
				case "login":
					string name = (string)msg["user"];
					if (string.IsNullOrEmpty(name))
					{
						name = "Guest#" + user.Id.ToString("D5");
					}
					if (user.Name != null || m_users.Any(u => u.Name == name))
					{
						SendEvent(user, "loginError", new JsonObject { ["errorMessage"] = user.Name != null ? "Already logged in" : "Name taken: " + name });
						return true;
					}
					user.Name = name;
					SendEvent(user, "login", new JsonObject { ["user"] = Wire(user), ["zone"] = (string)msg["zone"] });
					return true;
				case "join":
					Room room = m_rooms.FirstOrDefault(r => r.Name == (string)msg["room"]);
					if (user.Name == null || room == null || (room.IsGame && room.Users.Count >= GameRoomSize))
					{
						SendEvent(user, "roomJoinError", new JsonObject { ["errorMessage"] = user.Name == null ? "Not logged in" : "Cannot join " + (string)msg["room"] });
						return true;
					}
					Join(user, room);
					return true;
				case "ext":
					return Extension(user, (string)msg["cmd"], msg["params"] as JsonObject ?? new JsonObject());
			}
			m_log.WriteLine("smartfox: unknown message from user " + user.Id);
			return true;
		}

		bool Extension(User user, string cmd, JsonObject data)
		{
			if (user.Name == null)
			{
				return true;
			}
			if (cmd == "host_game")
			{
				Room room = new Room { Id = m_nextRoomId++, Name = user.Name, IsGame = true, IsPrivate = Bool(data, "private"), GameMode = Int(data, "game_mode"), HostId = Utf(data, "host_id") };
				m_rooms.Add(room);
				Join(user, room);
				return true;
			}
			if (cmd == "join_game")
			{
				bool isPrivate = Bool(data, "private");
				int mode = Int(data, "game_mode");
				string hostId = Utf(data, "host_id");
				Room room = m_rooms.FirstOrDefault(r => r.IsGame && r.Users.Count > 0 && r.Users.Count < GameRoomSize && r.IsPrivate == isPrivate
					&& (isPrivate ? string.Equals(r.HostId, hostId, StringComparison.OrdinalIgnoreCase) : (mode == AnyGameMode || r.GameMode == mode)));
				if (room == null)
				{
					SendEvent(user, "roomJoinError", new JsonObject { ["errorMessage"] = isPrivate ? "No private game hosted by " + hostId : "No open game of mode " + mode });
					return true;
				}
				Join(user, room);
				foreach (User other in room.Users.Where(u => u != user && u.Info != null))
				{
					SendExtension(user, "userinfo", other, other.Info);
				}
				return true;
			}
			string answer;
			if (!s_relays.TryGetValue(cmd, out answer))
			{
				m_log.WriteLine("smartfox: unknown command " + cmd + " from user " + user.Id);
				return true;
			}
			if (cmd == "sendUserInfo")
			{
				user.Info = data;
			}
			if (user.Room != null && user.Room.IsGame)
			{
				foreach (User other in user.Room.Users.Where(u => u != user))
				{
					SendExtension(other, answer, user, data);
				}
			}
			if (cmd == "disconnect_user")
			{
				Leave(user);
				SendEvent(user, "connectionLost", new JsonObject { ["reason"] = "manual" });
				return false;
			}
			return true;
		}

		void Join(User user, Room room)
		{
			Leave(user);
			room.Users.Add(user);
			user.Room = room;
			SendEvent(user, "roomJoin", new JsonObject { ["room"] = Wire(room) });
			SendRoom(room, user);
		}

		void Leave(User user)
		{
			Room room = user.Room;
			if (room == null)
			{
				return;
			}
			room.Users.Remove(user);
			user.Room = null;
			user.Info = null;
			foreach (User other in room.Users)
			{
				SendEvent(other, "userExitRoom", new JsonObject { ["user"] = Wire(user), ["room"] = Wire(room) });
			}
			SendRoom(room, null);
			if (room.IsGame && room.Users.Count == 0)
			{
				m_rooms.Remove(room);
			}
		}

		// The room's users, to each of them but the one named.
		void SendRoom(Room room, User except)
		{
			foreach (User other in room.Users.Where(u => u != except))
			{
				Send(other, new JsonObject { ["t"] = "room", ["room"] = Wire(room) });
			}
		}

		void SendExtension(User to, string cmd, User sender, JsonObject data)
		{
			JsonObject param = new JsonObject
			{
				["id"] = new JsonObject { ["t"] = "int", ["v"] = sender.Id },
				["data"] = new JsonObject { ["t"] = "obj", ["v"] = data.DeepClone() },
			};
			SendEvent(to, "extensionResponse", new JsonObject { ["cmd"] = cmd, ["params"] = param });
		}

		void SendEvent(User to, string type, JsonObject param)
		{
			Send(to, new JsonObject { ["t"] = "event", ["type"] = type, ["params"] = param });
		}

		void Send(User to, JsonObject msg)
		{
			string line = msg.ToJsonString();
			m_log.WriteLine("smartfox -> " + to.Id + ": " + line);
			byte[] bytes = s_utf8.GetBytes(line + "\n");
			try
			{
				to.Client.GetStream().Write(bytes, 0, bytes.Length);
			}
			catch (Exception e)
			{
				m_log.WriteLine("smartfox: send to user " + to.Id + " failed: " + e.Message);
				to.Client.Close();
			}
		}

		static JsonObject Wire(User user)
		{
			return new JsonObject { ["id"] = user.Id, ["name"] = user.Name };
		}

		static JsonObject Wire(Room room)
		{
			JsonArray users = new JsonArray();
			foreach (User user in room.Users)
			{
				users.Add(Wire(user));
			}
			return new JsonObject { ["id"] = room.Id, ["name"] = room.Name, ["isGame"] = room.IsGame, ["users"] = users };
		}

		// Values of an SFSObject on the wire: {"key": {"t": type, "v": value}}.
		static bool Bool(JsonObject data, string key)
		{
			JsonNode v = data[key] == null ? null : data[key]["v"];
			return v != null && v.GetValue<bool>();
		}

		static int Int(JsonObject data, string key)
		{
			JsonNode v = data[key] == null ? null : data[key]["v"];
			return v == null ? 0 : v.GetValue<int>();
		}

		static string Utf(JsonObject data, string key)
		{
			JsonNode v = data[key] == null ? null : data[key]["v"];
			return v == null ? null : (string)v;
		}
	}
}
