/*
 * Provides a blocking FIFO queue guarded by one private lock. Enqueue adds an item and pulses the
 * lock; Dequeue, DequeueList and DequeueListOfTop block until at least one item is present. A
 * positive MaxQueueLength caps the length by discarding the oldest item. The constructor names the
 * queue after the creating thread plus a new GUID and stores the caller's stack trace in
 * QueueInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public sealed class SimpleQueueSafe<T> : IQueueable<T>
    {
        public string QueueInfo { get; set; }
        public string Name
        {
            get  {return _name;}
            set {_name = value;}
        }
        private string _name;

        private Queue<T> _queue;
        private readonly object _locker;

        public int MaxQueueLength;

        public SimpleQueueSafe()
        {
            _name = String.Format("{0} {1}", Thread.CurrentThread.Name, Guid.NewGuid().ToString());
            _queue = new Queue<T>();
            _locker = new object();

            var sb = new StringBuilder(256);
            var st = new StackTrace();
            StackFrame[] sframes = st.GetFrames();         
            // Starts at frame 1 to leave out this constructor itself. Each line holds the
            // reflected type name and the method name.
            for (int i = 1; i < sframes.Length; i++)
            {
                MethodBase method = sframes[i].GetMethod();
                sb.Append(String.Format("{0}:{1}\n", method.ReflectedType != null ? method.ReflectedType.Name : String.Empty, method.Name));
            }
            QueueInfo = sb.ToString();
        }

        public SimpleQueueSafe(string queueName) : this()
        {
            Name = queueName;
        }


        public void Enqueue(T item)
        {
            lock (_locker)
            {
                _queue.Enqueue(item);

                // The oldest item is dropped after the new one is added, so the newest is kept.
                // Example: with MaxQueueLength 3 and A, B, C queued, enqueuing D removes A. Zero
                // or a negative value means no limit.
                if (MaxQueueLength > 0)
                    if (_queue.Count > MaxQueueLength)
                        _queue.Dequeue();

                Monitor.Pulse(_locker);
            }
        }
  
        public void Clear()
        {
            lock (_locker)
            {
                _queue.Clear();
                // Wakes one waiting consumer, which finds the queue empty and goes back to
                // waiting.
                Monitor.Pulse(_locker);
            }
        }

        public T Dequeue()
        {
            T item;
            lock (_locker)
            {
                while (_queue.Count == 0) Monitor.Wait(_locker);
                item = _queue.Dequeue();
            }

            return item;
        }


        public List<T> DequeueList()
        {
            lock (_locker)
            {
                while (_queue.Count == 0) Monitor.Wait(_locker);

                var itemList = new List<T>();
                while (_queue.Count > 0) itemList.Add(_queue.Dequeue());

                return itemList;
            }
        }

        public List<T> DequeueListNotWaiting()
        {
            lock (_locker)
            {
                var itemList = new List<T>();
                while (_queue.Count > 0) itemList.Add(_queue.Dequeue());
               
                return itemList;
            }
        }

        public LinkedList<T> DequeueListOfTop(int top)
        {
            lock (_locker)
            {
                while (_queue.Count == 0) Monitor.Wait(_locker);

                var itemList = new LinkedList<T>();

                
                // Takes at most top items in queue order. A top of zero or less still waits for an
                // item, then returns an empty list.
                for (int c = 0; c < top; c++)
                {
                    if (_queue.Count <= 0)
                        break;

                    itemList.AddLast(_queue.Dequeue());
                }

                return itemList;
            }
        }

        public int Count
        {
            get
            {
                lock (_locker)
                {
                    return _queue.Count;
                }
            }
        }
    }
}
