namespace RRMediation
{
	// The ad networks the mediation can use.
	public enum eMediator
	{
		AdMob,
		Fyber,
		MoPub,
		Amazon
	}
}
