// Stand-in for the react.ads SDK namespace: the game only imports it (using react.ads;). A namespace reaches another
// assembly only through a type in it, hence the empty internal one.
namespace react.ads
{
	static class Sdk
	{
	}
}
