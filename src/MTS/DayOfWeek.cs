/*
 * Weekday bit flags that combine with bitwise OR; All is every day.
 */
namespace MTS
{
    public enum DayOfWeek
    {
        Monday    = 0x1,
        Tuesday   = 0x2,
        Wednesday = 0x4, 
        Thursday  = 0x8, 
        Friday    = 0x10, 
        Saturday  = 0x20, 
        Sunday    = 0x40,
        All       = 0x7F
    }
}
