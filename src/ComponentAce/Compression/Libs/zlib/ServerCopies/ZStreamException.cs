/*
 * Exception derived from IOException, so handlers that catch IOException also catch it.
 */
using System.IO;

namespace ComponentAce.Compression.Libs.zlib
{
	public class ZStreamException : System.IO.IOException
	{
		public ZStreamException() : base()
		{
		}

		public ZStreamException(string s) : base(s)
		{
		}
	}
}
