/*
 * Logging contract: messages with an optional category, initiator and strategy id, object dumps,
 * file entries with an exception, and per-strategy robot files named robotInfo by default.
 */
using System;
using SELRABEX.Common.DataStructures;

namespace MTS
{
    /// <summary>
    /// Класс, ответственный за логгирование медоту GetSignal
    /// </summary>
    public interface ILogger
    {     
        void LogToMessages(string msg, int mtsid = 0);
        void LogToMessages(string msg, RobotMessageCategory category, RobotMessageInitiator initiator, int mtsid = 0);

        void LogObject(object obj);     
        void LogToFile(string msg, Exception ex);
        void LogRobotFile(string msg, string strategyName, string fileName = "robotInfo");
    }
}
