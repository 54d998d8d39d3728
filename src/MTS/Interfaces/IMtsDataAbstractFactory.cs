/*
 * An abstract factory that supplies a worker's data getter, logger, storage access and savers.
 * Position access is created per idFI and idSubAccount pair, signal and order savers per worker,
 * and it names a default signal saver kind.
 */
using TA.Script;
using MTS.Saving;

namespace MTS.Interfaces
{
    public interface IMtsDataAbstractFactory
    {
        IDataGetter GetDataGetter(MTSWorker worker);
        ILogger GetLogger();
        IPositionDataAccess GetPositionDataAccess(int idFI, int idSubAccount);
        IDataStorageAccess GetDataStorageAccess();
        ITradeSignalSaver GetTradeSignalSaver(IWorkerReport worker);
        IActiveOrderSaver GetActiveOrderSaver(IWorkerReport worker);
        IWorkerSaver GetWorkerSaver();

        SignalSaverType DefaultSignalSaverType { get; }
    }
}
