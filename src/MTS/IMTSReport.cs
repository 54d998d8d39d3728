/*
 * Report view contract for one strategy id: SetupSources wires the worker report, parameters,
 * driver and progress, alongside refresh, caption, data update and summary clearing.
 */
using TA;
using MTS.Parameters;

namespace MTS
{
    public interface IMTSReport:IReportControl
    {
        void DoActualRefresh();
        void TryToRefresh();
        int MTSID { get; set; }
        void MarkForRefresh();
        void UpdateCaption();
        bool UpdateData(bool clearTrades, bool stopProgress = false);

        void SetupSources(int mtsID, IWorkerReport workerReport, IParametersOfMTS mtsParams,
                            IMTSDriver driver, IProgress progress, bool checkTheSame = false);
        void ClearSummary(bool clearSourceCode = true);

        IWorkerReport GetWorkerReport();  
    }
}
