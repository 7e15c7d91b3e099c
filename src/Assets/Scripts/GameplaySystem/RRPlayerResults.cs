namespace TelneFen
{
	// What is kept of a player when the game ends (the game's results hold one per player state)
	public class RRPlayerResults
	{
		public string name;
		public bool isRemote;
		public long score;

		public RRPlayerResults(string aName, bool aIsRemote, long aScore)
		{
			name = aName;
			isRemote = aIsRemote;
			score = aScore;
		}
	}
}
