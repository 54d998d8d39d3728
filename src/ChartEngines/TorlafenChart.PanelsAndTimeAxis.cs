/*
 * Builds the data-window text, hit testing, price snapping, panel reordering and cleanup, the time
 * axis and the volume profile for the chart control. GetInfo4Panel turns each shown series of a
 * panel into rows of caption and value text keyed by vertical pixel offset. GetRealTime and
 * GetRealTimeExt map a screen X back to the nearest drawn point by scanning _drawingPoints in key
 * order. DrawTimeAxis finds the visible index range, gets reusable label drawers from
 * GetLabelDrawers, draws grid notches and day separators, then draws the left and right bound
 * labels. DrawProfileInBackground paints a series' volume profile as horizontal bars from the
 * panel's left edge.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;
using Brush = System.Drawing.Brush;
using Font = System.Drawing.Font;
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

#endregion

namespace ChartEngines
{
    public partial class TorlafenChart : UserControl, IChartEngine
    {
        #region Public
        /// <summary>
        /// Fills two sorted lists that share the same keys: textLeft holds captions and textRight
        /// holds values, each keyed by the row's top offset, starting at startTop. Nothing is added
        /// when no points are drawn, and the method returns true in every case. SortedList.Add
        /// throws on a repeated key, so each row must move currentTop forward by a positive amount,
        /// and the lists must not already hold keys in the range this call produces.
        /// </summary>
        public bool GetInfo4Panel(IAcPanel panel, SortedList<int, string> textLeft, SortedList<int, string> textRight, int startTop, Font textFont, Font smallTextFont, Font namesFont, int padding)
        {
            var currentTop = startTop;
            if (_drawingPoints.Count > 0)
            {
                var firstPoint = _drawingPoints.Values[0];
                var lastPoint = _drawingPoints.Values[_drawingPoints.Count - 1];
                // Reused for every series. A series gets rows only if it is shown in the data
                // window and GetDrawPoints4Series returns a positive count for it. The first and
                // last entries, in time order, then give the opening and closing values.
                var points_v = new SortedList<DateTime, object>();
                foreach (IAcSeries s in panel.Series)
                {
                    if (s.ShowInDataWindow && GetDrawPoints4Series(s.SeriesId, points_v) > 0)
                    {
                        var firstPoint_v = points_v.Values[0];
                        var lastPoint_v = points_v.Values[points_v.Count - 1];
                        // Each running extreme starts at the far end of its range, so the first
                        // point always replaces it. The lowercase m names hold minimums and the
                        // uppercase M names hold maximums, each paired with the time key where it
                        // was found.
                        var mPrice = double.MaxValue;
                        var MPrice = double.MinValue;
                        var mVolume = long.MaxValue;
                        var MVolume = long.MinValue;
                        var mDateTime = DateTime.MinValue;
                        var MDateTime = DateTime.MinValue;
                        switch (s.PointType)
                        {
                            case PointTypes.Value:
                                // Plain values are cast to double. Strict comparisons keep the
                                // earliest time on ties, so for values 5, 3, 7, 3 the low is 3 at
                                // the second key and the high is 7 at the third.
                                foreach (var kvp in (points_v))
                                {
                                    var point = (double)kvp.Value;
                                    if (mPrice > point)
                                    {
                                        mPrice = point;
                                        mDateTime = kvp.Key;
                                    }
                                    if (MPrice < point)
                                    {
                                        MPrice = point;
                                        MDateTime = kvp.Key;
                                    }
                                }
                                break;
                            // Candles use each bar's Low for the minimum and its High for the
                            // maximum, so the rows show the full range rather than closing prices.
                            case PointTypes.OHLCV:
                                {
                                    foreach (var kvp in (points_v))
                                    {
                                        var point = kvp.Value as OhlcvDataPointEntity;
                                        if (mPrice > point.Low)
                                        {
                                            mPrice = point.Low;
                                            mDateTime = kvp.Key;
                                        }
                                        if (MPrice < point.High)
                                        {
                                            MPrice = point.High;
                                            MDateTime = kvp.Key;
                                        }
                                    }
                                }
                                break;
                            // Here the extremes are chosen by volume, not price. The point with
                            // the largest MaxVolume supplies the Max price, and the point with the
                            // smallest MinVolume supplies the Min price, each shown with its
                            // volume.
                            case PointTypes.MPV:
                                {
                                    foreach (var kvp in (points_v))
                                    {
                                        var point = kvp.Value as MpvDataPointEntity;
                                        if (point.MaxVolume > MVolume)
                                        {
                                            MVolume = point.MaxVolume;
                                            MPrice = point.PriceWithMaxVolume;
                                            MDateTime = kvp.Key;
                                        }
                                        if (point.MinVolume < mVolume)
                                        {
                                            mVolume = point.MinVolume;
                                            mPrice = point.PriceWithMinVolume;
                                            mDateTime = kvp.Key;
                                        }
                                    }
                                }
                                break;
                        }
                        // Despite its name this is the taller of the two fonts; it sets the height
                        // of every row after the series label.
                        var halfFontHeight = Math.Max(textFont.Height, namesFont.Height);
                        // The series name row has an empty value cell. It moves down by the
                        // textFont height only, while later rows use halfFontHeight.
                        textLeft.Add(currentTop, s.Label);
                        textRight.Add(currentTop, "");

                        currentTop += textFont.Height + padding;
                        // Values use the right axis format, so they read the same as the axis
                        // labels.
                        var format = panel.RightAxis.Format;
                        // Value and OHLCV series each produce eight rows: Open, High, Low and
                        // Last, each followed by an unlabelled row with its time. With startTop 0,
                        // font heights 12 and 14 and padding 2, the label sits at 0, Open at 14,
                        // its time at 30, High at 46, and so on in steps of 16.
                        switch (s.PointType)
                        {
                            case PointTypes.Value:
                                textLeft.Add(currentTop, "  Open");
                                // For a value series the stored objects are raw doubles, so Open
                                // and Last are simply the first and last values by time.
                                textRight.Add(currentTop, string.Format("{0}", ((double)firstPoint_v).ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", points_v.Keys[0]));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "  High");
                                textRight.Add(currentTop, string.Format("{0}", MPrice.ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", MDateTime));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "  Low");
                                textRight.Add(currentTop, string.Format("{0}", mPrice.ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", mDateTime));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "  Last");
                                textRight.Add(currentTop, string.Format("{0}", ((double)lastPoint_v).ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", points_v.Keys[points_v.Count - 1]));
                                currentTop += halfFontHeight + padding;
                                break;
                            case PointTypes.OHLCV:
                                textLeft.Add(currentTop, "  Open");
                                // For candles, Open comes from the first bar's Open and Last from
                                // the last bar's Close.
                                textRight.Add(currentTop, string.Format("{0}", (firstPoint_v as OhlcvDataPointEntity).Open.ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", points_v.Keys[0]));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "  High");
                                textRight.Add(currentTop, string.Format("{0}", MPrice.ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", MDateTime));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "  Low");
                                textRight.Add(currentTop, string.Format("{0}", mPrice.ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", mDateTime));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "  Last");
                                textRight.Add(currentTop, string.Format("{0}", (lastPoint_v as OhlcvDataPointEntity).Close.ToString(format)));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", points_v.Keys[points_v.Count - 1]));
                                currentTop += halfFontHeight + padding;
                                break;
                            // Profile series produce four rows. The format puts the volume first
                            // and the price second, as in "1200; 101.5".
                            case PointTypes.MPV:
                                textLeft.Add(currentTop, "  Max");
                                textRight.Add(currentTop, string.Format("{1}; {0}", MPrice.ToString(format), MVolume));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", MDateTime));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "  Min");
                                textRight.Add(currentTop, string.Format("{1}; {0}", mPrice.ToString(format), mVolume));
                                currentTop += halfFontHeight + padding;
                                textLeft.Add(currentTop, "");
                                textRight.Add(currentTop, string.Format("{0}", mDateTime));
                                currentTop += halfFontHeight + padding;
                                break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first match in a fixed order: a drawn object's primitive, then a series,
        /// then an axis, then a series caption, and finally whatever the optional IsMouseOnObject
        /// callback returns. The result is null when nothing matches and no callback is set.
        /// </summary>
        public object AnyObjectToSelect(int x, int y)
        {
            var obj = GetObjectAtPosition(x, y);
            if (!obj.IsEmpty) return obj.Primitive;
            object series = GetSeriesAtPosition(x, y);
            if (series != null) return series;
            bool crossOut;
            // IsMouseOnAxis takes mouse event arguments, so a no-button event is built from the
            // coordinates. The crossOut flag is not needed here.
            var axis = IsMouseOnAxis(new MouseEventArgs(MouseButtons.None, 0, x, y, 0), out crossOut);
            if (axis != null) return axis;
            Rectangle objArea;
            IAcPanel objPanel;
            // The caption lookup writes into the series variable, so a hit on a caption returns
            // that series.
            IsMouseOnCaption(x, y, out series, out objArea, out objPanel);
            if (series != null) return series;
            if (IsMouseOnObject != null) series = IsMouseOnObject(x, y);
            return series;
        }

        /// <summary>
        /// The where argument is not used. While IsChanging is set, calls do nothing.
        /// </summary>
        public void RefreshControl(int where)
        {
            if (!IsChanging) Refresh();
        }

        public void MakeReady()
        {
            // Only sets the Allowed flag of _readyAction; the control is not redrawn here.
            _readyAction.Allowed = true;
        }

        /// <summary>
        /// Clears the active drawing tool, sets normal mouse mode and restores the default cursor.
        /// The where text only goes into the message passed to SetDrawingMode.
        /// </summary>
        public void ResetDrawingMode(string where)
        {
            SetDrawingMode(null, $"ResetDrawingMode at {where}");
            MouseMode = MouseModes.Normal;
            SetCursor(TorlafenDefaultCursor, 1);
        }

        /// <summary>
        /// Snaps a price to the nearest extreme of the bar under the point, using only the panel's
        /// first series and only when that series is OHLCV. pt.X is the key looked up in _points,
        /// and pt.Y is a price converted to pixels for the distance test. On success pt.Y becomes
        /// the bar's High or Low and true is returned. Otherwise pt is unchanged and false is
        /// returned, including for series styles not listed below.
        /// </summary>
        public bool PointToExtremum(IAcValueAxis axis, ref AcPoint pt)
        {
            bool result = false;
            if (axis.Panel.Series[0].PointType != PointTypes.OHLCV) return false;

            var series = axis.Panel.Series[0];
            SortedList<int, IAcValue> value;
            if (!_points.TryGetValue(pt.X, out value)) return false;
            IAcValue val;
            if (!value.TryGetValue(series.SeriesId, out val)) return false;

            var y = axis.GetY(pt.Y);

            var point = val.Value as OhlcvDataPointEntity;
            if (point == null) return false;

            // The snap tolerance is two bar slots in pixels but never less than 20. With BarWidth
            // 3 and SpacingWidth 2 it is 20; with BarWidth 12 and SpacingWidth 4 it is 32.
            var tr = 2 * (BarWidth + SpacingWidth);
            if (tr < 20)
                tr = 20;
            switch (series.Style)
            {
                case SeriesStyle.Bars:
                case SeriesStyle.OHLC:
                case SeriesStyle.CandleStickHollow:
                case SeriesStyle.CandleSticks:
                    var low = axis.GetY(point.Low);
                    var distLow = Math.Abs(low - y);
                    var top = axis.GetY(point.High);
                    var distTop = Math.Abs(top - y);
                    // The nearer of Low and High wins, and an exact tie goes to High through the
                    // else branch. The winner is accepted only if it lies within the tolerance.
                    if (distLow < distTop)
                    {
                        if (distLow <= tr)
                        {
                            pt.Y = point.Low;
                            result = true;
                        }
                    }
                    else if (distTop <= tr)
                    {
                        pt.Y = point.High;
                        result = true;
                    }
                    break;
                // These single-line styles test only one extreme: OnlyOpen snaps to High and
                // OnlyClose snaps to Low.
                case SeriesStyle.OnlyOpen:
                    if (Math.Abs(axis.GetY(point.High) - y) <= tr)
                    {
                        pt.Y = point.High;
                        result = true;
                    }
                    break;
                case SeriesStyle.OnlyClose:
                    if (Math.Abs(axis.GetY(point.Low) - y) <= tr)
                    {
                        pt.Y = point.Low;
                        result = true;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Exchanges the two panels' PanelIndex values and the entries stored under those keys in
        /// ChartPanels, then raises OnPanelResized. Nothing happens if either panel is null or
        /// either holds index 0, so the panel at index 0 never moves.
        /// </summary>
        public void SwapPanels(IAcPanel first, IAcPanel second)
        {
            if (first != null && second != null)
            {
                var firstIndex = first.PanelIndex;
                var secondIndex = second.PanelIndex;//>0- for point panel
                if (firstIndex != 0 && secondIndex != 0)//>0 - for point panel
                {
                    first.PanelIndex = secondIndex;
                    second.PanelIndex = firstIndex;
                    ChartPanels[firstIndex] = second;
                    ChartPanels[secondIndex] = first;
                    if (OnPanelResized != null)
                        OnPanelResized(this, false);
                }
            }
        }
        #endregion

        #region Private

        #region check
        /// <summary>
        /// Both bound helpers pass their stored bound field to DrawTimeBound. Location, brush and
        /// pen are passed on unchanged, with null brush and pen as defaults.
        /// </summary>
        public void DrawLeftBound(Graphics canvas, Point? location, Brush brush = null, Pen pen = null)
        {
            DrawTimeBound(canvas, _leftTimeBound, location, brush, pen);
        }

        public void DrawRightBound(Graphics canvas, Point? location, Brush brush = null, Pen pen = null)
        {
            DrawTimeBound(canvas, _rightTimeBound, location, brush, pen);
        }

        #endregion

        /// <summary>
        /// Returns the key of the drawn point nearest to screen X, or -1 when that point is farther
        /// than accuracy pixels. The scan relies on _drawingPoints being in ascending key order.
        /// Distances shrink toward X, and the loop stops at the first key that is not strictly
        /// closer, so on a tie the left key wins. With keys 100, 110 and 120, X 114 and accuracy 5,
        /// the distances are 14, 4 and 6, so the loop stops at 120 and returns 110. If the first
        /// key is 10000 or more pixels away, the loop ends at once.
        /// </summary>
        public int GetRealTime(int X, int accuracy)
        {
            var result = -1;
            try
            {
                var last = 10000;
                foreach (var kvp in _drawingPoints)
                {
                    if (Math.Abs(kvp.Key - X) >= last) break;
                    last = Math.Abs(kvp.Key - X);
                    result = kvp.Key;
                }
                if (last > accuracy)
                    result = -1;
            }
            catch (Exception ex)
            {
                // A failure is logged, and the key found so far is returned without the accuracy
                // check.
                LogFileManager.AddError("GetRealTime exception - ", ex, "charting");
            }
            return result;
        }

        /// <summary>
        /// Uses the control's Accuracy property as the pixel tolerance.
        /// </summary>
        public long GetRealTimeExt(int X, ref long time, ref int ix)
        {
            return GetRealTimeExt(X, Accuracy, ref time, ref ix);
        }

        /// <summary>
        /// Runs the same nearest-point search as GetRealTime. It also returns, through time, the
        /// matched point's PointIndex, and through ix, the coordinate stored for that index in
        /// _drawingPointsCoordinates. All three outputs start at -1.
        /// </summary>
        public long GetRealTimeExt(int X, int accuracy, ref long time, ref int ix)
        {
            long result = -1;
            time = -1L;
            ix = -1;
            try
            {
                var last = 10000;
                foreach (var kvp in _drawingPoints)
                {
                    if (Math.Abs(kvp.Key - X) >= last) break;
                    last = Math.Abs(kvp.Key - X);
                    result = kvp.Key;
                    time = kvp.Value.PointIndex;
                    ix = _drawingPointsCoordinates[time];
                }
                // Only the return value is reset when the match is too far; time and ix keep the
                // nearest point's values, so callers should check the result first.
                if (last > accuracy)
                {
                    result = -1L;
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("GetRealTime exception - ", ex, "charting");
            }
            return result;
        }

        #region Выбор и управление панелями
        /// <summary>
        /// Removes empty panels but always keeps at least one. Each removed panel's Scale goes to
        /// the panel before it, or to the next panel when the first is removed. Afterwards the
        /// first panel absorbs any drift so that scales sum to 1; for example, if the remaining
        /// scales sum to 0.8, it gains 0.2. OnPanelResized is then raised, and errors are logged
        /// instead of thrown.
        /// </summary>
        public void RemoveEmptyPanels()
        {
            var lvPos = 0;
            try
            {
                while (lvPos < ChartPanels.Count && ChartPanels.Count > 1)
                {
                    var panel = ChartPanels.Values[lvPos];
                    // lvPos is not advanced after a removal, so the loop expects RemovePanel to
                    // take the panel out of ChartPanels and shift the next one into this position.
                    if (panel.IsEmpty())
                    {
                        if (lvPos > 0)
                            ChartPanels.Values[lvPos - 1].Scale += panel.Scale;
                        else
                            ChartPanels.Values[lvPos + 1].Scale += panel.Scale;
                        RemovePanel(panel, false);
                    }
                    else
                        lvPos++;
                }

                //отрабатывание ошибочных Scale
                if (ChartPanels.Count > 0)
                    ChartPanels.Values[0].Scale += (1.0 - ChartPanels.Sum(p => p.Value.Scale));

                if (OnPanelResized != null)
                    OnPanelResized(this, false);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("RemoveEmptyPanels", ex, "charting");
            }
        }
        #endregion

        #region ось X
        //получение метода рисования меток оси времени
        public void GetLabelDrawers(bool daily, IGraphics canvas, int leftBound, int rightBound, int labelWidth,
                                    int firstY, int secondY, 
                                    int tenthX,                                    
                                    DateTime leftTime, DateTime rightTime, 
                                    out TimeLabelDrawer minor, out TimeLabelDrawer major)
        {
            // Intraday charts get two rows: minor is the time drawer on firstY with the time
            // format, and major is the date drawer on secondY. Daily charts get one row: minor is
            // the date drawer on firstY, and major stays null.
            minor = null;
            major = null;
            if (!daily)
            {
                // Both drawers are created once and kept in fields, then re-initialised with the
                // current bounds and times on every call.
                if (_timeDrawer == null)
                {
                    _timeDrawer = new TimeLabelDrawer(this);
                }
                _timeDrawer.Init(canvas, leftBound, rightBound, firstY, tenthX, leftTime, rightTime);
                _timeDrawer.Format = TimeLineFormat.TimeFormat;
                minor = _timeDrawer;
            }
            if (_dateDrawer == null)
            {
                // Major is set only on the date drawer when it is created. Its Format is set after
                // the branch, so it applies in both modes.
                _dateDrawer = new TimeLabelDrawer(this) {Major = true};
            }
            if (daily)
            {
                _dateDrawer.Init(canvas, leftBound, rightBound, firstY, tenthX, leftTime, rightTime);
                minor = _dateDrawer;
            }
            else
            {
                _dateDrawer.Init(canvas, leftBound, rightBound, secondY, tenthX, leftTime, rightTime);
                major = _dateDrawer;
            }
            _dateDrawer.Format = TimeLineFormat.DateFormat;
        }

        /// <summary>
        /// Рисует временную ось
        /// </summary>
        public int DrawTimeAxis(int imin, int icnt, IGraphics canvas, Rectangle area, int tenthX, int tenthY, int deltaY, int extrapolation)
        {
            // Draws the time axis for indices imin through icnt - 1 inside area; Index2Screen with
            // tenthX turns index offsets into screen X. The steps run in a fixed order: measure
            // label sizes, find the visible range and its times, prepare the bound labels, get the
            // drawers, draw grid notches with labels, draw day separators, then draw the bound
            // labels. Any failure is caught and logged with labelDrawOperation, which records the
            // last step reached.
            int last = imin;
            var labelDrawOperation = 0;
            try
            {
                // Extrapolation is kept only when a CheckIfOnline handler exists and returns true.
                if (extrapolation != 0)
                {
                    Bitmap bitmap;
                    if (CheckIfOnline == null || !CheckIfOnline(out bitmap))
                        extrapolation = 0;
                }

                labelDrawOperation = 1;

                // TimeStep is in seconds, so a step of one day (86400) or more switches to
                // date-only labels.
                var daily = TimeStep >= 24 * 60 * 60;

                labelDrawOperation = 2;
                // Label sizes are measured on the current time, formatted in the axis font as a
                // sample. In daily mode dayLabelSize reuses that size, because the sample is
                // already a date.
                var currentTimeLabelSize = canvas.MeasureString(TimeLineFormat.Format(DateTime.Now, daily, !daily), TimeLineFont.Font);
                var dayLabelSize = daily ? currentTimeLabelSize : canvas.MeasureString(TimeLineFormat.Format(DateTime.Now, true, false), TimeLineFont.Font);
                
                labelDrawOperation = 3;
                // Aims at about ten notch intervals: 250 visible points give 25, and fewer than 20
                // give 1.
                var granularity = Math.Max((int)(_countOfVisiblePoints / 10.0), 1);//добавим максимальный интервал между отметками
                var lastVisibleIndex = -1;
                
                labelDrawOperation = 4;
                // The time label row sits tenthY plus deltaY above the area bottom. The day row
                // starts one label height plus 2 pixels below it.
                var timeNotchTop = area.Bottom - tenthY - (deltaY) + 2;
                var dayNotchTop = timeNotchTop + (int)(currentTimeLabelSize.Height) + 2;
                var lastIndex = icnt - 1;
                
                labelDrawOperation = 5;
                // The area of the first panel in ChartPanels; notches must stay more than 5 pixels
                // inside its left and right edges.
                var lastPanel = ChartPanels.First().Value.Area;
                var firstVisibleIndex = -1;
                
                labelDrawOperation = 6;
                // Point times are stored as seconds and converted with
                // DataPoint.DateTimeFromSeconds. The last index becomes the right end of the
                // visible range.
                var lastPoint = DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(lastIndex));
                var lastPointTimeOffset = (int)lastPoint.TimeOfDay.TotalSeconds;
                if ((lastPointTimeOffset % TimeStep == 0) || (lastVisibleIndex < 0))
                {
                    lastVisibleIndex = lastIndex;
                }

                labelDrawOperation = 7;
                // Tick positions come from the GetTimeAxisTicksDelegate hook, which gets the index
                // range, spacing, granularity and LeftBound. A null result skips notch drawing.
                var notchIndices = GetTimeAxisTicksDelegate(this, imin, lastVisibleIndex, tenthX, granularity, LeftBound);
                var labelWidth = (int)Math.Ceiling(currentTimeLabelSize.Width);
                
                labelDrawOperation = 8;
                // The number of indices from imin to lastVisibleIndex inclusive; for example, imin
                // 10 and lastVisibleIndex 59 give 50.
                var planeR = lastVisibleIndex - imin + 1;
                // With a positive LeftBound, the range starts at the first index whose time
                // reaches it; otherwise it starts at imin.
                firstVisibleIndex = LeftBound > 0 ? Enumerable.Range(imin, planeR).FirstOrDefault(i => GetPointTimeByIndex(i) >= LeftBound) : imin;

                labelDrawOperation = 9;
                var leftBoundX = Index2Screen(tenthX, firstVisibleIndex - imin);
                var leftTime = DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(firstVisibleIndex));

                labelDrawOperation = 10;
                var rightTime = DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(lastVisibleIndex));

                labelDrawOperation = 11;
                var rightBoundScreenX = Index2Screen(tenthX, lastVisibleIndex - imin);
                
                labelDrawOperation = 12;
                // The bound labels sit on the time row for daily charts and on the day row for
                // intraday ones, sized like a day label.
                PrepareLabel4TimeAxis(leftBoundX, rightBoundScreenX,  
                                      daily ? timeNotchTop : dayNotchTop, 
                                      dayLabelSize);
                
                labelDrawOperation = 13;
                TimeLabelDrawer timeDrawer, dateDrawer;
                GetLabelDrawers(daily, canvas,
                                leftBoundX, rightBoundScreenX, 
                                labelWidth, 
                                timeNotchTop, dayNotchTop,
                                tenthX, 
                                leftTime, 
                                rightTime,
                                out timeDrawer, out dateDrawer);
                
                labelDrawOperation = 14;
                List<int> dateSplittersIndices;

                // NotchTop is reset from GetTenthY. The date row is placed one time-label height
                // plus a pixel below it.
                if (notchIndices != null)
                {
                    timeDrawer.NotchTop = area.Bottom - GetTenthY();
                    if (dateDrawer != null)
                    {
                        dateDrawer.NotchTop = timeDrawer.NotchTop + timeDrawer.LabelSize.Height + 1;
                    }
                    labelDrawOperation = 15;
                    foreach (var index in notchIndices)
                    {
                        var panelBoundX = Index2Screen(tenthX, index - imin);
                        // A notch is drawn only if it lies more than 5 pixels inside the first
                        // panel's edges and not left of the left bound. Each one gets a grid line
                        // from the top of panel 0 to just above the label row, then its time label
                        // and, on intraday charts, its date label.
                        if ((panelBoundX - lastPanel.Left > 5) && (lastPanel.Right - panelBoundX > 5) 
                            // the most clumsy way to restrict drawing apart from x-axis. 
                            && panelBoundX >= leftBoundX) 
                        {
                            var instant = DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(index));
                            canvas.DrawLine(penTimeGrid, panelBoundX, ChartPanels[0].Area.Top, panelBoundX, timeNotchTop - 2);
                            timeDrawer.DrawLabel(panelBoundX, instant, null, true);

                            if (dateDrawer != null)
                            {
                                dateDrawer.DrawLabel(panelBoundX, instant, DateChanged, true);
                            }
                        }
                    }
                }
                labelDrawOperation = 16;

                // Collects the indices where the calendar date differs from the previous point's,
                // leaving out imin itself and points before LeftBound. For points at 23:55 and
                // 00:00 the next day, the second one is included.
                dateSplittersIndices = Enumerable.Range(imin, planeR).Where(i => GetPointTimeByIndex(i) >= LeftBound && i > imin
                                                                                 && DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(i -1)).Date 
                                                                                        < DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(i)).Date).ToList();
                
                // A separator line for each new day is drawn only on intraday charts with DateLine
                // visible.
                if (DateLine.Visible && !daily && dateSplittersIndices.Count > 0)
                {
                    foreach (var j in dateSplittersIndices)
                    {
                        var x = Index2Screen(tenthX, j - imin);
                        var instant = DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(j));
                        canvas.DrawLine(PenDateLine, x, ChartPanels[0].Area.Top, x, timeNotchTop - 2);
                    }
                }

                // Only the last day change in view gets a date label here, and it passes false as
                // its final flag, unlike the notch labels.
                if (!daily && dateDrawer != null && dateSplittersIndices.Count > 0)
                {
                    var index = dateSplittersIndices.Last();
                    var x = Index2Screen(tenthX, index - imin);
                    var instant = DataPoint.DateTimeFromSeconds(GetPointTimeByIndex(index));
                    dateDrawer.DrawLabel(x, instant, DateChanged, false);
                }

                // The left bound label is drawn only when its path ends entirely left of where the
                // right bound path begins, so the two labels never overlap. The right bound label
                // is always drawn, with OfflineBrush as its second brush.
                if((_leftPathEnding.PathPoints.Max(x => x.X) < _rightPath.PathPoints.Min(x => x.X)))
                    DrawLabledBound(canvas, _leftPath, _leftPathEnding, leftTime, 
                                    timeDrawer, dateDrawer, leftBoundX, TimeLineFont.Brush, TimeLineFont.Brush, daily);

                labelDrawOperation = 17;
                DrawLabledBound(canvas, _rightPath, _rightPathEnding, rightTime, timeDrawer, dateDrawer, rightBoundScreenX, TimeLineFont.Brush, OfflineBrush, daily);

                labelDrawOperation = 18;
            }
            catch (Exception ex)
            {
                //логируем ошибку
                LogFileManager.AddError("DrawTimeAxis at " + labelDrawOperation, ex, "charting");
            }
            return last;
        }
        #endregion

        #region Элементы окна
        /// <summary>
        /// Выделение области двойным кликом
        /// </summary>
        public void DrawSelectionArea(IGraphics canvas, int xFrom, int xTo)
        {
            // Pen and brush both come from FontColor at partial opacity (alpha 180 and 100) and
            // are disposed at the end. The lines run from the top of panel 0 to the bottom of the
            // panel at key Count - 1. The fill covers the space between xFrom and xTo in either
            // order.
            using (var pen = new Pen(Color.FromArgb(180, FontColor), 2))
            using (var solidBrush = new SolidBrush(Color.FromArgb(100, FontColor)))
            {
                canvas.DrawLine(pen, xFrom, ChartPanels[0].Area.Top, xFrom, ChartPanels[ChartPanels.Count - 1].Area.Bottom);
                canvas.DrawLine(pen, xTo, ChartPanels[0].Area.Top, xTo, ChartPanels[ChartPanels.Count - 1].Area.Bottom);
                canvas.FillRectangle(solidBrush, Math.Min(xFrom, xTo), ChartPanels[0].Area.Top,
                    Math.Abs(xTo - xFrom), ChartPanels[ChartPanels.Count - 1].Area.Bottom - ChartPanels[0].Area.Top);
            }
        }

        /// <summary>
        /// использование part
        /// </summary>
        public void DrawProfileInBackground(IGraphics canvas, IAcSeries series, double part, bool label)
        {
            // Draws the series' volume profile as horizontal bars from the panel's left edge,
            // scaled so that the largest volume spans part of the panel width. Nothing is drawn
            // until the axis has its min and max. Errors are logged rather than thrown.
            Stopwatch sw = new Stopwatch();
            try
            {
                IAcPanel panel = series.Panel;
                IAcValueAxis axis = series.Axis;
                sw.Start();
                if (axis.MinMaxInited())
                {
                    // part is a fraction of the panel width; 0.25 of a 400-pixel panel gives 100
                    // pixels for the longest bar.
                    int width = (int)(panel.Area.Width * part);
                    int yMax = axis.GetY(axis.FMax);
                    int yMin = axis.GetY(axis.FMin);
                    // Volume per pixel: a MaxVolume of 5000 over 100 pixels gives 50, so a level
                    // with volume 1500 gets a 30-pixel bar.
                    var koef = (double)series.ProfileValue.MaxVolume / width;

                    var maxTop = yMax;
                    var maxBottom = yMin;
                    var minTop = maxBottom;
                    var minBottom = maxTop;
                    var maxLen = 0;

                    var halfStep = 0;
                    // halfStep is the pixel height of one price step. It is capped at the axis's
                    // pixel span, kept at least 1, forced odd, and reduced by 2 when above 3. For
                    // example, 200 pixels over 20 steps gives 10, then 9, then 7.
                    var blockStep = (axis.FMax - axis.FMin) / (1.0 * series.StepPrice);
                    if (blockStep != 0)
                    {
                        var halfDist = Math.Abs(yMax - yMin) / blockStep;
                        halfStep = Math.Min((int)Math.Floor(halfDist), Math.Abs(yMin - yMax));
                    }
                    if (halfStep < 1)
                        halfStep = 1;
                    if (halfStep % 2 == 0)
                        halfStep--;

                    if (halfStep > 3)//упрощение
                        halfStep -= 2;

                    // Keyed by pixel row, so price levels that land on the same Y share one bar.
                    // Every branch below keeps the longest bar for a row.
                    SortedList<int, Point> volumes = new SortedList<int, Point>();
                    var stop1 = sw.ElapsedMilliseconds;
                    foreach (var kvp in series.ProfileValue.AllVolumes)
                    {
                        int y = axis.GetY(kvp.Key);
                        int len = (int)Math.Round(kvp.Value / koef);
                        if (halfStep > 1)
                        {
                            if (y - halfStep / 2 < maxTop)
                            {
                                minTop = Math.Min(minTop, maxTop);
                                maxBottom = Math.Max(maxBottom, maxTop + halfStep - (maxTop - (y - halfStep / 2)));
                                Point p = new Point(panel.Area.Left + len, y);
                                if (volumes.ContainsKey(p.Y))
                                {
                                    if (volumes[p.Y].X < p.X)
                                        volumes[p.Y] = p;
                                }
                                else
                                    volumes.Add(p.Y, p);
                            }
                            else if (y + halfStep / 2 > maxBottom)
                            {
                                minTop = Math.Min(minTop, y - halfStep / 2);
                                maxBottom = Math.Max(maxBottom, maxBottom);
                                Point p = new Point(panel.Area.Left + len, (y));
                                if (volumes.ContainsKey(p.Y))
                                {
                                    if (volumes[p.Y].X < p.X)
                                        volumes[p.Y] = p;
                                }
                                else
                                    volumes.Add(p.Y, p);
                            }
                            else
                            {
                                minTop = Math.Min(minTop, y - halfStep / 2);
                                maxBottom = Math.Max(maxBottom, y + halfStep / 2);
                                Point p = new Point(panel.Area.Left + len, (y));
                                if (volumes.ContainsKey(p.Y))
                                {
                                    if (volumes[p.Y].X < p.X)
                                        volumes[p.Y] = p;
                                }
                                else
                                    volumes.Add(p.Y, p);
                            }
                        }
                        else
                        {
                            var p = new Point(panel.Area.Left + len, (y));
                            if (volumes.ContainsKey(p.Y))
                            {
                                if (volumes[p.Y].X < p.X)
                                    volumes[p.Y] = p;
                            }
                            else
                                volumes.Add(p.Y, p);
                            minTop = Math.Min(minTop, y);
                            maxBottom = Math.Max(maxBottom, y);
                        }
                        maxLen = Math.Max(maxLen, len);
                    }
                    var stop2 = sw.ElapsedMilliseconds - stop1;
                    if (volumes.Count > 0)
                    {
                        var points = volumes.Values;
                        if (points != null)
                        {
                            var firstPoint = points[0];
                            var lastPoint = points[points.Count - 1];
                            // срезать линию графика
                            Region rgn = null;
                            // With corrected bounds, drawing is clipped to the panel area, and the
                            // previous clip is restored afterwards.
                            if (axis.BoundsCorrected)
                            {
                                rgn = canvas.Clip;
                                canvas.Clip = new Region(axis.Panel.Area);
                            }
                            // The pixel height of one grouped price step: StepPrice 0.5 times
                            // grouping 2, over a range of 100 on a 400-pixel panel, gives 4. Bars
                            // taller than 3 pixels lose one pixel as a gap, and an even height
                            // loses one more so the bar centres on its row. offset then holds the
                            // pixels removed, which is 1 in this example.
                            int stepPrice = (int)(series.StepPrice * series.ProfileGrouping / (axis.FMax - axis.FMin) * panel.Area.Height);
                            int oldStepPrice = stepPrice;
                            if (stepPrice < 1)
                                stepPrice = 1;
                            int offset = stepPrice > 3 ? 1 : 0;
                            stepPrice -= offset;
                            if (stepPrice % 2 == 0) // бывают наезды, когда попадают в серединку
                                stepPrice--;
                            offset = oldStepPrice - stepPrice;
                            // When the bars together would be taller than the panel, all steps
                            // fall back to 1 pixel.
                            if (oldStepPrice * (points.Count - 1) > panel.Area.Height)
                            {
                                stepPrice = 1;
                                offset = 0;
                                oldStepPrice = 1;
                            }
                            //обозначим горизонтальную линию на уровне максимальной цены
                            if (label)
                            {
                                // An optional line across the whole panel at the price with the
                                // largest volume.
                                var y = axis.GetY(series.ProfileValue.PriceWithMaxVolume);
                                canvas.DrawLine(_profilePenLabel, panel.Area.Left, y, panel.Area.Right, y);
                            }

                            // For very small steps, the profile is drawn as one filled polygon:
                            // the bar ends joined in Y order and closed back to the left edge at
                            // the first and last rows.
                            if ((offset + stepPrice) < 3)
                            {
                                Point[] myPoints = new Point[points.Count + 2];
                                myPoints[0] = new Point(panel.Area.Left, firstPoint.Y);
                                myPoints[myPoints.Length - 1] = new Point(panel.Area.Left, lastPoint.Y);
                                for (int i = 0; i < points.Count; i++)
                                    myPoints[i + 1] = points[i];
                                canvas.FillPolygon(ProfileBrush, myPoints);
                            }
                            else
                            {
                                var prevY = -1;
                                // Otherwise each level is drawn on its own: a line for a 1-pixel
                                // step, or a rectangle of stepPrice height centred on the level.
                                // correctTop4ProfileVolumeBar adjusts the top and height against
                                // prevY, the bottom of the previous bar. Heights are clipped to
                                // the panel bottom, and a negative height stops the loop.
                                for (int i = 0; i < points.Count; i++)
                                {
                                    //если вдруг у нас не получилось нарисовать, двигаем на один пиксель!!

                                    if (stepPrice < 2) // особый случай, когда линии рисуются в 1 пиксель
                                    {
                                        canvas.DrawLine(_profilePen, panel.Area.Left, (points[i].Y), (points[i].X), (points[i].Y));
                                        prevY = points[i].Y;
                                    }
                                    else
                                    {
                                        if (stepPrice % 2 == 0)
                                        {
                                            int prevTop;
                                            int prevHalfStep = stepPrice;
                                            prevTop = (points[i].Y - stepPrice / 2) - 1;
                                            correctTop4ProfileVolumeBar(i, ref prevTop, prevY, offset, ref prevHalfStep);
                                            if (prevTop + prevHalfStep > panel.Area.Bottom)
                                                prevHalfStep = panel.Area.Bottom - prevTop;
                                            if (prevHalfStep < 0)
                                                break;
                                            canvas.FillRectangle(ProfileBrush, panel.Area.Left, prevTop, (points[i].X - panel.Area.Left), prevHalfStep);
                                            prevY = prevTop + prevHalfStep;
                                        }
                                        else
                                        {
                                            int prevTop;
                                            int prevHalfStep = stepPrice;
                                            prevTop = (points[i].Y - stepPrice / 2);
                                            correctTop4ProfileVolumeBar(i, ref prevTop, prevY, offset, ref prevHalfStep);
                                            if (prevTop + prevHalfStep > panel.Area.Bottom)
                                                prevHalfStep = panel.Area.Bottom - prevTop;
                                            if (prevHalfStep < 0)
                                                break;
                                            canvas.FillRectangle(ProfileBrush, panel.Area.Left, prevTop, (points[i].X - panel.Area.Left), prevHalfStep);
                                            prevY = prevTop + prevHalfStep;
                                        }
                                    }
                                }
                            }
                            if (axis.BoundsCorrected && rgn != null)
                                canvas.Clip = rgn;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //поймаем ошибку
                LogFileManager.AddError("DrawProfileInBackground exception - ", ex, "charting");
            }
            sw.Stop();
        }
        #endregion

        /// <summary>
        /// Leaves the trading overlay to the OnDrawingTrading subscriber, if any, passing the
        /// canvas, area and tenthY through.
        /// </summary>
        public void DrawTradingArea(IGraphics canvas, Rectangle area, int tenthY)
        {
            if (OnDrawingTrading != null)
                OnDrawingTrading(canvas, area, tenthY);
        }

        #endregion
    }
}
