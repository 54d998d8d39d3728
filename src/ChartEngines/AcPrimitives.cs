/*
 * Implements the two-anchor drawing tools: an equal channel, Fibonacci levels and fan, and
 * rectangle and ellipse shapes. Each tool turns its anchors into screen points through
 * PrimitiveGeometry.ToScreen, draws from those points and hit-tests against them with the
 * LocationLapse pixel tolerance. Anchor handles are checked before lines, so a click on a handle
 * picks that end rather than the whole figure. The abstract bases do the drawing, hit-testing and
 * saving, while subclasses give only geometry: GetScreenLines for the Fibonacci tools, and
 * DrawFigure and OnBorder for the shapes. Every tool saves itself as a '|' separated string after
 * the base prefix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// Screen positions of chart points for the two-point tools: through the bar index (so a
    /// point off the visible bars still gets an x) when the chart can give one, else through the
    /// drawn bars.
    /// </summary>
    internal static class PrimitiveGeometry
    {
        public static bool ToScreen(IChartEngine chart, IAcValueAxis axis, AcPoint point, out Point screen)
        {
            screen = Point.Empty;
            // Without an axis whose range is set no y can be computed, so callers skip drawing and
            // hit-testing this point.
            if (axis == null || !axis.MinMaxInited())
            {
                return false;
            }
            // When the chart sets GetRoundTime, the time goes through it before the index lookup.
            long time = chart.GetRoundTime != null ? chart.GetRoundTime(point.X) : point.X;
            int index = -1;
            // This needs both the callback to be set and the lookup to succeed. Then x comes from
            // the bar index and y from the axis.
            if (chart.GetIndexOfTime != null && chart.TryGetIndexOfTime(axis, time, ref index))
            {
                screen = new Point(chart.GetXByIndex(index), axis.GetY(point.Y));
                return true;
            }
            // Falls back to the conversion through drawn bars, whose result becomes the return
            // value.
            return TorlafenChart.AcPoint2ScreenPoint(chart, axis, point, ref screen);
        }

        /// <summary>
        /// Distance in pixels from (x, y) to the segment a-b.
        /// </summary>
        public static double Distance(Point a, Point b, int x, int y)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len = dx * dx + dy * dy;
            // t is the projection of (x, y) onto the segment, clamped to 0..1, so past an end the
            // distance is measured to that end. A zero-length segment measures to a. Example: a
            // (0,0), b (10,0) and point (15,3) give t 1.5, clamped to 1; the nearest point is
            // (10,0) and the distance is about 5.83.
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / len));
            double px = a.X + t * dx - x, py = a.Y + t * dy - y;
            return Math.Sqrt(px * px + py * py);
        }

        public static bool Near(Point p, int x, int y)
        {
            // The test is a square box of LocationLapse on each side, not a circle, so an offset
            // equal to the lapse on both axes still counts.
            return Math.Abs(p.X - x) <= TorlafenChart.LocationLapse && Math.Abs(p.Y - y) <= TorlafenChart.LocationLapse;
        }

        /// <summary>
        /// The point where the ray from a through b leaves the area (b itself when it is already
        /// at the edge).
        /// </summary>
        public static Point RayEnd(Point a, Point b, Rectangle area)
        {
            if (b.X == a.X)
            {
                // A vertical ray goes to the top edge when b is above a, otherwise to the bottom.
                // Equal points also go to the bottom.
                return new Point(a.X, b.Y < a.Y ? area.Top : area.Bottom);
            }
            int edgeX = b.X > a.X ? area.Right : area.Left;
            double k = (double)(b.Y - a.Y) / (b.X - a.X);
            // The end lies on the left or right edge, and its y is not limited to the area.
            // Example: a (0,0), b (10,20) and a right edge of 100 give (100,200).
            return new Point(edgeX, (int)Math.Round(a.Y + k * (edgeX - a.X)));
        }
    }

    /// <summary>
    /// Equal channel: the line through two points and a parallel one Distance (in value units)
    /// away, the band between them filled.
    /// </summary>
    public class AcChannelEqual : AcChannel
    {
        [EditableProperty("Ширина", "Distance", null, 5, 100, 23, false, "")]
        public double Distance { get; set; }

        public AcChannelEqual(AcValueAxis axis, Pen pen, Color color, Color back, params object[] extentions)
            : base(axis.Panel.Parent, axis, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen), back, ChannelView.channelEqual)
        {
            // The first two extra arguments must be AcPoint values, the two anchors. Distance is
            // not set here and stays 0, so both lines coincide until it is set.
            SetPoint(0, (AcPoint)extentions[0]);
            SetPoint(1, (AcPoint)extentions[1]);
        }

        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get { return DetailedPrimitiveType.Channel; }
        }

        /// <summary>
        /// Key 0: the line through the points; key 1: the parallel line. X are bar indexes
        /// counted from chartLeft (times with transform).
        /// </summary>
        public override SortedList<int, AcPoint[]> GetLines(IChartEngine chart, long chartLeft, long chartRight, bool transform)
        {
            var result = new SortedList<int, AcPoint[]>();
            // Without two anchors or an index lookup the result is empty, and Draw and CheckPoint
            // then find no lines.
            if (PointsCount < 2 || chart.GetIndexOfTime == null)
            {
                return result;
            }
            int leftIndex = -1, rightIndex = -1, i1 = -1, i2 = -1;
            // All four times become bar indexes counted from chartLeft, so the clipping below
            // works in index and value units rather than pixels.
            chart.GetIndexOfTime(Axis, chartLeft, chartLeft, ref leftIndex);
            chart.GetIndexOfTime(Axis, chartLeft, chartRight, ref rightIndex);
            chart.GetIndexOfTime(Axis, chartLeft, StartPoint.X, ref i1);
            chart.GetIndexOfTime(Axis, chartLeft, LastPoint.X, ref i2);
            // The clip box spans the visible bars plus BarsInRightPadding times UseRightPadding
            // extra bars, and the axis' value range.
            var chartRect = new AcRect(leftIndex, Axis.FMin, rightIndex + (int)(chart.BarsInRightPadding * chart.UseRightPadding), Axis.FMax);
            // Key 0 is the base line and key 1 the copy shifted by Distance in value units. A
            // negative Distance puts the copy below.
            var offsets = new[] { 0.0, Distance };
            for (int key = 0; key < offsets.Length; key++)
            {
                AcPoint p1 = chart.CreatePoint(i1, StartPoint.Y + offsets[key], false);
                AcPoint p2 = chart.CreatePoint(i2, LastPoint.Y + offsets[key], false);
                LineEquasion equasion;
                // Clipping extends the line to the box edge on each side whose RayLeft or RayRight
                // is set. A line that misses the box, or shrinks to one point, is left out, so the
                // result can hold two lines, one or none.
                if (LineRectIntercetion.FindIntercection(ref p1, ref p2, chartRect, RayLeft, RayRight, out equasion) && p1 != p2)
                {
                    if (transform)
                    {
                        // With transform the clipped indexes are turned back into times. Without
                        // it they stay indexes, as GetScreenLines expects.
                        p1.X = chart.GetTimeByIndex(Axis, chartLeft, (int)p1.X);
                        p2.X = chart.GetTimeByIndex(Axis, chartLeft, (int)p2.X);
                    }
                    result.Add(key, new[] { p1, p2 });
                }
            }
            return result;
        }

        private List<Point[]> GetScreenLines()
        {
            var screen = new List<Point[]>();
            if (!Axis.MinMaxInited())
            {
                return screen;
            }
            foreach (AcPoint[] line in GetLines(Chart, Chart.GetVisibleStart(), Chart.GetVisibleEnd(), false).Values)
            {
                Point a, b;
                // The clipped ends are still bar index and value pairs, because GetLines ran
                // without transform; here they become pixels.
                Chart.IndexedPoint2ScreenPoint(Axis, (int)line[0].X, line[0].Y, out a);
                Chart.IndexedPoint2ScreenPoint(Axis, (int)line[1].X, line[1].Y, out b);
                screen.Add(new[] { a, b });
            }
            return screen;
        }

        public override void Draw(IGraphics canvas)
        {
            List<Point[]> lines = GetScreenLines();
            // The fill needs both lines, and the second line's ends are taken in reverse so the
            // four corners go round the band. The brush lives only for this call.
            if (lines.Count == 2 && useBackground)
            {
                using (var brush = new SolidBrush(_backColor))
                {
                    canvas.FillPolygon(brush, new[] { lines[0][0], lines[0][1], lines[1][1], lines[1][0] });
                }
            }
            foreach (Point[] line in lines)
            {
                canvas.DrawLine(LinePen, line[0], line[1]);
            }
            if (IsSelected)
            {
                // Every anchor that maps to the screen gets a handle, even one off the visible
                // bars.
                for (int i = 0; i < PointsCount; i++)
                {
                    Point p;
                    if (PrimitiveGeometry.ToScreen(Chart, Axis, GetPoint(i), out p))
                    {
                        canvas.DrawRectangle(LinePen, p.X - 2, p.Y - 2, 4, 4);
                    }
                }
            }
        }

        public override PartsOfPrimitive CheckPoint(int x, int y)
        {
            Point p;
            // Handles are checked first, and only once both anchors exist, so a click on an anchor
            // picks that end rather than the whole channel.
            if (PointsCount > 1)
            {
                if (PrimitiveGeometry.ToScreen(Chart, Axis, StartPoint, out p) && PrimitiveGeometry.Near(p, x, y))
                {
                    return PartsOfPrimitive.Start;
                }
                if (PrimitiveGeometry.ToScreen(Chart, Axis, LastPoint, out p) && PrimitiveGeometry.Near(p, x, y))
                {
                    return PartsOfPrimitive.End;
                }
            }
            foreach (Point[] line in GetScreenLines())
            {
                // Either the base line or the parallel line counts as a hit; the fill between them
                // does not.
                if (PrimitiveGeometry.Distance(line[0], line[1], x, y) <= TorlafenChart.LocationLapse)
                {
                    return PartsOfPrimitive.WholeLine;
                }
            }
            return PartsOfPrimitive.NotInPrimitive;
        }

        public override bool HasPointOnMe(int x, int y)
        {
            return CheckPoint(x, y) != PartsOfPrimitive.NotInPrimitive;
        }

        /// <summary>
        /// The fields CreateChannelEqual reads: view|panel|axis|pen|x1|y1|x2|y2|distance|left|
        /// right|fill|back|transparency.
        /// </summary>
        public override string ToConfigString(bool addType)
        {
            // The class number and the view number are written side by side with no '|' between
            // them. Y values and Distance use the invariant culture.
            return base.ToConfigString(addType) + ((int)AcPrimitiveClasses.pcChannel).ToString() +
                   ((int)DisplayAs).ToString() + "|" +
                   Axis.Panel.PanelIndex.ToString() + "|" +
                   Axis.AxisIndex.ToString() + "|" +
                   VirtualPen.ToString() + "|" +
                   StartPoint.X.ToString() + "|" +
                   StartPoint.Y.ToString(CultureInfo.InvariantCulture) + "|" +
                   LastPoint.X.ToString() + "|" +
                   LastPoint.Y.ToString(CultureInfo.InvariantCulture) + "|" +
                   Distance.ToString(CultureInfo.InvariantCulture) + "|" +
                   RayLeft.ToString() + "|" +
                   RayRight.ToString() + "|" +
                   useBackground.ToString() + "|" +
                   _backColor.ToArgb().ToString() + "|" +
                   Transparency.Value.ToString();
        }
    }

    /// <summary>
    /// Fibonacci tool on two points: Levels are percents of the move from the first point to the
    /// second.
    /// </summary>
    public abstract class AcFibonacci : AcLinePrimitive
    {
        /// <summary>
        /// Levels are percents, for example 0, 38.2, 61.8 and 100, and each one gives one line and
        /// one label.
        /// </summary>
        public List<double> Levels { get; set; }
        public List<double> Lines { get; set; }
        public FibonacciView View { get; set; }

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

        protected AcFibonacci(IChartEngine chart, IAcValueAxis axis, List<double> fibonacci, List<double> lines, AcPoint start, AcPoint last, Color color, int penWidth, ExtLineStyles penStyle, FibonacciView viewas)
            : base(chart, axis, color, penWidth, penStyle)
        {
            PrimitiveType = PrimitiveTypes.Fibonacci;
            // Null lists become empty ones, so a tool built without levels draws only its dashed
            // trend line.
            Levels = fibonacci ?? new List<double>();
            Lines = lines ?? new List<double>();
            View = viewas;
            StartPoint = start;
            LastPoint = last;
        }

        protected override int TotalPoints
        {
            get { return 2; }
        }

        /// <summary>
        /// The value at a level: 0 is the first point, 100 the second.
        /// </summary>
        public double LevelValue(double level)
        {
            // Example: a first point at 100 and a second at 200 give 161.8 for level 61.8. Levels
            // below 0 or above 100 reach past the points.
            return StartPoint.Y + (LastPoint.Y - StartPoint.Y) * level / 100.0;
        }

        public override AcPoint[] GetLimits()
        {
            return new[] { StartPoint, LastPoint };
        }

        public override void MouseDown()
        {
            MouseDown(MouseModes.MoveTo | MouseModes.MoveCyrcle | MouseModes.DeleteObject, null);
        }

        /// <summary>
        /// The lines drawn, in screen points.
        /// </summary>
        protected abstract List<Point[]> GetScreenLines(Point start, Point last);

        public override void Draw(IGraphics canvas)
        {
            Point start, last;
            // Both anchors must map to the screen, otherwise nothing is drawn at all.
            if (PointsCount < 2 || !PrimitiveGeometry.ToScreen(Chart, Axis, StartPoint, out start) || !PrimitiveGeometry.ToScreen(Chart, Axis, LastPoint, out last))
            {
                return;
            }
            // The trend line between the anchors is dashed, in the line colour, at the pen's
            // default width, with a pen disposed right after.
            using (var dashed = new Pen(LinePen.Color) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                canvas.DrawLine(dashed, start, last);
            }
            List<Point[]> lines = GetScreenLines(start, last);
            for (int i = 0; i < lines.Count; i++)
            {
                canvas.DrawLine(LinePen, lines[i][0], lines[i][1]);
                // Labels follow Levels by index, and "0.#" keeps at most one decimal, so 61.8
                // shows as 61.8% and 50 as 50%. Each label sits just right of its line's end and
                // one font height above it.
                if (i < Levels.Count)
                {
                    canvas.DrawString(Levels[i].ToString("0.#", CultureInfo.InvariantCulture) + "%", Axis.Font, Brush, lines[i][1].X + 2, lines[i][1].Y - Axis.Font.Height);
                }
            }
            if (IsSelected)
            {
                canvas.DrawRectangle(LinePen, start.X - 2, start.Y - 2, 4, 4);
                canvas.DrawRectangle(LinePen, last.X - 2, last.Y - 2, 4, 4);
            }
        }

        public override PartsOfPrimitive CheckPoint(int x, int y)
        {
            Point start, last;
            if (PointsCount < 2 || !PrimitiveGeometry.ToScreen(Chart, Axis, StartPoint, out start) || !PrimitiveGeometry.ToScreen(Chart, Axis, LastPoint, out last))
            {
                return PartsOfPrimitive.NotInPrimitive;
            }
            if (PrimitiveGeometry.Near(start, x, y))
            {
                return PartsOfPrimitive.Start;
            }
            if (PrimitiveGeometry.Near(last, x, y))
            {
                return PartsOfPrimitive.End;
            }
            // After the two handles, the trend line or any level line within LocationLapse counts
            // as a hit on the whole figure.
            if (PrimitiveGeometry.Distance(start, last, x, y) <= TorlafenChart.LocationLapse ||
                GetScreenLines(start, last).Any(l => PrimitiveGeometry.Distance(l[0], l[1], x, y) <= TorlafenChart.LocationLapse))
            {
                return PartsOfPrimitive.WholeLine;
            }
            return PartsOfPrimitive.NotInPrimitive;
        }

        public override bool HasPointOnMe(int x, int y)
        {
            return CheckPoint(x, y) != PartsOfPrimitive.NotInPrimitive;
        }

        public override string ToString()
        {
            return string.Format("Фибоначчи ({0})", Chart.FormatTime(StartPoint.X));
        }

        /// <summary>
        /// "view|levels;...|start|last|panel|axis|pen".
        /// </summary>
        public override string ToConfigString(bool addType)
        {
            // Levels are joined with ';' inside one '|' field in the invariant culture, for
            // example 0;38.2;61.8;100. The class and view numbers again have no separator.
            return base.ToConfigString(addType) + ((int)AcPrimitiveClasses.pcFibonacci).ToString() +
                   ((int)View).ToString() + "|" +
                   string.Join(";", Levels.Select(l => l.ToString(CultureInfo.InvariantCulture))) + "|" +
                   StartPoint.ToString() + "|" +
                   LastPoint.ToString() + "|" +
                   Axis.Panel.PanelIndex.ToString() + "|" +
                   Axis.AxisIndex.ToString() + "|" +
                   VirtualPen.ToString();
        }
    }

    /// <summary>
    /// Fibonacci levels: a horizontal line for each level from the first point's time to the
    /// right edge of the panel.
    /// </summary>
    public class AcFibonacciLevels : AcFibonacci
    {
        public AcFibonacciLevels(IChartEngine chart, IAcValueAxis axis, List<double> fibonacci, List<double> lines, AcPoint start, AcPoint last, Color color, int penWidth, ExtLineStyles penStyle, FibonacciView viewas)
            : base(chart, axis, fibonacci, lines, start, last, color, penWidth, penStyle, viewas)
        {
        }

        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get { return DetailedPrimitiveType.FibonacciLevels; }
        }

        protected override List<Point[]> GetScreenLines(Point start, Point last)
        {
            // Lines start at whichever anchor is further left, so dragging the second point left
            // of the first moves the start there. They run to the panel's right edge.
            int left = Math.Min(start.X, last.X);
            int right = Axis.Panel.Area.Right;
            return Levels.Select(level =>
            {
                // LevelValue gives the level's value, and the axis turns it into a pixel row.
                int y = Axis.GetY(LevelValue(level));
                return new[] { new Point(left, y), new Point(right, y) };
            }).ToList();
        }
    }

    /// <summary>
    /// Fibonacci fan: rays from the first point through each level at the second point's time.
    /// </summary>
    public class AcFibonacciFan : AcFibonacci
    {
        public AcFibonacciFan(IChartEngine chart, IAcValueAxis axis, List<double> fibonacci, List<double> lines, AcPoint start, AcPoint last, Color color, int penWidth, ExtLineStyles penStyle, FibonacciView viewas)
            : base(chart, axis, fibonacci, lines, start, last, color, penWidth, penStyle, viewas)
        {
        }

        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get { return DetailedPrimitiveType.FibonacciFan; }
        }

        protected override List<Point[]> GetScreenLines(Point start, Point last)
        {
            return Levels.Select(level =>
            {
                // Each ray aims at the level's value at the second anchor's x. At level 0 that
                // value is the first anchor's own value.
                var through = new Point(last.X, Axis.GetY(LevelValue(level)));
                // When the aim point equals the first anchor, as at level 0 with both anchors at
                // one x, the segment stays a single point. RayEnd would otherwise send it to the
                // bottom edge.
                return new[] { start, through == start ? through : PrimitiveGeometry.RayEnd(start, through, Axis.Panel.Area) };
            }).ToList();
        }
    }

    /// <summary>
    /// A figure in the rectangle of two corner points, its border in the line pen and its inside
    /// filled with the back colour when BackColor is checked.
    /// </summary>
    public abstract class AcShape : AcLinePrimitive, IFigureWithBackgroundAndTransparency
    {
        private Color _backColor;
        private bool _useBackground;

        [EditableProperty("Заливка", "Background", null, 13, 160)]
        public AcColorChecked BackColor
        {
            // Built fresh on every read from the separate flag and colour.
            get { return new AcColorChecked(_useBackground, _backColor); }
            set
            {
                // The colour's alpha comes along too, replacing the current transparency.
                _backColor = value.Color;
                _useBackground = value.Checked;
            }
        }

        [EditableProperty("Прозрачность", "Transparency", null, 14, 210)]
        public AcInterval Transparency
        {
            // Transparency is the back colour's alpha, from 0 (clear) to 255 (opaque). Setting it
            // keeps the red, green and blue parts.
            get { return new AcInterval(_backColor.A, 0, 255); }
            set { _backColor = Color.FromArgb(value.Value, _backColor.R, _backColor.G, _backColor.B); }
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

        protected AcShape(IChartEngine chart, IAcValueAxis axis, AcPoint start, AcPoint last, Color color, int penWidth, ExtLineStyles penStyle, AcColorChecked back)
            : base(chart, axis, color, penWidth, penStyle)
        {
            PrimitiveType = PrimitiveTypes.Shape;
            // A null background means no fill and a transparent colour.
            BackColor = back ?? new AcColorChecked(false, Color.Transparent);
            StartPoint = start;
            LastPoint = last;
        }

        protected override int TotalPoints
        {
            get { return 2; }
        }

        protected bool GetScreenRect(out Rectangle rect)
        {
            Point a, b;
            rect = Rectangle.Empty;
            if (PointsCount < 2 || !PrimitiveGeometry.ToScreen(Chart, Axis, StartPoint, out a) || !PrimitiveGeometry.ToScreen(Chart, Axis, LastPoint, out b))
            {
                return false;
            }
            // The rectangle is normalised, so the figure can be dragged out in any direction.
            // Example: anchors (120,40) and (20,90) give left 20, top 40, right 120 and bottom 90.
            rect = Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
            return true;
        }

        protected abstract void DrawFigure(IGraphics canvas, Rectangle rect, Brush fill);

        /// <summary>
        /// True when (x, y) lies on the figure's border.
        /// </summary>
        protected abstract bool OnBorder(Rectangle rect, int x, int y);

        public override void Draw(IGraphics canvas)
        {
            Rectangle rect;
            if (!GetScreenRect(out rect))
            {
                return;
            }
            // The brush exists only while filling is on. Otherwise DrawFigure gets null and draws
            // just the border.
            using (var fill = _useBackground ? new SolidBrush(_backColor) : null)
            {
                DrawFigure(canvas, rect, fill);
            }
            if (IsSelected)
            {
                // Handles are drawn at the normalised top-left and bottom-right corners.
                canvas.DrawRectangle(LinePen, rect.Left - 2, rect.Top - 2, 4, 4);
                canvas.DrawRectangle(LinePen, rect.Right - 2, rect.Bottom - 2, 4, 4);
            }
        }

        public override PartsOfPrimitive CheckPoint(int x, int y)
        {
            Point a, b;
            Rectangle rect;
            if (!GetScreenRect(out rect))
            {
                return PartsOfPrimitive.NotInPrimitive;
            }
            // Anchors are tested at their own screen positions, before the border.
            if (PrimitiveGeometry.ToScreen(Chart, Axis, StartPoint, out a) && PrimitiveGeometry.Near(a, x, y))
            {
                return PartsOfPrimitive.Start;
            }
            if (PrimitiveGeometry.ToScreen(Chart, Axis, LastPoint, out b) && PrimitiveGeometry.Near(b, x, y))
            {
                return PartsOfPrimitive.End;
            }
            return OnBorder(rect, x, y) ? PartsOfPrimitive.WholeLine : PartsOfPrimitive.NotInPrimitive;
        }

        public override bool HasPointOnMe(int x, int y)
        {
            return CheckPoint(x, y) != PartsOfPrimitive.NotInPrimitive;
        }

        public override AcPoint[] GetLimits()
        {
            return new[] { StartPoint, LastPoint };
        }

        public override void MouseDown()
        {
            MouseDown(MouseModes.MoveTo | MouseModes.MoveCyrcle | MouseModes.DeleteObject, null);
        }

        /// <summary>
        /// "view|start|last|panel|axis|pen|fill|back".
        /// </summary>
        public override string ToConfigString(bool addType)
        {
            // The view comes from DetailedPrimitiveType: Ellipse for an ellipse, Rectangle for
            // anything else.
            return base.ToConfigString(addType) + ((int)AcPrimitiveClasses.pcShape).ToString() +
                   ((int)(DetailedPrimitiveType == DetailedPrimitiveType.Ellipse ? ShapeView.Ellipse : ShapeView.Rectangle)).ToString() + "|" +
                   StartPoint.ToString() + "|" +
                   LastPoint.ToString() + "|" +
                   Axis.Panel.PanelIndex.ToString() + "|" +
                   Axis.AxisIndex.ToString() + "|" +
                   VirtualPen.ToString() + "|" +
                   _useBackground.ToString() + "|" +
                   _backColor.ToArgb().ToString();
        }
    }

    public class AcShapeRectangle : AcShape
    {
        public AcShapeRectangle(IChartEngine chart, IAcValueAxis axis, AcPoint start, AcPoint last, Color color, int penWidth, ExtLineStyles penStyle, AcColorChecked back)
            : base(chart, axis, start, last, color, penWidth, penStyle, back)
        {
        }

        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get { return DetailedPrimitiveType.Rectangle; }
        }

        protected override void DrawFigure(IGraphics canvas, Rectangle rect, Brush fill)
        {
            if (fill != null)
            {
                // The fill is drawn before the border so the border stays on top.
                canvas.FillRectangle(fill, rect);
            }
            canvas.DrawRectangle(LinePen, rect);
        }

        protected override bool OnBorder(Rectangle rect, int x, int y)
        {
            int lapse = TorlafenChart.LocationLapse;
            bool inX = x >= rect.Left - lapse && x <= rect.Right + lapse;
            bool inY = y >= rect.Top - lapse && y <= rect.Bottom + lapse;
            // A hit must be within the lapse of an edge line and within that edge's span widened
            // by the lapse; the inside does not count. Example: for a rectangle from (10,20) to
            // (110,70), with LocationLapse at 3, (50,22) hits the top edge and (50,45) misses.
            return (inX && (Math.Abs(y - rect.Top) <= lapse || Math.Abs(y - rect.Bottom) <= lapse)) ||
                   (inY && (Math.Abs(x - rect.Left) <= lapse || Math.Abs(x - rect.Right) <= lapse));
        }

        public override string ToString()
        {
            return string.Format("Прямоугольник ({0})", Chart.FormatTime(StartPoint.X));
        }
    }

    public class AcShapeEllipse : AcShape
    {
        public AcShapeEllipse(IChartEngine chart, IAcValueAxis axis, AcPoint start, AcPoint last, Color color, int penWidth, ExtLineStyles penStyle, AcColorChecked back)
            : base(chart, axis, start, last, color, penWidth, penStyle, back)
        {
        }

        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get { return DetailedPrimitiveType.Ellipse; }
        }

        protected override void DrawFigure(IGraphics canvas, Rectangle rect, Brush fill)
        {
            if (fill != null)
            {
                canvas.FillEllipse(fill, rect);
            }
            canvas.DrawEllipse(LinePen, rect);
        }

        protected override bool OnBorder(Rectangle rect, int x, int y)
        {
            double a = rect.Width / 2.0, b = rect.Height / 2.0;
            // A figure under 2 pixels across on either axis has no border that can be hit.
            if (a < 1 || b < 1)
            {
                return false;
            }
            double dx = x - (rect.Left + a), dy = y - (rect.Top + b);
            // Normalised radius: 1 on the ellipse; the band is LocationLapse pixels wide.
            double r = Math.Sqrt(dx * dx / (a * a) + dy * dy / (b * b));
            // Example: a rectangle from (0,0) to (200,100) gives half axes 100 and 50, centred at
            // (100,50). Point (100,2) has r 0.96, and 0.04 times 50 is 2 pixels, a hit when
            // LocationLapse is at least 2.
            return Math.Abs(r - 1) * Math.Min(a, b) <= TorlafenChart.LocationLapse;
        }

        public override string ToString()
        {
            return string.Format("Эллипс ({0})", Chart.FormatTime(StartPoint.X));
        }
    }
}
