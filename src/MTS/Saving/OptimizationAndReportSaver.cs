/*
 * Both public methods copy figures from their sources into a flat save object and pass it to
 * Write, which creates the folder if needed and overwrites the target file. SaveReport takes
 * everything from the worker's rebuilt full report and its test settings. SaveOptimizationResult
 * combines the optimization result, the strategy item, the run parameters and the template. In
 * both, the stored hash is the source object's GetHashCode as invariant text, and it is null when
 * the item or its source is null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using MTS.BatchOptimization;
using MTS.Reports;
using TA;
using TA.Script;

namespace MTS.Saving
{
    /// <summary>
    /// Writes the results of the batch runs: a test report as a TestSaveObject (.rep) and an
    /// optimization as a SaverObject (.optim), both with the binary formatter the classes are
    /// marked for.
    /// </summary>
    public static class OptimizationAndReportSaver
    {
        /// <summary>
        /// The figures of the worker's full report; the equity curve goes as "time=value" pairs.
        /// </summary>
        public static void SaveReport(MTSWorkerTesting report, string path)
        {
            var draft = report.CurrentReportFullRebuilded.ReportDraft;
            // ProfitablePercent is guarded against zero trades: with no trades it is 0, and 12
            // profitable out of 40 gives 100.0 * 12 / 40 = 30. Each equity point becomes its time
            // as yyyyMMddHHmmss, an equals sign and the value in invariant culture, such as
            // 1050.5. The points are joined by semicolons.
            var saveObject = new TestSaveObject
            {
                DrawDown = draft.maxDDpercent,
                Return = draft.yieldPercent,
                DealsCount = draft.getTradesCount(ReportTradesDirections.All),
                ProfitFactor = draft.profitFactor,
                Winning = draft.getSPL(ReportTradesDirections.Profit),
                ProfitablePercent = draft.getTradesCount(ReportTradesDirections.All) == 0 ? 0
                    : 100.0 * draft.getTradesCount(ReportTradesDirections.Profit) / draft.getTradesCount(ReportTradesDirections.All),
                AverPercentProfit = draft.profitAveragePercent,
                EquityStr = string.Join(";", draft.EquityDic.Select(e => string.Format(CultureInfo.InvariantCulture, "{0:yyyyMMddHHmmss}={1}", e.Key, e.Value))),
                AlgorithmHash = report.Item?.Source?.GetHashCode().ToString(CultureInfo.InvariantCulture),
                Limit = report.MaxLong,
                LastDate = report.LastTime,
                Commission = report.Commission,
                CommissionType = (int)report.CommissionType,
                RepoCommission = report.RepoCommission,
                StartCapital = report.StartCapital
            };
            Write(path, saveObject);
        }

        /// <summary>
        /// The optimization result with the strategy it was run for and the worker's test settings.
        /// </summary>
        public static void SaveOptimizationResult(IWorkerReport workerReport, OptimizationResult result, MTSItem mtsItem, string path,
            IParametersOfMTS parameters, OptimizationTemplate template)
        {
            // AlgorithmName takes the item's strategy name and falls back to the report's name
            // when mtsItem or its name is null.
            var saveObject = new SaverObject
            {
                AlgorithmName = mtsItem?.StrategyName ?? workerReport.StrategyName,
                HashCode = mtsItem?.Source?.GetHashCode().ToString(CultureInfo.InvariantCulture),
                Result = result,
                ReportString = workerReport.ReportString(result),
                StartTime = parameters.HistoryStart,
                LastTime = parameters.HistoryEnd,
                StartCapital = parameters.StartCapital,
                MaxLong = parameters.MaxLong,
                MinShort = parameters.MinShort,
                LimitType = parameters.LimitType,
                IdFi = template.IdFi,
                WorkingTimeframe = template.TimeFrameIntParam,
                TimeIntervalId = template.TimeIntervalId,
                TemplateId = template.TemplateId
            };
            Write(path, saveObject);
        }

        private static void Write(string path, object saveObject)
        {
            string dir = Path.GetDirectoryName(path);
            // An empty directory part means a bare file name in the current folder, so no folder
            // is created.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                // A new BinaryFormatter is used for each call, and every object in the graph,
                // including the nested result, must be marked serializable.
                new BinaryFormatter().Serialize(stream, saveObject);
            }
        }
    }
}
