/*
 * Base for queues served by dedicated output threads. Subclasses supply Enqueue and Dequeue, and
 * SetDataOutThreads starts threads that each loop, taking items and passing them to the output
 * delegate. A thread runs until Stop clears DoProcessOut or the delegate returns
 * QueueOperationResult.Stop. Failures go to the optional exception handler and the loop continues.
 */
using System;
using System.Threading;

namespace SELRABEX.Common.Helpers
{ 
    public abstract class OutputBaseQueue<TDataType> : IQueueable<TDataType>
    {
        public string Name { get; private set; }
        protected ExceptionHandlerDelegate ExceptionHandler { get; private set; }
        protected bool DoProcessOut;
        /// <summary>
        /// Priority used by the two-argument SetDataOutThreads overload, so it must be set before
        /// that call.
        /// </summary>
        public ThreadPriority Priority = ThreadPriority.Normal;
        /// <summary>
        /// Thread name counter that keeps growing across calls, so names from repeated
        /// SetDataOutThreads calls stay distinct.
        /// </summary>
        private int _dataOutCount;

        protected OutputBaseQueue(string queueName, ExceptionHandlerDelegate exceptionHandler)
        {
            _dataOutCount = 0;
            Name = queueName;
            ExceptionHandler = exceptionHandler;
        }

        public virtual void Stop()
        {
            DoProcessOut = false;
        }

        public abstract void Enqueue(TDataType data);

        public abstract TDataType Dequeue();

        protected virtual void ProcessOut(object prms)
        {
            var threadParams = (ThreadParamsQueue<TDataType>)prms;

            // Checked only between items, so a thread blocked in Dequeue leaves only after Dequeue
            // returns or throws.
            while (DoProcessOut)
            {
                try
                {
                    // WaitBreakException from a stopped queue's Dequeue is swallowed, so the loop
                    // can recheck DoProcessOut.
                    TDataType data = Dequeue();
                    // A Stop result ends the thread at once and skips the stopped report below.
                    if (threadParams.DataOutDelegate(data) == QueueOperationResult.Stop)
                    {
                        return;
                    }
                }
                catch (WaitBreakException)
                {}
                catch (Exception ex)
                {
                    if (ExceptionHandler != null)
                    {
                        ExceptionHandler(String.Format("{0} ProcessOut", threadParams.ThreadName), ex, "error");
                    }
                }
            }

            // Reported with a null exception once the loop ends through Stop.
            if (ExceptionHandler != null)
            {
                ExceptionHandler(String.Format("{0} queue {1} stopped handling", threadParams.ThreadName, Name),
                                 null,
                                 "error");
            }
        }

        public void SetDataOutThreads(
            DataOutput<TDataType> dataOutDelegate,
            int count,
            string queueName,
            ThreadPriority priority)
        {
            lock (Name)
            {
                DoProcessOut = true;
                for (int i = 0; i < count; i++)
                {
                    // With queue name "Q" and count 2, the first call names threads "Q_Out_0" and
                    // "Q_Out_1" and the next call "Q_Out_2" and "Q_Out_3", while ThreadNumber
                    // restarts at 0 on each call.
                    var outParams = new ThreadParamsQueue<TDataType>(String.Format("{0}_Out_{1}", queueName, _dataOutCount++))
                                        {
                                            ThreadNumber = i,
                                            Priority = priority,
                                            DataOutDelegate = dataOutDelegate
                                        };
                    var thread = new ThreadBase(ProcessOut, outParams);
                    thread.Start();
                }
            }
        }

        public void SetDataOutThreads(DataOutput<TDataType> dataOutDelegate, int count)
        {
            SetDataOutThreads(dataOutDelegate, count, Name, Priority);
        }
    }
}
