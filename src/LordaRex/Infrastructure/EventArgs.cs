using System;

namespace LordaRex.Infrastructure
{
    /// <summary>
    /// Event data that carries one value.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T content)
        {
            Content = content;
        }

        public T Content { get; }
    }
}
