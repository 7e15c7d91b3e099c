namespace EldaDor
{
	// Order matters: SnowboardScoringSpecialTrickManager and SnowboardScoringTrick index their arrays by (int)
	public enum eSpecialTrick
	{
		crippler = 0,
		wild_cat,
		tamedog,
		mctwist,
		haakon_flip,
		lando_roll,
		misty_flip,
		chicane,
		rodeo_flip,
		ninety_roll,
		chucky_flip,
		rip_flip,
		sato_flip,
		corkscrew = 13,
		none,
	}
}
