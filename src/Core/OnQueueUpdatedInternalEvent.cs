/*
 * Declares a callback signature that passes an OrderBookClient to its handlers.
 */
using SELRABEX.Common.DataStructures;

namespace Core {
    public delegate void OnQueueUpdatedInternalEvent(OrderBookClient queue);
}
