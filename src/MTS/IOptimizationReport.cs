/*
 * Optimization report view that binds to a worker report and driver, with an optional result or
 * file name.
 */
using TA;

namespace MTS
{
    public interface IOptimizationReport : IReportControl
    {
        void SetupSources(IWorkerReport mts, IMTSDriver driver, OptimizationResult result = null, string fileName = null);
        bool ProgressIndication { get; set; }
    }
}
