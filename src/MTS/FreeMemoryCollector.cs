/*
 * Forces a full garbage collection, and waits for pending finalizers, on every Nth call to
 * DoCollect, where N is the step given to the constructor; calls are counted under a lock so
 * concurrent callers share one count.
 */
using SELRABEX.Common.Helpers;
using System;

namespace MTS
{
    public class FreeMemoryCollector
    {
        private int _CollectionStep = 10;

        private object _locker = new object();

        public FreeMemoryCollector(int step)
        {
            _CollectionStep = step;
        }

        private int _TryCounter;

        public bool DoCollect()
        {
            var needsFlush = false;
            lock (_locker)
            {
                try
                {
                    _TryCounter++;
                    // With step 10, calls 10, 20, 30 collect; a step of zero throws
                    // DivideByZeroException here, which the catch only logs.
                    if (_TryCounter % _CollectionStep == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
                catch (Exception exception)
                {
                    LogFileManager.AddError("FreeMemoryCollector.DoCollect", exception, "error");
                }
            }

            return needsFlush;
        }
    }
}
