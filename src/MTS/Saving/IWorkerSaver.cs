/*
 * Declares worker saver kinds, which repeat SignalSaverType member for member, and a contract for
 * storing MTSWorker objects. It covers adding one or many workers, removing, reading all, and
 * updating. Besides UpdateWorker, separate methods update single aspects such as state,
 * parameters, limits, stop rules, report type and time periods.
 */
using System.Collections.Generic;
using TA.Script;

namespace MTS.Saving
{
    public enum WorkerSaverType
    {
        Fake,
        Report,
        File,
        LiteDb,
        SqlServer,
    }

    public interface IWorkerSaver : IBaseSaver<IWorkerSaver>
    {
        string FileName { get; }

        WorkerSaverType SaverType { get; }

        List<MTSWorker> GetAllWorkers();

        void AddWorkers(List<MTSWorker> workers);

        void AddWorker(MTSWorker worker);

        void RemoveWorker(MTSWorker worker);

        // методы обновления остальных данных
        void UpdateWorker(MTSWorker worker);
        /// <summary>
        /// Each narrower update still takes the whole worker object.
        /// </summary>
        void UpdateWorkerStateOfWork(MTSWorker worker);
        void UpdateWorkerParameters(MTSWorker worker);
        void UpdateWorkerLimitParameters(MTSWorker worker);
        void UpdateWorkerStopRules(MTSWorker worker);
        void UpdateWorkerReportType(MTSWorker worker);
        void UpdateWorkerTimePeriods(MTSWorker mTSWorker);

        /// <summary>
        /// Global variables are written as one list but read back by a single MTS id.
        /// </summary>
        void CreateUpdateGlobalVars(List<AdsPropertyStr> globalVars);
        List<AdsPropertyStr> GetGlobalVars(int mtsId);
    }
}
