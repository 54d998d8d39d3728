/*
 * Logging contract: Info writes plain or formatted text, while each Error overload takes an
 * Exception.
 */
using System;

namespace LordaRex.Infrastructure
{
    public interface ILog
    {
        void Info(string info);

        void Info(string format, params object[] args);

        void Error(string error, Exception exception);

        void Error(Exception exception, string format, params object[] args);

        void Error(Exception e);
    }
}
