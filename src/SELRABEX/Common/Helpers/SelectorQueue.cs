/*
 * Routes each item to one of several BaseQueues, each served by exactly one output thread, with a
 * caller-supplied selector choosing the queue index. Items sent to the same index are handled one
 * at a time in arrival order, while different indexes run in parallel. SetDataOutThreads creates
 * the queues and stores the selector; an Enqueue before it only reports an error.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public sealed class SelectorQueue<TDataType> : IEnqueueable<TDataType>
    {
        /// <summary>
        /// Total number of sub-queues created, also used as the name suffix; it keeps counting
        /// across calls.
        /// </summary>
        public int DataOutCount { get; private set; }
        private readonly List<BaseQueue<TDataType>> _queues;

        public ExceptionHandlerDelegate ExceptionHandler { get; set; }
        public ThreadPriority Priority = ThreadPriority.Normal;
        public string Name { get; private set; }

        public delegate int ThreadSelector(TDataType data, int count);
        private ThreadSelector _threadSelector;
        
        public SelectorQueue(string queueName, ExceptionHandlerDelegate exceptionHandler)
        {
            _queues = new List<BaseQueue<TDataType>>();
            Name = queueName;
            ExceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Stops every current sub-queue, which wakes its single output thread and ends it.
        /// </summary>
        public void Stop()
        {
            foreach (var queue in _queues)
            {
                queue.Stop();
            }
        }

        public void SetDataOutThreads(DataOutput<TDataType> dataOutDelegate, int count, ThreadSelector threadSelector)
        {
            _threadSelector = threadSelector;
            _queues.Clear();
            for (int i = 0; i < count; i++)
            {
                // Names are Name followed by the running count, for example "Sel0" and "Sel1".
                var queue = new BaseQueue<TDataType>(Name + DataOutCount, ExceptionHandler);
                DataOutCount++;
                // Copied before SetDataOutThreads because the two-argument overload starts threads
                // with the queue's own Priority.
                queue.Priority = Priority;
                queue.SetDataOutThreads(dataOutDelegate, 1);
                _queues.Add(queue);
            }
        }

        #region Implementation of IEnqueueable<in TDataType>

        public void Enqueue(TDataType data)
        {
            try
            {
                // The selector gets the item and the queue count and must return a valid index. A
                // selector exception or an out-of-range index is reported, and the item is not
                // queued.
                _queues[_threadSelector(data, _queues.Count)].Enqueue(data);
            }
            catch (Exception ex)
            {
                if (ExceptionHandler != null)
                {
                    ExceptionHandler(String.Format("{0} Enqueue {1}", Name, data), ex, "error");
                }
            }
        }
        #endregion
    }
}
