using System.Threading;

namespace Core
{
    /// <summary>
    /// Worker threads that run Timeout whenever work is posted or Delay milliseconds pass. A
    /// derived class keeps its own queue, says in Delay how long its next entry may wait, and
    /// runs the due entries in Timeout.
    /// </summary>
    public abstract class QueuedCompletitionManager
    {
        private readonly AutoResetEvent _posted = new AutoResetEvent(false);
        private readonly int _threadCount;

        protected QueuedCompletitionManager() : this(1) { }

        protected QueuedCompletitionManager(int threadCount)
        {
            _threadCount = threadCount < 1 ? 1 : threadCount;
        }

        /// <summary>
        /// Milliseconds to wait before the next Timeout when nothing is posted.
        /// </summary>
        protected virtual int Delay
        {
            get { return 1000; }
        }

        protected abstract void Timeout();

        protected void Start()
        {
            for (var i = 0; i < _threadCount; i++)
            {
                new Thread(Run) { IsBackground = true, Name = GetType().Name + i }.Start();
            }
        }

        /// <summary>
        /// Wakes a worker to look at the queue now.
        /// </summary>
        protected void Post()
        {
            _posted.Set();
        }

        private void Run()
        {
            while (true)
            {
                var delay = Delay;
                if (delay > 0)
                    _posted.WaitOne(delay);
                try
                {
                    Timeout();
                }
                catch (System.Exception e)
                {
                    SELRABEX.Common.Helpers.LogFileManager.AddError(GetType().Name, e, "error");
                }
            }
        }
    }
}
