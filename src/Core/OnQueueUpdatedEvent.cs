/*
 * Declares a callback signature that hands its handlers a LocalQueue instance.
 */
using SELRABEX.Common.DataStructures;
namespace Core
{
    public delegate void OnQueueUpdatedEvent(LocalQueue queue);
}
