/*
 * Provides a blocking FIFO queue that only subclasses can construct. Enqueue appends to a linked
 * list and pulses the shared Locker. Dequeue waits on that Locker until the list has an item, then
 * removes the first one. Every member is virtual, so subclasses can replace them while reusing
 * DataContainer and Locker.
 */
using System.Collections.Generic;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public class SingleLockQueue<TDataType> : IQueueable<TDataType>
    {
        public string Name { get; private set; }
        protected readonly LinkedList<TDataType> DataContainer = new LinkedList<TDataType>();
        protected readonly object Locker = new object();

        protected SingleLockQueue(string name)
        {
            Name = name;
        }

        public virtual TDataType Dequeue()
        {
            TDataType data;
            lock (Locker)
            {
                while (DataContainer.Count == 0)
                {
                    Monitor.Wait(Locker);
                }
                data = DataContainer.First.Value;
                DataContainer.RemoveFirst();
            }
            return data;
        }

        public virtual void Enqueue(TDataType data)
        {
            lock (Locker)
            {
                DataContainer.AddLast(data);
                Monitor.Pulse(Locker);
            }
        }

        public virtual void Clear()
        {
            lock (Locker)
            {
                // Does not pulse, so a waiting Dequeue keeps sleeping until the next Enqueue.
                DataContainer.Clear();
            }
        }
    }
}
