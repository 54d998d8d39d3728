/*
 * Declares strategy filter flags and a report-mode enumeration.
 */
using System;
using GUI.MAT.Enums;
using MTS;
using DevExpress.XtraEditors.Repository;

namespace GUI.MAT
{
    /// <summary>
    /// Bit flags combine, e.g. Working | Paused = 5; None matches no flag.
    /// </summary>
    [Flags]
    public enum StrategyFilterType
    {
        None = 0,
        Working = 1 << 0,
        Stopped = 1 << 1,
        Paused = 1 << 2,
        Error = 1 << 3
    }

    public enum enumTradesReportMode
    {
        ReportTrades = 0,
        ReportSummary
    }
}
