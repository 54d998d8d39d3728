/*
 * Public contract for a sink where items go in through Enqueue and OnDequeue handlers each take a
 * T.
 */
using System;

namespace NetProtocol.Interfaces
{
    public interface IHarvester<T>
    {
        void Enqueue(T item);
        event Action<T> OnDequeue;
    }
}
