/*
 * Blocking FIFO queue over a LinkedList guarded by one lock object, with single-item and
 * whole-list dequeue. Enqueue pulses one waiter, and Dequeue and DequeueList block while the list
 * is empty. The whole-list methods swap in a fresh list and hand the old one to the caller, so
 * draining copies nothing. The constructor also records the creating call stack in QueueInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public sealed class ListQueueSafe<T> : IQueueable<T>
    {
        private LinkedList<T> _queue;
        private string _name;
        private readonly object _locker;

        public string QueueInfo { get; set; }

        public ListQueueSafe()
        {
            _queue = new LinkedList<T>();
            _locker = new object();
            // Default name built from the creating thread's name and a new GUID; an unnamed thread
            // contributes an empty segment.
            _name = String.Format("unnamed_{0}_{1}", Thread.CurrentThread.Name, Guid.NewGuid().ToString());

            var sb = new StringBuilder(256);

            var st = new StackTrace();
                
            StackFrame[] frames = st.GetFrames();

            // Starts at 1 to skip this constructor's own frame, writing one "Type:Method" line per
            // calling frame.
            for (int i= 1; i < frames.Length;i++ )
            {
                MethodBase methodItem = frames[i].GetMethod();
                sb.Append(String.Format("{0}:{1}\n", methodItem.ReflectedType != null ? methodItem.ReflectedType.Name : String.Empty, methodItem.Name));
            }

            QueueInfo = sb.ToString();
        }

        public ListQueueSafe(string name) : this()
        {
            Name = name;
        }

        public string Name
        {
            get { return _name; }
            // Adds the setting thread's name when it has one: "orders" set on thread "Main"
            // becomes "orders_Main".
            set { _name = !string.IsNullOrEmpty(Thread.CurrentThread.Name) ? string.Format("{0}_{1}", value, Thread.CurrentThread.Name) : value; }
        }

        public void Enqueue(T value)
        {
            lock (_locker)
            {
                _queue.AddLast(value);
                Monitor.Pulse(_locker);
            }
        }

        public T Dequeue()
        {
            T result;

            lock (_locker)
            {
                // A loop rather than an if, because another consumer may empty the list between
                // the pulse and this thread taking the lock again.
                while (_queue.Count == 0)
                {
                    Monitor.Wait(_locker);
                }
                result = _queue.First.Value;
                _queue.RemoveFirst();
            }
            return result;
        }

        /// <summary>
        /// Non-blocking; leaves value unchanged and returns false when the queue is empty.
        /// </summary>
        public bool TryDequeue(ref T value)
        {
            lock (_locker)
            {
                if (_queue.Count > 0)
                {
                    value = _queue.First.Value;
                    _queue.RemoveFirst();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Blocks until at least one item exists, then returns the whole list. The caller owns that
        /// list, because the queue carries on with newList.
        /// </summary>
        public LinkedList<T> DequeueList()
        {
            // Allocated before taking the lock to keep the locked section short.
            var newList = new LinkedList<T>();
            lock (_locker)
            {
                while (_queue.Count == 0)
                {
                    Monitor.Wait(_locker);
                }
                LinkedList<T> result = _queue;
                _queue = newList;
                return result;
            }
        }

        /// <summary>
        /// Same swap without waiting, so the returned list may be empty.
        /// </summary>
        public LinkedList<T> DequeueListNoWait()
        {
            var newList = new LinkedList<T>();
            lock (_locker)
            {
                LinkedList<T> result = _queue;
                _queue = newList;
                return result;
            }
        }

        public void Clear()
        {
            lock (_locker)
            {
                _queue.Clear();
            }
        }

        public int Count { get { return _queue.Count; } }
    }
}
