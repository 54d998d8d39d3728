/*
 * Counts outstanding history requests and runs a callback once the last one is released. AddRef
 * records requests before Start. Start commits them and either runs the callback at once, when
 * none are outstanding, or stores it for the Release that brings the count to zero. All counters
 * change under one lock.
 */
using System;
using System.Threading;

namespace Core
{
    public class HistoryConsumerJoin<TControl> where TControl : class
    {
        int reqired; int registred;
        long requestId;
        public long RequestId
        {
            get
            {
                return Interlocked.Read(ref requestId);
            }
            protected set
            {
                // Only raises requestId: the loop retries the compare-and-swap until it succeeds
                // or the stored value is already at least value, so an older id arriving late
                // never lowers it.
                for(var wr = Interlocked.Read(ref requestId); wr < value && wr != Interlocked.CompareExchange(ref requestId, value, wr);
                    wr = Interlocked.Read(ref requestId)) ;
            }
        }
        object @lock;

        Action<int, TControl> Update;

        public void AddRef()
        {
            lock (@lock)
            {
                ++reqired;
            }
        }
        public void Release(int requestId, TControl control)
        {
            lock (@lock)
            {
                RequestId = requestId;
                if (reqired > 0)
                {
                    registred += reqired;
                    reqired = 0;
                }
                // Example: two AddRef calls, then Start, store the callback; releases with ids 5
                // then 7 bring the count to zero and call it with 7.
                if (--registred == 0 && Update != null && control != null)
                {
                    Update((int)RequestId,control);
                }
            }
        }

        public void Start(Action<int,TControl> update, TControl control)
        {
            lock (@lock)
            {
                if ((registred += reqired ) == 0)
                {
                    if (update != null && control != null)
                    {
                        update((int)RequestId,control);
                    }
                }
                else
                {
                    Update = update;
                }
                reqired = 0;
            }
        }

        public HistoryConsumerJoin()
        {
            @lock = new object();
            RequestId = 0L;
            reqired = registred = 0;
            Update = null;
        }
    }
}
