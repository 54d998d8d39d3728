/*
 * Keeps a compact close-price history for one instrument at one time frame and paints it as a
 * shaded line inside a cell. RequestChart opens a history request covering DaysCount days,
 * OnChartUpdate loads the returned bars, and OnFinInfoUpdate keeps the newest bar current from
 * live quotes; both fold values into bar slots through the aggregator and trim the history to
 * DaysCount days. CandleClose is ordered newest day first and, inside a day, newest bar first, and
 * PaintChart walks it in that order from the right edge leftward, lining each point up with the
 * main chart's point times. Data updates and painting lock on the same instance.
 */
using SELRABEX.Common;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Core
{
    public class SmallChart
    {
        int TimeFrame;
        int IdFI;
        public int RequestID;
        IDataAggregator Aggregator { get; set; }
        /// <summary>
        /// Day → (bar start time in seconds → last close); both levels sort descending, so index 0
        /// is the newest and the last index the oldest.
        /// </summary>
        public SortedListSafe<DateTime, SortedListSafe<long, double>> CandleClose = new SortedListSafe<DateTime, SortedListSafe<long, double>>(new DescendingComparer<DateTime>());
        public int DaysCount = 1;
        public int SubscribersCount = 1;
        public SmallChart(int idFI, int timeFrame, IDataAggregator aggregator)
        {
            IdFI = idFI;
            TimeFrame = timeFrame;
            Aggregator = aggregator;
            // Days kept grow with the time frame: up to 2 gives 2 days, 3 to 9 gives 3, 10 to 15
            // gives 5, and anything above 15 gives 7.
            if (timeFrame <= 2)
                DaysCount = 2;
            else
                if (timeFrame < 10)
                DaysCount = 3;
            else
                    if (timeFrame <= 15)
                DaysCount = 5;
            else
                DaysCount = 7;
        }
        /// <summary>
        /// Issues at most one request at a time: RequestID 0 means none is open, and the
        /// aggregator's HistoryId becomes the id for this request.
        /// </summary>
        public void RequestChart()
        {
            if (RequestID == 0)
            {
                RequestID = Aggregator.HistoryId;
                ChartHistoryManager.Instance.ChartRequestByDays(
                CandleType.RegularCandle, RequestID,
                IdFI,
                DateTime.MaxValue,
                BaseTimeFrame.Min.ToInt(),
                -DaysCount, true, "RequestChart()");
            }
        }
        public void TerminateChartRequest()
        {
            ChartHistoryManager.Instance.UnsubscribeRequest(RequestID);
            // Resetting to 0 lets RequestChart issue a new request later.
            RequestID = 0;
        }
        public event SmallChartPointAdded OnPointAdded;
        public event SmallChartRecalculated OnChartRecalculated;
        /// <summary>
        /// Each point's time is turned into seconds and snapped to its bar start, so several points
        /// in one bar overwrite each other and the bar keeps the close of the last one listed.
        /// Trimming and OnChartRecalculated run even when the update carries no days.
        /// </summary>
        public void OnChartUpdate(ChartData data)
        {
            lock (this)
            {
                if (data.DaysCount > 0)
                {
                    foreach (var pair in data.GetList())
                    {
                        foreach (OhlcvDataPointEntity data2 in pair.Value)
                        {
                            long time = DataPoint.SecondsFromDateTime(data2.DateTime);
                            time = Aggregator.GetBarTime(time, TimeFrame);
                            UpdatePoint(pair.Key, time, data2.Close);
                        }
                    }
                }
                CheckPeriod();
                if (OnChartRecalculated != null)
                    OnChartRecalculated(TimeFrame, IdFI);
            }
            // The final chunk closes the request after the lock is released.
            if (data.Final)
                TerminateChartRequest();
        }
        public void OnFinInfoUpdate(FinInfoEntity quote)
        {
            lock (this)
            {
                long bar_time = DataPoint.SecondsFromDateTime(quote.LastTime);
                bar_time = Aggregator.GetBarTime(bar_time, TimeFrame);
                // UpdatePoint reports whether the bar already existed, so add is true only for a
                // new bar; quotes inside an existing bar just overwrite its close without raising
                // an event.
                bool add = !UpdatePoint(quote.LastTime.Date, bar_time, quote.Last);
                if (add)
                {
                    CheckPeriod();
                    if (OnPointAdded != null)
                        OnPointAdded(TimeFrame, IdFI, bar_time);
                }
            }
        }
        /// <summary>
        /// Stores value at pointTime under day, creating the day's descending list when the lookup
        /// yields null, and returns whether that bar existed beforehand; the value is written
        /// either way.
        /// </summary>
        bool UpdatePoint(DateTime day, long pointTime, double value)
        {
            bool result = false;
            SortedListSafe<long, double> dayPoints = CandleClose[day];
            if (dayPoints == null)
            {
                dayPoints = new SortedListSafe<long, double>(new DescendingComparer<long>());
                CandleClose[day] = dayPoints;
            }
            if (dayPoints.ContainsKey(pointTime))
            {
                result = true;
            }
            dayPoints[pointTime] = value;
            return result;
        }
        void CheckPeriod()
        {
            while (CandleClose.Count > DaysCount)
            {
                // With descending order the last index is the oldest day; e.g. DaysCount 3 with 4
                // days stored removes one day, the oldest.
                CandleClose.RemoveAt(CandleClose.Count - 1);
            }
        }
        /// <summary>
        /// Finds this instrument's chart registered for timeFrame and paints it into rectangle from
        /// right to left, 3 pixels per main-chart point; allPoints and days hold the main chart's
        /// point times and day start times in ascending order. A first pass finds the value range
        /// and how much to highlight, and a second pass draws. Nothing is drawn unless the range
        /// holds two different values, and exceptions while painting are logged rather than thrown.
        /// </summary>
        public static void PaintChart(int idFI, Rectangle rectangle, System.Drawing.Graphics graphics,
            Color BackColor, Color FocusedRowColor, Color FocusedRowColor2, bool UseGradient, Color lineColor,
            Color rowColor, Color inactiveRowColor, SortedList<long, object> allPoints,
            SortedList<long, object> days, int timeFrame)
        {
            SmallChart sc;
            var sciDict = SmallChartManager.Instance.SubscribedInstruments[timeFrame];
            if (sciDict != null && sciDict.TryGetValue(idFI, out sc))
            {
                try
                {
                    if (rectangle.Width > 0 && sc.CandleClose.Count > 0 && allPoints.Count > 0)
                    {
                        // The gradient rectangle starts one height above the cell and is twice as
                        // tall, so the visible cell shows only the lower half of the
                        // FocusedRowColor-to-BackColor blend.
                        Rectangle totalGradientRect = new Rectangle(rectangle.X, rectangle.Y - rectangle.Height, rectangle.Width, rectangle.Height * 2);
                        using (System.Drawing.Brush mainBrush = new LinearGradientBrush(totalGradientRect, FocusedRowColor, BackColor, LinearGradientMode.Vertical))
                        using (System.Drawing.Pen backColPen = new System.Drawing.Pen(BackColor))
                        using (System.Drawing.Pen linePen = new System.Drawing.Pen(lineColor))
                        using (System.Drawing.Brush backColBrush = new System.Drawing.SolidBrush(BackColor))
                        {
                            // Locking sc keeps OnChartUpdate and OnFinInfoUpdate from changing
                            // CandleClose while it is read; the loops also iterate ToList
                            // snapshots.
                            lock (sc)
                            {
                                double minValue = double.MaxValue; // минимальное значение
                                double maxValue = double.MinValue; // максимальное значение
                                int candleIndex = allPoints.Count - 1;
                                // количество точек, с которыми работаем, начиная с конца
                                long firstPointTime;
                                // Lower time limit: the start of the oldest of the main chart's
                                // last DaysCount days, e.g. 5 days with DaysCount 2 gives
                                // days.Keys[3]; with too few days there is no limit.
                                if (days.Count > sc.DaysCount)
                                    firstPointTime = days.Keys[days.Count - sc.DaysCount];
                                else
                                    firstPointTime = 0;

                                long lastPointTime;
                                if (days.Count > 0)
                                    lastPointTime = days.Keys[days.Count - 1];
                                else
                                    lastPointTime = 0;

                                int EmptyCount = 0;

                                int Width = 3;

                                // Number of 3-pixel slots the cell can hold, e.g. width 100 gives
                                // 106 / 3 = 35.
                                int PointsCount = (rectangle.Width + Width * 2) / Width;

                                bool stopPainting = false;
                                foreach (var day in sc.CandleClose.ToList())
                                {
                                    foreach (var pair in day.Value.ToList())
                                    {
                                        // проверяем, есть ли свечка в основном графике
                                        while (candleIndex > 0 && allPoints.Keys[candleIndex] >= pair.Key)
                                        {
                                            // The first main-chart point found before the newest
                                            // day's start fixes EmptyCount at the number of points
                                            // inside that newest day, which later sets the width
                                            // of the highlighted area.
                                            if (allPoints.Keys[candleIndex] < lastPointTime && EmptyCount == 0)
                                                EmptyCount = allPoints.Count - 1 - candleIndex;
                                            candleIndex--;
                                        }
                                        // The first pass stops at the first point that would fall
                                        // beyond the slots the cell holds or that is older than
                                        // firstPointTime; only the points before it count toward
                                        // minValue and maxValue.
                                        if (allPoints.Count - candleIndex > PointsCount + 1 || candleIndex < 0 || pair.Key < firstPointTime)
                                        {
                                            stopPainting = true;
                                            break;
                                        }
                                        minValue = Math.Min(minValue, pair.Value);
                                        maxValue = Math.Max(maxValue, pair.Value);
                                    }
                                    if (stopPainting)
                                        break;
                                }
                                // AllPointsToLeft is how many main-chart points the first pass
                                // stepped over; if the newest day's boundary was never crossed,
                                // EmptyCount falls back to that count capped by the width.
                                int AllPointsToLeft = allPoints.Count - candleIndex - 1;
                                if (EmptyCount == 0)
                                    EmptyCount = Math.Min(rectangle.Width, AllPointsToLeft);

                                // A flat or empty range draws nothing, which also keeps maxValue -
                                // minValue from being zero in the scaling below.
                                if (maxValue > minValue)
                                {
                                    // немного увеличиваем, чтобы был отступ на краях
                                    minValue -= (maxValue - minValue) * 0.15;

                                    // рисуем неактивный фон
                                    Color backCol = inactiveRowColor;
                                    // The inactive background spans every stepped-over point at 3
                                    // pixels each, and the highlighted part drawn on top spans
                                    // only the newest day's points; both are anchored to the right
                                    // edge.
                                    int TotalPointsWidth = Math.Min(AllPointsToLeft * Width, rectangle.Width);

                                    using (System.Drawing.Brush backBrush = new LinearGradientBrush(totalGradientRect, backCol, rowColor, LinearGradientMode.Vertical))
                                        graphics.FillRectangle(backBrush, new Rectangle(rectangle.Right - TotalPointsWidth, rectangle.Y, TotalPointsWidth, rectangle.Height));

                                    TotalPointsWidth = Math.Min(Width * EmptyCount, rectangle.Width);
                                    Rectangle r = new Rectangle(rectangle.Right - TotalPointsWidth, rectangle.Top, TotalPointsWidth, rectangle.Height);
                                    graphics.FillRectangle(mainBrush, r);

                                    // The second pass restarts at the newest main-chart point and
                                    // the right edge; Width may shrink near the left edge so the
                                    // last column still fits.
                                    candleIndex = allPoints.Count - 1;
                                    stopPainting = false;
                                    int x = rectangle.Right;

                                    // lastClose and prevClose of 0 mean nothing has been drawn
                                    // yet; a non-zero pointWidth marks that a gap column was drawn
                                    // after a real point.
                                    double lastClose = 0;
                                    int pointWidth = 0;
                                    double prevClose = 0;
                                    foreach (var day in sc.CandleClose.ToList())
                                    {
                                        foreach (var pair in day.Value.ToList())
                                        {
                                            // ищем точку, времена которых попадают в barTime
                                            while (candleIndex > 0 && allPoints.Keys[candleIndex] > pair.Key)
                                            {
                                                // Main-chart points with no small-chart value become
                                                // flat columns: the area above the previous close's
                                                // level is filled with the background and a
                                                // horizontal line marks that level; before any close
                                                // exists, the whole column is filled.
                                                int pWidth = rectangle.Height;
                                                if (pointWidth == 0 && lastClose != 0)
                                                    pointWidth = x;
                                                if (prevClose != 0)
                                                    pWidth = (int)((maxValue - prevClose) / (maxValue - minValue) * rectangle.Height);
                                                graphics.FillRectangle(backColBrush, new Rectangle(x - Width, rectangle.Top, Width, pWidth));
                                                if (prevClose != 0)
                                                    graphics.DrawLine(linePen, x - 1, rectangle.Top + pWidth, x - Width - 1, rectangle.Top + pWidth);

                                                x -= Width;
                                                if (x - Width < rectangle.Left - 1)
                                                {
                                                    // E.g. x one pixel right of rectangle.Left with
                                                    // Width 3 shrinks Width to 2; once x reaches the
                                                    // edge minus one, Width drops to 0 or below and
                                                    // stopPainting is set.
                                                    Width = x - rectangle.Left + 1;
                                                    if (Width <= 0)
                                                    { stopPainting = true; break; }
                                                }
                                            }
                                            if (pointWidth != 0)
                                            {
                                                // After a gap, draws the slope from the close before
                                                // the gap to this value at the gap's left end.
                                                PaintChartCandle(graphics, Width,
                                                               maxValue, minValue, lastClose, pair.Value,
                                                               rectangle, x, backColPen, linePen);
                                                pointWidth = 0;
                                            }

                                            
                                            // The newest point only sets the starting level and
                                            // fills one full-height background column; the slope
                                            // leaving it is drawn together with the next older
                                            // point.
                                            if (lastClose == 0)
                                            {
                                                lastClose = pair.Value;
                                                prevClose = lastClose;
                                                graphics.FillRectangle(backColBrush, new Rectangle(x - Width, rectangle.Top, Width, rectangle.Height));
                                                x -= Width;
                                                if (x - Width < rectangle.Left)
                                                {
                                                    Width = x - rectangle.Left;
                                                    if (Width <= 0)
                                                    { stopPainting = true; break; }
                                                }
                                                candleIndex--;
                                            }
                                            else
                                            {
                                                // candleIndex 0 means the oldest main-chart point
                                                // has been reached, so painting stops.
                                                if (candleIndex <= 0)
                                                { stopPainting = true; break; }
                                                double? close = pair.Value;
                                                prevClose = close.Value;
                                                // Each further point draws one segment from the
                                                // newer close at x down to this close on its left.
                                                PaintChartCandle(graphics, Width,
                                                               maxValue, minValue, lastClose, close.Value,
                                                               rectangle, x, backColPen, linePen);
                                                lastClose = close.Value;
                                                x -= Width;
                                                if (x - Width < rectangle.Left)
                                                {
                                                    Width = x - rectangle.Left;
                                                    if (Width <= 0)
                                                    { stopPainting = true; break; }
                                                }
                                                candleIndex--;
                                            }
                                        }
                                        if (stopPainting)
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("Paint small chart exception", ex, "error");
                }
            }
        }
        /// <summary>
        /// Paints one segment of BarWidth columns leftward from x: each column is masked with the
        /// background pen from the top down to the value interpolated between lastClose (at x - 1)
        /// and close, then an antialiased line joins the two levels. Pixel offsets are (Max -
        /// value) / (Max - Min) * Height; e.g. Max 110, Min 90, Height 20, lastClose 100, close 105
        /// and 3 columns give 10, 8.33 and 6.67, with the line ending at 5. Columns left of
        /// rectangle.Left are skipped.
        /// </summary>
        private static void PaintChartCandle(System.Drawing.Graphics graphics, int BarWidth,
            double Max, double Min, double lastClose, double close,
            Rectangle rectangle, int x, System.Drawing.Pen pen, System.Drawing.Pen pen2)
        {
            float val = 0;
            if (BarWidth == 0)
                return;
            try
            {
                for (int width = 0; width < BarWidth; width++)
                {
                    val = (float)(((Max - lastClose + width * (lastClose - close) / BarWidth) / (Max - Min)) * rectangle.Height);
                    int px = x - width - 1;
                    if (px >= rectangle.Left)
                        graphics.DrawLine(pen, px, rectangle.Top, px, rectangle.Top + val);
                }
                float lastVal = (float)((Max - lastClose) / (Max - Min) * rectangle.Height);
                val = (float)((Max - close) / (Max - Min) * rectangle.Height);

                // The previous smoothing mode is restored after the line, so later painting on
                // this Graphics keeps its own setting.
                var mode = graphics.SmoothingMode;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                if (x - BarWidth - 1 >= rectangle.Left)
                    graphics.DrawLine(pen2, x - 1, rectangle.Top + lastVal, x - BarWidth - 1, rectangle.Top + val);
                else
                    if (x - 1 >= rectangle.Left)
                {
                    int px = rectangle.Left;
                    // Clips the line at the left edge by taking the interpolated value x - px - 1
                    // columns along the same slope.
                    val = (float)(((Max - lastClose + (x - px - 1) * (lastClose - close) / BarWidth) / (Max - Min)) * rectangle.Height);
                    graphics.DrawLine(pen2, x - 1, rectangle.Top + lastVal, px, rectangle.Top + val);
                }

                graphics.SmoothingMode = mode;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError(string.Format("DrawLine exception {0} {1}", x, val), ex, "error");
            }
        }
    }
}
