/*
 * An IOException subtype, built with or without a message text.
 */
using System;

namespace ComponentAce.Compression.Libs.zlib {
	public class ZStreamException : System.IO.IOException{
		public ZStreamException() {}
		public ZStreamException(String s) : base(s) {}
	}
}
