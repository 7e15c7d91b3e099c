namespace RR_BuildInfo
{
	// What this build of the game is: its version, and whether it is a content update.
	public class RRBuildInfo
	{
		private static readonly RRBuildInfo sInfo = new RRBuildInfo();

		public readonly string GameVersion = "1.0";
		public readonly bool IsContentBuild = false;

		public static RRBuildInfo GetInfo()
		{
			return sInfo;
		}
	}
}
