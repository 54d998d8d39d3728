/*
 * Holds the look of a chart's info window (fonts for names and values, a smaller values font,
 * background brush, border pen and padding) and raises an event whenever a main font, the
 * background or the border is replaced. Background and Border are colour views over the brush and
 * pen: reading takes the colour out, and writing builds a new solid brush or pen through the
 * setter that raises the event. ToString and CreateFromString turn the whole look into a
 * semicolon-separated string and back, and any part that cannot be read keeps the constructor's
 * default.
 */
using System;
using System.Drawing;
using ChartEngines;
using ChartEngines.Interfaces;

namespace GUI.Charting
{
    /// <summary>
    /// Look of a chart's info window (the box with the values under the cursor): fonts of names and
    /// values, background, border and padding. The chart engine reads and sets them through the
    /// GetIw*/SetIw* delegates; a layout keeps them as one string (ToString / CreateFromString).
    /// </summary>
    public class ChartInformator
    {
        private AcFont namesFont;
        private AcFont valuesFont;
        /// <summary>
        /// These defaults stay when CreateFromString finds no readable background or border part.
        /// </summary>
        private Brush backgroundBrush = new SolidBrush(Color.White);
        private Pen borderPen = new Pen(Color.Gray);

        public ChartInformator(ChartingControl chart)
        {
            Chart = chart;
            // Both main fonts are built from this one Font instance, while the small values font
            // gets its own.
            var font = new Font("Arial", 8);
            namesFont = new AcFont(font, Color.Black);
            valuesFont = new AcFont(font, Color.Black);
            SmallValuesFont = new AcFont(new Font("Arial", 7), Color.Black);
            Padding = new AcInteger(2);
        }

        public ChartingControl Chart { get; private set; }

        public event EventHandler BackColorChanged;
        public event EventHandler BorderChanged;
        public event EventHandler ValuesFontChanged;
        public event EventHandler NamesFontChanged;

        [EditableProperty("Шрифт названий", "Шрифт названий", null, 1, 120, 23, false, "")]
        public AcFont NamesFont
        {
            get { return namesFont; }
            set
            {
                namesFont = value;
                NamesFontChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [EditableProperty("Шрифт значений", "Шрифт значений", null, 2, 120, 23, false, "")]
        public AcFont ValuesFont
        {
            get { return valuesFont; }
            set
            {
                valuesFont = value;
                ValuesFontChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public AcFont SmallValuesFont { get; set; }

        public Brush BackgroundBrush
        {
            get { return backgroundBrush; }
            set
            {
                backgroundBrush = value;
                BackColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [EditableProperty("Фон", "Фон сводки", null, 3, 120, 23, false, "")]
        public Color Background
        {
            // A brush that is not a SolidBrush has no single colour, so Background then reads
            // Color.Empty and ToString writes its ARGB value, 0.
            get { var b = backgroundBrush as SolidBrush; return b != null ? b.Color : Color.Empty; }
            set { BackgroundBrush = new SolidBrush(value); }
        }

        public Pen BorderPen
        {
            get { return borderPen; }
            set
            {
                borderPen = value;
                BorderChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [EditableProperty("Рамка", "Цвет рамки", null, 4, 120, 23, false, "")]
        public Color Border
        {
            get { return borderPen.Color; }
            set { BorderPen = new Pen(value); }
        }

        public AcInteger Padding { get; set; }

        /// <summary>
        /// "names font;values font;background ARGB;border ARGB;padding", as ToString writes it.
        /// </summary>
        public static ChartInformator CreateFromString(ChartingControl chart, string parameters)
        {
            var result = new ChartInformator(chart);
            var parts = (parameters ?? "").Split(';');
            // A font part is passed to AcFont only when it splits into exactly four '|' fields.
            // Otherwise the Arial default stays. The fields are set directly, so no change events
            // fire while the object is built.
            if (parts.Length > 0 && parts[0].Split('|').Length == 4) result.namesFont = new AcFont(parts[0]);
            if (parts.Length > 1 && parts[1].Split('|').Length == 4) result.valuesFont = new AcFont(parts[1]);
            int argb;
            // Colours are stored as signed ARGB integers, which int.TryParse accepts. For example,
            // opaque white is -1.
            if (parts.Length > 2 && int.TryParse(parts[2], out argb)) result.backgroundBrush = new SolidBrush(Color.FromArgb(argb));
            if (parts.Length > 3 && int.TryParse(parts[3], out argb)) result.borderPen = new Pen(Color.FromArgb(argb));
            int padding;
            // Padding stays at the constructor's 2 when the fifth part is missing or is not an
            // integer.
            if (parts.Length > 4 && int.TryParse(parts[4], out padding)) result.Padding = new AcInteger(padding);
            return result;
        }

        public override string ToString()
        {
            // Writes the five parts in the order CreateFromString reads them. With the default
            // look, the colour parts are -1 (white) and -8355712 (gray, 0xFF808080).
            return string.Join(";", namesFont, valuesFont, Background.ToArgb(), Border.ToArgb(), Padding.Value);
        }
    }
}
