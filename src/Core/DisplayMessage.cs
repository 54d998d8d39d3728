/*
 * Holds one notification as shown to the user: a sequence id, display text, source message and
 * creation time.
 */
using System;

using SELRABEX.Common.DataStructures;

namespace Core
{
    public class DisplayMessage
    {
        public int IdMessage { get; set;}
        public string TextDisplayMessage { get; set; }
        public ClientMessageEntity Message;
        public DateTime Time { get; set; }
    }
}
