/*
 * An abstract base for chart primitives that are drawn as a line through a list of AcPoint
 * anchors. It keeps a drawing Pen, a fill Brush and an IAcPen "virtual pen" in step whenever
 * colour, width or style change. Several hit tests map a mouse position to Start, End, WholeLine
 * or Absent using a tolerance of TorlafenChart.LocationLapse pixels. Anchors must be stored in
 * order through SetPoint, which can only replace a slot or append at the end. Drawing clips the
 * segment to the chart rectangle before converting it to screen coordinates, and the drawing-mode
 * helpers copy anchors into an AcDrawingMode and choose what a drag moves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    public abstract class AcLinePrimitive : AcPrimitive
    {
        // data

        readonly List<AcPoint> Points = new List<AcPoint>();

        /// <summary>
        /// Drawing pen behind LinePen; Width and Style read and write it directly, and the
        /// constructor always creates it, so those properties rely on it being set.
        /// </summary>
        protected Pen _linePen;

        /// <summary>
        /// Rebuilt as a new SolidBrush of the pen colour by the constructor, SetPen and
        /// SetVirtualPen; SetColor leaves it unchanged.
        /// </summary>
        Brush _brush;

        /// <summary>
        /// Style description kept beside LinePen: SetVirtualPen replaces it with a new AcPen built
        /// from its argument, while SetColor only updates its colour once it exists.
        /// </summary>
        protected IAcPen _virtualPen;

        /// <summary>
        /// Number of anchors the concrete primitive uses; LastPoint indexes by TotalPoints - 1, not
        /// by how many points are stored so far.
        /// </summary>
        protected abstract int TotalPoints { get; }

        public abstract void MouseDown();

        /// <summary>
        /// Slot 0; the setter goes through the virtual SetPoint, so on an empty list it appends the
        /// first anchor.
        /// </summary>
        public AcPoint StartPoint
        {
            get { return GetPointByIndex(0); }
            set { SetPoint(0, value); }
        }

        protected void ClearPoints()
        {
            Points.Clear();
        }

        /// <summary>
        /// The getter throws from the List indexer while fewer than TotalPoints anchors are stored;
        /// the setter appends only when TotalPoints - 1 equals the stored count, and otherwise
        /// DoSetIndexedPoint throws if the index is past the end.
        /// </summary>
        public AcPoint LastPoint
        {
            get { return GetPointByIndex(TotalPoints - 1); }
            set { SetPoint(TotalPoints - 1, value); }
        }

        /// <summary>
        /// Plain List access; a negative or too-large index throws ArgumentOutOfRangeException.
        /// </summary>
        protected AcPoint GetPointByIndex(int index)
        {
            return Points[index];
        }

        protected Pen LinePen
        {
            get
            {
                return GetLinePen();
            }

            set
            {
                SetLinePen(value);
            }
        }

        void SetLinePen(Pen value)
        {
            _linePen = value;
        }

        Pen GetLinePen()
        {
            return _linePen;
        }

        public Brush Brush
        {
            get { return _brush; }
            set { _brush = value; }
        }

        #region Методы работы с виртуальными пенами
        protected virtual Pen GetPen()
        {
            return LinePen;
        }

        /// <summary>
        /// When a pen already exists its colour, width and dash style are copied into that same Pen
        /// object instead of replacing it, so every holder of the current LinePen sees the change;
        /// value must be non-null either way.
        /// </summary>
        protected virtual void SetPen(Pen value)
        {
            if (LinePen == null)
            {
                LinePen = value;
            }
            else
            {
                LinePen.Color = value.Color;
                LinePen.Width = value.Width;
                LinePen.DashStyle = value.DashStyle;
            }
            Brush = new SolidBrush(value.Color);
        }

        public virtual IAcPen GetVirtualPen()
        {
            return _virtualPen;
        }

        /// <summary>
        /// Order of steps: listeners are told about the new colour first, then the base colour,
        /// LinePen colour and width are set, then value.Init is handed LinePen to apply the rest of
        /// its style; finally the brush is rebuilt and a new AcPen copy of value is stored rather
        /// than value itself.
        /// </summary>
        public virtual void SetVirtualPen(IAcPen value)
        {
            if (OnColorsChanged != null)
            {
                OnColorsChanged(this, new Color[] { value.PenColor });
            }
            base.SetColor(value.PenColor);
            if (LinePen == null)
            {
                LinePen = new Pen(value.PenColor);
            }
            else
            {
                LinePen.Color = value.PenColor;
            }
            LinePen.Width = value.Width;
            value.Init(LinePen);
            Brush = new SolidBrush(value.PenColor);
            _virtualPen = new AcPen(value);
        }

        #endregion

        /// <summary>
        /// The constructor assigns the chart's handler straight to this event; in this class only
        /// SetVirtualPen raises it, so SetColor changes reach listeners only through the base
        /// class, if at all.
        /// </summary>
        public event ColorsChangedHandler OnColorsChanged;

        /// <summary>
        /// Whatever style the pen had, the dash style is reset to Solid; a missing virtual pen is
        /// built from LinePen, and an existing one only gets the new colour.
        /// </summary>
        protected override void SetColor(Color value)
        {
            base.SetColor(value);

            if (LinePen == null)
            {
                LinePen = new Pen(value);
            }
            else
            {
                LinePen.Color = value;
            }
            LinePen.DashStyle = DashStyle.Solid;

            if (_virtualPen == null)
            {
                _virtualPen = new AcPen(LinePen);
            }
            else
            {
                _virtualPen.PenColor = value;
            }
        }

        /// <summary>
        /// Truncates the float pen width, so a 1.5 pixel pen reads back as 1.
        /// </summary>
        public int Width
        {
            get { return (int)LinePen.Width; }
            set { LinePen.Width = value; }
        }

        public DashStyle Style
        {
            get { return LinePen.DashStyle; }
            set { LinePen.DashStyle = value; }
        }

        /// <summary>
        /// LinePen is built from Color, which the base constructor has already set, and Brush
        /// copies LinePen.Color, so this order must stay. penStyle is passed only to the AcPen;
        /// LinePen receives it, if at all, through the later _virtualPen.Init call.
        /// </summary>
        protected AcLinePrimitive(IChartEngine chart,
                                  IAcValueAxis axis,
                                  Color color,
                                  int penWidth,
                                  ExtLineStyles penStyle)
            : base(chart, axis, color)
        {
            Axis = axis;
            LinePen = new Pen(Color, penWidth);
            IsSelected = false;
            Brush = new SolidBrush(LinePen.Color);
            _virtualPen = new AcPen(Color, penWidth, penStyle);
            _virtualPen.Init(LinePen);
            // Copies the chart's colour-change handler, so SetVirtualPen notifies the chart
            // without any separate subscription.
            OnColorsChanged = Chart.OnColorsChanged;
        }

        public int PointsCount { get { return GetPointsCount(); } }

        /// <summary>
        /// Virtual so a subclass can report a count other than the stored list size; PointsCount
        /// and GetScreenPointByIndex depend on it.
        /// </summary>
        protected virtual int GetPointsCount()
        {
            if (Points == null)
            {
                return 0;
            }
            return Points.Count;
        }

        /// <summary>
        /// Classifies screen position (x, y) against baseLine, whose X values are bar indexes
        /// converted with IndexedPoint2ScreenPoint. It returns Absent when Axis.GetValue yields
        /// null for y, when baseLine is null, or when either baseLine end fails to convert.
        /// baseLine is a caller's array and may be reordered in place.
        /// </summary>
        public virtual PartsOfPrimitive CheckIndexedPoint(AcPoint[] baseLine, AcPoint startPoint, AcPoint lastPoint, IChartEngine chart, long chartLeft, long chartRight, long x, int y)
        {
            double? val = null;
            PartsOfPrimitive what = PartsOfPrimitive.Absent;

            val = Axis.GetValue(y);

            if(val != null && baseLine != null)
            {
                Point ptStart = new Point();
                Point ptEnd = new Point();
                // When this conversion fails, ptStart and ptEnd stay at (0,0) and are skipped in
                // the slanted-line test below.
                bool inited = chart.IndexedPoint2ScreenPoint(Axis, (int)startPoint.X, startPoint.Y, out ptStart) &&
                        chart.IndexedPoint2ScreenPoint(Axis, (int)lastPoint.X, lastPoint.Y, out ptEnd);
       
                // If the base line arrives reversed, its ends are swapped so that baseLine[0]
                // pairs with startPoint and baseLine[1] with lastPoint; the swap is visible to the
                // caller.
                if(baseLine[1].X == startPoint.X && baseLine[1].Y == startPoint.Y)
                {
                    AcPoint pt = baseLine[0];
                    baseLine[0] = baseLine[1];
                    baseLine[1] = pt;
                }
                else if(baseLine[0].X == lastPoint.X && baseLine[0].Y == lastPoint.Y)
                {
                    AcPoint pt = baseLine[0];
                    baseLine[0] = baseLine[1];
                    baseLine[1] = pt;
                }

                // An end is offered as Start or End only when the base line end is the primitive's
                // own anchor; a base line that only runs along the primitive, such as a clipped
                // part, has no matching ends here.
                bool isStart = (baseLine[0].X == startPoint.X && baseLine[0].Y == startPoint.Y);
                bool isEnd = (baseLine[1].X == lastPoint.X && baseLine[1].Y == lastPoint.Y);

                Point ptLine0 = new Point();
                Point ptLine1 = new Point();
                if(chart.IndexedPoint2ScreenPoint(Axis, (int)baseLine[0].X, baseLine[0].Y, out ptLine0) &&
                   chart.IndexedPoint2ScreenPoint(Axis, (int)baseLine[1].X, baseLine[1].Y, out ptLine1))
                {
                    // For a horizontal or vertical line, a position within LocationLapse of the
                    // line counts as WholeLine unless it lands on an end.
                    if(ptLine0.Y == ptLine1.Y)
                    {
                        // Horizontal case: the vertical distance decides whether the line is hit
                        // at all, then X decides whether an end was hit.
                        if(Math.Abs(y - ptLine0.Y) > TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Absent;
                        }
                        else if(isStart && Math.Abs(x - ptLine0.X) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Start;
                        }
                        else if(isEnd && Math.Abs(x - ptLine1.X) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.End;
                        }
                        else
                        {
                            what = PartsOfPrimitive.WholeLine;
                        }
                    }
                    else if(ptLine0.X == ptLine1.X)
                    {
                        // Vertical case: the same test with the roles of X and Y swapped.
                        if(Math.Abs(x - ptLine0.X) > TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Absent;
                        }
                        else if(isStart && Math.Abs(y - ptLine0.Y) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Start;
                        }
                        else if(isEnd && Math.Abs(y - ptLine1.Y) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.End;
                        }
                        else
                        {
                            what = PartsOfPrimitive.WholeLine;
                        }
                    }
                    else
                    {
                        // Slope in screen pixels; the X difference cannot be zero here because the
                        // vertical case was handled above.
                        double k = (double)(ptLine1.Y - ptLine0.Y) / (ptLine1.X - ptLine0.X);
                        // Intercept averaged from both ends. For (0,0) and (10,20): k = 2 and b =
                        // ((20 - 20) + (0 - 0)) / 2 = 0, so at x = 5 the line gives y1 = 10.
                        double b = (ptLine1.Y - k * ptLine1.X + ptLine0.Y - k * ptLine0.X) / 2;
                        double y1 = k * x + b;
                        // The distance is measured along Y, not perpendicular to the line: with k
                        // = 4, a band of LocationLapse in Y is only LocationLapse / 4 wide in X.
                        if(Math.Abs(y1 - y) <= TorlafenChart.LocationLapse)
                        {
                            // An end is also matched when the mouse lies near the start point's
                            // projection on the line, not only when it lies near ptLine0.
                            if((isStart && Math.Abs(ptLine0.X - x) <= TorlafenChart.LocationLapse && Math.Abs(ptLine0.Y - y) <= TorlafenChart.LocationLapse) || (inited && Math.Abs(x - ptStart.X) <= TorlafenChart.LocationLapse && Math.Abs(y - (k * ptStart.X + b)) <= TorlafenChart.LocationLapse))
                            {
                                what = PartsOfPrimitive.Start;
                            }
                            else if((isEnd && Math.Abs(ptLine1.X - x) <= TorlafenChart.LocationLapse && Math.Abs(ptLine1.Y - y) <= TorlafenChart.LocationLapse) || (inited && Math.Abs(x - ptEnd.X) <= TorlafenChart.LocationLapse && Math.Abs(y - (k * ptEnd.X + b)) <= TorlafenChart.LocationLapse))
                            {
                                what = PartsOfPrimitive.End;
                            }
                            else
                            {
                                what = PartsOfPrimitive.WholeLine;
                            }
                        }
                    }
                }
            }

            return what;
        }

        #region Поиск мышки на линии
        /// <summary>
        /// Same test as CheckIndexedPoint, but X values are times mapped with TimeToScreen. If that
        /// mapping fails, startX and endX stay at -1 and are skipped in the slanted-line test below.
        /// </summary>
        public virtual PartsOfPrimitive CheckPoint(AcPoint[] baseLine, AcPoint startPoint, AcPoint lastPoint, IChartEngine chart, long chartLeft, long chartRight, long x, int y)
        {
            // val is used only as a gate: a null value from Axis.GetValue for y makes the result
            // Absent.
            double? val = null;
            PartsOfPrimitive what = PartsOfPrimitive.Absent;

            val = Axis.GetValue(y);

            if(val != null && baseLine != null)
            {
                int startLineX = -1;
                int endLineX = -1;
                int startX = -1;
                int endX = -1;
                int startY = -1;
                int endY = -1;

                // Converts the anchors' times to screen X; if either fails, inited stays false and
                // the projected-end tests below are skipped.
                bool inited = chart.TimeToScreen(startPoint.X, ref startX) &&
                   chart.TimeToScreen(lastPoint.X, ref endX);
                if(inited)
                {
                    startY = Axis.GetY(startPoint.Y);
                    endY = Axis.GetY(lastPoint.Y);
                }

                // Same reordering of the caller's baseLine as in CheckIndexedPoint, so index 0
                // pairs with startPoint.
                if(baseLine[1].X == startPoint.X && baseLine[1].Y == startPoint.Y)
                {
                    AcPoint pt = baseLine[0];
                    baseLine[0] = baseLine[1];
                    baseLine[1] = pt;
                }
                else if(baseLine[0].X == lastPoint.X && baseLine[0].Y == lastPoint.Y)
                {
                    AcPoint pt = baseLine[0];
                    baseLine[0] = baseLine[1];
                    baseLine[1] = pt;
                }

                bool isStart = (baseLine[0].X == startPoint.X && baseLine[0].Y == startPoint.Y);
                bool isEnd = (baseLine[1].X == lastPoint.X && baseLine[1].Y == lastPoint.Y);

                // Y comes straight from the axis, while the time-to-screen conversion of the base
                // line ends may still fail below and yield Absent.
                int line0Y = Axis.GetY(baseLine[0].Y);
                int line1Y = Axis.GetY(baseLine[1].Y);

                if(chart.TimeToScreen(baseLine[0].X, ref startLineX) &&
                    chart.TimeToScreen(baseLine[1].X, ref endLineX))
                {
                    // Horizontal, vertical and slanted cases follow the same rules as
                    // CheckIndexedPoint, using times mapped by TimeToScreen in place of indexes.
                    if(line0Y == line1Y)
                    {
                        if(Math.Abs(y - line0Y) > TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Absent;
                        }
                        else if(isStart && Math.Abs(x - startLineX) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Start; 
                        }
                        else if(isEnd && Math.Abs(x - endLineX) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.End; 
                        }
                        else
                        {
                            what = PartsOfPrimitive.WholeLine; 
                        }
                    }
                    else if(startLineX == endLineX)
                    {
                        if(Math.Abs(x - startLineX) > TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Absent;
                        }
                        else if(isStart && Math.Abs(y - line0Y) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.Start; 
                        }
                        else if(isEnd && Math.Abs(y - line1Y) <= TorlafenChart.LocationLapse)
                        {
                            what = PartsOfPrimitive.End; 
                        }
                        else
                        {
                            what = PartsOfPrimitive.WholeLine; 
                        }
                    }
                    else
                    {
                        // For ends at (100,50) and (200,150): k = 1 and b = (150 - 200 + 50 - 100)
                        // / 2 = -50, so at x = 130 the line gives y1 = 80.
                        double k = (double)(line1Y - line0Y) / (endLineX - startLineX);
                        double b = (line1Y - k * endLineX + line0Y - k * startLineX) / 2;
                        double y1 = k * x + b;
                        if(Math.Abs(y1 - y) <= TorlafenChart.LocationLapse)
                        {
                            if((isStart && Math.Abs(startLineX - x) <= TorlafenChart.LocationLapse && Math.Abs(line0Y - y) <= TorlafenChart.LocationLapse) || (inited && Math.Abs(x - startX) <= TorlafenChart.LocationLapse && Math.Abs(y - (k * startX + b)) <= TorlafenChart.LocationLapse))
                            {
                                what = PartsOfPrimitive.Start; 
                            }
                            else if((isEnd && Math.Abs(endLineX - x) <= TorlafenChart.LocationLapse && Math.Abs(line1Y - y) <= TorlafenChart.LocationLapse) || (inited && Math.Abs(x - endX) <= TorlafenChart.LocationLapse && Math.Abs(y - (k * endX + b)) <= TorlafenChart.LocationLapse))
                            {
                                what = PartsOfPrimitive.End; 
                            }
                            else
                            {
                                what = PartsOfPrimitive.WholeLine; 
                            }
                        }
                    }
                }
            }

            return what;
        }

        /// <summary>
        /// Screen-space test on points that are already converted. Both ends are checked before the
        /// line itself, so near an end the result is Start or End with no further test. A base line
        /// whose two points are equal always gives Absent.
        /// </summary>
        public virtual PartsOfPrimitive CheckPoint(Point[] baseLine, Nullable<Point> startPoint, Nullable<Point> lastPoint, long x, int y)
        {
            PartsOfPrimitive what = PartsOfPrimitive.Absent;
            if(baseLine[0] != baseLine[1])
            { 
                if(startPoint != null)
                {
                    if(Math.Abs((int)startPoint.Value.X - x) <= TorlafenChart.LocationLapse && Math.Abs(startPoint.Value.Y - y) <= TorlafenChart.LocationLapse)
                    {
                        what = PartsOfPrimitive.Start; return what;
                    }
                }

                if(lastPoint != null)
                {
                    if(Math.Abs((int)lastPoint.Value.X - x) <= TorlafenChart.LocationLapse && Math.Abs(lastPoint.Value.Y - y) <= TorlafenChart.LocationLapse)
                    {
                        what = PartsOfPrimitive.End; return what;
                    }
                }

                // Vertical and horizontal lines need x (or y) to equal the line's pixel exactly,
                // with no LocationLapse tolerance, and the other coordinate to lie between the
                // ends.
                if(baseLine[0].X == baseLine[1].X)
                {
                    if(x == baseLine[0].X &&
                        y <= Math.Max(baseLine[0].Y, baseLine[1].Y) &&
                        y >= Math.Min(baseLine[0].Y, baseLine[1].Y))
                    {
                        what = PartsOfPrimitive.WholeLine;
                    }
                }
                else if(baseLine[0].Y == baseLine[1].Y)
                {
                    if(y == baseLine[0].Y &&
                       x <= Math.Max(baseLine[0].X, baseLine[1].X) && x >= Math.Min(baseLine[0].X, baseLine[1].X))
                    {
                        what = PartsOfPrimitive.WholeLine;
                    }
                }
                else
                {
                    // The slanted case has no bounds check: any x near the full line counts. For
                    // (0,0)-(10,10): k = 1 and b = 0, so the mouse at (4,6) is 2 pixels from y1 =
                    // 4.
                    double k = (double)(baseLine[0].Y - baseLine[1].Y) / (baseLine[0].X - baseLine[1].X);
                    double b = (baseLine[1].Y - k * baseLine[1].X + baseLine[0].Y - k * baseLine[0].X) / 2;
                    double y1 = k * x + b;
                    if(Math.Abs(y1 - y) <= TorlafenChart.LocationLapse)
                    {
                        what = PartsOfPrimitive.WholeLine;
                    }
                }
            }
            return what;
        }

        /// <summary>
        /// The default finds nothing, so HasPointOnMe is false for any subclass that does not
        /// override this overload.
        /// </summary>
        public virtual PartsOfPrimitive CheckPoint(int x, int y)
        {
            return PartsOfPrimitive.Absent;
        }
        #endregion

        public virtual AcPoint GetPoint(int index)
        {
            return GetPointByIndex(index);
        }

        /// <summary>
        /// Loops over mode.OriginalPoints.Length, not PointsCount, so GetPoint throws if the mode
        /// expects more anchors than are stored. Times are rounded with getRoundTime when it is
        /// given, and createPoint is called once for each array.
        /// </summary>
        public virtual void SavePoints(AcDrawingMode mode, Func<long, long> getRoundTime, Func<AcPoint, AcPoint> createPoint)
        {
            for(int i = 0; i < mode.OriginalPoints.Length; i++)
            {
                AcPoint pt = GetPoint(i);
                if(getRoundTime != null)
                {
                    pt.X = getRoundTime(pt.X);
                }
                mode.SetOriginalPoint(i, createPoint(pt));
                mode.movedPoints[i] = createPoint(pt);
            }
        }

        /// <summary>
        /// Virtual entry point for storing an anchor; StartPoint, LastPoint, DoLinkToExtremum and
        /// MovePoints all go through it, so an override affects all of them.
        /// </summary>
        public virtual void SetPoint(int index, AcPoint point)
        {
            DoSetIndexedPoint(index, point);
        }

        /// <summary>
        /// Writes back only when LinkToExtremum is on and Chart.PointToExtremum reports success;
        /// otherwise the anchor is left as it was.
        /// </summary>
        public virtual void DoLinkToExtremum(int index)
        {
            AcPoint point = GetPoint(index);
            if(LinkToExtremum && Chart.PointToExtremum(Axis, ref point))
            {
                SetPoint(index, point);
            }
        }

        /// <summary>
        /// Index rules: equal to the count appends, below it replaces, above it throws, so anchors
        /// must be filled in the order 0, 1, 2 and so on. A negative index falls to the List
        /// indexer, which throws.
        /// </summary>
        protected void DoSetIndexedPoint(int index, AcPoint point)
        {
            if(index > Points.Count)
            {
                throw new ArgumentOutOfRangeException("DoSetIndexPoint: try setup the wrong point");
            }
            // Each stored point gets the chart's GetMaxDateTimeAvailable, whether it is appended
            // or replaces an old one.
            point.GetMaxDateTimeAvailable = Chart.GetMaxDateTimeAvailable;
            if(index == Points.Count)
            {
                Points.Add(point);
            }
            else
            {
                Points[index] = point;
            }
        }

        /// <summary>
        /// Returns whether (x, y) lies in the segment's bounding box, tested with the values before
        /// any adjustment. For a slanted segment it also moves one coordinate onto the line: y from
        /// x when ybyx is true, otherwise x from y. Axis-parallel segments are tested for
        /// containment only, with nothing moved.
        /// </summary>
        public static bool FindXY(double x1, double y1, double x2, double y2, ref double x, ref double y, bool ybyx)
        {
            bool found = false;
            bool inLimit = y <= Math.Max(y1, y2) &&
                                y >= Math.Min(y1, y2) &&
                                x <= Math.Max(x1, x2) &&
                                x >= Math.Min(x1, x2);

            if(x1 == x2)
            {
                found = inLimit;
            }
            else if(y1 == y2)
            {
                found = inLimit;
            }
            else if(inLimit)
            {
                // For (0,0)-(10,5) with x = 4, y = 1 and ybyx: k = 0.5 and b = 0, so y becomes 2
                // and the call returns true.
                double k = (y2 - y1) / (x2 - x1);
                double b = (y1 - k * x1 + y2 - k * x2) / 2;
                if(ybyx)
                {
                    y = k * x + b;
                }
                else
                {
                    x = (y - b) / k;
                }
                found = true;
            }

            return found;
        }

        #region Отрисовка на графике
        /// <summary>
        /// pt1 and pt2 arrive as times and are rewritten in the caller to bar indexes relative to
        /// zero, and then to the clipped ends if GetLine succeeds. If either time fails to map, or
        /// clipping leaves nothing, nothing is drawn.
        /// </summary>
        public virtual void DrawLine(TorlafenChart chart,
                                     IGraphics canvas,
                                     AcRect chartRect,
                                     long zero,
                                     ref AcPoint pt1,
                                     ref AcPoint pt2,
                                     bool left2,
                                     bool right2)
        {
            int rx1 = -1;
            int rx2 = -1;
            Point[] pts = null;
            if(chart.GetIndexOfTime(Axis, zero, pt1.X, ref rx1) && chart.GetIndexOfTime(Axis, zero, pt2.X, ref rx2))
            {
                pt1.X = rx1;
                pt2.X = rx2;
                AcPoint[] line;
                LineEquasion eq;
                pts = GetLine(chart, chartRect, ref pt1, ref pt2, left2, right2, rx2, out line, out eq);
            }
            if(pts != null)
            {
                canvas.DrawLine(LinePen, pts[0], pts[1]);
            }
        }

        /// <summary>
        /// Returns copies whose times have been rounded by chart.GetRoundTime when it is set,
        /// keeping only those inside [leftChart, rightChart] and the axis range. The rounding is
        /// done before the range test, and the list is empty while the axis min/max is not
        /// initialized.
        /// </summary>
        public virtual List<AcPoint> GetVisiblePoints(IChartEngine chart, long leftChart, long rightChart)
        {
            var touched = new List<AcPoint>();

            if(Axis.MinMaxInited())
            {
                foreach(AcPoint point in Points)
                {
                    AcPoint tpoint = point;
                    if(chart.GetRoundTime != null)
                    {
                        tpoint.X = chart.GetRoundTime(tpoint.X);
                    }
                    if(tpoint.X >= leftChart && tpoint.X <= rightChart && tpoint.Y >= Axis.FMin && tpoint.Y <= Axis.FMax)
                    {
                        touched.Add(tpoint);
                    }
                }
            }
            return touched;
        }

        #endregion

        #region Дополнительный функции
        /// <summary>
        /// Clips pt1-pt2 to chartRect through LineRectIntercetion.FindIntercection, passing left2
        /// and right2 through, then converts the ends to screen points. It returns null, with pt1
        /// and pt2 left unchanged, when there is no intersection, when the clipped ends coincide,
        /// or when a conversion fails. line runs from the clipped start to the line's point at X =
        /// rx, and is set only when equasion.GetY succeeds there.
        /// </summary>
        public virtual Point[] GetLine(IChartEngine chart, AcRect chartRect, ref AcPoint pt1, ref AcPoint pt2, bool left2, bool right2, int rx, out AcPoint[] line, out LineEquasion equasion)
        {
            Point[] pts = null;
            line = null;
            AcPoint pt1n = pt1;
            AcPoint pt2n = pt2;

            if(LineRectIntercetion.FindIntercection(ref pt1n, ref pt2n, chartRect, left2, right2, out equasion) && pt1n != pt2n)
            {
                Point inter1 = new Point();
                Point inter2 = new Point();
                if(chart.IndexedPoint2ScreenPoint(Axis, (int)pt1n.X, pt1n.Y, out inter1) &&
                   chart.IndexedPoint2ScreenPoint(Axis, (int)pt2n.X, pt2n.Y, out inter2))
                {
                    pts = new Point[2] { inter1, inter2 };
                    Double d = (double)0;
                    if(equasion.GetY(rx, ref d))
                    {
                        line = new AcPoint[2] { pt1n, chart.CreatePoint(rx, d, false) };
                    }
                    pt1 = pt1n;
                    pt2 = pt2n;
                }
            }
            return pts;
        }

        /// <summary>
        /// Fails, leaving ptScreen untouched, if the time is off screen, the axis range is not
        /// initialized, or the value lies outside FMin to FMax.
        /// </summary>
        public virtual bool GetScreenPoint(AcPoint pt, ref Point ptScreen)
        {
            int rx = 0;
            if(!Chart.TimeToScreen(pt.X, ref rx))
            {
                return false;
            }
            if(Axis.MinMaxInited() && pt.Y <= Axis.FMax && pt.Y >= Axis.FMin)
            {
                int ry = Axis.GetY(pt.Y);
                ptScreen.X = rx;
                ptScreen.Y = ry;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The bounds check comes first, so an out-of-range index returns false instead of
        /// throwing.
        /// </summary>
        public virtual bool GetScreenPointByIndex(int index, ref Point ptScreen)
        {
            return index >= 0 && index < PointsCount && GetScreenPoint(Points[index], ref ptScreen);
        }

        public virtual bool IsCorrect()
        {
            return true;
        }

        /// <summary>
        /// The default has no extrapolation: it reads 0 and ignores writes.
        /// </summary>
        public virtual int Extrapolation
        {
            get { return 0; }
            set { }
        }
        #endregion
        /// <summary>
        /// The default reports success without changing value.
        /// </summary>
        public virtual bool GetLastValue(ref double value)
        {
            return true;
        }

        public override bool HasPointOnMe(int x, int y)
        {
            return CheckPoint(x, y) != PartsOfPrimitive.Absent;
        }

        public override void DrawLabel(IGraphics canvas)
        {
        }

        /// <summary>
        /// End maps to the last stored anchor, and any other part is cast to an index. If the
        /// screen lookup fails, whereMouseDown keeps its incoming value and the cursor is still
        /// moved there.
        /// </summary>
        public virtual void ResetCursor(PartsOfPrimitive index, ref Point whereMouseDown)
        {
            int tindex = index == PartsOfPrimitive.End ? PointsCount - 1 : (int)index;
            GetScreenPointByIndex(tindex, ref whereMouseDown);
            System.Windows.Forms.Cursor.Position = Chart.PointToScreen(whereMouseDown);
        }

        /// <summary>
        /// Overwrites anchors from index 0 upward; because each write is at most one past the end,
        /// a longer array grows the list one point at a time.
        /// </summary>
        public virtual void MovePoints(AcPoint[] points)
        {
            for(int i = 0; i < points.Length; i++)
            {
                SetPoint(i, points[i]);
            }
        }

        /// <summary>
        /// Builds a mode with no mouse mode and a non-empty-primitive drawing mode, sized to the
        /// stored anchor count.
        /// </summary>
        public virtual AcDrawingMode GetDrawingMode(int x, int y, PrimitiveAtMousePosition primitive)
        {
            return new AcDrawingMode(Chart, Axis, x, y, PointsCount, (int)MouseModes.None, (int)DrawingModes.NonEmptyPrimitive);
        }

        /// <summary>
        /// The modifier test is an equality check, so only Control alone clones the primitive for
        /// Chart.CopyPrimitive; with Control plus Shift, or with no modifier, the mouse mode is set
        /// instead.
        /// </summary>
        public void MouseDown(MouseModes mode, object parameter = null)
        {
            if(Control.ModifierKeys == Keys.Control)
            {
                IPrimitiveOfChart primitive = Clone();
                Chart.CopyPrimitive(mode, primitive);
            }
            else
            {
                Chart.SetMouseMode(mode, parameter);
            }
        }

        /// <summary>
        /// The part's numeric value is treated as an anchor index: a value below the number of
        /// original points drags that point, and any other value drags the whole primitive, with
        /// MovingIndex set to -1.
        /// </summary>
        public virtual void UpdateDrawingMode(PartsOfPrimitive whatPart, AcDrawingMode mode)
        {
            if((int)whatPart < mode.OriginalPoints.Length)
            {
                mode.Stage = DrawingModeStages.MovingPoint;
                mode.MovingIndex = (int)whatPart;
            }
            else
            {
                mode.Stage = DrawingModeStages.MovingWholePrimitive;
                mode.MovingIndex = -1;
            }
        }
    }
}
