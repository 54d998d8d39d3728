/*
 * Report manager contract: adding, loading, saving and removing strategy and optimization reports,
 * looking up a report by strategy id, refreshing and updating reports from workers, drawing equity
 * and signal charts, updating indicators, and exposing a closing flag and an action runner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TA;
using TA.Script;

namespace MTS
{
    /// <summary>
    /// Менеджер отчетов для инстанса MTS менеджера
    /// </summary>
    public interface IReportsManager
    {
        void AddMTSReport(IMTSReport report);
        /// <summary>
        /// Unlike the overload above, takes a worker and returns a Form; linkParent defaults to 0.
        /// </summary>
        Form AddMTSReport(MTSWorker mts, int linkParent = 0);
        void LoadReport(IMTSReport report);
        void LoadOptimization();
        void SaveReport(IMTSReport report);
        void SaveOptimization(IWorkerReport workerReport, OptimizationResult result);
        void RemoveMTSReport(IMTSReport report);

        IMTSReport GetMTSReport(int mtsId);
        void RemoveOptimizationReport(IOptimizationReport report);
        void RefreshReports(IList<IWorkerReport> list);
        void UpdateReports(MTSWorker worker);
        void DrawEquityChart(IMTSReport mtsReport);
        void DrawSignalsChart(IMTSReport mtsReport);
        Action<Action> ExecWithInvoke { get; }
        bool Closing { get;  }
        void UpdateIndicators(int mtsId, int idfi, System.Collections.ObjectModel.ReadOnlyCollection<IndicatorToDraw> readOnlyCollection);
    }
}
