/*
 * Interface for adding a BaseEvent; Add reports its outcome as a bool.
 */
namespace SELRABEX.Common.Helpers
{
    public interface BaseEventManager
    {
        bool Add(BaseEvent baseEvent);
    }
}
