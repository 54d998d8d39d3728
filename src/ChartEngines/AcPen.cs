/*
 * Keeps line and font settings as plain values that can be turned into GDI+ pens, brushes and
 * fonts, and into '|' separated text. AcPen maps its ExtLineStyles onto a pen's dash settings with
 * ParseToPen and reads them back with ExtStyleFromPattern. Its ToString and CreateFromString write
 * and read the same text form, as AcFont's ToString and string constructor do for fonts. AcGridPen
 * only pairs a pen with a visibility flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// Pen settings kept apart from System.Drawing.Pen: colour, width and line style. Text form
    /// "argb|width|style" (style as the ExtLineStyles number).
    /// </summary>
    public class AcPen : IAcPen
    {
        public Color PenColor { get; set; }
        public float Width { get; set; }
        public ExtLineStyles Style { get; set; }

        public AcPen()
        {
            PenColor = Color.Black;
            Width = 1;
            Style = ExtLineStyles.Solid;
        }

        public AcPen(Color color, float width, ExtLineStyles style)
        {
            PenColor = color;
            Width = width;
            Style = style;
        }

        public AcPen(IAcPen pen) : this(pen.PenColor, pen.Width, pen.Style)
        {
        }

        public AcPen(Pen pen) : this(pen.Color, pen.Width, ExtStyleFromPattern(pen))
        {
        }

        /// <summary>
        /// Writes these settings into pen and returns it.
        /// </summary>
        public Pen ParseToPen(Pen pen)
        {
            // Colour and width are written first, and the switch then sets only the dash. Solid,
            // Undefined and any unlisted style all end up solid.
            pen.Color = PenColor;
            pen.Width = Width;
            switch (Style)
            {
                case ExtLineStyles.DashBig:
                    pen.DashStyle = DashStyle.Dash;
                    break;
                case ExtLineStyles.DashSmall:
                    // Setting a dash pattern switches the pen to a custom dash style.
                    // ExtStyleFromPattern reads that back as DashSmall, so this style survives a
                    // round trip.
                    pen.DashPattern = new float[] { 2, 2 };
                    break;
                case ExtLineStyles.Dot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case ExtLineStyles.DashDot:
                    pen.DashStyle = DashStyle.DashDot;
                    break;
                default:
                    pen.DashStyle = DashStyle.Solid;
                    break;
            }
            return pen;
        }

        public Pen ParseToPen()
        {
            // Each call returns a new pen built from these settings.
            return ParseToPen(new Pen(PenColor, Width));
        }

        public void Init(Pen pen)
        {
            ParseToPen(pen);
        }

        /// <summary>
        /// The line style a pen is drawn with.
        /// </summary>
        public static ExtLineStyles ExtStyleFromPattern(Pen pen)
        {
            // Reading back loses detail: DashDotDot reads as DashDot, and every custom pattern
            // reads as DashSmall whatever its lengths. Any other dash style gives Undefined.
            switch (pen.DashStyle)
            {
                case DashStyle.Solid:
                    return ExtLineStyles.Solid;
                case DashStyle.Dash:
                    return ExtLineStyles.DashBig;
                case DashStyle.Dot:
                    return ExtLineStyles.Dot;
                case DashStyle.DashDot:
                case DashStyle.DashDotDot:
                    return ExtLineStyles.DashDot;
                case DashStyle.Custom:
                    return ExtLineStyles.DashSmall;
            }
            return ExtLineStyles.Undefined;
        }

        /// <summary>
        /// Reads "argb|width|style"; a colour from 0 to 20 is an index into the chart's palette.
        /// </summary>
        public static AcPen CreateFromString(IChartEngine chart, string text)
        {
            string[] items = text.Split('|');
            int c = int.Parse(items[0]);
            // An opaque colour has its alpha byte at 255, so its ARGB number is negative (opaque
            // black is -16777216) and is never taken as a palette index. Without the palette
            // callback, the numbers 0 to 20 are read as raw ARGB values.
            Color color = c <= 20 && c >= 0 && chart.GetColorByIndex != null ? chart.GetColorByIndex(c) : Color.FromArgb(c);
            // Missing fields fall back to width 1 and a solid line, so "-16777216" alone reads as
            // a black solid pen one pixel wide.
            float width = items.Length > 1 ? float.Parse(items[1], System.Globalization.CultureInfo.InvariantCulture) : 1;
            ExtLineStyles style = items.Length > 2 ? (ExtLineStyles)int.Parse(items[2]) : ExtLineStyles.Solid;
            return new AcPen(color, width, style);
        }

        public override string ToString()
        {
            // Width is written as its whole part, so 2.7 is saved as 2.
            return PenColor.ToArgb().ToString() + "|" + ((int)Width).ToString() + "|" + ((int)Style).ToString();
        }
    }

    /// <summary>
    /// A grid line: its pen and whether it is drawn.
    /// </summary>
    public class AcGridPen
    {
        public IAcPen Pen { get; set; }
        public bool Visible { get; set; }

        public AcGridPen()
        {
        }

        public AcGridPen(IAcPen pen, bool visible)
        {
            Pen = pen;
            Visible = visible;
        }

        /// <summary>
        /// Converts the GDI+ pen into an AcPen, taking its colour, width and line style.
        /// </summary>
        public AcGridPen(Pen pen, bool visible) : this(new AcPen(pen), visible)
        {
        }

        public AcGridPen(Color color, float width, ExtLineStyles style, bool visible)
            : this(new AcPen(color, width, style), visible)
        {
        }
    }

    /// <summary>
    /// A font with its colour and brush. Text form "family|size|style|argb".
    /// </summary>
    public class AcFont : IAcFont
    {
        private Color _color;

        public Font Font { get; set; }

        public Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                // Each colour change replaces Brush with a solid brush of that colour, so the two
                // stay in step unless Brush is set directly.
                Brush = new SolidBrush(value);
            }
        }

        public int ColorARGB
        {
            get { return Color.ToArgb(); }
            set { Color = Color.FromArgb(value); }
        }

        public Brush Brush { get; set; }

        /// <summary>
        /// "Family, size", as a font is shown in settings.
        /// </summary>
        public string FamilyWithSize
        {
            // The size uses the invariant culture, giving for example "Arial, 9.5".
            get { return string.Format("{0}, {1}", Font.FontFamily.Name, Font.Size.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
            set
            {
                string[] items = value.Split(',');
                // Keeps the current style, and also the current size when nothing follows the
                // comma, so Font must already be set. "Tahoma" alone changes only the family.
                Font = new Font(items[0].Trim(), items.Length > 1 ? float.Parse(items[1].Trim(), System.Globalization.CultureInfo.InvariantCulture) : Font.Size, Font.Style);
            }
        }

        public float Size
        {
            get { return Font.Size; }
        }

        public int Height
        {
            get { return Font.Height; }
        }

        public AcFont(Font font, Color color)
        {
            Font = font;
            Color = color;
        }

        public AcFont(IAcFont font) : this(font.Font, font.Color)
        {
        }

        public AcFont(string text)
        {
            string[] items = text.Split('|');
            // Expects all four fields in the order ToString writes them. The style number holds
            // the FontStyle flags, for example 3 for bold italic.
            Font = new Font(items[0], float.Parse(items[1], System.Globalization.CultureInfo.InvariantCulture), (FontStyle)int.Parse(items[2]));
            Color = Color.FromArgb(int.Parse(items[3]));
        }

        public void Assign(IAcFont value)
        {
            Font = value.Font;
            Color = value.Color;
        }

        public override string ToString()
        {
            return Font.FontFamily.Name + "|" + Font.Size.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + ((int)Font.Style).ToString() + "|" + Color.ToArgb().ToString();
        }
    }
}
