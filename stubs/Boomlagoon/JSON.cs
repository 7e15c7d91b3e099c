// Stand-in for the Boomlagoon JSON library's namespace: the game only imports it (using Boomlagoon.JSON;). A namespace
// reaches another assembly only through a type in it, hence the empty internal one.
namespace Boomlagoon.JSON
{
	static class Sdk
	{
	}
}
