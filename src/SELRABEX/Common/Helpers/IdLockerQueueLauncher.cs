/*
 * Output-thread front end for an IdLockerQueue. Each worker thread started through the inherited
 * SetDataOutThreads takes an item, runs the output delegate and then releases the item's id.
 * Different ids are processed in parallel, with at most one item per id in progress at a time.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    public class IdLockerQueueLauncher<T> : OutputBaseQueue<T> where T : IDLockable
    {
        public IdLockerQueue<T> Queue { get; private set; }

        protected override void ProcessOut(object prms)
        {
            var threadParams = prms as ThreadParamsQueue<T>;
            var queue = Queue;
            while (DoProcessOut)
            {
                try
                {

                    // Blocks until an item with a free id exists, and marks that id held.
                    var data = queue.Dequeue();
                    try
                    {
                    if (threadParams != null)
                    {
                        // The delegate's result is ignored here, so, unlike the base loop, a Stop
                        // result does not end the thread.
                        threadParams.DataOutDelegate(data);
                    }
                    }
                    finally
                    {
                        // Releasing in finally keeps a failing delegate from leaving the id held,
                        // which would leave that id's remaining items stuck.
                        queue.Unlock(data.IdLock);
                    }
                }
                catch (Exception ex)
                {
                    // With no handler the exception is rethrown, which ends this worker thread.
                    if (ExceptionHandler != null)
                    {
                        if (threadParams != null)
                        {
                            ExceptionHandler(String.Format("{0} ProcessOut", threadParams.ThreadName), ex, "error");
                        }
                    }
                    else
                        throw;
                }
            }
        }

        public IdLockerQueueLauncher(string queueName, ExceptionHandlerDelegate exceptionHandler) :
            base(queueName, exceptionHandler)
        {
            Queue = new IdLockerQueue<T>(queueName);
        }

        #region Overrides of OutputBaseQueue<T>

        public override void Enqueue(T data)
        {
            Queue.Enqueue(data);
        }

        public override T Dequeue()
        {
            return Queue.Dequeue();
        }
        #endregion
    }
}
