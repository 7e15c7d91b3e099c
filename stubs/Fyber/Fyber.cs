// Stand-in for the Fyber SDK's namespaces: the game only imports them (using Fyber; using FyberPlugin;). A namespace
// reaches another assembly only through a type in it, hence the empty internal ones.
namespace Fyber
{
	static class Sdk
	{
	}
}

namespace FyberPlugin
{
	static class Sdk
	{
	}
}
