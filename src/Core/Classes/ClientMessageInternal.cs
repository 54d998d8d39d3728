/*
 * Mutable holder for a client message: its time, text, priority and two document numbers.
 */
using System;

namespace Core.Classes
{
    public class ClientMessageInternal
    {
        public DateTime Time;
        public string Message;
        public ClientMessagePriority Priority;
        public long NumEDocument;
        public string ClientNumEDocument;
    }
}
