/*
 * Data holder pairing a text with a link, both freely settable.
 */
using System;

namespace NetProtocol.Interfaces
{
	public class Message
	{
		public String Text { get; set; }

		public String Link { get; set; }
	}
}
