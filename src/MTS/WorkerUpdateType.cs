/*
 * Each value is a distinct power of two from 2 to 128, so values combine with bitwise OR and can
 * be tested one by one.
 */
namespace MTS
{
    public enum WorkerUpdateType
    {
        Position = 2,
        Parameters = 4,
        LimitParameters = 8,
        StopRules = 16,
        TimePeriods = 32,
        ReportType = 64,
        ArchiveState = 128,
    }
}
