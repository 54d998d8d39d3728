using System;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Which log a record goes to.
    /// </summary>
    public enum LogDestinationCategory
    {
        Error,
        Trace
    }

    /// <summary>
    /// Log of the archive data providers; the text is built only when the record is written.
    /// </summary>
    public interface ILogger
    {
        void AddTrace(Func<string> text, LogDestinationCategory category);
        void AddError(Func<string> text, Exception exception, LogDestinationCategory category);
    }
}
