/*
 * Long or short filter; All equals None (0), so the two cannot be told apart at runtime.
 */
namespace GUI
{
    public enum LongShortFilterType
    {
        None = 0,
        Long = 1,
        Short = 2,
        All = None
    }
}
