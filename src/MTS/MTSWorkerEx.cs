/*
 * Holds test and optimization progress in a plain data class and forwards ILogger calls to the
 * MTSManager singleton and to LogFileManager. The logger keeps no state of its own: each call goes
 * straight to one of those two targets. The short LogToMessages overload logs with the Info
 * category and the MTSManager initiator, while the long one passes category and initiator through
 * unchanged.
 */
namespace MTS
{
    using System;
    
    using TA;
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;

    /// <summary>
    /// The constructor copies each argument into the field of the same meaning; by default
    /// optimization is false and its text is empty.
    /// </summary>
    public class UpdateTestProgress
    {
        public MTSWorker MTS;
        public ProgressState State;
        public int IndexTest, MaxTest;
        public Exception Error;
        public int IndexOptimize, MaxOptimize;
        public bool Optimization;
        public string OptimizationText;

        public UpdateTestProgress(MTSWorker mts, ProgressState state, int indexTest, int maxTest, int indexOptimize, int maxOptimize, Exception error,
            bool optimization = false, string optimizationText = "")
        {
            MTS = mts;
            State = state;
            IndexTest = indexTest;
            MaxTest = maxTest;
            IndexOptimize = indexOptimize;
            MaxOptimize = maxOptimize;
            Error = error;
            Optimization = optimization;
            OptimizationText = optimizationText;
        }
    }
    
    public class MTSManagerLogger: ILogger
    {
        public void LogToMessages(string msg, int mtsid = 0)
        {
            MTSManager.Instance.LogIt(msg, RobotMessageCategory.Info, RobotMessageInitiator.MTSManager, mtsid);
        }

        public void LogToMessages(string msg, RobotMessageCategory category, RobotMessageInitiator initiator, int mtsid=0)
        {
            MTSManager.Instance.LogIt(msg, category, initiator, mtsid);
        }

        public void LogObject(object obj)
        {
            MTSManager.Instance.LogObject(obj);
        }

        public void LogToFile(string msg, Exception ex)
        {
            LogFileManager.AddError(msg, null, "error");
        }

        /// <summary>
        /// A null strategyName becomes an empty string, so the entry reads "Robot: \t, msg: ..."
        /// and goes to fileName, which is robotInfo by default.
        /// </summary>
        public void LogRobotFile(string msg, string strategyName, string fileName= "robotInfo")
        {
            // Robot entries are written only at the Full logging level; at any other level the
            // call does nothing.
            if (LogFileManager.Instance.LoggingLevel == EventsLoggingLevels.Full)
            {
                LogFileManager.AddInfo($"Robot: {strategyName ?? string.Empty}\t, msg: {msg}", fileName);
            }
        }
    }
}
