/*
 * Draws a two-point line primitive on a value axis, with a filled diamond at the start point and a
 * text label anchored at the last point. The label text is the start point's time and formatted
 * value. Both points live in the base class's StartPoint and LastPoint; SetPoint also refreshes a
 * cached middle point, which DrawSelection shows as an extra handle. Draw converts point times to
 * bar indexes before calling GetLine, then draws the label, and that call records LabelArea.
 * CheckPoint later uses LabelArea as a hit zone, so label hits depend on an earlier Draw.
 * ToConfigString writes pipe-separated fields that CreateFromString parses back through the axis.
 */
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace ChartEngines
{
    public class AcSuperLabel : AcLinePrimitive
    {
        /// <summary>
        /// Cached point halfway between the two points; it is recalculated only in SetPoint and is
        /// read by DrawSelection.
        /// </summary>
        private AcPoint MiddlePoint;
        [EditableProperty("Точка №1", "Start", null, 8, 210, 23, false, "")]
        public AcPoint FirstPoint
        {
            get
            {
                return base.StartPoint;
            }
            set
            {
                base.StartPoint = value;
            }
        }
        /// <summary>
        /// Delegates to GetPointByIndex, so index 0 and 1 resolve the same way as in the base
        /// class.
        /// </summary>
        public override AcPoint GetPoint(int index)
        {
            return this.GetPointByIndex(index);
        }
        public override void SetPoint(int index, AcPoint point)
        {
            // The middle point is recomputed after the new point is stored, so it is derived from
            // the updated coordinates and the selection handle follows an edit.
            base.DoSetIndexedPoint(index, point);
            this.CalculateMiddlePoint(ref this.MiddlePoint);
        }
        /// <summary>
        /// Leaves point untouched when there is no axis or fewer than two points. X is averaged in
        /// bar indexes and then converted back to a time, so the handle falls on an actual bar. For
        /// example, indexes 10 and 15 give (25)/2 = 12 by integer division, and X becomes the time
        /// of bar 12. Y is the plain average of the two values.
        /// </summary>
        private void CalculateMiddlePoint(ref AcPoint point)
        {
            if (this.Axis == null)
            {
                return;
            }
            if (base.PointsCount < 2)
            {
                return;
            }
            IChartEngine parent = this.Axis.Panel.Parent;
            int firstIndex = -1;
            int lastIndex = -1;
            parent.GetIndexOfTime(this.Axis, this.FirstPoint.X, this.FirstPoint.X, ref firstIndex);
            parent.GetIndexOfTime(this.Axis, this.FirstPoint.X, this.SecondPoint.X, ref lastIndex);
            long x = (firstIndex + lastIndex) / 2;
            x = parent.GetTimeByIndex(this.Axis, this.FirstPoint.X, (int)x);
            double y = (this.FirstPoint.Y + this.SecondPoint.Y) / 2.0;
            point.X = x;
            point.Y = y;
        }
        /// <summary>
        /// Wraps GetVirtualPen and SetVirtualPen; its ToString output is the pen field of the
        /// config string.
        /// </summary>
        [EditableProperty("Стиль", "Style", null, 10, 210, 23, false, "")]
        public IAcPen VirtualPen
        {
            get
            {
                return this.GetVirtualPen();
            }
            set
            {
                this.SetVirtualPen(value);
            }
        }
        public Pen Pen
        {
            get
            {
                return base.GetPen();
            }
            set
            {
                base.SetPen(value);
            }
        }
        /// <summary>
        /// Recreates Brush as a new SolidBrush in the pen's colour each time, so the start diamond
        /// always matches the line colour.
        /// </summary>
        protected override void SetPen(Pen value)
        {
            base.SetPen(value);
            this.Brush = new SolidBrush(value.Color);
        }
        /// <summary>
        /// Maps to LastPoint, which is the anchor CheckIfVisible uses for the label.
        /// </summary>
        [EditableProperty("Точка №2", "End", null, 9, 210, 23, false, "")]
        public AcPoint SecondPoint
        {
            get
            {
                return base.LastPoint;
            }
            set
            {
                base.LastPoint = value;
            }
        }
        /// <summary>
        /// Backing field for Font; GetFont creates it on first read if it is still null.
        /// </summary>
        private AcFont font;
        [EditableProperty("Шрифт", "Font", null, 27, 210, 23, false, "")]
        public AcFont Font
        {
            get
            {
                return this.GetFont();
            }
            set
            {
                this.SetFont(value);
            }
        }
        /// <summary>
        /// A lazy first read builds the font from the axis font and the current colour, so Axis
        /// must be set before Font is read.
        /// </summary>
        private AcFont GetFont()
        {
            if (this.font == null)
            {
                this.font = new AcFont(this.Axis.Font, base.Color);
            }
            return this.font;
        }
        /// <summary>
        /// When a font already exists, value is copied into it with Assign, so other holders of the
        /// same instance see the change. The passed object is adopted only when none exists.
        /// </summary>
        private void SetFont(AcFont value)
        {
            if (this.font != null)
            {
                this.font.Assign(value);
                return;
            }
            this.font = value;
        }
        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get
            {
                return DetailedPrimitiveType.SuperLabel;
            }
        }
        /// <summary>
        /// Recolours the existing brush and pen in place after the base colour is set. The cast
        /// assumes Brush is a SolidBrush, which is what SetPen creates.
        /// </summary>
        protected override void SetColor(Color value)
        {
            base.SetColor(value);
            if (this.Brush != null)
            {
                (this.Brush as SolidBrush).Color = value;
            }
            if (this.Pen != null)
            {
                this.Pen.Color = value;
            }
        }
        /// <summary>
        /// Layout format passed both to MeasureString and to DrawString for the label.
        /// </summary>
        private readonly StringFormat FormatOfLabels;
        /// <summary>
        /// Starts empty; DrawLabel rebuilds the text on every draw.
        /// </summary>
        private string _text = "";
        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this.SetText(value);
            }
        }
        private void SetText(string value)
        {
            this._text = value;
        }
        /// <summary>
        /// Screen rectangle of the label text from the last DrawLabel call. CheckPoint uses it as a
        /// hit zone, and it stays empty until the label has been drawn once.
        /// </summary>
        private RectangleF LabelArea;
        /// <summary>
        /// Uses a one-pixel solid pen. The middle point is allocated before the points are
        /// assigned. The default text is the start time, a CRLF line break, and the start value
        /// formatted by the axis.
        /// </summary>
        public AcSuperLabel(IChartEngine chart, IAcValueAxis axis, AcPoint start, AcPoint last, Color color) : base(chart, axis, color, 1, ExtLineStyles.Solid)
        {
            this.MiddlePoint = this.Chart.CreatePoint(0L, 0.0, false);
            this.PrimitiveType = PrimitiveTypes.SuperLabel;
            this.FirstPoint = start;
            this.SecondPoint = last;
            this.font = new AcFont(this.Axis.Font, color);
            this.Text = DataPoint.DateTimeFromSeconds(this.StartPoint.X).ToString() + "\r\n" + this.Axis.FormatValue(this.StartPoint.Y, null);
        }
        /// <summary>
        /// Copies the axis, colour, pen width, pen style and both points from super. Font and text
        /// are not copied; the font is built lazily on first access.
        /// </summary>
        public AcSuperLabel(TorlafenChart chart, AcSuperLabel super) : base(chart, super.Axis, super.Color, (int)super.Pen.Width, AcPen.ExtStyleFromPattern(super.Pen))
        {
            this.MiddlePoint = this.Chart.CreatePoint(0L, 0.0, false);
            this.PrimitiveType = PrimitiveTypes.SuperLabel;
            base.StartPoint = super.StartPoint;
            base.LastPoint = super.LastPoint;
        }
        /// <summary>
        /// After the base prefix, fields are written in this order: start point, last point, panel
        /// index, axis index, pen, LinkToExtremum, font. CreateFromString reads indexes 0–3 as the
        /// two points, so each point's text must split into two fields. The font's own '|'
        /// separators become ';' to keep it a single field.
        /// </summary>
        public override string ToConfigString(bool addType)
        {
            return base.ToConfigString(addType) + this.StartPoint.ToString() + "|" + this.LastPoint.ToString() + "|" + this.Axis.Panel.PanelIndex.ToString() + "|" + this.Axis.AxisIndex.ToString() + "|" + this.VirtualPen.ToString() + "|" + this.LinkToExtremum.ToString() + "|" + this.Font.ToString().Replace("|", ";");
        }
        /// <summary>
        /// Returns a fixed caption, whatever the points are.
        /// </summary>
        public override string ToString()
        {
            return "Метка";
        }
        /// <summary>
        /// Returns null when there are fewer than 8 fields. Malformed numbers make the Parse calls
        /// throw. Field 7 (LinkToExtremum) is not read back, and the font is applied only when a
        /// ninth field exists. The label is created through the axis's AddSuperLabel rather than by
        /// this constructor.
        /// </summary>
        public static IAcPrimitive CreateFromString(IChartEngine chart, string parameters, IAcValueAxis axis = null)
        {
            string[] array = parameters.Split(new char[]
            {
                '|'
            });
            if (array.Length < 8)
            {
                return null;
            }
            // Times are parsed as long, as AcPoint stores them. Prices use the invariant culture so
            // a decimal point reads the same on any system locale.
            AcPoint start = chart.CreatePoint(long.Parse(array[0]), double.Parse(array[1], CultureInfo.InvariantCulture), false);
            AcPoint last = chart.CreatePoint(long.Parse(array[2]), double.Parse(array[3], CultureInfo.InvariantCulture), false);
            int panelIndex = int.Parse(array[4]);
            int axisIndex = int.Parse(array[5]);
            AcPen pen = AcPen.CreateFromString(chart, array[6]);
            // An explicitly passed axis takes priority over the stored panel and axis indexes.
            IAcValueAxis axis2 = axis ?? chart.ChartPanels[panelIndex].GetAxis(axisIndex);
            AcSuperLabel acSuperLabel = axis2.AddSuperLabel(start, last, pen.ParseToPen(), pen.PenColor, false) as AcSuperLabel;
            if (array.Length > 8)
            {
                // Restores the '|' separators that ToConfigString replaced with ';'.
                acSuperLabel.Font = new AcFont(array[8].Replace(";", "|"));
            }
            return acSuperLabel;
        }
        /// <summary>
        /// Returns None unless the axis range is initialised and the visible range is positive.
        /// Times are rounded and turned into bar indexes, then GetLine clips the line to the
        /// visible index/value rectangle and the base CheckPoint tests the line and its ends. If
        /// the line misses, or cannot be built because a time has no bar index, the label rectangle
        /// counts as Base.
        /// </summary>
        public override PartsOfPrimitive CheckPoint(int x, int y)
        {
            PartsOfPrimitive result = PartsOfPrimitive.None;
            int left = -1;
            int right = -1;
            if (this.Axis.MinMaxInited() && this.Chart.GetVisibleStart() > 0L && this.Chart.GetVisibleEnd() > 0L)
            {
                AcPoint point = this.StartPoint;
                AcPoint point2 = this.LastPoint;
                if (this.Chart.GetRoundTime != null)
                {
                    point.X = this.Chart.GetRoundTime(point.X);
                    point2.X = this.Chart.GetRoundTime(point2.X);
                }
                this.Chart.TryGetIndexOfTime(this.Axis, this.Chart.GetVisibleStart(), ref left);
                this.Chart.TryGetIndexOfTime(this.Axis, this.Chart.GetVisibleEnd(), ref right);
                // X is in bar indexes and Y in axis values, matching the points once their X has
                // been replaced by indexes.
                AcRect area = new AcRect(left, this.Axis.FMin, right, this.Axis.FMax);
                Point startScreen = new Point(0, 0);
                Point lastScreen = new Point(0, 0);
                // Each endpoint's screen position is passed on only when its conversion succeeded;
                // otherwise null is passed.
                bool startOnScreen = this.Chart.TryConvertAcPoint2ScreenPoint(this.Axis, point, ref startScreen);
                bool lastOnScreen = this.Chart.TryConvertAcPoint2ScreenPoint(this.Axis, point2, ref lastScreen);
                Point[] line = null;
                int startIndex = 0;
                int lastIndex = 0;
                if (this.Chart.TryGetIndexOfTime(this.Axis, point.X, ref startIndex) && this.Chart.TryGetIndexOfTime(this.Axis, point2.X, ref lastIndex))
                {
                    point.X = startIndex;
                    point2.X = lastIndex;
                    AcPoint[] linePoints;
                    LineEquasion lineEquasion;
                    line = GetLine(this.Chart, area, ref point, ref point2, false, false, right, out linePoints, out lineEquasion);
                }
                if (line != null)
                {
                    result = this.CheckPoint(line, (!startOnScreen) ? null : new Point?(startScreen), (!lastOnScreen) ? null : new Point?(lastScreen), x, y);
                    if (result == PartsOfPrimitive.None && this.LabelArea.Contains(x, y))
                    {
                        result = PartsOfPrimitive.Base;
                    }
                }
                else if (this.LabelArea.Contains(x, y))
                {
                    result = PartsOfPrimitive.Base;
                }
            }
            return result;
        }
        /// <summary>
        /// Draws 4×4 square handles centred on points. The middle handle is drawn only when it lies
        /// within the time bounds and the axis value range, after FindXY is applied against the
        /// first segment of lines[0]. One handle is then drawn for each visible point. lines[0]
        /// must hold at least two points.
        /// </summary>
        public override void DrawSelection(IGraphics canvas, IChartEngine chart, long leftBound, long rightBound, Point[][] lines)
        {
            List<AcPoint> visiblePoints = base.GetVisiblePoints(chart, leftBound, rightBound);
            AcPoint acPoint = this.MiddlePoint;
            if (chart.GetRoundTime != null)
            {
                acPoint.X = chart.GetRoundTime(acPoint.X);
            }
            if (acPoint.X >= leftBound && acPoint.X <= rightBound && acPoint.Y >= this.Axis.FMin && acPoint.Y <= this.Axis.FMax)
            {
                Point point = new Point(0, 0);
                if (TorlafenChart.AcPoint2ScreenPoint(chart, this.Axis, acPoint, ref point))
                {
                    double xi = point.X;
                    double yi = point.Y;
                    // FindXY may adjust xi and yi relative to the segment; the handle is drawn
                    // only when it returns true.
                    if (AcLinePrimitive.FindXY(lines[0][0].X, lines[0][0].Y, lines[0][1].X, lines[0][1].Y, ref xi, ref yi, false))
                    {
                        canvas.DrawRectangle(this.Pen, (int)xi - 2, (int)yi - 2, 4, 4);
                    }
                }
            }
            foreach (AcPoint current in visiblePoints)
            {
                acPoint = current;
                Point point = new Point(0, 0);
                if (chart.GetRoundTime != null)
                {
                    acPoint.X = chart.GetRoundTime(acPoint.X);
                }
                if (TorlafenChart.AcPoint2ScreenPoint(chart, this.Axis, acPoint, ref point))
                {
                    canvas.DrawRectangle(this.Pen, point.X - 2, point.Y - 2, 4, 4);
                }
            }
        }
        /// <summary>
        /// Nothing is drawn unless the axis range is initialised, the visible range is positive,
        /// and both rounded points lie inside both the visible time range and the axis value range.
        /// A label with either end scrolled out disappears entirely.
        /// </summary>
        public override void Draw(IGraphics canvas)
        {
            IChartEngine parent = this.Axis.Panel.Parent;
            long visibleStart = parent.GetVisibleStart();
            long visibleEnd = parent.GetVisibleEnd();
            int leftIndex = -1;
            int rightIndex = -1;
            if (this.Axis.MinMaxInited() && visibleStart > 0L && visibleEnd > 0L)
            {
                AcPoint acPoint = this.StartPoint;
                AcPoint acPoint2 = this.LastPoint;
                if (parent.GetRoundTime != null)
                {
                    acPoint.X = parent.GetRoundTime(acPoint.X);
                    acPoint2.X = parent.GetRoundTime(acPoint2.X);
                }
                if (acPoint.X <= visibleEnd && acPoint2.X <= visibleEnd && acPoint.X >= visibleStart && acPoint2.X >= visibleStart && acPoint.Y >= this.Axis.FMin && acPoint.Y <= this.Axis.FMax && acPoint2.Y >= this.Axis.FMin && acPoint2.Y <= this.Axis.FMax)
                {
                    parent.GetIndexOfTime(this.Axis, visibleStart, visibleStart, ref leftIndex);
                    parent.GetIndexOfTime(this.Axis, visibleStart, visibleEnd, ref rightIndex);
                    AcRect area = new AcRect(leftIndex, this.Axis.FMin, rightIndex, this.Axis.FMax);
                    Point[] line = null;
                    // Equal points give a zero-length line made of one screen point repeated, so
                    // the diamond and label can still be drawn.
                    if (acPoint == acPoint2)
                    {
                        if (area.Contains(0, acPoint.Y))
                        {
                            Point point = new Point(0, 0);
                            if (TorlafenChart.AcPoint2ScreenPoint(parent, this.Axis, acPoint, ref point))
                            {
                                line = new Point[]
                                {
                                    point,
                                    point
                                };
                            }
                        }
                    }
                    else
                    {
                        line = null;
                        int startIndex = 0;
                        int lastIndex = 0;
                        // Both times are resolved to bar indexes relative to visibleStart, so
                        // GetLine works in the same index space as area.
                        if (parent.GetIndexOfTime(this.Axis, visibleStart, acPoint.X, ref startIndex) && parent.GetIndexOfTime(this.Axis, visibleStart, acPoint2.X, ref lastIndex))
                        {
                            acPoint.X = startIndex;
                            acPoint2.X = lastIndex;
                            LineEquasion lineEquasion;
                            AcPoint[] linePoints;
                            line = GetLine(parent, area, ref acPoint, ref acPoint2, false, false, rightIndex, out linePoints, out lineEquasion);
                        }
                    }
                    Point startScreen = new Point(0, 0);
                    if (line != null)
                    {
                        // Drawn in this order: line, diamond, then label, so the text sits on top.
                        // The diamond has a 4-pixel half-diagonal; a start at (100,50) gives the
                        // vertices (100,46), (104,50), (100,54) and (96,50).
                        canvas.DrawLine(this.LinePen, line[0], line[1]);
                        if (this.GetScreenPoint(this.StartPoint, ref startScreen))
                        {
                            canvas.FillPolygon(this.Brush, new Point[]
                            {
                                new Point(startScreen.X, startScreen.Y - 4),
                                new Point(startScreen.X + 4, startScreen.Y),
                                new Point(startScreen.X, startScreen.Y + 4),
                                new Point(startScreen.X - 4, startScreen.Y)
                            });
                        }
                        this.DrawLabel(canvas);
                    }
                    // Selection handles are drawn last so they appear above the line and the
                    // label.
                    if (base.IsSelected && line != null)
                    {
                        this.DrawSelection(canvas, parent, visibleStart, visibleEnd, new Point[][]
                        {
                            line
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Anchors the label at LastPoint's screen position. It returns false when that time is not
        /// on screen, the axis range is not initialised, or the value is outside FMin..FMax.
        /// </summary>
        private bool CheckIfVisible(ref Point start)
        {
            bool result = false;
            int x = 0;
            IChartEngine parent = this.Axis.Panel.Parent;
            if (parent.TimeToScreen(this.LastPoint.X, ref x) && this.Axis.MinMaxInited() && this.LastPoint.Y <= this.Axis.FMax && this.LastPoint.Y >= this.Axis.FMin)
            {
                int y = this.Axis.GetY(this.LastPoint.Y);
                start.X = x;
                start.Y = y;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// The text is rebuilt from StartPoint on each draw, so any value assigned to Text is
        /// replaced here. The label is drawn only when its anchor is right of and below the panel's
        /// top-left corner. Its width and height are cut at the panel's right and bottom edges. For
        /// example, with panel X 0, width 500, anchor X 450 and text width 120, the width becomes
        /// 50.
        /// </summary>
        public override void DrawLabel(IGraphics canvas)
        {
            Point point = new Point(0, 0);
            this.Text = DataPoint.DateTimeFromSeconds(this.StartPoint.X).ToString() + "\r\n" + this.Axis.FormatValue(this.StartPoint.Y, null);
            if (this.CheckIfVisible(ref point) && this.Text.Length > 0)
            {
                SizeF sizeF = canvas.MeasureString(this.Text, this.Font.Font);
                if (point.X >= this.Axis.Panel.Area.Left && point.Y >= this.Axis.Panel.Area.Top)
                {
                    sizeF = canvas.MeasureString(this.Text, this.Font.Font, new PointF(point.X, point.Y), this.FormatOfLabels);
                    this.LabelArea.X = point.X;
                    this.LabelArea.Y = point.Y;
                    this.LabelArea.Width = ((point.X + sizeF.Width <= this.Axis.Panel.Area.X + this.Axis.Panel.Area.Width) ? sizeF.Width : (this.Axis.Panel.Area.X + this.Axis.Panel.Area.Width - point.X));
                    this.LabelArea.Height = ((point.Y + sizeF.Height <= this.Axis.Panel.Area.Y + this.Axis.Panel.Area.Height) ? sizeF.Height : (this.Axis.Panel.Area.Y + this.Axis.Panel.Area.Height - point.Y));
                    canvas.DrawString(this.Text, this.Font.Font, this.Font.Brush, this.LabelArea, this.FormatOfLabels);
                }
            }
        }
        /// <summary>
        /// Wraps CheckPoint and returns Empty when nothing was hit.
        /// </summary>
        public override PrimitiveAtMousePosition AtPosition(int x, int y)
        {
            PartsOfPrimitive partsOfPrimitive = this.CheckPoint(x, y);
            if (partsOfPrimitive == PartsOfPrimitive.None)
            {
                return PrimitiveAtMousePosition.Empty;
            }
            return new PrimitiveAtMousePosition(this, partsOfPrimitive);
        }
        /// <summary>
        /// Coincident start and last points count as not correct.
        /// </summary>
        public override bool IsCorrect()
        {
            return this.StartPoint != this.LastPoint;
        }
        /// <summary>
        /// Returns both points in stored order, without sorting them by time or value.
        /// </summary>
        public override AcPoint[] GetLimits()
        {
            return new AcPoint[]
            {
                this.StartPoint,
                this.LastPoint
            };
        }
        /// <summary>
        /// The label always has exactly two defining points.
        /// </summary>
        protected override int TotalPoints
        {
            get
            {
                return 2;
            }
        }
        /// <summary>
        /// Starts label mouse mode; there is no symbol kind to pass.
        /// </summary>
        public override void MouseDown()
        {
            this.MouseDown(MouseModes.Label, null);
        }
    }
}
