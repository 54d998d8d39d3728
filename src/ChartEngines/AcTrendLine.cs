/*
 * Base for two-point trend lines on an axis, optionally extended as rays to the left or right.
 * Points are kept as times and values; CalculateLine converts them into bar indexes, builds a
 * clipping rectangle from the visible bars and the axis range, and lets GetLine produce the screen
 * segment and a line equation. Draw stores that equation in Equasion and moves RightPoint, and
 * DrawLabel reads both afterwards, so it depends on the last Draw. CheckPoint repeats the index
 * conversion for mouse hit testing, and ToConfigString and CreateFromString share a '|'-separated
 * field layout.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using ChartEngines.Interfaces;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;

namespace ChartEngines
{
    public abstract class AcTrendLine : AcLinePrimitive
    {
        /// <summary>
        /// Kind of trend; stored as the last config field and copied into Chart.MakeTrendRay while
        /// the line is selected.
        /// </summary>
        public TrendType TypeOfTrend;
        /// <summary>
        /// Handle halfway along the line by bar index, recalculated in SetPoint and drawn by
        /// DrawSelection; it starts at (0, 0).
        /// </summary>
        private AcPoint MiddlePoint;
        /// <summary>
        /// Time and value where the line meets the right edge of the visible range, as updated by
        /// Draw.
        /// </summary>
        public AcPoint RightPoint;
        /// <summary>
        /// Equation of the segment built by the last Draw, cleared at the start of every Draw;
        /// DrawLabel evaluates it.
        /// </summary>
        public LineEquasion Equasion;
        [EditableProperty("Точка №1", "Start", null, 8, 210, 23, false, "")]
        public AcPoint PointFrom
        {
            get
            {
                return StartPoint;
            }
            set { StartPoint = value; }
        }
    
        public override void SetPoint(int index, AcPoint point)
        {
            DoSetIndexedPoint(index, point);
            // The midpoint needs both ends, so it is recomputed only when PointsCount is 2.
            if (PointsCount == 2)
                CalculateMiddlePoint(ref MiddlePoint);
        }

        private void CalculateMiddlePoint(ref AcPoint point)
        {
            if (Axis == null) return;
            IChartEngine panelParent = Axis.Panel.Parent;
            int startIndex = -1;
            int endIndex = -1;
            // Both bar indexes are looked up with the start time as the second argument, and the
            // middle index is turned back into a time the same way, so the middle is chosen among
            // bars rather than on the time scale.
            panelParent.GetIndexOfTime(Axis, StartPoint.X, StartPoint.X, ref startIndex);
            panelParent.GetIndexOfTime(Axis, StartPoint.X, LastPoint.X, ref endIndex);

            // E.g. indexes 2 and 9 give (2+9)/2 = 5 by integer division, and values 100 and 110
            // give 105, so across gaps without bars the handle sits on the middle bar, not the
            // middle time.
            long middleIndex = (startIndex + endIndex) / 2;
            middleIndex = panelParent.GetTimeByIndex(Axis, StartPoint.X,
                (int) middleIndex);
            double middleValue = (StartPoint.Y + LastPoint.Y)/2;
            point.X = middleIndex;
            point.Y = middleValue;
        }

        [EditableProperty("Стиль", "Style", null, 10, 210, 23, false, "")]
		public IAcPen VirtualPen
		{
			get { return GetVirtualPen(); }
            set { SetVirtualPen(value); }
		}

		public Pen Pen
		{
			get { return GetPen(); }
			set { SetPen(value); }
		}

		[EditableProperty("Точка №2", "End", null, 9, 210, 23, false, "")]
		public AcPoint PointTo
		{
			get { return LastPoint; }
		    set { LastPoint = value; }
		}

        [EditableProperty("Последнее знач.", "Последнее значение", null, 40, 210, 23, false, "")]
        public bool ShowLastValue { get; set; }

        public sealed override int Extrapolation { get; set; }

        protected AcTrendLine(IChartEngine chart, IAcValueAxis axis, AcPoint start, 
            AcPoint last, bool left, bool right, Color color, int penWidth, ExtLineStyles penStyle)
			: base(chart, axis, color, penWidth, penStyle)
		{
            Extrapolation = 0;
		    MiddlePoint = (AcPoint) Chart.CreatePoint(0, 0, false);
            PrimitiveType = PrimitiveTypes.Trend;
			StartPoint = start;
            LastPoint = last;
			RayLeft = left;
			RayRight = right;
		}

        /// <summary>
        /// Copies chart, axis, colour, points and ray flags of another trend; the pen width is
        /// truncated to an int and the style read back with AcPen.ExtStyleFromPattern.
        /// </summary>
        protected AcTrendLine(AcTrendLine trend)
            : base(trend.Chart, trend.Axis, trend.Color, (int)trend.Pen.Width, 
            AcPen.ExtStyleFromPattern(trend.Pen))
        {
            Extrapolation = 0;
            PrimitiveType = PrimitiveTypes.Trend;
            StartPoint = trend.StartPoint;
            LastPoint = trend.LastPoint;
            RayLeft = trend.RayLeft;
            RayRight = trend.RayRight;
        }

        public override string ToConfigString(bool addType)
        {
            // After the base prefix: start X and Y, end X and Y, panel, axis, pen, left and right
            // ray flags, LinkToExtremum, ShowLastValue, Extrapolation and the trend type as an
            // int, matching fields 0 to 12 in CreateFromString.
            return base.ToConfigString(addType) +
			    StartPoint.ToString() + "|" +
			    LastPoint.ToString() + "|" +
                this.Axis.Panel.PanelIndex.ToString() + "|" +
                this.Axis.AxisIndex.ToString() + "|" +
                VirtualPen.ToString() + "|" +
                RayLeft.ToString() + "|" +
                RayRight.ToString() + "|" +
                LinkToExtremum.ToString() + "|" +
                ShowLastValue.ToString() + "|" +
                Extrapolation.ToString() + "|" +
                ((int)TypeOfTrend).ToString();
        }

		public override string ToString()
		{
			// Labels the object as a ray (Луч) when it extends right, otherwise as a trend
			// (Тренд).
			if (!RayRight)
				return "Тренд";
			return "Луч";
		}

        public override bool GetLastValue(ref double value)
        {
            // No last value is reported here; DrawLabel computes one from Equasion instead.
            return false;
        }

        /// <summary>
        /// Создает тренд на графике из строки конфигурации
        /// </summary>
        /// <param name="chart">график</param>
        /// <param name="parameters">строка конфигурации</param>
        /// <param name="axis">Ось координат</param>
        public static IAcPrimitive CreateFromString(IChartEngine chart,
            string parameters, IAcValueAxis axis = null)
		{
			AcTrendLine result = null;
            string[] values = parameters.Split(new[] { '|' });
            try
            {
                // Fewer than nine fields leave the result null; X coordinates are parsed as int, Y
                // values with the invariant culture.
                if (values.Length >= 9)
                {
                    AcPoint tp1 = (AcPoint) chart.CreatePoint(int.Parse(values[0]),
                        double.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture), false);
                    AcPoint tp2 = (AcPoint) chart.CreatePoint(int.Parse(values[2]),
                        double.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture), false);
                    int panel = int.Parse(values[4]);
                    int axisNo = int.Parse(values[5]);
                    AcPen pen1 = AcPen.CreateFromString(chart, values[6]);
                    // An axis passed by the caller overrides the stored panel and axis indexes.
                    IAcValueAxis axs = axis ?? chart.ChartPanels[panel].GetAxis(axisNo);
                    bool raysLeft = bool.Parse(values[7]);
                    bool raysRight = bool.Parse(values[8]);
                    TrendType type = TrendType.Trend;
                    // The trend type is field 12; shorter strings create a plain Trend.
                    if (values.Length >= 13)
                        type = (TrendType) int.Parse(values[12]);
                    result = axs.AddTrend(pen1.PenColor, pen1.ParseToPen(), tp1, tp2,
                        raysLeft, raysRight, type) as AcTrendLine;
                    result.Color = pen1.PenColor;
                    // Field 9 is never read; each later field is optional, and a string that ends
                    // earlier returns the trend with defaults for the rest.
                    if (values.Length < 10) return result;

                    if (values.Length < 11) return result;
                    bool showLastValue = bool.Parse(values[10]);
                    result.ShowLastValue = showLastValue;

                    if (values.Length < 12) return result;
                    int linkToExtremum = int.Parse(values[11]);
                    // Field 11 is taken as Extrapolation.
                    result.Extrapolation = linkToExtremum;

                    if (type != TrendType.FiboRange) return result;
                    AcTrendRange range = result as AcTrendRange;
                    if (range == null)
                        return result;
                    // Range flags default to true when their field is absent; e.g. with 14 fields,
                    // field 13 is parsed and fields 14 and 15 fall back to true.
                    range.ShowPriceChangePerc = values.Length <= 13 || bool.Parse(values[13]);
                    range.ShowPriceChange = values.Length <= 14 || bool.Parse(values[14]);
                    range.ShowBars = values.Length <= 15 || bool.Parse(values[15]);
                    if (values.Length <= 16) return result;
                    // Field 16 holds a font description with ';' in place of '|', since '|'
                    // already separates the fields.
                    string fontDescr = values[16].Replace(";", "|");
                    range.Font = new AcFont(fontDescr);
                }
            }
            catch (Exception e)
            {
			    LogFileManager.AddError($"AcTrendLine.CreateFromString({parameters})", e, "error");
                // Parse failures are logged with the whole string and rethrown to the caller.
                throw;
            }
			return result;
		}

		/// <summary>
		/// Hit-tests the mouse position against the segment as GetLine builds it, working in bar
		/// indexes rather than times.
		/// </summary>
		public override PartsOfPrimitive CheckPoint(int x, int y)
		{
            PartsOfPrimitive result = PartsOfPrimitive.NoPart;
            long rightDate = Chart.GetVisibleEnd();
            int chLeftX = -1,
                chRightX = -1;
            // Before the axis range is known, or while the visible start or end is not positive,
            // no part is reported.
            if (Axis.MinMaxInited() &&
                Chart.GetVisibleStart() > 0 && Chart.GetVisibleEnd() > 0)
            {
                AcPoint start = StartPoint;
                AcPoint end = LastPoint;


                if (Chart.GetRoundTime != null)
                {
                    // Times are passed through GetRoundTime, when the chart provides one, before
                    // the index lookups.
                    start.X = Chart.GetRoundTime(start.X);
                    end.X = Chart.GetRoundTime(end.X);
                }
                Chart.TryGetIndexOfTime(Axis, Chart.GetVisibleStart(), ref chLeftX);
                Chart.TryGetIndexOfTime(Axis, rightDate, ref chRightX);
                // The clipping rectangle spans the visible bar indexes horizontally and the axis
                // range vertically.
                AcRect chRect = new AcRect(chLeftX, Axis.FMin, chRightX, Axis.FMax);
                Point tp1 = new Point();
                Point tp2 = new Point();
                // Ends that fail to convert to screen space are passed on as null, so only
                // converted ends get a handle position in the point test.
                var b1 = Chart.TryConvertAcPoint2ScreenPoint(Axis, start, ref tp1);
                var b2 = Chart.TryConvertAcPoint2ScreenPoint(Axis, end, ref tp2);

                Point[] points = null;
                int startPoint = 0;
                int endPoint = 0;
                // GetLine expects bar indexes, so the times are replaced by them; if either time
                // has no bar, points stays null and NoPart results.
                if (Chart.TryGetIndexOfTime(Axis, start.X, ref startPoint) && 
                    Chart.TryGetIndexOfTime(Axis, end.X, ref endPoint))
                {
                    start.X = startPoint;
                    end.X = endPoint;
                    AcPoint[] lnx;
                    LineEquasion equasion;
                    points = GetLine(Chart, chRect, ref start, ref end,
                        RayLeft, RayRight, chRightX, out lnx, out equasion);
                }

                if (points != null)
                    result = CheckPoint(points, b1 ? new Point?(tp1) : null, 
                        b2 ? new Point?(tp2) : null, x, y);
            }

		    return result;
		}

		/// <summary>
		/// Рисует специальный знак для выделенной прямой
		/// </summary>
		/// <param name="canvas">Поверхность рисования</param>
		/// <param name="chart">Панель рисования</param>
		/// <param name="leftBound">Левая граница по дате</param>
		/// <param name="rightBound">Правая граница по дате</param>
		/// <param name="lines">Линии для рисования</param>
        public override void DrawSelection(IGraphics canvas, IChartEngine chart, 
            long leftBound, long rightBound, Point[][] lines)
        {
            // Draws the selected look: the segment one pixel wider, a square on the midpoint
            // handle and a square on every visible point.
            var visPoints = GetVisiblePoints(chart, leftBound, rightBound);
            // LinePen's width is raised only for this line and lowered right after, so normal
            // drawing keeps its width.
            LinePen.Width++;
            canvas.DrawLine(LinePen, lines[0][0], lines[0][1]);
            LinePen.Width--;
            AcPoint pt = MiddlePoint;
            if (chart.GetRoundTime != null) {
                pt.X = chart.GetRoundTime(pt.X);
            }
            // The midpoint handle is drawn only while its time lies between the bounds and its
            // value inside the axis range.
            if (pt.X >= leftBound && pt.X <= rightBound &&
                pt.Y >= Axis.FMin && pt.Y <= Axis.FMax) {
                Point pti = new Point();
                if (TorlafenChart.AcPoint2ScreenPoint(chart, Axis, pt, ref pti)) {
                    double pitx = (int)pti.X;
                    double pity = (int)pti.Y;
                    // FindXY gets the drawn segment and the handle's pixel position; the 4×4
                    // square is centred on the coordinates it leaves when it returns true.
                    if (AcLinePrimitive.FindXY(lines[0][0].X, lines[0][0].Y,
                        lines[0][1].X, lines[0][1].Y, ref pitx, ref pity, false))
                    {
                        canvas.DrawRectangle(Pen, (int)pitx - 2, (int)pity - 2, 4, 4);
                    }
                }
            }
            foreach (var tp in visPoints)
            {
                pt = tp;
                Point ptc = new Point();
                if (chart.GetRoundTime != null) {
                    pt.X = chart.GetRoundTime(pt.X);
                }
                // Each visible point that converts to screen space gets a 4×4 square centred on
                // it.
                if (TorlafenChart.AcPoint2ScreenPoint(chart, Axis, pt, ref ptc))
                    canvas.DrawRectangle(Pen, ptc.X - 2, ptc.Y - 2, 4, 4);
            }
        }

        public bool CalculateLine(out Point[] line, out AcPoint[] lnx, out LineEquasion equasion,
            out int chX1, out int chX2, int extrapolation, out double lastValue)
        {
            // Returns true whenever the axis range is initialised and both visible dates are
            // positive, even if no segment results, so callers test line; otherwise line, lnx and
            // equasion stay null, chX1 and chX2 -1, lastValue NaN.
            bool result = false;
            IChartEngine chart = Axis.Panel.Parent;
            long rightDate = chart.GetVisibleEnd();
            long leftDate = chart.GetVisibleStart();
            chX1 = -1;
            chX2 = -1;
            equasion = null;
            line = null;
            lnx = null;
            lastValue = double.NaN;
            if (Axis.MinMaxInited() &&
                leftDate > 0 && rightDate > 0)
            {
                AcPoint start = StartPoint;
                AcPoint end = LastPoint;


                if (chart.GetRoundTime != null)
                {
                    start.X = chart.GetRoundTime(start.X);
                    end.X = chart.GetRoundTime(end.X);
                }
                // Bar indexes are looked up relative to leftDate: chX1 for the first visible bar,
                // chX2 for the last.
                chart.GetIndexOfTime(Axis, leftDate, leftDate, ref chX1);
                chart.GetIndexOfTime(Axis, leftDate, rightDate, ref chX2);
                // The rectangle reaches past the last visible bar by BarsInRightPadding ×
                // UseRightPadding bars, truncated; e.g. 5 × 1 adds five bars of right padding.
                AcRect chRect = new AcRect(chX1, Axis.FMin, 
                    chX2 + (int) (chart.BarsInRightPadding * chart.UseRightPadding), 
                    Axis.FMax);

                int startPoint = 0;
                int endPoint = 0;
                if (chart.GetIndexOfTime(Axis, leftDate, start.X, ref startPoint) && 
                    chart.GetIndexOfTime(Axis, leftDate, end.X, ref endPoint))
                {
                    var dt1 = DataPoint.DateTimeFromSeconds(start.X);
                    var dt2 = DataPoint.DateTimeFromSeconds(end.X);
                    // Endpoint times are replaced by their bar indexes before GetLine, matching
                    // the rectangle's index units.
                    start.X = startPoint;
                    end.X = endPoint;
                    line = GetLine(chart, chRect, ref start, ref end, RayLeft, RayRight,
                        chX2, out lnx, out equasion);
                    var ldt1 = DataPoint.DateTimeFromSeconds(
                        chart.GetTimeByIndex(Axis, leftDate, (int)start.X));
                    var ldt2 = DataPoint.DateTimeFromSeconds(
                        chart.GetTimeByIndex(Axis, leftDate, (int)end.X));
                }

                result = true;
            }
            return result;
        }

        /// <summary>
        /// Перерисовывает линию
        /// </summary>
        /// <param name="canvas">поверхноть рисования</param>
        public override void Draw(IGraphics canvas)
        {
            IChartEngine chart = Axis.Panel.Parent;
            long rightDate = chart.GetVisibleEnd();
            long leftDate = chart.GetVisibleStart();
            int chX1 = -1;
            int chX2 = -1;
            LineEquasion equasion = null;
            // Cleared first so that a Draw which builds no segment leaves DrawLabel with nothing
            // to evaluate.
            Equasion = null;
            Point[] line;
            AcPoint[] lnx;
            double lastValue;
            CalculateLine(out line, out lnx, out equasion, out chX1, out chX2, Extrapolation, 
                out lastValue);
            
            if (line != null)
            {
                if (lnx != null) {
                    Equasion = equasion;
                    // RightPoint only moves forward: when its time is at or before the visible end
                    // it becomes that end, with Y from lnx[1] rounded to the axis's decimals.
                    if (RightPoint.X <= rightDate) {
                        RightPoint.X = rightDate;
                        RightPoint.Y = Math.Round(lnx[1].Y, Axis.DecimalsCount);
                    }
                }
                // The pen is built from VirtualPen for this call and disposed after drawing.
                using (Pen pen = VirtualPen.ParseToPen()) {
                    canvas.DrawLine(pen, line[0], line[1]);
                }
            }

            if (IsSelected && line != null)
                DrawSelection(canvas, chart, leftDate, rightDate, new[] {line});

            // Raised after every Draw, whether or not a segment was drawn.
            OnPrimitiveWasDrawn();
        }

        public override void DrawLabel(IGraphics canvas) {
            IChartEngine chart = Axis.Panel.Parent;
            long rightDate = chart.GetVisibleEnd();
            long leftDate = chart.GetVisibleStart();

            // The last-value label appears only for right rays with ShowLastValue set and an
            // equation from the last Draw.
            if (ShowLastValue && RayRight && RightPoint.X <= rightDate &&
                Equasion != null)
            {
                int indexInclusive = -1;
                if (chart.GetIndexOfTime(Axis, leftDate, rightDate, 
                    ref indexInclusive)) {
                    double y = 0;
                    // The line is evaluated Extrapolation bars past the last visible bar; e.g.
                    // last visible index 120 with Extrapolation 3 gives the value at index 123.
                    if (Equasion.GetY(indexInclusive + Extrapolation,
                        ref y)) {
                        // The label goes in the panel's left or right margin, matching the axis
                        // side, in the line's pen colour.
                        Axis.DrawLabel(canvas, Axis.IsLeft ? 
                            Axis.Panel.AreaLeft : Axis.Panel.AreaRight, 
                            Axis.Panel.Parent.GetSolidBrush(Pen.Color),
                            y, Axis.Font, Axis.Panel.Brush);
                    }
                }
            }
        }

        public override bool IsCorrect()
        {
            bool result = false;
            try
            {
                // Two equal points make no line; a comparison that throws is logged and also
                // counts as incorrect.
                result = StartPoint != LastPoint;
            }
            catch(Exception e)
            {
                LogFileManager.AddError("Incorrect object was detected.", e, "error");
            }
            return result;
        }

        public override AcPoint[] GetLimits()
        {
            return new[] {StartPoint, LastPoint};
        }

        public virtual bool RayLeft
        {
            get { return GetRayLeft(); }
            set { SetRayLeft(value); }
        }

        protected virtual void SetRayLeft(bool value)
        {
            _rayLeft = value;
        }

        protected virtual bool GetRayLeft()
        {
            return _rayLeft;
        }

        public virtual bool RayRight
        {
            get { return GetRayRight(); }
            set { SetRayRight(value); }
        }

        protected virtual void SetRayRight(bool value)
        {
            _rayRight = value;
        }

        protected virtual bool GetRayRight()
        {
            return _rayRight;
        }

        public override PrimitiveAtMousePosition AtPosition(int x, int y) {
            PartsOfPrimitive result = CheckPoint(x, y);
            if (result == PartsOfPrimitive.NoPart) {
                return PrimitiveAtMousePosition.Empty;
            } else
                return new PrimitiveAtMousePosition(this, result);
        }

        private bool _rayLeft;
        private bool _rayRight;

        protected override int TotalPoints
        {
            get { return 2; }
        }

        public override void MouseDown()
        {
            MouseDown(MouseModes.MoveTo | MouseModes.MoveCyrcle | MouseModes.DeleteObject, null);
        }

        public override bool IsSelected {
            get { return base.IsSelected; }
            set {
                base.IsSelected = value;
                // Selection state is shared with the chart: selecting sets Chart.MakeTrendRay to
                // this line's TypeOfTrend, deselecting resets it to LeftRightRay.
                Chart.MakeTrendRay = value ? TypeOfTrend : TrendType.LeftRightRay;
            }
        }
    }
}
