using System;

namespace TelneFen
{
	/// <summary>
	/// A player taking part in the games: his name, whether he is human or AI, on this device or remote, a replay of himself,
	/// and the profile he saves to. A player made with his details joins the world info's player list;
	/// the empty constructor is for players read back from the network, which the network interface adds itself.
	/// </summary>
	public class RRPlayerInfo
	{
		public const string DEFAULT_PLAYERNAME = "PLAYER";

		protected string playerName = DEFAULT_PLAYERNAME;
		protected bool isAI = false;
		protected bool isRemote = false;
		protected bool isReplay = false;
		//names the objects made for this player, the same on every device and in the replay
		protected string tempGUID = Guid.NewGuid().ToString();
		RRPlayerProfile savedProfile = null;

		public RRPlayerInfo()
		{
		}

		public RRPlayerInfo(string aName, bool aIsAI, bool aIsRemote, bool aIsReplay, RRPlayerProfile aProfile)
		{
			playerName = aName;
			isAI = aIsAI;
			isRemote = aIsRemote;
			isReplay = aIsReplay;
			savedProfile = aProfile;

			if (RRWorldInfo.Instance != null)
			{
				RRWorldInfo.Instance.AddPlayer(this);
			}
		}

		public RRPlayerProfile SavedProfile
		{
			get { return savedProfile; }
		}

		public string TempGUID
		{
			get { return tempGUID; }
		}

		public bool IsAI
		{
			get { return isAI; }
		}

		public bool IsHuman
		{
			get { return !isAI; }
		}

		public bool IsRemote
		{
			get { return isRemote; }
		}

		public bool IsLocal
		{
			get { return !isRemote; }
		}

		public bool IsReplay
		{
			get { return isReplay; }
			set { isReplay = value; }
		}

		public void SetRemote()
		{
			isRemote = true;
		}

		public virtual void SetName(string aName)
		{
			playerName = aName;
		}

		public string GetName()
		{
			return playerName;
		}
	}
}
