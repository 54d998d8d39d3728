/*
 * Thread parameters for output threads, adding the delegate that receives dequeued items.
 */
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    internal class ThreadParamsQueue<TDataType> : ThreadParamsBase
    {
        public DataOutput<TDataType> DataOutDelegate;
        public ThreadParamsQueue(string threadName) : base(threadName, ThreadPriority.Normal, null)
        {
        }
    }
}
