/*
 * Writes archive log messages through LogFileManager, each level to its own default file. Info is
 * on and Trace off by default; errors are always written, and the text delegate is invoked only
 * when a message is written.
 */
using SELRABEX.Common.Helpers;
using System;

namespace Core.Archive
{
    public class LegacyLogger : ILogger
    {
        public bool Info
        {
            get; set;
        } = true;

        public bool Trace
        {
            get; set;
        }

        public void AddInfo(Func<string> text, string fileName = "archive_info")
        {
            if (Info)
                LogFileManager.AddInfo(text.Invoke(), fileName);
        }

        public void AddTrace(Func<string> text, string fileName = "archive_trace")
        {
            if (Trace)
                LogFileManager.AddInfo(text.Invoke(), fileName);
        }

        public void AddError(Func<string> text, Exception exception = null, string fileName = "archive_error")
        {
            LogFileManager.AddError(text.Invoke(), exception, fileName);
        }

        /// <summary>
        /// The category is ignored; tracing goes to the default archive_trace file.
        /// </summary>
        public void AddTrace(Func<string> text, LogDestinationCategory category)
        {
            AddTrace(text);
        }

        public void AddError(Func<string> text, Exception exception, LogDestinationCategory category)
        {
            AddError(text, exception);
        }
    }

    public class LoggerFactory : ILoggerFactory
    {
        /// <summary>
        /// Each call returns a fresh logger with default levels.
        /// </summary>
        public ILogger CreateLogger()
        {
            return new LegacyLogger();
        }
    }
}
