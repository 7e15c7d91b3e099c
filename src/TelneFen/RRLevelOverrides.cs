using System;

namespace TelneFen
{
	// A level's own settings for one game mode (named as the game mode's gameModeName)
	[Serializable]
	public class RRLevelOverrides
	{
		public string eSnowboardGameMode;
		public float TimeLimit;
	}
}
