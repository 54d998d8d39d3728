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
        /// <summary>
        /// Levels of the Logger: an event is logged at Error, Info or Trace; the logger's own level
        /// Trace (= All, Full) logs all of them, Info (= Debug) errors and info, Error only errors.
        /// </summary>
        Error = ErrorsOnly,
        Info = 3,
        Debug = Info,
        Trace = All,
        Full = All,
    }
}
