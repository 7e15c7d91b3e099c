// Stand-in for the Sfs2X SmartFox client: the events it hands to listeners (BaseEvent.Params) and the event names.
using System;
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		internal BaseEvent(string type, Hashtable args)
		{
			Type = type;
			Params = args ?? new Hashtable();
		}

		internal string Type { get; private set; }

		public Hashtable Params { get; private set; }
	}

	public static class SFSEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string UDP_INIT = "udpInit";
		public const string EXTENSION_RESPONSE = "extensionResponse";
		public const string PING_PONG = "pingPong";
	}
}
