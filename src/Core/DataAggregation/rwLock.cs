/*
 * Reference-counts a pooled ReaderWriterLockSlim. The AddRef that raises the count to 1 takes a
 * lock from ReaderWriterLockPool, and later callers spin until it is published. The Release that
 * drops the count to 0 clears the field and hands the lock back to the pool.
 */
namespace Core.DataAggregation
{
  using System.Threading;

  public class rwLock
  {
    ReaderWriterLockSlim m_rwlocker = null;
    int m_lcounter;

    public rwLock()
    {
      m_rwlocker = null;
      m_lcounter = 0;
    }

    public int AddRef()
    {
      if (1 == Interlocked.Increment(ref m_lcounter))
      {
        var l = ReaderWriterLockPool.NextLock();
        Interlocked.Exchange(ref m_rwlocker, l);
      }
      else
        while (null == Interlocked.CompareExchange(ref m_rwlocker, null, null)) ;
      return m_lcounter;
    }

    public int Release()
    {
      var l = m_rwlocker;
      if (Interlocked.Decrement(ref m_lcounter) == 0)
      {
        Interlocked.CompareExchange(ref m_rwlocker, null, l);
        ReaderWriterLockPool.ReleaseLock(l);
      }
      return m_lcounter;
    }

    public static implicit operator ReaderWriterLockSlim(rwLock l)
    {
      return l.m_rwlocker;
    }
  }

}
