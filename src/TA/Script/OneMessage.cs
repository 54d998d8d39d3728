/*
 * Holds the arguments of one ShowMessage call while it waits in the LazyMessagesManager queue for
 * delivery.
 */
using System;
using SELRABEX.Common.DataStructures;

namespace TA.Script
{
    public class OneMessage
    {
        public DateTime CurrentTime { get; set; }
        public string Text { get; set; }
        public bool Popup { get; set; }
        public ClientMessageFlags Type { get; set; }
    }
}
