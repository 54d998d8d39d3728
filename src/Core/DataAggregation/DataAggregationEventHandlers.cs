/*
 * Delegate types for handlers told about aggregated data points, or about the intervals loaded,
 * for one instrument identified by IdFi.
 */
using SELRABEX.Common.DataStructures;
using System;
using System.Collections.Generic;

namespace Core.DataAggregation
{
    /// <summary>
    /// Аггрегировали данные
    /// </summary>
    public delegate void OnDataAggregatedEventHandler(int IdFi, SortedList<int, SortedList<DataPointsEnum, List<DataPoint>>> Points);

    /// <summary>
    /// For one IdFi, timeframe and point type, LoadedIntervals holds the loaded intervals, kept in
    /// ascending DateTime key order by SortedList.
    /// </summary>
    public delegate void OnDataIntervalsEventHandler(int IdFi, int Timeframe, DataPointsEnum PointType, SortedList<DateTime, TrustedInterval> LoadedIntervals);

}
