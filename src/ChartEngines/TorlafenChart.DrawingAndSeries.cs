/*
 * Renders the chart control into an off-screen FastGraphics buffer and copies that buffer onto the
 * caller's Graphics. The same part also maintains the series, point and panel collections that
 * rendering reads. DrawChart first sizes the margins with RecalcAreas and draws the panels. Under
 * a lock on _points it picks the visible index window, lays out drawing points and the time axis,
 * and draws axes and series. Afterwards it draws vertical lines, primitives, deferred indicator
 * values, captions, cursors and info panels on top. _points maps a time key to a per-series value
 * list and is shared by the drawing and point-adding methods. _torlafenLocker and _drawingLocker
 * guard that state. ToString and SetParameresFromString turn editable properties into
 * "Name=value;..." text and back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    public partial class TorlafenChart : UserControl, IChartEngine
    {
        /// <summary>
        /// Returns imin - 1, the index just left of the visible window. It is taken before
        /// GetExtrapolation can move imin. Example: 500 points with 120 visible gives imin 380 and
        /// a return of 379; with fewer points than visible slots imin is 0 and -1 is returned. It
        /// also returns -1 when nothing is drawn (zero-width area, no panels, design mode or an
        /// exception).
        /// </summary>
        public int DrawChart(Graphics realCanvas, Rectangle area, bool copy)
        {
            int imin = int.MinValue;
            int icnt = -1;
            int i = -1;
            int leftIndex = -1;

            // Stored before the early return so other members see the latest requested area even
            // when nothing is drawn.
            _areaToDraw = area;
            Stopwatch st = new Stopwatch();
            st.Start();
            try
            {
                // This return skips the CopyTo below, so the real canvas is left untouched when
                // the area has no width or there are no panels.
                if (area.Width == 0 || ChartPanels.Count == 0)
                    return leftIndex;

                if (!DesignMode && ClientRectangle.Width * ClientRectangle.Height > 0)
                {
                    InitializeFastGraphics(area);
                    FastGraphics canvas = _memGraphics;
                    InitBackgroundBrushes(area);
                    canvas.FillRectangle(_activeBackgroundBrush, area);

                    int chartingWidth, chartingHeight, leftX, rightX;
                    // Margins must be known before panels and axes are placed, because
                    // chartingWidth feeds ChartingPlotArea and the visible point count below.
                    RecalcAreas(canvas, area, out leftX, out rightX, out chartingWidth, out chartingHeight);

                    ExtendAxesWithTrends();

                    int firstIndexDate = 0;

                    // draw panels
                    var dateLines = new List<AcPanel>();
                    DrawPanels(canvas, out firstIndexDate, area, leftX, rightX, chartingWidth);

                    var deferredIndicatorValues = new SortedList<DateTime, List<object[]>>();
                    lock (_points)
                    {
                        // icnt is an exclusive upper index into _points, either the whole list or
                        // the right bound when one is in use.
                        icnt = UseRightBound ? RightBoundIndex : _points.Count;
                        ChartingPlotArea = chartingWidth;

                        // The visible count depends on ChartingPlotArea, so this call has to
                        // follow the assignment on the line above.
                        CalculateCount4BarAndSpaceWidth(BarWidth, SpacingWidth, ref _countOfVisiblePoints);
                        // The window ends at icnt and reaches back CountOfVisiblePoints entries,
                        // clamped at 0.
                        imin = Math.Max(0, icnt - CountOfVisiblePoints);
                        leftIndex = imin - 1;

                        ClearDrawingPoints();

                        int extrapolation = GetExtrapolation(ref imin);

                        AddPointsForDrawing(imin, icnt, leftX);

                        // Each prepare event is raised only when at least two drawing points exist
                        // and both the first and last are non-null, so handlers can rely on
                        // GetVisibleStart and GetVisibleEnd.
                        if (OnChartPreparedBegin != null && _drawingPoints.Count > 1 && _drawingPoints.Values[0] != null && _drawingPoints.Values[_drawingPoints.Count - 1] != null)
                            OnChartPreparedBegin(canvas, GetVisibleStart(), GetVisibleEnd(), ref _crcChanged);

                        int axisIndex = imin;
                        _leftPointIndex = 0;
                        if (icnt > 0 && GetTenthY() > 0)
                        {
                            // DrawTimeAxis can return a different start index, and the axes are
                            // then filled from that index rather than from imin.
                            axisIndex = DrawTimeAxis(imin, icnt, canvas, area, leftX, GetTenthY(), 0, extrapolation);
                        }

                        AddPointsToAxes(axisIndex, icnt);

                        if (OnAxesPrepared != null && _drawingPoints.Count > 1 && _drawingPoints.Values[0] != null && _drawingPoints.Values[_drawingPoints.Count - 1] != null)
                        {
                            // A change since the last frame only raises _crcChanged; it is never
                            // set false here, and the handler receives it by ref.
                            var crcChanged = CRC4Chart() != _chartCRC || CRC4Points() != _pointsCRC;
                            if (crcChanged)
                                _crcChanged = crcChanged;
                            OnAxesPrepared(canvas, GetVisibleStart(), GetVisibleEnd(), ref _crcChanged);
                        }

                        // With a maximized panel only that panel draws axes. Each panel gets the
                        // last point in range, or null when icnt is 0.
                        foreach (var pair in ChartPanels.Where(panel => MaximizedPanel == null || panel.Value == MaximizedPanel))
                            pair.Value.DrawAxes(canvas, icnt >= 1 ? _points.Values[icnt - 1] : null);

                        if (OnChartPreparedEnd != null && _drawingPoints.Count > 1 && _drawingPoints.Values[0] != null && _drawingPoints.Values[_drawingPoints.Count - 1] != null)
                        {
                            var crcChanged = CRC4Chart() != _chartCRC || CRC4Points() != _pointsCRC;
                            if (crcChanged)
                                _crcChanged = crcChanged;
                            OnChartPreparedEnd(canvas, GetVisibleStart(), GetVisibleEnd(), ref _crcChanged);
                        }

                        // Fills deferredIndicatorValues with values that must be painted after
                        // everything else, keyed by time.
                        DrawPointsOfSeries(canvas, area, imin, icnt, leftX, deferredIndicatorValues);

                        // Taken after drawing so the next frame's comparisons are made against
                        // this frame's state.
                        _chartCRC = CRC4Chart();
                        _pointsCRC = CRC4Points();
                    }
                    if (_drawingPoints.Count > 0)
                    {
                        // && binds tighter than ||, so the test is (not ShowObjInfo mode and
                        // scrolling finished) or suspension turned off. With suspension on, lines
                        // and primitives are skipped while scrolling.
                        if (MouseMode != MouseModes.ShowObjInfo && ScrollingFinished || SuspendIndicatrosWhileScroll == false)
                        {
                            DrawVerticalLines(canvas);
                            DrawAllPrimitives(canvas);
                        }
                    }
                    //Draw linear objects, which placed over red chart
                    foreach (var dPoint in deferredIndicatorValues)
                    {
                        foreach (var drawObject in dPoint.Value)
                        {
                            int j = (int)drawObject[0];
                            AcValue value = (AcValue)drawObject[1];
                            if (MaximizedPanel == null || value.Series.Axis.Panel == MaximizedPanel)
                                value.Series.DrawPoint(canvas, j, (IAcValue)value, false, false, (value.Time.SecondsFromDateTime() >= LeftBound), 0, 0, 0);
                        }
                    }

                    // Both lists are rebuilt by DrawPanelCaptions, so entries from the previous
                    // frame are dropped first.
                    _captionBounds.Clear();
                    _systemButtons.Clear();
                    DrawPanelCaptions(canvas);

                    DrawCursors(canvas, area);
                    DrawSelectionAreaIfNeeded(canvas);

                    DrawInfoPanels(canvas);

                    if (ShowTradingObjects != ShowTradingModes.No)
                    {
                        // Spans the right-hand area of the first panel horizontally and runs from
                        // the top of the first panel to the bottom of the last one.
                        TradingAreaBounds = new Rectangle(ChartPanels.Values[0].AreaRight.Left,
                                                          ChartPanels.Values[0].Area.Top,
                                                          ChartPanels.Values[0].AreaRight.Width,
                                                          ChartPanels.Values[ChartPanels.Count - 1].Area.Bottom - ChartPanels.Values[0].Area.Top);
                        DrawTradingArea(canvas, TradingAreaBounds, GetTenthY());
                    }
                    // When drawing for a copy, external OnDrawingChart handlers are not called.
                    if (!copy && OnDrawingChart != null)
                    {
                        OnDrawingChart(canvas, this, out int drawingResult);
                    }
                }
                // Runs even in design mode, copying whatever the buffer currently holds.
                _memGraphics.CopyTo(realCanvas);
            }
            catch (Exception e)
            {
                // The log message carries the loop indices so the window being drawn at the time
                // of the exception can be seen.
                LogFileManager.AddError(string.Format("DrawChart exception - imin={0};icnt={1};i={2} - ", imin, icnt, i), e, "charting");
            }
            st.Stop();
            return leftIndex;
        }

        /// <summary>
        /// Returns true when another thread holds _drawingLocker. If the lock was free it is taken
        /// and released at once. Monitor is reentrant, so a thread that already holds the lock gets
        /// false.
        /// </summary>
        public bool IsDrawingLocked()
        {
            var result = !Monitor.TryEnter(_drawingLocker);
            if (!result)
                Monitor.Exit(_drawingLocker);
            return result;
        }

        /// <summary>
        /// Must be paired with UnlockDrawing on the same thread, since Monitor.Exit throws when the
        /// caller does not own the lock.
        /// </summary>
        public void LockDrawing(int where)
        {
            Monitor.Enter(_drawingLocker);
        }

        public void UnlockDrawing(int where)
        {
            Monitor.Exit(_drawingLocker);
        }

        public void RecalcAreas(IGraphics canvas, Rectangle area, out int leftX, out int rightX, out int chartingWidth, out int chartingHeight)
        {
            try
            {
                int leftWidth = 0;
                int rightWidth = 0;
                // Totals the left- and right-aligned series of all panels. Only whether each total
                // is non-zero matters below.
                foreach (IAcPanel panel in ChartPanels.Values)
                {
                    leftWidth += panel.CountSeries(AxisAlignment.Left);
                    rightWidth += panel.CountSeries(AxisAlignment.Right);
                }

                // The left margin fits a seven-digit label, and the right margin fits the wider of
                // that label and a time label plus its height. Example: "5000000" measuring 48.3
                // gives 49, and a time label 60.2 wide and 14.1 high gives ceil(74.3) = 75. The
                // right margin is then 75.
                SizeF pointWidthSpan = canvas.MeasureString("5000000", ChartFont.Font);
                SizeF timeSpan = canvas.MeasureString(TimeLineFormat.Format(DateTime.Now, true, false), TimeLineFont.Font);
                if (leftWidth > 0 && Width >= AllowedWidth)
                    leftWidth = (int)Math.Ceiling(pointWidthSpan.Width);
                else
                    leftWidth = 0;

                if (rightWidth > 0 && Width >= AllowedWidth)
                    rightWidth = Math.Max((int)Math.Ceiling(pointWidthSpan.Width), (int)Math.Ceiling(timeSpan.Width + timeSpan.Height));
                else
                    rightWidth = 0;

                // With LeftPadding 5 and the 49 above, LeftArea is 54. If an exception is thrown
                // before this point, LeftArea and RightArea keep their previous values.
                LeftArea = leftWidth + LeftPadding;
                RightArea = rightWidth;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("RecalcAreas exception - ", e, "charting");
            }

            // Below AllowedWidth the control drops both margins entirely, whatever LeftArea holds.
            if (Width < AllowedWidth)
            {
                leftX = 0;
                rightX = 0;
            }
            else
            {
                leftX = LeftArea;
                rightX = RightArea;
            }

            // Example: area width 800 with margins 54 and 75 leaves 671 pixels for plotting.
            chartingWidth = (area.Width - (leftX + rightX));
            chartingHeight = area.Height - GetTenthY();
        }

        /// <summary>
        /// Takes the chart write lock and rebuilds _zBufferList, one ordered list per panel index.
        /// Series with a negative ZBuffer are left out. Returns true when at least one panel entry
        /// was created.
        /// </summary>
        public bool SortByZBuffer(SortedList<int, IAcValue> points)
        {
            var res = false;
            LockChart(LockingMode.lmWriteLock, "1914");
            try
            {
                _zBufferList.Clear();
                foreach (var point in points)
                {
                    var series = point.Value.Series;
                    var zBuffer = series.ZBuffer;
                    // An invisible series with ZBuffer >= 0 still creates its panel's list, so the
                    // result can be true while every list is empty.
                    if (zBuffer >= 0)
                    {
                        //first we sort by zBuffer in descending order - that's why [-zBuffer]
                        if (!_zBufferList.TryGetValue(series.PanelIndex, out var newSeries))
                        {
                            newSeries = new SortedListSafe<int, IAcValue>();
                            _zBufferList.TryAdd(series.PanelIndex, newSeries);
                        }
                        if (series.Visible)
                            newSeries.Add(-zBuffer, point.Value);
                    }
                }

                res = _zBufferList.Count > 0;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("SortByZBuffer exception - ", e, "charting");
            }

            // Reached after the catch as well, so the write lock is released even when grouping
            // throws.
            UnlockChart(LockingMode.lmWriteLock, "1914");

            return res;
        }

        /// <summary>
        /// Builds the same per-panel grouping into _fifoBufferList, ordered by SeriesId instead of
        /// ZBuffer. Unlike SortByZBuffer it takes no chart lock.
        /// </summary>
        public bool SortByFifoAndPanel(SortedList<int, IAcValue> points)
        {
            var res = false;
            try
            {
                _fifoBufferList.Clear();
                foreach (var point in points)
                {
                    var fifo = point.Value.Series.SeriesId;
                    if (fifo >= 0)
                    {
                        if (!_fifoBufferList.ContainsKey(point.Value.Series.PanelIndex))
                            _fifoBufferList.Add(point.Value.Series.PanelIndex, new SortedListSafe<int, IAcValue>());
                        if (point.Value.Series.Visible)
                            _fifoBufferList[point.Value.Series.PanelIndex].Add(fifo, point.Value);
                    }
                }

                res = _fifoBufferList.Count > 0;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("SortByFifoAndPanel exception - ", e, "charting");
            }

            return res;
        }

        /// <summary>
        /// Draws each vertical line whose time lies inside the visible range, ends included. The
        /// returned count includes lines that were skipped, and is 0 when there are no drawing
        /// points.
        /// </summary>
        public int DrawVerticalLines(IGraphics canvas)
        {
            int i = 0;
            if (_drawingPoints.Count > 0)
            {
                foreach (AcVerticalLine v in VerticalLines)
                {
                    long t = v.Time.SecondsFromDateTime();
                    if (t >= GetVisibleStart() && t <= GetVisibleEnd())
                        DrawVertical(v, canvas);
                    i++;
                }
            }

            return i;
        }

        public bool TryGetIndexOfTime(IAcValueAxis axis, long time, ref int index)
        {
            // The index is resolved relative to the first visible time.
            return GetIndexOfTime(axis, GetVisibleStart(), time, ref index);
        }

        public Color ExtGetColor(int index)
        {
            // With no handler the index is read as an ARGB value with alpha forced to 255, so
            // index 0 gives opaque black.
            if (GetColorByIndex != null)
                return GetColorByIndex(index);

            return Color.FromArgb(255, Color.FromArgb(index));
        }

        public int ExtGetColorIndex(Color color)
        {
            // The fallback is the inverse of ExtGetColor's fallback, apart from the alpha that
            // ExtGetColor forces to 255.
            if (GetIndexOfColor != null)
                return GetIndexOfColor(color);

            return color.ToArgb();
        }

        /// <summary>
        /// Redoes the margin and plot-width calculation and the visible count without drawing, so
        /// those values are current before the next draw.
        /// </summary>
        public void CorrectChartingArea(Rectangle area)
        {
            InitializeFastGraphics(area);

            SizeF size = _memGraphics.MeasureString(DateTime.Now.ToString("HH:mm:ss"), TimeLineFont.Font);

            int chartingWidth;
            int chartingHeight;
            int leftX;
            int rightX;

            RecalcAreas(_memGraphics, area, out leftX, out rightX, out chartingWidth, out chartingHeight);
            ChartingPlotArea = chartingWidth;
            CalculateCount4BarAndSpaceWidth(BarWidth, SpacingWidth, ref _countOfVisiblePoints);
        }

        public int AddSeries(IAcSeries parentSeries, string name, SeriesStyle style, PointTypes type, int panel, int axis, int decimals, IAcAggregatedSeries aggregate, Color? color, bool showInDataWindow = true)
        {
            // The id is consumed before the try, so ids keep increasing even when creating the
            // series fails.
            int id = _availableId;
            ++_availableId;
            try
            {
                IAcPanel panelObject = ChartPanels[panel];
                IAcValueAxis axisObject = panelObject.GetAxis(axis);

                // Only the first series added to an axis sets its decimal count. Later series
                // leave it as it is.
                if (axisObject.SeriesList.Count < 1)
                    axisObject.DecimalsCount = decimals;

                // With no color given the series takes the chart's first color, as a series
                // restored from saved parameters does.
                var series = new AcSeries(parentSeries, id, name, style, type, panelObject, axisObject, aggregate, color ?? ExtGetColor(0));
                series.OneOfColorsChanged += series_OneOfColorsChanged;
                series.ShowInDataWindow = showInDataWindow;
                Series.TryAdd(id, series);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AddSeries exception - ", e, "charting");
                // -1 tells the caller no series was registered under the consumed id.
                id = -1;
            }
            return id;
        }

        public int AddSeries(string name, string parameters, IAcAggregatedSeries aggregate)
        {
            int id = _availableId;
            ++_availableId;
            try
            {
                var series = new AcSeries(this, id, name, parameters, aggregate);
                series.OneOfColorsChanged += series_OneOfColorsChanged;
                Series.TryAdd(id, series);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AddSeries exception - ", e, "charting");
            }
            return id;
        }

        /// <summary>
        /// Each call must be matched by UnlockChart with the same mode on the same thread. A mode
        /// not listed takes no lock.
        /// </summary>
        public void LockChart(LockingMode mode, string place)
        {
            switch (mode)
            {
                case LockingMode.lmReadLock: _torlafenLocker.EnterReadLock(); break;
                case LockingMode.lmWriteLock: _torlafenLocker.EnterWriteLock(); break;
                case LockingMode.lmUpdatableReadLock: _torlafenLocker.EnterUpgradeableReadLock(); break;
            }
        }

        public void UnlockChart(LockingMode mode, string place)
        {
            switch (mode)
            {
                case LockingMode.lmReadLock: _torlafenLocker.ExitReadLock(); break;
                case LockingMode.lmWriteLock: _torlafenLocker.ExitWriteLock(); break;
                case LockingMode.lmUpdatableReadLock: _torlafenLocker.ExitUpgradeableReadLock(); break;
            }
        }

        /// <summary>
        /// Returns PointsCount after the add. It returns -1 when the series id is unknown, the add
        /// throws, or inLimits rejects a time outside the first-to-last point range.
        /// </summary>
        public int AddPoint(DateTime realTime, int seriesId, object value, long iTime, bool inLimits, int removeExcess, object where, double factor)
        {
            int result = -1;

            // Works on a copy so the count is recomputed for ActualAddPointToLast without changing
            // _countOfVisiblePoints.
            int dummy = _countOfVisiblePoints;
            CalculateCount4BarAndSpaceWidth(BarWidth, SpacingWidth, ref dummy);

            // The limit check only applies once points exist. Into an empty chart any time is
            // accepted.
            if (inLimits && PointsCount > 0)
            {
                long time = realTime.SecondsFromDateTime();
                if (time < GetFirstPointTime() || time > GetLastPointTime())
                    return result;
            }

            DoAllowOrBlock("AddPoint");

            LockChart(LockingMode.lmWriteLock, "2000");

            try
            {
                IAcSeries series;
                if (Series.TryGetValue(seriesId, out series))
                {
                    SortedList<int, IAcValue> values;
                    // Creates the time bucket for iTime on the first value at that time. Later
                    // series at the same time share it.
                    if (!_points.TryGetValue(iTime, out values))
                    {
                        _points.Add(iTime, new SortedList<int, IAcValue>());
                        values = _points[iTime];
                    }

                    ActualAddPointToLast(realTime, value, values, seriesId, series, factor, removeExcess, dummy);
                    result = PointsCount;
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AddPoint exception - ", e, "charting");
                result = -1;
            }

            UnlockChart(LockingMode.lmWriteLock, "2000");

            // Raised after the write lock is released, and also when the series id was unknown.
            if (OnPointsChanged != null)
                OnPointsChanged(this);

            return result;
        }

        /// <summary>
        /// Sets UseRightPadding, the fraction of the right padding kept, from how many bars the
        /// series' last point sits from the reference end. Example: BarsInRightPadding 10 and an
        /// index of -4 give (10 - 4) / 10 = 0.6. At 10 or more bars away it becomes 0. With no
        /// padding bars or no points for the series it is 1.0.
        /// </summary>
        public void UsePaddingIfNeeded(IAcSeries series)
        {
            int i4 = int.MaxValue;
            IAcValue left, right;
            if (BarsInRightPadding > 0 && TryGetFirstAndLastPoints4Series(series.SeriesId, out left, out right))
            {
                int i6 = BarsInRightPadding;
                if (i6 > 0)
                {
                    if (GetIndexOfTime != null && GetIndexOfTime(series.Axis, long.MaxValue, right.Time.SecondsFromDateTime(), ref i4))
                    {
                        if (i6 > Math.Abs(i4))
                            UseRightPadding = (double)(i6 - Math.Abs(i4)) / (double)i6;
                        else
                            UseRightPadding = 0.0;
                    }
                    else
                        UseRightPadding = 0.0;
                }
            }
            else
                UseRightPadding = 1.0;
        }

        public double UseRightPadding
        {
            get
            {
                return _useRightPadding;
            }
            set
            {
                // Changes go through SetUseRightPadding rather than writing _useRightPadding
                // directly.
                SetUseRightPadding(value);
            }
        }

        /// <summary>
        /// Takes no chart lock and never creates a time bucket. If _points has no entry at iTime
        /// nothing is stored, yet 0 is returned. -1 is returned only for an unknown series or an
        /// exception.
        /// </summary>
        public int AddPointSafe(DateTime realTime, int seriesId, object value, long iTime, double factor)
        {
            int result = -1;
            IAcSeries series = null;
            try
            {
                if (Series.TryGetValue(seriesId, out series))
                {
                    SortedList<int, IAcValue> values = null;
                    if (_points.TryGetValue(iTime, out values))
                    {
                        object val = null;
                        val = value;
                        // A value already present for this series at this time is overwritten in
                        // place, and _lastPoints is left unchanged.
                        if (values.ContainsKey(seriesId))
                        {
                            values[seriesId].Value = val;
                        }
                        else
                        {
                            IAcValue before = null;
                            if (_lastPoints.ContainsKey(seriesId))
                                before = _lastPoints[seriesId];

                            // The new value is linked to the series' previous last value and then
                            // becomes the last value itself.
                            var newV = new AcValue(series, val, before, realTime, factor);

                            values.Add(seriesId, newV);
                            if (before == null)
                                _lastPoints.Add(seriesId, newV);
                            else
                                _lastPoints[seriesId] = newV;
                        }
                    }
                    result = 0;
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AddPointSafe exception - ", e, "charting");
                result = -1;
            }

            if (OnPointsChanged != null)
                OnPointsChanged(this);

            return result;
        }

        public void RefreshChart(bool All)
        {
            // Nothing is refreshed while a drawing mode is active or the mouse is in cross mode.
            // All additionally calls RefreshControl(1) before invalidating.
            if (GetDrawingMode() == null && MouseMode != MouseModes.Cross)
            {
                if (All)
                    RefreshControl(1);
                Invalidate();
            }
        }

        public void SetVisiblePointsTo(int count, bool calculate)
        {
            ConstantCount = true;
            _countOfVisiblePoints = count;
            // When calculate is false ConstantCount stays true. Otherwise it is the result of
            // fitting bar and spacing widths to the count capped at the plot width. Example: 2000
            // points on a 650-pixel plot are fitted as 650.
            ConstantCount = (!calculate || CalculateBarAndSpaceWidth4Count(Math.Min(ChartingPlotArea, count), ref _barWidth, ref _spacingWidth));
        }

        /// <summary>
        /// The 20 in the example comes from RightPadding 40 scaled by UseRightPadding 0.5 and
        /// rounded. A plot narrower than the padding still yields 1.
        /// </summary>
        public int GetMaximumOfPoints(int mult = 1)
        {
            // This is the plot width minus the scaled right padding, times mult,
            // and at least 1. For example, (670 - 20) × 1 = 650.
            return Math.Max(1, mult * (int)Math.Ceiling(1.0 * (ChartingPlotArea - (int)Math.Round(RightPadding * UseRightPadding))));
        }

        public void RecalculateChannels()
        {
            foreach (IAcPanel panel in ChartPanels.Values)
                panel.RecalculateChannels();
        }

        /// <summary>
        /// Fills result with this series' value at each drawn time, keyed by the drawing point's
        /// PointIndex. Values that are not DataPoint are stored as null, and drawn times where the
        /// series has no value are skipped. Returns the number of entries.
        /// </summary>
        public int GetDrawingPoints(int idSeries, SortedList<long, DataPoint> result)
        {
            result.Clear();
            IAcValue v;
            foreach (KeyValuePair<int, DrawingPoint> val in _drawingPoints)
            {
                SortedList<int, IAcValue> curT;
                if (_points.TryGetValue(val.Value.PointIndex, out curT) && curT.TryGetValue(idSeries, out v))
                    result.Add(val.Value.PointIndex, v.Value as DataPoint);
            }

            return result.Count;
        }

        public bool TryGetFirstAndLastPoints4Series(int seriesId, out IAcValue left, out IAcValue right)
        {
            // The read lock is held only while values are collected. _points is ordered by time
            // key, so the list runs from earliest to latest.
            LockChart(LockingMode.lmReadLock, "TryGetFirstAndLastPoints4Series");
            IList<IAcValue> allFoundPointsList = _points.Values
                .Where(x => x.ContainsKey(seriesId))
                .Select(x => x[seriesId])
                .ToList();
            UnlockChart(LockingMode.lmReadLock, "TryGetFirstAndLastPoints4Series");

            left = allFoundPointsList.FirstOrDefault();
            right = allFoundPointsList.LastOrDefault();

            // A series with a single value returns it as both left and right.
            return left != null && right != null;
        }

        public bool TimeToScreen(long time, ref int x)
        {
            // Succeeds only for times laid out in the last draw. On failure x is overwritten with
            // 0.
            return _drawingPointsCoordinates.TryGetValue(time, out x);
        }

        /// <summary>
        /// Writes each EditableProperty-marked property with a non-null value as Name=value, joined
        /// by ';'. Enums become their integer value, doubles use the invariant culture, and a bool
        /// becomes True or False. A value of a type not handled here is written with an empty
        /// value.
        /// </summary>
        public override string ToString()
        {
            string res = "";
            var ttype = GetType();
            foreach (var p in ttype.GetProperties().Where(p => Attribute.IsDefined(p, typeof(EditableProperty))))
            {
                var attrs = p.GetCustomAttributes(typeof(EditableProperty), false);
                var editable = attrs.Length > 0 ? attrs[0] as EditableProperty : null;
                if (editable != null)
                {
                    object v = p.GetValue(this, null);
                    if (v != null)
                    {
                        string sv = "";
                        var vt = v.GetType();
                        if (vt.IsEnum)
                            sv = ((int)v).ToString();
                        else if (vt == typeof(bool) || vt == typeof(int) || vt == typeof(string))
                            sv = v.ToString();
                        else if (vt == typeof(double))
                            sv = ((double)v).ToString(CultureInfo.InvariantCulture);
                        else if (v is Pen)
                        {
                            var cp = v as Pen;
                            // Pen and AcPen are written as color|width|style, with the width
                            // truncated to an integer.
                            sv = cp.Color.ToArgb().ToString() + "|" + ((int)cp.Width).ToString() + "|" + ((int)cp.DashStyle).ToString();
                        }
                        else if (v is AcPen)
                        {
                            var cp = v as AcPen;
                            sv = cp.PenColor.ToArgb().ToString() + "|" + ((int)cp.Width).ToString() + "|" + ((int)cp.Style).ToString();
                        }
                        else if (v is Color)
                        {
                            sv = ((Color)v).ToArgb().ToString();
                        }
                        else if (v is AcColorIndex)
                            sv = ((AcColorIndex)v).ToString();
                        else if (v is AcFont)
                            sv = (v as AcFont).ToString();

                        if (res != "")
                            res += ";";
                        res += p.Name + "=" + sv;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Reads the text produced by ToString. Entries without exactly one '=' are skipped, as are
        /// unknown or read-only property names. A malformed number throws out of this method, since
        /// nothing catches parse errors.
        /// </summary>
        public void SetParameresFromString(string parameters)
        {
            var plist = parameters.Split(';');
            var ttype = GetType();
            foreach (var s in plist)
            {
                var vlist = s.Split('=');
                if (vlist.Length == 2)
                {
                    var p = ttype.GetProperty(vlist[0]);
                    if (p != null && p.CanWrite)
                    {
                        var vt = p.PropertyType;
                        if (vt == typeof(bool))
                            p.SetValue(this, bool.Parse(vlist[1]), null);
                        else if (vt == typeof(int))
                            p.SetValue(this, int.Parse(vlist[1]), null);
                        else if (vt == typeof(double))
                            p.SetValue(this, double.Parse(vlist[1], CultureInfo.InvariantCulture), null);
                        else if (vt == typeof(string))
                            p.SetValue(this, vlist[1], null);
                        else if (vt == typeof(Color))
                            p.SetValue(this, Color.FromArgb(int.Parse(vlist[1])), null);
                        else if (vt == typeof(AcColorIndex))
                            p.SetValue(this, new AcColorIndex(int.Parse(vlist[1])), null);
                        else if (vt == typeof(Pen) || vt == typeof(AcPen))
                        {
                            // Example: "3|2|1" gives palette color 3 via GetColorByIndex, width 2
                            // and style 1. Any other integer is taken as an ARGB value.
                            var cplist = vlist[1].Split('|');
                            int c = int.Parse(cplist[0]);
                            int w = int.Parse(cplist[1]);
                            Color cc = c <= 20 && c >= 0 ? GetColorByIndex((int)c) : Color.FromArgb(c);
                            object value = null;
                            if (vt == typeof(Pen))
                            {
                                var d = (System.Drawing.Drawing2D.DashStyle)int.Parse(cplist[2]);
                                value = new Pen(cc, w);
                                ((Pen)value).DashStyle = d;
                            }
                            else
                            {
                                var sm = (ExtLineStyles)int.Parse(cplist[2]);
                                int em = cplist.Length > 3 ? int.Parse(cplist[3]) : -1;
                                value = new AcPen(cc, w, sm);
                            }
                            p.SetValue(this, value, null);
                        }
                        else if (vt.IsEnum)
                        {
                            p.SetValue(this, Enum.Parse(vt, vlist[1], true), null);
                        }
                        else if (vt == typeof(AcFont))
                        {
                            // Font text is name|size|style|color. The size uses the invariant
                            // culture and the color follows the same 0-to-20 index rule as pens.
                            var cplist = vlist[1].Split('|');
                            var tline = new Font(cplist[0], float.Parse(cplist[1], CultureInfo.InvariantCulture), (FontStyle)int.Parse(cplist[2]));
                            int c = int.Parse(cplist[3]);
                            Color cc = c <= 20 && c >= 0 ? GetColorByIndex((int)c) : Color.FromArgb(c);
                            p.SetValue(this, new AcFont(tline, cc), null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position the new panel ends up at, or 0 if an exception is logged. An index
        /// outside the current range appends the panel.
        /// </summary>
        public int AddPanel(int index, Color backColor, Pen penLine, bool IsLoading)
        {
            int ret = 0;
            try
            {
                // Called before the panel list is copied, so the copy reflects the restored panel
                // layout.
                RestorePanels(true);
                var panels = new List<IAcPanel>();
                for (var i = 0; i < ChartPanels.Count; ++i)
                    panels.Add(ChartPanels.Values[i]);

                double scale;
                var adding = new AcPanel(this, backColor, penLine, 0, 5, ChartPanels.Count, penGridX);
                adding.ShowInfo = ShowInfoOnPanels;
                if (index < 0 || index >= panels.Count)
                {
                    // When appending, the other panels are rearranged to make room. The first
                    // panel of a chart gets scale 1.0.
                    if (panels.Count > 0)
                        scale = ReArrangeMinorPanelsForOneMore(panels);
                    else
                        scale = 1.0;
                    adding.Scale = scale;
                    panels.Add(adding);
                    ret = panels.Count - 1;
                }
                else
                {
                    // Inserting splits the existing panel's scale evenly: a panel at 0.4 and the
                    // new one each get 0.2.
                    scale = panels[index].Scale / 2.0;
                    panels[index].Scale = scale;
                    adding.Scale = scale;
                    panels.Insert(index, adding);
                    ret = index;
                }

                // Rebuilding keeps dictionary keys and PanelIndex equal to list position, so
                // panels after an insertion move up by one.
                ChartPanels.Clear();
                for (var i = 0; i < panels.Count; ++i)
                {
                    panels[i].PanelIndex = i;
                    ChartPanels.Add(i, panels[i]);
                }

                if (OnPanelResized != null)
                    OnPanelResized(this, IsLoading);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AddPanel exception - ", e, "charting");
            }

            return ret;
        }

        /// <summary>
        /// Raises PrimitiveWasDrawn for the given primitive when it has subscribers.
        /// </summary>
        public void OnPrimitiveWasDrawn(IAcPrimitive primitive)
        {
            PrimitiveWasDrawn?.Invoke(primitive);
        }
    }
}
