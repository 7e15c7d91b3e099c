namespace EldaDor.UI
{
	// The EXP a player is given for an earned amount: the amount times the profile's EXP generator bought in the shop
	// (_bool_prof_p1: the double EXP generator, _bool_prof_p2: the quad EXP generator).
	public static class SnowboardEXPGenerator
	{
		public static long GetEXPReward(SnowboardPlayerProfile profile, long exp)
		{
			if (profile._bool_prof_p2)
			{
				return exp * 4;
			}
			if (profile._bool_prof_p1)
			{
				return exp * 2;
			}
			return exp;
		}
	}
}
