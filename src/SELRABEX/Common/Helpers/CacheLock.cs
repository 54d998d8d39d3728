using System;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Scoped read and write locks over a ReaderWriterLockSlim: the lock is taken by the
    /// constructor and released by Dispose, so a using block holds it.
    /// </summary>
    public static class CacheLock
    {
        public sealed class ReaderLock : IDisposable
        {
            private readonly ReaderWriterLockSlim _lock;

            public ReaderLock(ReaderWriterLockSlim rwLock)
            {
                _lock = rwLock;
                _lock.EnterReadLock();
            }

            public void Dispose()
            {
                _lock.ExitReadLock();
            }
        }

        public sealed class WriterLock : IDisposable
        {
            private readonly ReaderWriterLockSlim _lock;

            public WriterLock(ReaderWriterLockSlim rwLock)
            {
                _lock = rwLock;
                _lock.EnterWriteLock();
            }

            public void Dispose()
            {
                _lock.ExitWriteLock();
            }
        }
    }
}
