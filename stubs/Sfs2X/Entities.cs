// Stand-in for the Sfs2X SmartFox client: the logged-in user and the rooms, as the server describes them on the wire.
using System;
using System.Text.Json.Nodes;

namespace Sfs2X.Entities
{
	public class User
	{
		internal User(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }

		public string Name { get; private set; }

		// {"id": int, "name": string}
		internal static User FromWire(JsonObject o)
		{
			return new User(o["id"].GetValue<int>(), (string)o["name"]);
		}
	}

	public class Room
	{
		internal int Id;

		public string Name { get; private set; }

		public bool IsGame { get; private set; }

		public int UserCount { get; private set; }

		// {"id": int, "name": string, "isGame": bool, "users": [{"id": int, "name": string}, ...]}
		internal static Room FromWire(JsonObject o)
		{
			Room room = new Room();
			room.Id = o["id"].GetValue<int>();
			room.Update(o);
			return room;
		}

		internal void Update(JsonObject o)
		{
			Name = (string)o["name"];
			IsGame = o["isGame"] != null && o["isGame"].GetValue<bool>();
			JsonArray users = o["users"] as JsonArray;
			UserCount = users == null ? 0 : users.Count;
		}
	}
}
