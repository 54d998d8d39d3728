/*
 * Plain data holder for one logged event: its time, file name, text, attached objects and flags.
 */
using System;

namespace NetProtocol.Entities
{
	internal sealed class LogEvent
	{
		public DateTime Timestamp;
		public string File, Text;
		public Object[] Objects;
		public bool Table;
		public Type Type;
		public Object Object;
	}
}
