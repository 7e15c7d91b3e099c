// Stand-in for the Sfs2X SmartFox client: a byte array value of an SFSObject.
using System;

namespace Sfs2X.Util
{
	public class ByteArray
	{
		public ByteArray(byte[] buf)
		{
			Bytes = buf;
		}

		public byte[] Bytes { get; private set; }
	}
}
