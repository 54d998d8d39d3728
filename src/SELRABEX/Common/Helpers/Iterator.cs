/*
 * Wraps enumerators for two uses. SafeEnumerator takes over a Monitor lock that the caller has
 * already entered, and SortedListSafe.GetEnumerator uses it that way. It releases the lock when
 * the inner sequence ends or when it is disposed, but not both. IEnumeratorForKeyValuePair
 * forwards every call to a key-value enumerator and exposes only the keys, which is how
 * SortedList<T> enumerates its items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public class SafeEnumerator<T> : IDisposable, IEnumerator<T>
    {
        private readonly IEnumerator<T> _mInner;
        private readonly object _mLock;
        /// <summary>
        /// True while this enumerator still owns the lock. MoveNext clears it when it releases the
        /// lock, so Dispose does not exit the monitor a second time.
        /// </summary>
        private bool _needFree;
        public bool IsInProcess;

        public SafeEnumerator( IEnumerator<T> inner, object @lock)
        {
            _mInner = inner;
            _mLock = @lock;
            _needFree = true;
        }

        #region http://msdn.microsoft.com/en-us/library/system.collections.ienumerator.aspx
        public bool MoveNext()
        {
            // Example: a foreach that runs to the end gets false here and exits the lock, so its
            // closing Dispose does nothing. A foreach left by break skips this, and Dispose exits
            // instead. Monitor.Exit must run on the thread that entered.
            if (!(_needFree = _mInner.MoveNext()))
                Monitor.Exit(_mLock);
            return _needFree;
        }

        public void Reset()
        {
            _mInner.Reset();
        }

        public T Current
        {
            get { return _mInner.Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }
        #endregion

        public void Dispose()
        {
            if (_needFree)
                Monitor.Exit(_mLock);
        }
    }

    
    public sealed class IEnumeratorForKeyValuePair<T> : IEnumerator<T>
    {
        private readonly IEnumerator<KeyValuePair<T, object>> _mInner;

        public IEnumeratorForKeyValuePair(IEnumerator<KeyValuePair<T, object>> inner)
        {
            _mInner = inner;
        }

        public void Dispose()
        {
            _mInner.Dispose();
        }

        public bool MoveNext()
        {
            return _mInner.MoveNext();
        }

        public void Reset()
        {
            _mInner.Reset();
        }

        public T Current
        {
            get { return _mInner.Current.Key; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
