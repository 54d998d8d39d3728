/*
 * Adds reader-writer locking to an indexed list manager. Each read of ReadLocker or WriteLocker
 * enters the matching mode of one shared ReaderWriterLockSlim and returns an object whose Dispose
 * exits it, so the lock is held for the span of a using block.
 */
namespace Core.DataAggregation
{
  using SELRABEX.Common.DataStructures;
  using System;
  using System.Collections.Generic;
  using System.Threading;

  public class ReadWriteIndexedListManager<AggregatorKey, AggregatedItem> : IndexedListManager<AggregatorKey, AggregatedItem>, IReaderWriterStorage
  {
    ReaderWriterLockSlim m_rwlocker;
    
    public ReadWriteIndexedListManager(IEnumerable<AggregatedItem> values, IEnumerable<IIndex<AggregatedItem>> indexes) : base(values, indexes)
    {
      m_rwlocker = new ReaderWriterLockSlim();
    }

    internal class ReadLockerImpl : IDisposable
    {
      ReadWriteIndexedListManager<AggregatorKey, AggregatedItem> m_owner;
      public ReadLockerImpl(ReadWriteIndexedListManager<AggregatorKey, AggregatedItem> owner)
      {
        m_owner = owner;
        // The lock is entered in the constructor, so merely reading ReadLocker acquires it, and
        // every read needs its own Dispose.
        m_owner.m_rwlocker.EnterReadLock();
      }

      public void Dispose()
      {
        if (m_owner != null)
        {
          m_owner.m_rwlocker.ExitReadLock();
          // Clearing the owner makes a second Dispose do nothing, so the lock is not exited twice.
          m_owner = null;
          GC.SuppressFinalize(this);
        }
      }
    }

    internal class WriteLockerImpl : IDisposable
    {
      ReadWriteIndexedListManager<AggregatorKey, AggregatedItem> m_owner;
      public WriteLockerImpl(ReadWriteIndexedListManager<AggregatorKey, AggregatedItem> owner)
      {
        m_owner = owner;
        m_owner.m_rwlocker.EnterWriteLock();
      }

      public void Dispose()
      {
        if (m_owner != null)
        {
          m_owner.m_rwlocker.ExitWriteLock();
          m_owner = null;
          GC.SuppressFinalize(this);
        }
      }
    }

    public IDisposable ReadLocker
    {
      get { return new ReadLockerImpl(this); }
    }

    public IDisposable WriteLocker
    {
      get { return new WriteLockerImpl(this); }
    }
  }
}
