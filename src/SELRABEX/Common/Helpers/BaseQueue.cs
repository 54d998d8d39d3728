/*
 * Unbounded multi-producer, multi-consumer queue over a ConcurrentQueue that wakes waiting
 * consumers with an AutoResetEvent. Items come in through Enqueue or through input threads started
 * by SetDataInThreads. Each input thread calls the producer delegate in a loop and queues every
 * result. Consumers, usually the output threads started by the base class, block in Dequeue until
 * an item arrives. Stop clears the run flags, wakes a waiter and closes the event, after which a
 * blocked Dequeue throws WaitBreakException.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public class BaseQueue<TDataType> : OutputBaseQueue<TDataType>
    {
        public ConcurrentQueue<TDataType> Queue { get; private set; }

        /// <summary>
        /// Read by every input thread on each pass; volatile so that a Stop made on another thread
        /// is seen.
        /// </summary>
        private volatile bool _doProcessIn;
        /// <summary>
        /// Checked in Dequeue before waiting again, so a woken consumer leaves instead of blocking
        /// once more.
        /// </summary>
        private volatile bool _stopped;
        /// <summary>
        /// Counter for input thread names; it keeps growing across SetDataInThreads calls so names
        /// stay distinct.
        /// </summary>
        private int _dataInCount;
        private DataInput _dataInDelegate;
        private readonly AutoResetEvent _wakeUpEvent;

        public BaseQueue(string queueName, ExceptionHandlerDelegate exceptionHandler) : base(queueName, exceptionHandler)
        {
            _dataInCount = 0;
            _wakeUpEvent = new AutoResetEvent(false);
            Queue = new ConcurrentQueue<TDataType>();
        }

        public delegate TDataType DataInput();

        /// <summary>
        /// Body of each input thread: runs until Stop, reports any failure of the producer delegate
        /// to the handler, then calls the delegate again.
        /// </summary>
        protected virtual void ProcessIn(object prms)
        {
            while (_doProcessIn)
            {
                try
                {
                    TDataType data = _dataInDelegate();
                    Queue.Enqueue(data);
                    _wakeUpEvent.Set();
                }
                catch (ThreadAbortException ex)
                {
                    if (ExceptionHandler != null)
                    {
                        ExceptionHandler(String.Format("{0} ProcessIn", ((ThreadParamsBase) prms).ThreadName), ex, "error");
                    }
                }
                catch (Exception ex)
                {
                    if (ExceptionHandler != null)
                    {
                        ExceptionHandler(String.Format("{0} ProcessIn", ((ThreadParamsBase)prms).ThreadName), ex, "error");
                    }
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        public override void Stop()
        {
            base.Stop();
            _doProcessIn = false;
            _stopped = true;
            // Set before Close so that one waiting consumer wakes and sees _stopped.
            _wakeUpEvent.Set();
            _wakeUpEvent.Close();
        }

        public int Count
        {
            get { return Queue.Count; }
        }

        #region Overrides of OutputBaseQueue<TDataType>

        public override void Enqueue(TDataType data)
        {
            Queue.Enqueue(data);
            _wakeUpEvent.Set();
        }

        #endregion

        #region Overrides of OutputBaseQueue<TDataType>

        /// <summary>
        /// Loops because an event signal may be taken by another waiter or be left over from an
        /// earlier Set, so each wake retries TryDequeue. Once stopped and empty it throws
        /// WaitBreakException, which the base class output loop swallows.
        /// </summary>
        public override TDataType Dequeue()
        {
            do
            {
                TDataType data;
                if (Queue.TryDequeue(out data))
                {
                    return data;
                }
            } while (!_stopped && _wakeUpEvent.WaitOne());

            throw new WaitBreakException();
        }
        #endregion

        /// <summary>
        /// Starts count input threads that share one producer delegate; with name "Q" and count 2,
        /// the first call creates threads "Q_In_0" and "Q_In_1".
        /// </summary>
        public void SetDataInThreads(DataInput dataInDelegate, int count)
        {
            lock (Name)
            {
                _doProcessIn = true;
                _dataInDelegate = dataInDelegate;
                for (int i = 0; i < count; i++)
                {
                    var inParams = new ThreadParamsBase(
                        String.Format("{0}_In_{1}", Name, _dataInCount++),
                        ThreadPriority.Normal,
                        null);
                    var thread = new ThreadBase(ProcessIn, inParams);
                    thread.Start();
                }
            }
        }
    }
}
