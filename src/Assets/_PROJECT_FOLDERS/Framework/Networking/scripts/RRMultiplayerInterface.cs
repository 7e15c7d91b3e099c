using System;
using System.Collections;

namespace TelneFen
{
	/// <summary>
	/// The game's link to a multiplayer service: hosting and joining a match, sending hashes and framework events to the other
	/// players, and the events the lobby and the game listen to. RRSmartfoxInterface is the one in use.
	/// </summary>
	public abstract class RRMultiplayerInterface : RRNetworkHashDispatcherInterface
	{
		public static event Action EventNetworkConnected;
		public static event Action EventNetworkDisconnected;
		public static event Action EventLoadingMultiplayerLevel;
		public static event Action<string> EventFrameworkEventReceived;

		//matchmaking: connected, disconnected (with the reason), level ready to load (with the level and this device's mode), server answers
		public static event Action mmConnectedEvent;
		public static event Action<string> mmDisconnectedEvent;
		public static event Action<string, eNetworkMode> mmReadyToLoadEvent;
		public static event Action<string, Hashtable> mmExtensionResponseEvent;

		protected eNetworkMode netMode = eNetworkMode.None;
		protected bool isPrivate = false;
		protected string pendingLevel = null;
		protected string privateHostName = null;
		//set while waiting in the lobby: a joined lobby does not start matchmaking
		public bool isWaitingMode = false;

		public eNetworkMode NetMode
		{
			get { return netMode; }
			set { netMode = value; }
		}

		public bool IsPrivate
		{
			get { return isPrivate; }
		}

		public abstract int GetMasterServerPing();

		public float GetMasterServerPingSeconds()
		{
			return GetMasterServerPing() / 1000.0f;
		}

		public virtual void HostGame(string aLevel, int aGameMode, bool aPrivate = false)
		{
			pendingLevel = aLevel;
			isPrivate = aPrivate;
			netMode = eNetworkMode.Server;
		}

		public abstract void MatchmakeJoinGame(string aLevel, int aGameMode, bool aPrivateGame, string name = null);
		public abstract void Connect();
		public abstract void Disconnect();
		public abstract int UserCount();
		public abstract void ShutDown();
		public abstract void SendCommand(string aCommand);
		public abstract void SendFrameworkEvent(string aCommand);
		public abstract bool HasNetworkAgent();

		//Called every fixed frame by the world info
		public virtual void NetUpdate()
		{
		}

		//A framework event from another player is passed on to the game here
		protected void FrameworkEventReceived(string aCommand)
		{
			RRFrameworkBehaviour.FrameworkEvent(aCommand);
		}

		protected void CallConnectedEvent()
		{
			if (mmConnectedEvent != null)
			{
				mmConnectedEvent();
			}
		}

		protected void CallDisconnectedEvent(string aReason)
		{
			if (mmDisconnectedEvent != null)
			{
				mmDisconnectedEvent(aReason);
			}
		}

		protected void CallReadyToLoadEvent(string aLevel)
		{
			if (mmReadyToLoadEvent != null)
			{
				mmReadyToLoadEvent(aLevel, netMode);
			}
		}

		protected void CallExtensionResponseEvent(string aCommand, Hashtable aData)
		{
			if (mmExtensionResponseEvent != null)
			{
				mmExtensionResponseEvent(aCommand, aData);
			}
		}

		public static void OnNetworkConnected()
		{
			if (EventNetworkConnected != null)
			{
				EventNetworkConnected();
			}
		}

		public static void OnNetworkDisconnected()
		{
			if (EventNetworkDisconnected != null)
			{
				EventNetworkDisconnected();
			}
		}

		public static void OnLoadMultiplayerLevel()
		{
			if (EventLoadingMultiplayerLevel != null)
			{
				EventLoadingMultiplayerLevel();
			}
		}

		public static void OnFrameworkEventReceived(string aCommand)
		{
			if (EventFrameworkEventReceived != null)
			{
				EventFrameworkEventReceived(aCommand);
			}
		}
	}
}
