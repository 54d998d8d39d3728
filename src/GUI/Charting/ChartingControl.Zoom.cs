/*
 * Zooms the chart by gathering points for every master series, along with its optional profile
 * (PriceVolume) and Ask companions. Points are read either for a number of days back from an end
 * time or for an explicit from/to interval, and archive or history requests are registered
 * whenever the aggregator reports missing data. The day-based ZoomRect turns the span its points
 * cover into a concrete interval and hands it to the interval-based ZoomRect. That overload
 * rebuilds every list at the chart's Period, sets the visible point count and applies the points
 * while IsOnline is held false. AdaptPoint4Count with GetCount4Frame searches derived timeframes
 * for the largest point count below a target, the candle-step helpers convert plot-area width into
 * bar steps, and engine zoom and scroll events are routed into ZoomRect and ShiftChart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using Core;
using ChartEngines;
using ChartEngines.Interfaces;
using GUI.Charting.Controls;
using GUI;
using GUI.Services;
using GUI.Controls;
using SELRABEX.Common.Helpers;

namespace GUI.Charting
{
    public partial class ChartingControl : ADControl, IChart, IControlForArchiveRequest, IControlWithFilter, ITradingControl, IGroupOutsideSelection, IProcessFormMessage<SelectedRobotMessage>, IProcessFormMessage<UpdateIndicatorsMessage>, IHotkeyReceiver
    {
        #region public methods
        /// <summary>
        /// Метод масштабирования списка торговых точек
        /// </summary>
        public void ZoomRect(DateTime to, int days, bool doRequest, int count, int stage, bool adapt, int ddays, int dmonths = 0, int dyear = 0)
        {
            // Reads points for a number of days ending at to for every master series, then
            // re-zooms to the span those points actually cover. Each request queued through
            // AddRequest4Zoom stores to, days and the ddays/dmonths/dyear offsets next to its id.
            // Only stage 0 registers history requests.
            wasChanged = true;

            // Keyed by series key, then by point kind. A key gets its entry as soon as any of its
            // inner series is visited, even when no points come back for it.
            Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> result =
                new Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>>();

            try
            {
                LinkedList<DataPoint> points = null;
                int maxCountOfPoints = 0;
                // With adapt set, data is read at the base period of Period; the interval overload
                // aggregates it up to Period later. Otherwise Period itself is used.
                int _period = adapt ? Aggregator.GetBasePeriod(Period) : Period;
                // MasterSeries stays locked for the whole collection loop. The unlock comes after
                // the catch, so an exception inside the loop is logged and the lock is still
                // released.
                LockMasterSeries("ZoomRect");
                try
                {
                    foreach (var serie in MasterSeries)
                    {
                        foreach (AdSeries serieInternal in serie.Value)
                        {
                            // IsOnline is saved before the aggregator and archive calls and
                            // written back once they are done, so those calls cannot leave it
                            // changed.
                            bool online = IsOnline;

                            // The main kind is read with doRequest false. The aggregator signals
                            // through isNeedRequest that an archive fetch is needed, and through
                            // iIDR a history request id when one applies.
                            points = Aggregator.GetDaysBack(serie.Key, _period, (DataPointsEnum)(sbyte)serieInternal.dataKind, to, days, false, out int iIDR, out bool isNeedRequest);
                            if (isNeedRequest)
                            {
                                // The archive request is anchored at DateTime.MaxValue for the
                                // given days, and also passes the larger of DaysCount and the
                                // visible day count. A null result queues nothing.
                                ArchiveRequest req = ChartManager.Instance.RequestArchive(serie.Key,
                                                         _period,
                                                         (DataPointsEnum)(sbyte)serieInternal.dataKind,
                                                         DateTime.MaxValue, days, 0, true, this, 0, _chartEngine.ConstantCount, 0, Max, 
                                                         Math.Max(DaysCount,GetVisibleDays()), true, -1, serieInternal, serieInternal.BuildProfile);
                                if (req != null)
                                {
                                    AddRequest4Zoom(req.IdRequest, null, to, days, adapt, Period, (DataPointsEnum)(sbyte)serieInternal.dataKind, ddays, dmonths, dyear);
                                }
                            }
                            // At stage 0 a history id is wrapped in an ArchiveRequest and
                            // registered with ChartManager. The one exception is PriceVolume data
                            // at a period of zero or below.
                            if (iIDR > 0 && stage == 0)
                            {
                                if (_period > 0 || serieInternal.dataKind != PointTypes.PriceVolume)
                                {
                                    ArchiveRequest req = new ArchiveRequest(serie.Key, _period, (DataPointsEnum)(sbyte)serieInternal.dataKind, to, days, 0, false, this, 0, _chartEngine.ConstantCount) { IdRequest = iIDR, ConstantDays = days };
                                    ChartManager.Instance.AddHistoryRequest(iIDR, req, "ZoomRect.4", serieInternal);
                                    AddRequest4Zoom(iIDR, null, to, days, adapt, Period, (DataPointsEnum)(sbyte)serieInternal.dataKind, ddays, dmonths, dyear);
                                }
                            }
                            IsOnline = online;

                            if (!result.TryGetValue(serie.Key, out var chartSeries))
                            {
                                chartSeries = new Dictionary<DataPointsEnum, LinkedList<DataPoint>>();
                                result.Add(serie.Key, chartSeries);
                            }
                            // Only non-null lists are stored. maxCountOfPoints tracks the longest
                            // main-kind list, and it decides whether any zoom follows.
                            if (points != null)
                            {
                                chartSeries[(DataPointsEnum)(sbyte)serieInternal.dataKind] = points;
                                maxCountOfPoints = Math.Max(points.Count, maxCountOfPoints);
                                // The profile list is read only when the main list exists. Its
                                // history request also needs a positive period, is registered with
                                // the extra true flag, and is queued with _period rather than
                                // Period.
                                if (serieInternal.BuildProfile)
                                {
                                    points = Aggregator.GetDaysBack(serie.Key, _period, DataPointsEnum.PriceVolume, to, days, false, out iIDR, out isNeedRequest);
                                    if (iIDR > 0 && stage == 0 && _period > 0)
                                    {
                                        ArchiveRequest req = new ArchiveRequest(serie.Key, _period, DataPointsEnum.PriceVolume, to, days, 0, false, this, 0, _chartEngine.ConstantCount) { IdRequest = iIDR, ConstantDays = days };
                                        ChartManager.Instance.AddHistoryRequest(iIDR, req, "ZoomRect.5", serieInternal, true);
                                        AddRequest4Zoom(iIDR, null, to, days, adapt, _period, DataPointsEnum.PriceVolume, ddays, dmonths, dyear);
                                    }
                                    if (points != null)
                                    {
                                        chartSeries[DataPointsEnum.PriceVolume] = points;
                                    }
                                }

                                if (serieInternal.HasBidAsk)
                                {
                                    // Ask is the only read in this method that passes the caller's
                                    // doRequest.
                                    points = Aggregator.GetDaysBack(serie.Key, _period, DataPointsEnum.Ask, to, days, doRequest, out iIDR, out isNeedRequest);
                                    if (iIDR > 0 && stage == 0)
                                    {
                                        ArchiveRequest req = new ArchiveRequest(serie.Key, _period, DataPointsEnum.Ask, to, days, 0, false, this, 0, _chartEngine.ConstantCount) { IdRequest = iIDR, ConstantDays = days };
                                        ChartManager.Instance.AddHistoryRequest(iIDR, req, "ZoomRect.6", serieInternal);
                                        AddRequest4Zoom(iIDR, null, to, days, adapt, _period, DataPointsEnum.Ask, ddays, dmonths, dyear);
                                    }
                                    if (points != null)
                                    {
                                        chartSeries[DataPointsEnum.Ask] = points;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("ZoomRect MasterSeries", ex, "charting");
                }
                UnlockMasterSeries("ZoomRect");

                // Zooming needs at least one stored point. from becomes the earliest first point
                // and to2 the latest last point across all non-empty lists.
                if (result.Count > 0 && maxCountOfPoints > 0)
                {
                    DateTime from = DateTime.MaxValue;
                    DateTime to2 = DateTime.MinValue;
                    foreach (KeyValuePair<DataPointsEnum, LinkedList<DataPoint>> pointsPair in result.SelectMany(pr => pr.Value.Where(lx => lx.Value.Count > 0)))
                    {
                        from = from > pointsPair.Value.First.Value.DateTime ? pointsPair.Value.First.Value.DateTime : from;
                        to2 = to2 < pointsPair.Value.Last.Value.DateTime ? pointsPair.Value.Last.Value.DateTime : to2;
                    }

                    // When every list starts and ends at the same instant, from is not before to2
                    // and no zoom happens.
                    if (from < to2)
                    {
                        // A month or year offset, or more than one day, replaces the data-derived
                        // start with a calendar offset back from to2. Years and months are
                        // subtracted first, the time is cut to midnight, then ddays are
                        // subtracted. For example, to2 at 14:30 with dmonths 1 and ddays 0 gives
                        // midnight one month before to2's day. With ddays of 0 or 1 and no months
                        // or years, the data's own start is kept.
                        if (dmonths > 0 || dyear > 0 || ddays > 1)
                        {
                            from = to2.AddYears(-dyear).AddMonths(-dmonths).Date.AddDays(-ddays);
                        }
                        // Calls the interval overload with doRequest false and recalc left at
                        // true.
                        ZoomRect(from, to2, false, count, stage, adapt);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Error in ZoomRect", ex, "charting");
            }
        }
        /// <summary>
        /// Метод масштабирования списка торговых точек
        /// </summary>
        public void ZoomRect(DateTime from, DateTime to, bool doRequest, int count, int stage, bool adapt, bool recalc = true)
        {
            // Reads points for from..to for every master series, registers history requests at
            // stage 0, rebuilds all lists at Period and applies them to the chart.
            wasChanged = true;

            bool online;
            try
            {
                int _period = adapt ? Aggregator.GetBasePeriod(Period) : Period;
                Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> result =
                    new Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>>();
                int requestId = 0;
                foreach (var serie in MasterSeries)
                    foreach (AdSeries serieInternal in serie.Value)
                    {
                        online = IsOnline;
                        List<int> frames = Aggregator.GetDerivativeTimeframes(Aggregator.GetBasePeriod(Period));
                        // With adapt, the point limit is scaled by Period over its base period. A
                        // Period of 15 over a base of 5 gives 3, so the limit becomes 3 ×
                        // max(count, HistoryCount).
                        int multiplier = adapt ? Period / Aggregator.GetBasePeriod(Period) : 1;
                        // The aggregator may change online through the ref argument. That value is
                        // written to IsOnline after the request handling.
                        LinkedList<DataPoint> points = Aggregator.GetPoints4Interval(serie.Key, _period,
                            (DataPointsEnum)(sbyte)serieInternal.dataKind, from.SecondsFromDateTime(), 
                            to.SecondsFromDateTime(), doRequest, ref online, Math.Max(count * multiplier, HistoryCount * multiplier), "ZoomRect.0", out requestId, true);
                        if (requestId > 0 && stage == 0)
                        {
                            if (_period > 0 || serieInternal.dataKind != PointTypes.PriceVolume)
                            {
                                // Days spanned is the interval length rounded down plus one, so
                                // 2.5 days gives 3. The request also keeps from and to as its
                                // bounds. The queued zoom entry passes count where the day-based
                                // overload passes days, with zero offsets.
                                ArchiveRequest req = new ArchiveRequest(serie.Key, _period,
                                    (DataPointsEnum)(sbyte)serieInternal.dataKind, to, (int)((to.Subtract(from).TotalDays + 1)), 0, false, this, 0, _chartEngine.ConstantCount) { IdRequest = requestId, LeftBound = from, RightBound = to };
                                ChartManager.Instance.AddHistoryRequest(requestId, req, "ZoomRect.1", serieInternal);
                                AddRequest4Zoom(requestId, from, to, count, adapt, Period, (DataPointsEnum)(sbyte)serieInternal.dataKind, 0, 0, 0);
                            }
                        }
                        IsOnline = online;

                        Dictionary<DataPointsEnum, LinkedList<DataPoint>> chartSeries = null;
                        // As in the day-based overload, the key's entry is created whether or not
                        // points came back.
                        if (!result.TryGetValue(serie.Key, out chartSeries))
                        {
                            chartSeries = new Dictionary<DataPointsEnum, LinkedList<DataPoint>>();
                            result.Add(serie.Key, chartSeries);
                        }
                        if (points != null)
                        {
                            if (!chartSeries.ContainsKey((DataPointsEnum)(sbyte)serieInternal.dataKind))
                            {
                                chartSeries.Add((DataPointsEnum)(sbyte)serieInternal.dataKind, points);
                            }
                            else
                            {
                                chartSeries[(DataPointsEnum)(sbyte)serieInternal.dataKind] = points;
                            }
                            DateTime start = from;
                            // Profile and Ask reads use their own onlinePr flag, which starts
                            // false and is never copied to IsOnline. Their limit is HistoryCount
                            // without the multiplier.
                            bool onlinePr = false;
                            if (serieInternal.BuildProfile)
                            {
                                points = Aggregator.GetPoints4Interval(serie.Key, _period, DataPointsEnum.PriceVolume, 
                                    from.SecondsFromDateTime(), to.SecondsFromDateTime(), doRequest, 
                                    ref onlinePr, HistoryCount, "ZoomRect.6", out requestId, true);
                                // The profile history request needs a positive period, as in the
                                // day-based overload, and is registered with the extra true flag.
                                if (requestId > 0 && stage == 0 && _period > 0)
                                {
                                    ArchiveRequest req = new ArchiveRequest(serie.Key, _period, DataPointsEnum.PriceVolume, to, (int)((to.Subtract(from).TotalDays + 1)), 0, false, this, 0, _chartEngine.ConstantCount) { IdRequest = requestId, LeftBound = from, RightBound = to };
                                    ChartManager.Instance.AddHistoryRequest(requestId, req, "ZoomRect.2", serieInternal, true);
                                    AddRequest4Zoom(requestId, from, to, count, adapt, Period, DataPointsEnum.PriceVolume, 0, 0, 0);
                                }
                                if (points != null)
                                {
                                    if (!chartSeries.ContainsKey(DataPointsEnum.PriceVolume))
                                    {
                                        chartSeries.Add(DataPointsEnum.PriceVolume, points);
                                    }
                                    else
                                    {
                                        chartSeries[DataPointsEnum.PriceVolume] = points;
                                    }
                                }
                            }

                            // Ask is read only when the main list exists; onlinePr is reset so the
                            // profile read does not carry over.
                            if (serieInternal.HasBidAsk)
                            {
                                onlinePr = false;
                                points = Aggregator.GetPoints4Interval(serie.Key, _period, DataPointsEnum.Ask, 
                                    from.SecondsFromDateTime(), to.SecondsFromDateTime(), doRequest, 
                                    ref onlinePr, HistoryCount, "ZoomRect.5", out requestId, false);
                                if (requestId > 0 && stage == 0)
                                {
                                    ArchiveRequest req = new ArchiveRequest(serie.Key, _period, DataPointsEnum.Ask, to, (int)((to.Subtract(from).TotalDays + 1)), 0, false, this, 0, _chartEngine.ConstantCount) { IdRequest = requestId, LeftBound = from, RightBound = to };
                                    ChartManager.Instance.AddHistoryRequest(requestId, req, "ZoomRect.3", serieInternal);
                                    AddRequest4Zoom(requestId, from, to, count, adapt, Period, DataPointsEnum.Ask, 0, 0, 0);
                                }
                                if (points != null)
                                {
                                    if (!chartSeries.ContainsKey(DataPointsEnum.Ask))
                                    {
                                        chartSeries.Add(DataPointsEnum.Ask, points);
                                    }
                                    else
                                    {
                                        chartSeries[DataPointsEnum.Ask] = points;
                                    }
                                }
                            }
                        }
                    }

                // An entry per key is added before the points check, so this returns early only
                // when MasterSeries supplied no inner series.
                if (result.Count <= 0)
                    return;
                // IsOnline is forced false while lists are rebuilt and applied. The finally block
                // restores the saved value even if RebuildPeriod or ApplyPoints throws.
                online = IsOnline;
                IsOnline = false;
                try
                {
                // Every list, including those read at the base period under adapt, is aggregated
                // to Period here.
                RebuildPeriod(result, Period);
                int maxCountOfPoints = 0;

                // Only points inside from..to inclusive are counted, so data outside the interval
                // does not raise the visible point count.
                foreach (var series in result)
                    foreach (var chartSeries in series.Value)
                        maxCountOfPoints = Math.Max(chartSeries.Value.Count(p => p.DateTime>=from && p.DateTime<=to), maxCountOfPoints);
                if (maxCountOfPoints > 0)
                {
                    // With recalc false, the engine's current visible point count is kept.
                    if (recalc)
                        _chartEngine.SetVisiblePointsTo(maxCountOfPoints, true);
                    // When not online, the point cache is replaced with an empty list before the
                    // new points are applied.
                    if (!online)
                    {
                        lock (CachedPoints)
                        {
                            CachedPoints = new List<CachedPoint>();
                        }
                    }
                    ApplyPoints(result,from,to);
                    IsOnline = online;
                }
                }
                finally
                {
                    IsOnline = online;
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Error in ZoomRect", ex, "charting");
            }
        }

        /// <summary>
        /// Метод получения количества точек за один таймфрейм
        /// </summary>
        /// <param name="series">Тип торговых точек, который нужно обработать</param>
        /// <returns>Количество точек за один таймфрейм</returns>
        public int GetCount4Frame(Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> series, int tf, ref int id)
        {
            // Finds, across all series, the highest point count that a list of the chart's
            // PointsType would have after aggregation to tf, and reports that list's series key
            // through id. If no list has that kind, it returns int.MinValue with id -1. Counts
            // include the extra one added by GetPoints4Frame.
            int count = int.MinValue;
            id = -1;

            foreach (KeyValuePair<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> temp in series)
            {
                foreach (KeyValuePair<DataPointsEnum, LinkedList<DataPoint>> chartSerie in temp.Value)
                    if (PointsType == chartSerie.Key)
                    {
                        int cnt = GetPoints4Frame(tf, chartSerie.Value, DateTime.MinValue);
                        if (count < cnt)
                        {
                            count = cnt;
                            id = temp.Key;
                        }
                    }
            }
            return count;
        }
        /// <summary>
        /// Метод приспосабливает период данных так, чтобы на выходе получалось указанное количество точек
        /// </summary>
        /// <param name="series">Тип торговых точек, который нужно обработать</param>
        /// <param name="period">Период предустановленных данных</param>
        /// <param name="pointsCount">необходимое количество точек</param>
        /// <returns>Количество точек за указанный период</returns>
        public int AdaptPoint4Count(Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> series, ref int period, int pointsCount, bool online, long iStart, long iFinish, int iDrawingPointsCount, double ZoomRate)
        {
            // frames are the timeframes derived from period's base, and pos is period's index
            // among them. If period is absent, pos is -1, no search runs, -1 is returned and
            // period is unchanged.
            List<int> frames = Aggregator.GetDerivativeTimeframes(Aggregator.GetBasePeriod(period));
            int pos = frames.IndexOf(period);
            int bestCount = -1;
            // Working copy read at the base of the chart's Period. When online or iFinish is
            // negative, it holds the last 1000 × iDrawingPointsCount points; otherwise it holds
            // the iStart..iFinish range read with zoom. It is used only for counting; series is
            // untouched until a frame is chosen.
            Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> seriesToAdapt = new Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>>();
            foreach (var temp2 in series)
            {
                seriesToAdapt.Add(temp2.Key, new Dictionary<DataPointsEnum, LinkedList<DataPoint>>());
                foreach (KeyValuePair<DataPointsEnum, LinkedList<DataPoint>> temp in temp2.Value)
                {
                    bool fromcache = false;
                    if (online || iFinish < 0)
                    {
                        var list = Aggregator.GetNLastPoints(this, temp2.Key, Aggregator.GetBasePeriod(Period), temp.Key, 1000 * iDrawingPointsCount, DaysCount, null, Aggregator.Round2Day);
                        seriesToAdapt[temp2.Key].Add(temp.Key,list);
                    }
                    else
                    {
                        seriesToAdapt[temp2.Key].Add(temp.Key, Aggregator.GetPoints4PeriodWithZoom(this, temp2.Key, Aggregator.GetBasePeriod(Period), temp.Key, iStart, iFinish, 1000 * iDrawingPointsCount, ZoomRate, ref fromcache, HistoryCount, DaysCount, true, Aggregator.Round2Day));
                    }
                }
            }

            // Walks frames from pos down toward index 0, keeping the frame with the largest count
            // strictly below pointsCount. bestCount only ever takes such a count, so for any
            // non-negative pointsCount the walk reaches index 0. Example: counts of 40, 90 and 120
            // at positions 2, 1 and 0 with pointsCount 100 choose position 1 and return 90.
            while (bestCount < pointsCount && pos >= 0)
            {
                int id = -1;
                int count = GetCount4Frame(seriesToAdapt, frames[pos], ref id);
                if (count < pointsCount && count > bestCount)
                {
                    bestCount = count;
                    period = frames[pos];
                }
                pos--;
            }

            // Once a frame is chosen, each list in the caller's series is replaced in place by
            // data at that period for iStart..iFinish, capped at iDrawingPointsCount. Keys are
            // copied to a list first, so the loop enumerates that list rather than the dictionary
            // it assigns to. fromcache starts as online for each read.
            if (bestCount > 0)
            {
                List<DataPointsEnum> keys = new List<DataPointsEnum>();
                foreach (var pair in series)
                {
                    keys.AddRange(pair.Value.Select(item => item.Key));
                    foreach (DataPointsEnum key in keys)
                    {
                        bool fromcache = online;
                        pair.Value[key] = Aggregator.GetPoints4PeriodWithZoom(this, pair.Key, period, key, iStart, iFinish, iDrawingPointsCount, ZoomRate, ref fromcache, HistoryCount, DaysCount, true, Aggregator.Round2Day);
                    }
                    keys.Clear();
                }
            }
            
            // The result is -1 when no frame fit, with period unchanged; otherwise it is at least
            // 1, because GetCount4Frame yields int.MinValue or a count that includes the added
            // one.
            return bestCount;
        }
        #endregion
        #region private methods
        /// <summary>
        /// Replaces every list in series, in place, with its aggregation to period. Keys are copied
        /// to a separate list first, so the dictionary whose values are assigned is not the one
        /// being enumerated.
        /// </summary>
        private void RebuildPeriod(Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> series, int period)
        {
            List<DataPointsEnum> keys = new List<DataPointsEnum>();
            foreach (var pair in series)
            {
                keys.AddRange(pair.Value.Select(item => item.Key));
                foreach (DataPointsEnum key in keys)
                {
                    pair.Value[key] = Aggregator.BuildDerivativeTimeframe(pair.Value[key], period);
                }
                keys.Clear();
            }
        }
        /// <summary>
        /// Метод получения количества точек за один таймфрейм
        /// </summary>
        /// <param name="frame">Текущий таймфрейм</param>
        /// <param name="list">торговые точки, на которых выполняется преобразование</param>
        /// <returns>Количество точек после преобрауования list с таймфремом frame</returns>
        private int GetPoints4Frame(int frame, LinkedList<DataPoint> list, DateTime from)
        {
            // Counts aggregated points at or after from and adds one. With DateTime.MinValue every
            // point counts, so 10 aggregated points give 11.
            var pnts = Aggregator.BuildDerivativeTimeframe(list, frame);
            return pnts.Count(x => x.DateTime >= from) + 1;
        }
        /// <summary>
        /// Метод, выполняющий предварительные проверки для точек, построенных по новому таймфрейму
        /// </summary>
        /// <param name="frame">Новый таймфрейм</param>
        /// <param name="list">Адаптируемые точки</param>
        /// <param name="count">Количество точек за таймфрейм</param>
        /// <returns>True, если после адаптации на график поместится минимальное количество свечей и false в противоположном случае</returns>
        private bool AdaptPoints4Period(int frame, LinkedList<DataPoint> list, out int count, DateTime from)
        {
            // Bars and the gaps between them must fit the corrected plot area. With an area of
            // 800, bar 6 and spacing 2, a count of 100 needs 600 + 198 = 798 and fits, while 101
            // needs 806 and does not.
            count = GetPoints4Frame(frame, list, from);
            // Проверка на вместимость графика
            int residue = _chartEngine.CorrectedChartingPlotArea - (count * BarWidth + (count - 1) * SpacingWidth);
            if (residue < 0)
                return false;
            return true;
        }
        /// <summary>
        /// Метод, выполняющий вычнсление шага для формирования оптимального количества свечей на графике
        /// </summary>
        /// <param name="count">Необходимое количество свечей на графике</param>
        /// <param name="vcount">Итоговое значение количества свечей [выходной параметр]</param>
        /// <returns>Шаг требуемого количества свечей на графике</returns>
        public int GetCandleStep(int count, ref int vcount, int start)
        {
            // Scans steps upward from start and stops at the first step where the space divided by
            // the step is at most count. With 1000 pixels and count 120, step 8 gives 125 and step
            // 9 gives 111, so it returns 9 with vcount 111. If no step qualifies, it returns max
            // with vcount from step max-1. If start is not below max, it returns start with vcount
            // 0. start and MinCandlesOnChart are divisors, so both must be above zero.
            vcount = 0;
            int i;
            int availableSpace = _chartEngine.ChartingPlotArea - _chartEngine.RightPadding;
            int min = start;
            int max = availableSpace / MinCandlesOnChart;

            for (i = min; i < max; i++)
            {
                vcount = (availableSpace) / i;
                if (vcount <= count) { break; }
            }
            return i;
        }
        /// <summary>
        /// Метод, выполняющий вычнсление шага для формирования оптимального количества свечей на графике
        /// </summary>
        /// <param name="count">Необходимое количество свечей на графике</param>
        /// <param name="vcount">Итоговое значение количества свечей [выходной параметр]</param>
        /// <returns>Шаг требуемого количества свечей на графике</returns>
        public int GetCandleStepReverse(int count, ref int vcount, int start)
        {
            // Scans steps downward from max, recording vcount while the space divided by the step
            // stays at or below count, and stops at the first step that exceeds it. With 1000
            // pixels, max 100 and count 120, steps 100 to 9 pass, step 8 gives 125 and stops the
            // scan, leaving vcount 111.
            vcount = 0;
            int i;
            int min = start;
            int availableSpace = _chartEngine.ChartingPlotArea - _chartEngine.RightPadding;
            int max = availableSpace / MinCandlesOnChart;
            for (i = max; i >= min; i--)
            {
                if ((availableSpace) / i > count) { break; }
                vcount = (availableSpace) / i;
            }
            // The step is reduced by a tenth of itself plus one, never going below 1: 8 becomes 7
            // and 25 becomes 22. If no step exceeds count, i ends at start - 1, which for start 1
            // gives 1.
            return Math.Max(i - (i / 10 + 1), 1);
         }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Handles a zoom selection from the engine. count is the control's Width and stage is 0,
        /// so history requests may be registered; adapt is off.
        /// </summary>
        private void ChartEngine_OnChartZoomRect(DateTime from, DateTime to)
        {
            ZoomRect(from, to, false, Width, 0, false);
        }
        /// <summary>
        /// Turns scroll pixels into whole bars and inverts the sign. With bar 6 and spacing 3, a
        /// delta of 45 shifts by -5. A delta smaller than one bar slot passes a shift of 0. changed
        /// reports ShiftChart's result and stays false for a zero delta.
        /// </summary>
        private void ChartEngine_OnChartScrolled(int delta, out bool changed)
        {
            changed = false;
            if (delta != 0)
            {
                changed = ShiftChart((-1) * (int)((double)delta / (_chartEngine.BarWidth + _chartEngine.SpacingWidth)), 10);
            }
        }
        #endregion Event Handlers
    }
}
