/*
 * A read-mostly view of a trading worker for reporting. It exposes identity, mode flags, position,
 * profit figures, timing and trade collections, plus methods that produce report strings and
 * reports. A few members are settable, such as MTSID, Account, StartCapital, the time stamps and
 * SignalSaverType, so holders of the interface can change them. StateChanged passes the same
 * report object to each listener, so a handler reads StateOfWork from it.
 */
using System;
using System.Collections.Generic;
using TA;
using TA.Script;

namespace MTS
{
    public interface IWorkerReport
    {
        string StrategyName { get; }
        string StrategyPseudonym { get; }
        string ItemName { get; }
        int MTSID { get; set; }
        bool IsReal { get; }
        bool IsAdviser { get; }
        bool IsTest { get; }
        int IdSubAccount { get; }
        /// <summary>
        /// A plain object, which is the kind the C# lock statement takes.
        /// </summary>
        object UpdateLocker { get; }
        string Account { get; set; }
        double AveragePrice { get; }
        int CurrentPosition { get; }
        WorkingStates StateOfWork { get; }
        event Action<IWorkerReport> StateChanged;
        bool WasWorking { get;}
        AdsSecurity TradingSecurity { get; }
        string ReportString(OptimizationResult result = null);
        Dictionary<long, Signal4Report> GetTrades();
        /// <summary>
        /// The two overloads differ in shape: this one fills a list the caller supplies and returns
        /// a DateTime, while the other returns a list for a from and to range.
        /// </summary>
        DateTime GetSignals(IList<SignalPoint> signals, DateTime lastupdate, bool open = true);
        IList<SignalPoint> GetSignals(DateTime from, DateTime to);
        double StartCapital { get; set; }
        DateTime LastActivity { get; set; }
        DateTime LastClosedPoint { get; set; }
        DateTime StartTime { get; set; }
        bool HasNeverStarted { get; }
        double ProfitLoss { get; }
        double ProfitLossAfterCommission { get; }
        double VirtualProfitLoss { get; }
        int WorkingTimeframe { get; }
        string GetTimeFrameName();
        string GetSecurityCodeWithTimeframeName();
        string SymbolObject { get; }
        int IdFi { get; }
        int TotalDays { get; }
        DateTime LastTime { get; set; }
        Saving.SignalSaverType SignalSaverType { get; set; }
        /// <summary>
        /// Both trade collections are sorted by an int key, and each key holds a list of trades.
        /// </summary>
        SortedList<int, List<PseudoTrade>> OpenTrades { get; }
        SortedList<int, List<PseudoTrade>> CloseTrades { get; }
        BuildReportResult CurrentReport { get; }
        BuildReportResult GenerateReport(ReportType? reportType);
        ReportType ReportType { get; }
    }
}
