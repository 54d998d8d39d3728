/*
 * Keeps a fixed array of pooled nodes and a lock-free stack of the free ones. _head holds the
 * index of the top free slot plus a counter, and each free node's Next holds the index below it,
 * with -1 at the bottom. Initialize must run before any other member. Release pushes a slot, and
 * AcquireIndex or TryAcquire pops one, each using a compare-exchange loop.
 */
using System;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Стэк с использованием интерлокед функций.  
    /// Используется как пул обьектов для повторного использования уже созданных обьектов.
    /// </summary>
    public class SyncLinkedStack<T> where T : SyncLinkedItem
    {
        private SyncLinkedNode<T>[] _data;
        private SyncLink _head;

        public void Initialize(int capacity,Func<T> factoryT)
        {
            _head.Index = -1;
            _data = new SyncLinkedNode<T>[capacity];
            // Pushing from the last index down leaves slot 0 on top. Example: capacity 3 gives the
            // chain 0, 1, 2, then -1.
            for (var i = capacity - 1; i >= 0; i--)
            {
                _data[i] = new SyncLinkedNode<T>(i,factoryT);
                Release(i);
            }
        }

        public void Release(int index)
        {
            var node = _data[index];
            SyncLink newItem;

            //true - нет конкуренции, значит ранее был добавлен
            //false - был добавлен кем то другим
            newItem.SyncField = 0;
            do
            {
                node.Next.SyncField = _head.SyncField;
                newItem.Index = index;
                // The counter grows by one on each push. A pop that read the head before this push
                // then fails its compare-exchange, even if the same index is back on top.
                newItem.Count = node.Next.Count + 1;
            }
            while (node.Next.SyncField != Interlocked.CompareExchange(ref _head.SyncField, newItem.SyncField, node.Next.SyncField));
        }

        public void Release(SyncLinkedItem item)
        {
            // A slot goes back on the free stack only when its last holder releases it. Items with
            // a negative ArrayIndex are ignored.
            if(item.ArrayIndex>=0)
                if (Interlocked.Decrement(ref item.ReferenceCount) == 0)
                
                    Release(item.ArrayIndex);
                
        }

        public int AcquireIndex()
        {
            SyncLink head;
            SyncLink advance;

            // These assignments only satisfy definite assignment for the struct locals; the loop
            // overwrites them.
            head.Index = 0;
            head.Count = 0;

            advance.SyncField = 0;
            int sleep = 0;
            for (;;)
            {
                head.SyncField = _head.SyncField;
                if (head.Index == -1)
                {
                    // Waits while the pool is empty. The first 1024 tries sleep 0 ms, the next
                    // 1024 sleep 1 ms, and the sleep grows by 1 ms every 1024 tries.
                    Thread.Sleep(sleep >> 10);
                    sleep++;
                    continue;
                }
                advance.Index = _data[head.Index].Next.Index;
                advance.Count = head.Count;
                if (head.SyncField == Interlocked.CompareExchange(ref _head.SyncField, advance.SyncField, head.SyncField))
                {
                    break;
                }
            }
            return head.Index;
        }

        private bool TryAcquireIndex(ref int index)
        {
            SyncLink head;
            SyncLink advance;
       
            head.Index = 0;
            head.Count = 0;

            advance.SyncField = 0;
            do
            {
                head.SyncField = _head.SyncField;
                // Returns false at once instead of waiting when no slot is free.
                if (head.Index == -1)
                    return false;

                advance.Index = _data[head.Index].Next.Index;
                advance.Count = head.Count;
            } while (
                head.SyncField != Interlocked.CompareExchange(ref _head.SyncField, advance.SyncField, head.SyncField));

            index = head.Index;
            return true;
        }

        public bool TryAcquire(ref T item, int refCount=1)
        {
            var index = -1;
            if (TryAcquireIndex(ref index))
            {
                item = this[index].Value;
                item.ReferenceCount = refCount;
                return true;
            }
            return false;
        }

        public SyncLinkedNode<T> this[int index]
        {
            get
            {
                return _data[index];
            }
        }
    }
}
