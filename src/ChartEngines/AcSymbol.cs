/*
 * Draws a single-point marker as an arrow polygon, either filled or outlined, with optional text
 * placed beside it. The constructor chooses a per-size table of pixel distances (Steps) and six
 * vertex rules (Paths) according to the symbol kind. GetArrowPoints combines these with the
 * anchor's screen position to build the polygon and its bounding Area. Hit-testing reads the Area
 * stored by the last draw. PartOfPath holds one vertex rule as signed picks from the step table.
 * ToConfigString and CreateFromString round-trip the symbol through pipe-separated fields.
 */
using ChartEngines.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ChartEngines
{
    public class AcSymbol : AcLinePrimitive
    {
        /// <summary>
        /// Selects the shape. Paths and Steps are built from it only in the constructor.
        /// </summary>
        public ChartingSymbols Symbol;
        /// <summary>
        /// Reads StartPoint directly, but writes through base.SetPoint(0, …) so the base class's
        /// point handling applies.
        /// </summary>
        [EditableProperty("Точка", "Point", null, 2, 210, 23, false, "")]
        public AcPoint Point
        {
            get
            {
                return base.StartPoint;
            }
            set
            {
                base.SetPoint(0, value);
            }
        }
        /// <summary>
        /// Key into Steps; only Small, Middle and Big entries are ever added.
        /// </summary>
        [EditableProperty("Размер", "Size", null, 3, 210, 23, false, "")]
        public SymbolsSize SymbolSize
        {
            get;
            set;
        }
        /// <summary>
        /// Reads the outline pen's colour; writes through SetColor so the pen and brush change
        /// together.
        /// </summary>
        [EditableProperty("Цвет", "Color", null, 10, 210, 23, false, "")]
        public Color SymbolColor
        {
            get
            {
                return this.LinePen.Color;
            }
            set
            {
                this.SetColor(value);
            }
        }
        /// <summary>
        /// Any symbol other than the four arrow kinds reports SymbolCircle.
        /// </summary>
        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get
            {
                DetailedPrimitiveType result;
                switch (this.Symbol)
                {
                    case ChartingSymbols.Up:
                        result = DetailedPrimitiveType.SymbolUp;
                        break;
                    case ChartingSymbols.Down:
                        result = DetailedPrimitiveType.SymbolDown;
                        break;
                    case ChartingSymbols.Right:
                        result = DetailedPrimitiveType.SymbolRight;
                        break;
                    case ChartingSymbols.Left:
                        result = DetailedPrimitiveType.SymbolLeft;
                        break;
                    default:
                        result = DetailedPrimitiveType.SymbolCircle;
                        break;
                }
                return result;
            }
        }
        /// <summary>
        /// Creates the outline pen if it is missing, otherwise recolours it. Brush is then replaced
        /// with a new SolidBrush in the same colour, so the filled and outlined forms match. The
        /// base colour is set last.
        /// </summary>
        protected override void SetColor(Color value)
        {
            if (this.LinePen == null)
            {
                this.LinePen = new Pen(value);
            }
            else
            {
                this.LinePen.Color = value;
            }
            this.Brush = new SolidBrush(value);
            if (this.Brush != null)
            {
                (this.Brush as SolidBrush).Color = this.LinePen.Color;
            }
            else
            {
                this.Brush = new SolidBrush(this.LinePen.Color);
            }
            base.SetColor(value);
        }
        /// <summary>
        /// True draws the polygon with FillPolygon and Brush; false outlines it with DrawPolygon
        /// and LinePen.
        /// </summary>
        [EditableProperty("Заливка", "Fill", null, 11, 60, 23, false, "")]
        public bool Fill
        {
            get;
            set;
        }
        /// <summary>
        /// When a font already exists, the setter copies value into it with Assign instead of
        /// replacing the reference.
        /// </summary>
        public AcFont Font
        {
            get
            {
                return this.font;
            }
            set
            {
                if (this.font != null)
                {
                    this.font.Assign(value);
                    return;
                }
                this.font = value;
            }
        }
        private AcFont font;
        /// <summary>
        /// Six vertex rules built in the constructor; GetArrowPoints wraps them with the anchor at
        /// both ends to form 8 polygon points.
        /// </summary>
        private readonly PartOfPath[] Paths;
        [EditableProperty("Текст", "Text", null, 13, 210, 50, false, "")]
        public string Text
        {
            get;
            set;
        }
        /// <summary>
        /// Per size, three pixel distances used by the vertex rules: head half-width, shaft
        /// half-width, and length. Index 2 also sets how far the text sits from the anchor. For
        /// example, Middle is {8, 3, 18}.
        /// </summary>
        private readonly Dictionary<SymbolsSize, int[]> Steps;
        private readonly StringFormat FormatOfLabels;
        /// <summary>
        /// Only the four arrow kinds fill Steps and Paths. Each branch returns once Paths is set.
        /// The step table is the same for vertical and horizontal arrows.
        /// </summary>
        public AcSymbol(IChartEngine chart, IAcValueAxis axis, Color color, int penWidth, ExtLineStyles penStyle, ChartingSymbols symbol, SymbolsSize size, bool fill, long x, double y) : base(chart, axis, color, penWidth, penStyle)
        {
            this.PrimitiveType = PrimitiveTypes.Symbol;
            this.Symbol = symbol;
            this.Fill = fill;
            base.StartPoint = chart.CreatePoint(x, y, false);
            this.SymbolSize = size;
            this.FormatOfLabels = new StringFormat();
            this.Steps = new Dictionary<SymbolsSize, int[]>();
            this.font = new AcFont(this.Axis.Font, color);
            this.Text = "";
            switch (symbol)
            {
                case ChartingSymbols.Up:
                case ChartingSymbols.Down:
                {
                    this.Steps.Add(SymbolsSize.Small, new int[]
                    {
                        5,
                        2,
                        12
                    });
                    this.Steps.Add(SymbolsSize.Middle, new int[]
                    {
                        8,
                        3,
                        18
                    });
                    this.Steps.Add(SymbolsSize.Big, new int[]
                    {
                        11,
                        6,
                        24
                    });
                    // PartOfPath takes arguments in the order (signX, indexX, signY, indexY). With
                    // Middle {8,3,18} and anchor (100,100), the Up rules give (108,108),
                    // (103,108), (103,118), (97,118), (97,108) and (92,108). The tip is at the
                    // anchor and the body extends downward, since screen Y grows down.
                    if (symbol == ChartingSymbols.Up)
                    {
                        this.Paths = new PartOfPath[]
                        {
                            new PartOfPath(1, 0, 1, 0),
                            new PartOfPath(1, 1, 1, 0),
                            new PartOfPath(1, 1, 1, 2),
                            new PartOfPath(-1, 1, 1, 2),
                            new PartOfPath(-1, 1, 1, 0),
                            new PartOfPath(-1, 0, 1, 0)
                        };
                        return;
                    }
                    // Negating the Y signs mirrors the Up shape, so the body extends above the
                    // tip.
                    this.Paths = new PartOfPath[]
                    {
                        new PartOfPath(1, 0, -1, 0),
                        new PartOfPath(1, 1, -1, 0),
                        new PartOfPath(1, 1, -1, 2),
                        new PartOfPath(-1, 1, -1, 2),
                        new PartOfPath(-1, 1, -1, 0),
                        new PartOfPath(-1, 0, -1, 0)
                    };
                    return;
                }
                case ChartingSymbols.Right:
                case ChartingSymbols.Left:
                {
                    this.Steps.Add(SymbolsSize.Small, new int[]
                    {
                        5,
                        2,
                        12
                    });
                    this.Steps.Add(SymbolsSize.Middle, new int[]
                    {
                        8,
                        3,
                        18
                    });
                    this.Steps.Add(SymbolsSize.Big, new int[]
                    {
                        11,
                        6,
                        24
                    });
                    // With Middle and anchor (100,100), the Right rules give (108,92), (108,97),
                    // (118,97), (118,103), (108,103) and (108,108), so the body extends to the
                    // right of the tip. The other branch mirrors X and puts the body on the left.
                    if (symbol == ChartingSymbols.Right)
                    {
                        this.Paths = new PartOfPath[]
                        {
                            new PartOfPath(1, 0, -1, 0),
                            new PartOfPath(1, 0, -1, 1),
                            new PartOfPath(1, 2, -1, 1),
                            new PartOfPath(1, 2, 1, 1),
                            new PartOfPath(1, 0, 1, 1),
                            new PartOfPath(1, 0, 1, 0)
                        };
                        return;
                    }
                    this.Paths = new PartOfPath[]
                    {
                        new PartOfPath(-1, 0, -1, 0),
                        new PartOfPath(-1, 0, -1, 1),
                        new PartOfPath(-1, 2, -1, 1),
                        new PartOfPath(-1, 2, 1, 1),
                        new PartOfPath(-1, 0, 1, 1),
                        new PartOfPath(-1, 0, 1, 0)
                    };
                    return;
                }
            }
        }
        /// <summary>
        /// Does nothing for empty text. The text goes beyond the body, steps[2] pixels from the
        /// anchor: below and centred for Up, above for Down, to the right for Right, and to the
        /// left for Left. Other symbol kinds leave it at the anchor. For example, Up with Middle,
        /// anchor (100,100) and text 40×14 gives (80,118). As with the super label, the rectangle
        /// is clipped to the panel's right and bottom edges.
        /// </summary>
        public static void DrawLabel(IGraphics canvas, IAcValueAxis axis, ChartingSymbols symbol, SymbolsSize ssize, Dictionary<SymbolsSize, int[]> steps, int x, int y, AcFont font, Brush brush, string text, StringFormat formatOfLabels)
        {
            int labelX = x;
            int labelY = y;
            if (text.Length > 0)
            {
                SizeF sizeF = canvas.MeasureString(text, font.Font);
                switch (symbol)
                {
                    case ChartingSymbols.Up:
                        labelX = x - (int)sizeF.Width / 2;
                        labelY = y + steps[ssize][2];
                        break;
                    case ChartingSymbols.Down:
                        labelX = x - (int)sizeF.Width / 2;
                        labelY = y - steps[ssize][2] - (int)sizeF.Height;
                        break;
                    case ChartingSymbols.Right:
                        labelX = x + steps[ssize][2];
                        labelY = y - (int)sizeF.Height / 2;
                        break;
                    case ChartingSymbols.Left:
                        labelX = x - steps[ssize][2] - (int)sizeF.Width;
                        labelY = y - (int)sizeF.Height / 2;
                        break;
                }
                if (labelX >= axis.Panel.Area.Left && labelY >= axis.Panel.Area.Top)
                {
                    sizeF = canvas.MeasureString(text, font.Font, new PointF(labelX, labelY), formatOfLabels);
                    RectangleF rect = new RectangleF(labelX, labelY, (labelX + sizeF.Width <= axis.Panel.Area.X + axis.Panel.Area.Width) ? sizeF.Width : (axis.Panel.Area.X + axis.Panel.Area.Width - labelX), (labelY + sizeF.Height <= axis.Panel.Area.Y + axis.Panel.Area.Height) ? sizeF.Height : (axis.Panel.Area.Y + axis.Panel.Area.Height - labelY));
                    canvas.DrawString(text, font.Font, brush, rect, formatOfLabels);
                }
            }
        }
        /// <summary>
        /// All drawing is done by the private instance DrawArrow.
        /// </summary>
        public override void Draw(IGraphics canvas)
        {
            this.DrawArrow(canvas);
        }
        public static void DrawArrow(IGraphics canvas, AcPoint point, ChartingSymbols symbol, SymbolsSize ssize, AcFont font, bool fill, string text)
        {
        }
        /// <summary>
        /// Area is written only when the symbol is visible, so hit tests use the polygon bounds
        /// from the last visible draw. The selection frame is that same Area.
        /// </summary>
        private void DrawArrow(IGraphics canvas)
        {
            Point start = new Point(0, 0);
            if (AcSymbol.CheckIfVisible(this.Axis, this.Point, ref start, this.SimpleDrawing))
            {
                Point[] arrowPoints = this.GetArrowPoints(start, out this.Area);
                if (this.Fill)
                {
                    canvas.FillPolygon(this.Brush, arrowPoints);
                }
                else
                {
                    canvas.DrawPolygon(this.LinePen, arrowPoints);
                }
                AcSymbol.DrawLabel(canvas, this.Axis, this.Symbol, this.SymbolSize, this.Steps, start.X, start.Y, this.Font, this.Brush, this.Text, this.FormatOfLabels);
                if (base.IsSelected)
                {
                    canvas.DrawRectangle(this.LinePen, this.Area);
                }
            }
        }
        /// <summary>
        /// points[0] and points[7] are both the anchor, which closes the polygon; points 1–6 come
        /// from Paths. Bounds are tracked inclusively, hence the +1. For example, Up Middle at
        /// (100,100) gives Rectangle(92, 100, 17, 19). SymbolSize must be a key in Steps.
        /// </summary>
        public Point[] GetArrowPoints(Point start, out Rectangle area)
        {
            int[] steps = this.Steps[this.SymbolSize];
            Point[] points = new Point[8];
            int left = start.X;
            int bottom = start.Y;
            int right = start.X;
            int top = start.Y;
            points[0] = (points[points.Length - 1] = start);
            for (int i = 1; i < points.Length - 1; i++)
            {
                points[i] = this.Paths[i - 1].GetPoint(start, steps);
                left = Math.Min(left, points[i].X);
                right = Math.Max(right, points[i].X);
                top = Math.Min(top, points[i].Y);
                bottom = Math.Max(bottom, points[i].Y);
            }
            area = new Rectangle(left, top, right - left + 1, bottom - top + 1);
            return points;
        }
        /// <summary>
        /// With simpleDrawing, the point's X and Y are taken directly as screen pixels, truncated
        /// to int. Otherwise X goes through TimeToScreen and Y through the axis, and the method
        /// returns false when the time is off screen, the axis range is not initialised, or the
        /// value is outside FMin..FMax.
        /// </summary>
        public static bool CheckIfVisible(IAcValueAxis axis, AcPoint point, ref Point start, bool simpleDrawing)
        {
            bool result = false;
            if (simpleDrawing)
            {
                start.X = (int)point.X;
                start.Y = (int)point.Y;
                result = true;
            }
            else
            {
                int num = 0;
                IChartEngine parent = axis.Panel.Parent;
                if (parent.TimeToScreen(point.X, ref num) && axis.MinMaxInited() && point.Y <= axis.FMax && point.Y >= axis.FMin)
                {
                    int y = axis.GetY(point.Y);
                    start.X = num;
                    start.Y = y;
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns a caption with the formatted time and value for the four arrow kinds, and an
        /// empty string for any other kind.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            switch (this.Symbol)
            {
                case ChartingSymbols.Up:
                    result = string.Format("Вверх ({0}; {1})", this.Axis.Panel.Parent.FormatTime(this.Point.X), this.Axis.FormatValue(this.Point.Y, null));
                    break;
                case ChartingSymbols.Down:
                    result = string.Format("Вниз ({0}; {1})", this.Axis.Panel.Parent.FormatTime(this.Point.X), this.Axis.FormatValue(this.Point.Y, null));
                    break;
                case ChartingSymbols.Right:
                    result = string.Format("Влево ({0}; {1})", this.Axis.Panel.Parent.FormatTime(this.Point.X), this.Axis.FormatValue(this.Point.Y, null));
                    break;
                case ChartingSymbols.Left:
                    result = string.Format("Вправо ({0}; {1})", this.Axis.Panel.Parent.FormatTime(this.Point.X), this.Axis.FormatValue(this.Point.Y, null));
                    break;
            }
            return result;
        }
        /// <summary>
        /// Fields after the base prefix: symbol, size, point (two fields), panel index, axis index,
        /// ARGB colour, Fill, Text, font. Text is written unescaped, so it must not contain '|'.
        /// CreateFromString requires exactly 13 fields, so the font text must split into four.
        /// </summary>
        public override string ToConfigString(bool addType)
        {
            return base.ToConfigString(addType) + ((int)this.Symbol).ToString() + "|" + ((int)this.SymbolSize).ToString() + "|" + this.Point.ToString() + "|" + this.Axis.Panel.PanelIndex.ToString() + "|" + this.Axis.AxisIndex.ToString() + "|" + this.Color.ToArgb().ToString() + "|" + this.Fill.ToString() + "|" + this.Text + "|" + this.font.ToString();
        }
        /// <summary>
        /// Returns null unless there are exactly 13 fields; malformed numbers make Parse throw. The
        /// point's time is read with int.Parse. The symbol is created through the axis's AddSymbol,
        /// and Text and Font are applied afterwards.
        /// </summary>
        public static IAcPrimitive CreateFromString(IChartEngine chart, string parameters, IAcValueAxis axis = null)
        {
            AcSymbol result = null;
            string[] array = parameters.Split(new char[]
            {
                '|'
            });
            if (array.Length == 13)
            {
                int panelIndex = int.Parse(array[4]);
                int axisIndex = int.Parse(array[5]);
                ChartingSymbols symbol = (ChartingSymbols)int.Parse(array[0]);
                SymbolsSize size = (SymbolsSize)int.Parse(array[1]);
                AcPoint acPoint = chart.CreatePoint(int.Parse(array[2]), double.Parse(array[3], System.Globalization.CultureInfo.InvariantCulture), false);
                int color = int.Parse(array[6]);
                Color color2 = chart.ExtGetColor(color);
                bool fill = bool.Parse(array[7]);
                string text = array[8];
                // Rejoins the four font fields that were split apart on '|'.
                AcFont font = new AcFont(array[9] + "|" + array[10] + "|" + array[11] + "|" + array[12]);
                IAcValueAxis axis2 = axis ?? chart.ChartPanels[panelIndex].GetAxis(axisIndex);
                result = (axis2.AddSymbol(Color.FromArgb(color), acPoint.X, acPoint.Y, symbol, size, fill) as AcSymbol);
                result.Text = text;
                result.Font = font;
            }
            return result;
        }
        /// <summary>
        /// The single point is returned twice to fill the two-entry limits shape.
        /// </summary>
        public override AcPoint[] GetLimits()
        {
            return new AcPoint[]
            {
                this.Point,
                this.Point
            };
        }
        /// <summary>
        /// Tests against the Area saved by the last visible DrawArrow.
        /// </summary>
        public override bool HasPointOnMe(int x, int y)
        {
            return this.Area.Contains(x, y);
        }
        /// <summary>
        /// A hit anywhere inside the bounding rectangle counts as Body.
        /// </summary>
        public override PartsOfPrimitive CheckPoint(int x, int y)
        {
            PartsOfPrimitive result;
            if (!this.HasPointOnMe(x, y))
            {
                result = PartsOfPrimitive.None;
            }
            else
            {
                result = PartsOfPrimitive.Body;
            }
            return result;
        }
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
        /// A symbol has one defining point.
        /// </summary>
        protected override int TotalPoints
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Starts symbol mouse mode and passes the current symbol kind.
        /// </summary>
        public override void MouseDown()
        {
            this.MouseDown(MouseModes.Symbol, this.Symbol);
        }
    }
    /// <summary>
    /// One polygon vertex, expressed as an offset from the anchor. Each axis picks a distance from
    /// the step table by index and applies a sign. The constructor's parameter order (sx, ix, sy,
    /// iy) differs from the field order.
    /// </summary>
    public struct PartOfPath
    {
        public int IndexX;
        public int signX;
        public int IndexY;
        public int signY;
        public PartOfPath(int sx, int ix, int sy, int iy)
        {
            this.IndexX = ix;
            this.signX = sx;
            this.IndexY = iy;
            this.signY = sy;
        }
        /// <summary>
        /// path must contain both indexes. For example, anchor (100,100), path {8,3,18}, signX 1,
        /// IndexX 1, signY 1 and IndexY 2 give (103,118).
        /// </summary>
        public Point GetPoint(Point start, int[] path)
        {
            return new Point(start.X + this.signX * path[this.IndexX], start.Y + this.signY * path[this.IndexY]);
        }
    }
}
