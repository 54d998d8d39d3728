using System;
using System.Drawing;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// One cell of the chart's info window: a text (a caption or a value) and the brush it is
    /// written with; no brush means the window font's own.
    /// </summary>
    public class InfoWindowItem : IInfoWindowItem
    {
        public string Text { get; private set; }
        public Brush Brush { get; private set; }

        public InfoWindowItem(string text, Brush brush)
        {
            Text = text;
            Brush = brush;
        }

        /// <summary>
        /// The series caption in the series line colour.
        /// </summary>
        public InfoWindowItem(IAcSeries series) : this(series.Caption, series.LineBrush)
        {
        }

        /// <summary>
        /// A number; grouped shows it with thousands separators and no trailing zeros.
        /// </summary>
        public InfoWindowItem(double value, Brush brush, bool grouped)
            : this(grouped ? value.ToString("#,0.########") : value.ToString(), brush)
        {
        }

        public int MeasuredWidth(IGraphics canvas, IAcFont font)
        {
            return (int)Math.Ceiling(canvas.MeasureString(Text ?? string.Empty, font.Font).Width);
        }

        public void Draw(IGraphics canvas, int y, IAcFont font, int x, int yTop)
        {
            canvas.DrawString(Text ?? string.Empty, font.Font, Brush ?? font.Brush, x, y);
        }
    }
}
