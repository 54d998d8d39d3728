/*
 * Abstract base for chat list entries; every entry carries a Date.
 */
using System;
using WpfControls.Common;

namespace LordaRex.ChatMessage
{
    public abstract class ChatItem : BindableBase
    {
        public DateTime Date { get; set; }
    }
}
