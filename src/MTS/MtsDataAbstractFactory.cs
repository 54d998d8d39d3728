/*
 * Builds the data, logging and persistence objects that MTS robots use, and chooses the storage
 * backend for each. Signal and active-order savers follow the robot's SignalSaverType: Fake gives
 * a no-op saver, LiteDb gives a LiteDB saver, and File converts the file data into a new LiteDB
 * saver, which is returned. Any other type yields null. The worker saver makes the same move from
 * file to LiteDB based on which database files exist. GetLogger returns a new MTSManagerLogger on
 * every call, so each saver gets its own instance.
 */
using System.IO;
using SELRABEX.Common.Helpers;
using MTS.Interfaces;
using MTS.Saving;
using TA.Script;

namespace MTS
{
    public class MtsDataAbstractFactory : IMtsDataAbstractFactory
    {
        public IDataGetter GetDataGetter(MTSWorker worker)
        {
            return new WorkerHelper.UpdateDataGetters.OldSchoolDataGetter(worker);
        }

        public ILogger GetLogger()
        {
            return new MTSManagerLogger();
        }

        public IPositionDataAccess GetPositionDataAccess(int idFI, int idSubAccount)
        {
            return new PositionDataAccess(idFI, idSubAccount);
        }

        public IDataStorageAccess GetDataStorageAccess()
        {
            return new AdDataStorageAccess();
        }

        public ITradeSignalSaver GetTradeSignalSaver(IWorkerReport worker)
        {
            if (worker.SignalSaverType == SignalSaverType.Fake)
            {
                return new FakeTradeSignalSaver();
            }
            
            if (worker.SignalSaverType == SignalSaverType.File)
            {
                var fileTradeSignalSaver = new FileTradeSignalSaver(worker);
                var liteDbTradeSignalSaver  = new LiteDbTradeSignalSaver(worker, GetLogger());
                // The converted LiteDB saver is returned, so a robot marked File is served from
                // LiteDB after this call.
                fileTradeSignalSaver.ConvertTo(liteDbTradeSignalSaver);
                return liteDbTradeSignalSaver;
            }

            if (worker.SignalSaverType == SignalSaverType.LiteDb)
            {
                return new LiteDbTradeSignalSaver(worker, GetLogger());
            }
            return null;
        }

        /// <summary>
        /// Savers for new robots use LiteDB by default.
        /// </summary>
        public SignalSaverType DefaultSignalSaverType { get { return SignalSaverType.LiteDb; } }

        /// <summary>
        /// Same choice as for signal savers, kept per robot: File data is converted into LiteDB.
        /// </summary>
        public IActiveOrderSaver GetActiveOrderSaver(IWorkerReport worker)
        {
            if (worker.SignalSaverType == SignalSaverType.Fake)
            {
                return new FakeActiveOrderSaver();
            }

            if (worker.SignalSaverType == SignalSaverType.File)
            {
                var fileActiveOrderSaver = new FileActiveOrderSaver(worker.StrategyName); 
                var liteDbActiveOrderSaver = new LiteDbActiveOrderSaver(worker.StrategyName, worker.MTSID, GetLogger());
                fileActiveOrderSaver.ConvertTo(liteDbActiveOrderSaver);
                return liteDbActiveOrderSaver;
            }

            if (worker.SignalSaverType == SignalSaverType.LiteDb)
            {
                return new LiteDbActiveOrderSaver(worker.StrategyName, worker.MTSID, GetLogger());
            }

            return null;
        }

        public IWorkerSaver GetWorkerSaver()
        {
            // ApplicationPaths.MTS is concatenated directly, so it must end with a path separator.
            string mtsesAtWorkDb = ApplicationPaths.MTS + "MtsesAtWork.DB";
            string mtsesAtWorkrdb = ApplicationPaths.MTS + "MtsesAtWork.rdb";
            //Проверить по старому - и конвертировать
            if (File.Exists(mtsesAtWorkDb))
            {
                var fileWorkerSaver = new FileWorkerSaver();
                var liteDbWorkerSaver = new LiteDbWorkerSaver(GetLogger());
                fileWorkerSaver.ConvertTo(liteDbWorkerSaver);

                return liteDbWorkerSaver;
            }
            else
            {
                var liteDbWorkerSaver = new LiteDbWorkerSaver(GetLogger());
                // Without the database file, the saver's table is emptied so it starts with no
                // workers.
                if (!File.Exists(mtsesAtWorkrdb)) // Если файл базы не существует, то надо почистить таблицу.
                {
                    liteDbWorkerSaver.ClearAllItems();
                }
                return liteDbWorkerSaver;
            }
        }
    }
}
