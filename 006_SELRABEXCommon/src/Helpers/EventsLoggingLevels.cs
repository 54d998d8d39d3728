namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Note the order: 0 logs everything and 1 logs nothing, so a default (zero) value means full
    /// logging, not silence.
    /// </summary>
    public enum EventsLoggingLevels
    {
        All = 0,
        Nothing = 1,
        ErrorsOnly = 2,
    }
}
