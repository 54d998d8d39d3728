/*
 * Adapts the chat's ILog calls to the program's LogFileManager, passing each one straight through.
 */
using System;
using LordaRex.Infrastructure;
using SELRABEX.Common.Helpers;

namespace LordaRex
{
    /// <summary>
    /// The chat's log, written through the program's LogFileManager ("info" and "error" files).
    /// </summary>
    public class ChatLog : ILog
    {
        public void Info(string info)
        {
            LogFileManager.AddInfo(info);
        }

        public void Info(string format, params object[] args)
        {
            // Formatted info is written under the name "info". The plain overload above passes no
            // name.
            LogFileManager.AddInfoFormat("info", format, args);
        }

        public void Error(string error, Exception exception)
        {
            LogFileManager.AddError(error, exception);
        }

        public void Error(Exception exception, string format, params object[] args)
        {
            LogFileManager.AddError("error", exception, format, args);
        }

        public void Error(Exception e)
        {
            // The exception's own message is used as the log text.
            LogFileManager.AddError(e.Message, e);
        }
    }
}
