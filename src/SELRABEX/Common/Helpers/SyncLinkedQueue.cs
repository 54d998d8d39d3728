/*
 * Implements a lock-free FIFO queue whose nodes are slots borrowed from a fixed-size
 * SyncLinkedStack pool. Head points at a sentinel slot and tail at the last slot. Each link pairs
 * a slot index with a counter that grows on every change, so a compare-exchange fails if a slot
 * was recycled in between. Add links a new slot after the tail, and Take moves head to the next
 * slot. A ManualResetEventSlim lets an idle Take sleep until Add signals. Both methods advance a
 * lagging tail before going on.
 */
using System;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public sealed class SyncLinkedQueue<T> where T : SyncLinkedItem,new()
    {
        public delegate void EditDelegate(T item);
        public delegate bool ConditionEditDelegate(T last, T item);

        private readonly ManualResetEventSlim _event;
        private readonly SyncLinkedStack<T> _cache=new SyncLinkedStack<T>();
        private SyncLink _head;
        private SyncLink _tail;

        public SyncLinkedQueue(int size, int spinCount = 2000)
        {
            _cache.Initialize(size,()=> new T());
            _event = new ManualResetEventSlim(false,spinCount);

            // The first slot becomes the sentinel; a Next.Index of -1 marks the end of the chain.
            var newIndex = _cache.AcquireIndex();
            _cache[newIndex].Next.Index = -1;

            _head.Index = newIndex;
            _tail.Index = newIndex;
        }

        /// <summary>
        /// Добавить элемент условно 
        /// </summary>
        /// <param name="condition">Условие, если условие не выполняется, то элемент не добавляется</param>
        public void Add(ConditionEditDelegate condition)
        {
            var newItem = new SyncLink();
            // Blocks inside AcquireIndex while every pool slot is in use.
            newItem.Index = _cache.AcquireIndex();
            var newNode = _cache[newItem.Index];
            newNode.Next.Index = -1;

            var tail = new SyncLink();
            var next = new SyncLink();
            var advance = new SyncLink();
            bool isAllowed;

            for (;;)
            {
                tail.SyncField= Interlocked.Read(ref _tail.SyncField);
                
                // condition sees the current last item and the new, not yet linked item, so it can
                // fill the new item or veto it. It runs again each time the loop retries.
                isAllowed = condition(_cache[tail.Index].Value, newNode.Value);
                if(!isAllowed)
                    break;

                next.SyncField = Interlocked.Read(ref _cache[tail.Index].Next.SyncField);

                // Goes on only if the tail has not moved since it was read; otherwise the loop
                // reads it again.
                if (tail.SyncField == _tail.SyncField)
                {
                    if (next.Index == -1)
                    {
                        newItem.Count = next.Count + 1;
                        if (next.SyncField != Interlocked.CompareExchange(ref _cache[tail.Index].Next.SyncField, newItem.SyncField, next.SyncField))
                            continue;
                        break;
                    }

                    // The tail lags behind a node that another Add already linked. Moving it
                    // forward lets this Add retry against the real end.
                    advance.Index = next.Index;
                    advance.Count = tail.Count + 1;
                    Interlocked.CompareExchange(ref _tail.SyncField, advance.SyncField, tail.SyncField);
                }
            }

            if (isAllowed)
            {
                advance.Index = newItem.Index;
                advance.Count = tail.Count + 1;

                // A failed exchange does no harm: it means another thread has already advanced the
                // tail past this node.
                Interlocked.CompareExchange(ref _tail.SyncField, advance.SyncField, tail.SyncField);
                _event.Set();
            }
            else
                _cache.Release(newItem.Index);
        }

        public void Take(EditDelegate editItem)
        {
            var head = new SyncLink();
            var tail= new SyncLink();
            var next = new SyncLink();

            var advance = new SyncLink();

            try
            {
                var item = default(T);
                for (;;)
                {
                    head.SyncField = Interlocked.Read(ref _head.SyncField);
                    tail.SyncField = Interlocked.Read(ref _tail.SyncField);

                    next.SyncField = Interlocked.Read(ref _cache[head.Index].Next.SyncField);

                    if (head.SyncField == _head.SyncField)
                    {
                        // Equal head and tail with no next node means the queue is empty. If a
                        // next node exists, the tail lags and is advanced first.
                        if (head.Index == tail.Index)
                        {
                            if (next.Index == -1)
                            {
                                // Sleeps until Add sets the event. The event is manual-reset; it is
                                // reset here and the queue is read again before sleeping.
                                _event.Reset();
                                head.SyncField = Interlocked.Read(ref _head.SyncField);
                                next.SyncField = Interlocked.Read(ref _cache[head.Index].Next.SyncField);
                                if (next.Index == -1 && head.SyncField == Interlocked.Read(ref _head.SyncField))
                                    _event.Wait(); //сон
                            }
                            else
                            {
                                advance.Index = next.Index;
                                advance.Count = tail.Count + 1;
                                Interlocked.CompareExchange(ref _tail.SyncField, advance.SyncField, tail.SyncField);
                            }
                        }
                        else
                        {
                            // The value is read before the exchange. Its node becomes the new
                            // sentinel, so it stays out of the pool while editItem runs, and only
                            // a later Take releases it.
                            item = _cache[next.Index].Value;
                            advance.Index = next.Index;
                            advance.Count = head.Count + 1;
                            if (head.SyncField == Interlocked.CompareExchange(ref _head.SyncField, advance.SyncField, head.SyncField))
                                break;
                        }
                    }
                }

                editItem(item);
                // Returns the old sentinel slot to the pool.
                _cache.Release(head.Index);
            }
            catch (Exception ex)
            {
                // Rethrows with the local and shared link values captured, keeping the original
                // exception as the inner one.
                throw new Exception(String.Format("head {0},{1} tail {2},{3} next {4},{5} advance {6},{7} \t_head {8},{9} _tail {10},{11}",
                    head.Index,head.Count,tail.Index,tail.Count,next.Index, next.Count,advance.Index,advance.Count,_head.Index, _head.Count, _tail.Index,_tail.Count),ex);
            }
        }
    }
}
