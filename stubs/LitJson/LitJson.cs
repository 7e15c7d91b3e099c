// Stand-in for the LitJson library's namespace: the game only imports it (using LitJson;). A namespace reaches another
// assembly only through a type in it, hence the empty internal one.
namespace LitJson
{
	static class Sdk
	{
	}
}
