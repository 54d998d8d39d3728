/*
 * Holds the stored outcome of one optimization test run (algorithm name, test id, hash, result,
 * report text and date span) behind the IWorkerReport contract used for live workers. Only these
 * stored values carry data. The rest of the interface answers with fixed zero, empty, false or
 * null values, and its setters discard their input, so callers see a report that never trades or
 * runs.
 */
using System;
using System.Collections.Generic;
using TA;
using TA.Script;

namespace MTS.Reports
{
    [Serializable]
    public class SaverObject : IWorkerReport
    {
		private object updateLocker = new object();

        public string AlgorithmName { get; set; }
        public int TestId { get; set; }

        public string HashCode { get; set; }

        public OptimizationResult Result { get; set; }

        public string ReportString { get; set; }

        /// <summary>
        /// Mirrors AlgorithmName; the setter exists for the interface and ignores the value, so
        /// renaming must go through AlgorithmName.
        /// </summary>
        public string StrategyName { get { return AlgorithmName; } set { } }

        public string ItemName { get { return AlgorithmName; } }

        /// <summary>
        /// Mirrors TestId; assigning MTSID has no effect.
        /// </summary>
        public int MTSID { get { return TestId; } set { } }

        public bool IsReal { get { return false; } }
        public bool IsAdviser { get { return false; } }

        public bool IsTest { get { return false; } }

        public int IdSubAccount { get { return 0; } }

        public string Account { get { return String.Empty; } set { } }


        public double AveragePrice { get { return 0; } }

        public int CurrentPosition { get { return 0; } }

        public WorkingStates StateOfWork { get { return WorkingStates.NotWorking; } }

        public AdsSecurity TradingSecurity { get { return null; } }

        /// <summary>
        /// The optional result argument is ignored, and the text stored in the ReportString
        /// property is returned as is.
        /// </summary>
        string IWorkerReport.ReportString(OptimizationResult result = null)
        {
            return ReportString;
        }

        public Dictionary<long, Signal4Report> GetTrades()
        {
            return null;
        }

        public DateTime GetSignals(System.Collections.Generic.IList<SignalPoint> signals, DateTime lastupdate, bool open = true)
        {
            return DateTime.MinValue;
        }


        public System.Collections.Generic.IList<SignalPoint> GetSignals(DateTime @from, DateTime to)
        {
            return new List<SignalPoint>();
        }


        public double StartCapital { get; set; }

        public event Action<IWorkerReport> StateChanged;


        public DateTime LastActivity { get { return DateTime.MinValue; } set { } }

        public DateTime LastClosedPoint
        {
            get { return DateTime.MinValue; }
            set { }
        }

        public DateTime StartTime { get; set; }

        public bool HasNeverStarted { get { return false; } }

        public double ProfitLoss { get { return 0; } }

        public int WorkingTimeframe { get; set; }

        public int IdFi { get; set; }

        public int TimeIntervalId { get; set; }

        public int TemplateId { get; set; }

        /// <summary>
        /// Counts calendar days inclusively by truncating the span to whole days and adding one. A
        /// StartTime at midnight and a LastTime two and a half days later give 2 + 1 = 3, and a
        /// LastTime earlier than StartTime gives one or less.
        /// </summary>
        public int TotalDays { get { return (int)LastTime.Subtract(StartTime).TotalDays + 1; } }

        public DateTime LastTime { get; set; }


        public Saving.SignalSaverType SignalSaverType { get; set; }

        public double MaxLong { get; set; }
        public double MinShort { get; set; }


        public LimitsControl LimitType { get; set; }


        public bool WasWorking { get { return false; } }


        public string GetTimeFrameName()
        {
            return String.Empty;
        }

        public string GetSecurityCodeWithTimeframeName()
        {
            return String.Empty;
        }

        public BuildReportResult GenerateReport(ReportType? reportType)
        {
            return null;
        }


        public string SymbolObject { get { return String.Empty; } }


        /// <summary>
        /// A new empty list is built on every read, so anything added to the returned collection is
        /// lost; the same holds for CloseTrades and CurrentReport.
        /// </summary>
        public SortedList<int, List<PseudoTrade>> OpenTrades
        {
            get
            {
                return new SortedList<int, List<PseudoTrade>>();
            }
        }

        public SortedList<int, List<PseudoTrade>> CloseTrades
        {
            get
            {
                return new SortedList<int, List<PseudoTrade>>();
            }
        }


        public BuildReportResult CurrentReport
        {
            get
            {
                return new BuildReportResult();
            }
        }

        /// <summary>
        /// Returns the single lock object created with this instance, so callers locking on it from
        /// different threads share the same monitor.
        /// </summary>
        public object UpdateLocker
        {
            get { return updateLocker; }
        }


        public double ProfitLossAfterCommission
        {
            get
            {
                return 0;
            }
        }


        public double VirtualProfitLoss
        {
            get
            {
                return 0;
            }
        }


        public ReportType ReportType
        {
            get
            {
                return ReportType.NotSpecified;
            }
        }


        public string StrategyPseudonym
        {
            get
            {
                return String.Empty;
            }
        }
    }
}
