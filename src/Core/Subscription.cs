/*
 * Holds a reference count for one subscription key as an immutable value. Add and Release return
 * new copies, so callers must store the result.
 */
using SELRABEX.Common.Helpers;

namespace Core
{
    public struct Subscription
    {
        public SubscriptionKey SubscribtionKey { get; private set; }
        public int ReferenceCount { get; private set; }

        /// <summary>
        /// Count and changes default to 2: new gives 2, Add gives 4, Release brings it back to 2.
        /// </summary>
        public Subscription(SubscriptionKey subscribtionKey, int referenceCount = 2)
        {
            SubscribtionKey = subscribtionKey;
            ReferenceCount = referenceCount;
        }

        public Subscription Add(int delta = 2)
        {
            return new Subscription(SubscribtionKey, ReferenceCount + delta);
        }
        public Subscription Release(int delta = 2)
        {
            return new Subscription(SubscribtionKey, ReferenceCount - delta);
        }
    }
}
