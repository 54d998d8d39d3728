/*
 * Raised after a filter changes, passing the value it had before.
 */
namespace GUI
{
    public delegate void FilterChangedEvent(Filter previousValue);
}
