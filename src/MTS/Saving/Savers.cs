/*
 * Factories that pick where workers, trade signals and active orders are persisted, moving data
 * from file storage into LiteDB when file storage is found or configured.
 */
using SELRABEX.Common.DataStructures.Structures;
using SELRABEX.Common.Helpers;
using System;
using System.IO;

namespace MTS.Saving
{
    public static class WorkerSaverFactory
    {
        public static IWorkerSaver GetSaver(ILogger logger)
        {
            // Both file names are appended straight to the MTS folder path, so that path must
            // already end with a separator.
            var mtsDb = ApplicationPaths.MTS + "MtsesAtWork.DB";
            var mtsRdb = ApplicationPaths.MTS + "MtsesAtWork.rdb";
            // A leftover MtsesAtWork.DB file means file-based data exists; it is converted into
            // the LiteDB saver before that saver is returned.
            if (File.Exists(mtsDb))
            {
                var fileSaver = new FileWorkerSaver();
                var dbSaver = new LiteDbWorkerSaver(logger);
                fileSaver.ConvertTo(dbSaver);
                return dbSaver;
            }
            else
            {
                var dbSaver = new LiteDbWorkerSaver(logger);
                // Without the .rdb file, every stored worker item is cleared before use.
                if (!File.Exists(mtsRdb))
                    dbSaver.ClearAllItems();
                return dbSaver;
            }
        }
    }

    public static class TradeSignalSaverFactory
    {
        public static ITradeSignalSaver GetSaver(IWorkerReport worker, ILogger logger)
        {
            switch (worker.SignalSaverType)
            {
                case SignalSaverType.None:
                    return new FakeTradeSignalSaver();
                // The File setting still yields a LiteDB saver, after copying the file-stored
                // signals into it on each call.
                case SignalSaverType.File:
                    var fileSaver = new FileTradeSignalSaver(worker);
                    var dbSaver = new LiteDbTradeSignalSaver(worker, logger);
                    fileSaver.ConvertTo(dbSaver);
                    return dbSaver;
                case SignalSaverType.LiteDb:
                    return new LiteDbTradeSignalSaver(worker, logger);
                default:
                    // An unknown saver type returns null, which callers must check.
                    return null;
            }
        }
    }

    public static class ActiveOrderSaverFactory
    {
        public static IActiveOrderSaver GetSaver(IWorkerReport worker, ILogger logger)
        {
            switch (worker.SignalSaverType)
            {
                case SignalSaverType.None:
                    return new FakeActiveOrderSaver();
                case SignalSaverType.File:
                    var fileSaver = new FileActiveOrderSaver(worker.StrategyName);
                    var dbSaver = new LiteDbActiveOrderSaver(worker.StrategyName, logger);
                    fileSaver.ConvertTo(dbSaver);
                    return dbSaver;
                case SignalSaverType.LiteDb:
                    return new LiteDbActiveOrderSaver(worker.StrategyName, logger);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Logging sink passed to the LiteDB savers; mtsid defaults to 0 when no worker id is given.
    /// </summary>
    public interface ILogger
    {
        void LogToMessages(string msg, int mtsid = 0);

        void LogToFile(string msg, Exception ex);
    }
}
