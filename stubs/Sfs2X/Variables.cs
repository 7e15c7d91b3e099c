// Stand-in for the Sfs2X SmartFox client: the game imports Sfs2X.Entities.Variables and uses none of its types, so it holds only this marker.
using System;

namespace Sfs2X.Entities.Variables
{
	internal static class VariablesNamespace
	{
	}
}
