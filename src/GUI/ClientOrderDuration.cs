/*
 * Order lifetime choice: today, a month, or some other duration.
 */
namespace GUI
{
    public enum ClientOrderDuration
    {
        Today,
        Month,
        Other
    }
}
