/*
 * Builds and caches a trading report from the worker's open and close trades, and exposes profit,
 * average price and system money read from it. The cached report is built lazily under a lock by
 * RebuildReport, which first makes sure a commission calculator exists, then runs a
 * Signal4ReportGenerator and a ReportDraft over the trades. ProcessSignal instead feeds one signal
 * to the kept generator and updates the cached report in place. Reset drops the cache so that the
 * next read rebuilds it.
 */
namespace MTS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TA.Script;

    public class ReportProcessor
    {
        /// <summary>
        /// Created once by Prepare from the MTS parameters and reused by every rebuild afterwards.
        /// </summary>
        protected CommissionCalculator commCalculator;
        /// <summary>
        /// Serializes every rebuild and replacement of currentReport.
        /// </summary>
        private readonly object currentReportLocker = new object();
        private BuildReportResult currentReport;
        private double startCapital;
        private IWorkerReport workerReport;
        private IParametersOfMTS parametersOfMts;
        /// <summary>
        /// Generator for the worker's own ReportType, kept so ProcessSignal can add signals to it
        /// instead of regenerating everything; rebuilds for another type do not replace it.
        /// </summary>
        private Signal4ReportGenerator signalReportGenerator;

        public double ProfitLoss => this.CurrentReport.ReportDraft.sumPL;

        public double ProfitLossAfterCommission => this.CurrentReport.ReportDraft.sumPLAfterCommission;

        public double AveragePrice => (double)this.CurrentReport.ReportAveragePrice.GetValueOrDefault();

        internal void SetStartCapital(double startCapital)
        {
            this.startCapital = startCapital;
        }

        /// <summary>
        /// Missing report system money counts as zero; for example, start capital 1000, no system
        /// money and 50 profit after commission give 1050.
        /// </summary>
        public double SystemMoney => startCapital + (double)this.CurrentReport.SystemMoney.GetValueOrDefault() + ProfitLossAfterCommission;

        public bool NeedCurrentReport
        {
            get
            {
                // In test mode with L4 limits a report is needed even before one is cached;
                // otherwise only once one exists.
                if (workerReport.IsTest && parametersOfMts.LimitType == LimitsControl.L4)
                {
                    return true;
                }

                return (this.currentReport != null);
            }
        }

        public bool Invalid
        {
            get { return signalReportGenerator != null && signalReportGenerator.Invalid; }
        }

        public BuildReportResult CurrentReport
        {
            get
            {
                // Checked again inside the lock so that two threads arriving together do not both
                // rebuild.
                if (currentReport == null)
                {
                    lock (currentReportLocker)
                    {
                        if (currentReport != null)
                            return currentReport;

                        currentReport = RebuildReport();
                    }
                }

                return currentReport;
            }
        }

        public BuildReportResult CurrentReportFullRebuilded
        {
            get
            {
                lock (currentReportLocker)
                {
                    // A full rebuild makes ReportDraft.Prepare receive false for its second
                    // argument even in test mode, and it replaces the cache.
                    currentReport = RebuildReport(true);
                    return this.currentReport;
                }
            }
        }

        public void RebuildCurrentReport()
        {
            lock (currentReportLocker)
            {
                this.currentReport = RebuildReport();
            }
        }

        public BuildReportResult GenerateReport(ReportType reportType)
        {
            // Returns a report for any type without touching the cache.
            lock (currentReportLocker)
                return RebuildReport(true, reportType);
        }

        public ReportProcessor(IWorkerReport workerReport, IParametersOfMTS parametersOfMts)
        {
            this.workerReport = workerReport;
            this.parametersOfMts = parametersOfMts;
        }

        private BuildReportResult RebuildReport(bool fullRebuild = false, ReportType? reportType = null)
        {
            this.Prepare();

            if (reportType==null)
            {
                reportType = this.workerReport.ReportType;
            }

            var generator = new Signal4ReportGenerator(reportType.Value, this.workerReport.OpenTrades, this.workerReport.CloseTrades, commCalculator, this.workerReport.WorkingTimeframe);
            if (reportType.Value.Equals(this.workerReport.ReportType))
            {
                signalReportGenerator = generator;
            }
            var res = generator.GetTradesUnited(this.workerReport.IsReal);
            var rd = new ReportDraft(this.workerReport.StartCapital);
            // The second argument is true only for a non-full rebuild while the worker is in test
            // mode.
            var constraintsResult = rd.Prepare(res.Pairs, !fullRebuild && this.workerReport.IsTest);
            return new BuildReportResult(res, rd, constraintsResult);
        }

        internal void ProcessSignal(SignalPoint signal)
        {
            this.Prepare();
            var openTrades = this.workerReport.OpenTrades;
            var closeTrades = this.workerReport.CloseTrades;
            // With no generator yet, one is built from the current trade collections instead of
            // adding the signal.
            if (signalReportGenerator == null)
            {
                signalReportGenerator = new Signal4ReportGenerator(this.workerReport.ReportType, openTrades, closeTrades, commCalculator, this.workerReport.WorkingTimeframe);
            }
            else
            {
                signalReportGenerator.AddSignal(signal);

                // The last open and last close entries get the operation ID of the first item in
                // their list, keyed by the entry's key.
                if (openTrades.Count > 0)
                {
                    var operationItem = openTrades.Last();
                    signalReportGenerator.UpdateOperationId(operationItem.Key, operationItem.Value.First().OperationID);
                }
                if (closeTrades.Count > 0)
                {
                    var operationItem = closeTrades.Last();
                    signalReportGenerator.UpdateOperationId(operationItem.Key, operationItem.Value.First().OperationID);
                }
            }

            var res = signalReportGenerator.GetTradesUnited(this.workerReport.IsReal);
            var rd = new ReportDraft(this.workerReport.StartCapital);
            var constraintsResult = rd.Prepare(res.Pairs, this.workerReport.IsTest);
            // Updates the cached report in place, so a report must already be cached when this
            // runs.
            this.currentReport.Update(res, rd, constraintsResult);
        }

        private void Prepare()
        {
            if (commCalculator == null)
            {
                this.commCalculator = new CommissionCalculator(parametersOfMts.CommissionType, parametersOfMts.Commission, parametersOfMts.RepoCommission);
            }
        }

        internal Dictionary<Int64, Signal4Report> GetTrades()
        {
            return this.CurrentReport.Trades;
        }

        internal void Reset()
        {
            // The next CurrentReport read rebuilds; the generator and commission calculator are
            // kept.
            this.currentReport = null;
        }
    }
}
