// Stand-in for Unity's social platform API (UnityEngine.SocialPlatforms): the game only imports it and reaches the game network
// through its plug-in layer. A namespace reaches another assembly only through a type in it, hence the empty internal one.
namespace UnityEngine.SocialPlatforms
{
	static class GameNetworkPlatform
	{
	}
}
