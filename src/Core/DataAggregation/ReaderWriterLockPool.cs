/*
 * Keeps up to 40 ReaderWriterLockSlim objects for reuse behind one monitor. NextLock pops a pooled
 * lock or creates a new one when the pool is empty. ReleaseLock returns a lock to the pool only
 * while fewer than 40 are held and drops any extra.
 */
namespace Core.DataAggregation
{
  using System.Collections.Generic;
  using System.Threading;

  static class ReaderWriterLockPool
  {
    static object _locker;
    static Stack<ReaderWriterLockSlim> _locks;
    private static int Size;
    static ReaderWriterLockPool()
    {
      Size = 40;
      _locker = new object();
      _locks = new Stack<ReaderWriterLockSlim>();
      lock (_locker)
        for (int i = 0; i < Size; i++)
          _locks.Push(new ReaderWriterLockSlim());
    }

    public static ReaderWriterLockSlim NextLock()
    {
      lock (_locker)
        return _locks.Count > 0 ? _locks.Pop() : new ReaderWriterLockSlim();
    }

    public static void ReleaseLock(ReaderWriterLockSlim l)
    {
      lock (_locker)
        if (_locks.Count < Size)
          _locks.Push(l);
    }
  }
}
