/*
 * Wraps a HashSet behind a ReaderWriterLockSlim so several threads can share it. Count, Contains
 * and ToList take the read lock and may run together, while Add takes the write lock and waits for
 * exclusive access. ToList hands back a copy, not the live set. SafeEnumeratorDecorator wraps an
 * enumerator and releases a read lock once enumeration ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
	public class HashSetSafe<T>
	{
		private readonly HashSet<T> _set;
		private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

		public HashSetSafe()
		{
		    _set = new HashSet<T>();
		}

		public HashSetSafe(IEnumerable<T> values)
		{
		    _set = new HashSet<T>(values);
		}

		public int Count
		{
			get
			{
				_lock.EnterReadLock();
				try
				{
					return _set.Count;
				}
				finally
				{
					_lock.ExitReadLock();
				}
			}
		}

		public bool Add(T value)
		{
			_lock.EnterWriteLock();
			try
			{
				return _set.Add(value);
			}
			finally
			{
				_lock.ExitWriteLock();
			}
		}

        /// <summary>
        /// The list is copied while the read lock is held, so callers can iterate it after release
        /// even as other threads add.
        /// </summary>
        public List<T> ToList()
		{
		    _lock.EnterReadLock();
		    try
		    {
			    return _set.ToList();
		    }
		    finally
		    {
			    _lock.ExitReadLock();
		    }
        }

	    public bool Contains(T value)
	    {
		    _lock.EnterReadLock();
		    try
		    {
			    return _set.Contains(value);
		    }
		    finally
		    {
			    _lock.ExitReadLock();
		    }
	    }
	}
	/// <summary>
	/// Never enters the lock itself; the caller must enter the read lock first, on the same thread.
	/// </summary>
	class SafeEnumeratorDecorator<T> : IEnumerator<T>
	{
		private readonly ReaderWriterLockSlim _lock;
		private readonly IEnumerator<T> _enum;
	    public SafeEnumeratorDecorator(IEnumerator<T> enumerator, ReaderWriterLockSlim locker)
		{
			_lock = locker;
			_enum = enumerator;
		}

		public void Dispose()
		{
			if (_lock.IsReadLockHeld)
			{
				_lock.ExitReadLock();
			}
		}

		public bool MoveNext()
		{
			bool result = _enum.MoveNext();
			// Releasing at exhaustion, with the IsReadLockHeld check, means a later Dispose does
			// not exit twice.
			if (!result && _lock.IsReadLockHeld)
			{
				_lock.ExitReadLock();
			}
			return result;
		}

		public void Reset()
		{
			_enum.Reset();
		}

		public T Current
		{
			get { return _enum.Current; }
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}
	}

}
