// Stand-in for the Sfs2X SmartFox client: the requests the game sends (login, join a room, an extension command), each one wire line.
using System;
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	public abstract class BaseRequest
	{
		internal BaseRequest(JsonObject message)
		{
			Message = message;
		}

		internal JsonObject Message { get; private set; }
	}

	public class LoginRequest : BaseRequest
	{
		public LoginRequest(string userName, string password, string zoneName)
			: base(new JsonObject { ["t"] = "login", ["user"] = userName, ["pwd"] = password, ["zone"] = zoneName })
		{
		}
	}

	public class JoinRoomRequest : BaseRequest
	{
		public JoinRoomRequest(string roomName)
			: base(new JsonObject { ["t"] = "join", ["room"] = roomName })
		{
		}
	}

	public class ExtensionRequest : BaseRequest
	{
		public ExtensionRequest(string extCmd, ISFSObject parameters)
			: base(new JsonObject { ["t"] = "ext", ["cmd"] = extCmd, ["params"] = parameters == null ? new JsonObject() : ((SFSObject)parameters).ToWire() })
		{
		}
	}
}
