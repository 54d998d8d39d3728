/*
 * LinkedList<T> whose Count, First, AddLast and GetEnumerator take a private lock, so these calls
 * are serialized when made through a LinkedListSafe<T> reference. The members hide the base ones
 * with new rather than overriding them, so calls through a LinkedList<T> reference reach the
 * unlocked base members.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    [Serializable]
    public sealed class LinkedListSafe<T> : LinkedList<T>
    {
        #region private

        private readonly object cacheLock = new object();

        #endregion 

        private SafeEnumerator<T> _newSafeEnumerator;

        public new IEnumerator<T> GetEnumerator()
        {
            // The lock is entered here and stays held after return; the SafeEnumerator receives
            // cacheLock together with the base enumerator.
            Monitor.Enter(cacheLock);
            _newSafeEnumerator = new SafeEnumerator<T>(base.GetEnumerator(), cacheLock);
            return _newSafeEnumerator;
        }

        public new int Count
        {
            get
            {
                lock (cacheLock)
                {
                    return base.Count;
                }
            }
        }

        /// <summary>
        /// Only reading the head is locked; walking on through Next is not.
        /// </summary>
        public new LinkedListNode<T> First
        {
            get
            {
                lock (cacheLock)
                {
                    return base.First;
                }
            }
        }
        
        public new void AddLast(T item)
        {
            lock (cacheLock)
            {
                base.AddLast(item);
            }
        }
    }
}
