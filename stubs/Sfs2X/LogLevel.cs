// Stand-in for the Sfs2X SmartFox client: the levels a log listener is added for.
using System;

namespace Sfs2X.Logging
{
	public enum LogLevel
	{
		DEBUG,
		INFO,
		WARN,
		ERROR
	}
}
