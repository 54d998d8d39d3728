/*
 * Holds one log entry: time, file, text, attached objects, a table flag, a type and an object.
 */
using System;

namespace NetProtocol.Entities
{
    internal sealed class LogEvent
    {
        public DateTime Timestamp;
        public string File;
        public string Text;
        public object[] Objects;
        public bool Table;
        public Type Type;
        public Object Object;
    }
}
