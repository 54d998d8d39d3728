/*
 * Carries a thread's name, priority, optional argument and runtime details. ThreadBase fills
 * FunctionName, StartMoment and ThreadNumber, and ToString reports them with millisecond
 * precision.
 */
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public class ThreadParamsBase
    {
        public string FunctionName { private get; set; }

      
        public string ThreadName { get; protected set; }
        public object Parameter { get; private set; }
        /// <summary>
        /// Stays 0 until ThreadBase.Start reads the managed thread id after starting the thread.
        /// </summary>
        public int ThreadNumber;
        public int ThreadSleepTime;
        public ThreadPriority Priority;
        public System.DateTime StartMoment;

        public ThreadParamsBase(string threadName, ThreadPriority priority = ThreadPriority.Normal,  object parameter = null)
        {
            ThreadName = threadName;
            Priority = priority;
            Parameter = parameter;
        }

        public override string ToString()
        {
            return string.Format("{4}: {0} - {1} {2} {3:yyyy.MM.dd HH:mm:ss.fff} ", ThreadNumber, ThreadName, FunctionName, StartMoment,GetType().Name);
        }
    }
}
