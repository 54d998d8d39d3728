using System;
using System.Drawing;

namespace GUI.MAT.OptimizationChart
{
    /// <summary>
    /// Common part of the optimisation chart's renderers: a cell's colour from its value on the
    /// provider's colour schema (lower end .. threshold .. upper end), the picture kept until the
    /// size or the data change (ClearCache), and the crosshair drawn over it.
    /// </summary>
    public abstract class ReliefRenderer : IChartRenderer
    {
        private Bitmap _cache;
        private Point? _crosshair;

        public IGraphProvider Provider { get; set; }

        public void RenderChart(Graphics g, float width, float height)
        {
            int w = Math.Max(1, (int)width), h = Math.Max(1, (int)height);
            if (_cache == null || _cache.Width != w || _cache.Height != h)
            {
                ClearCache();
                _cache = new Bitmap(w, h);
                using (var cg = Graphics.FromImage(_cache))
                    Render(cg, w, h);
            }
            g.DrawImageUnscaled(_cache, 0, 0);
            if (_crosshair != null)
                using (var pen = new Pen(Provider.CrosshairColor))
                    DrawCrosshair(g, pen, _crosshair.Value, w, h);
        }

        public void RenderCrosshair(int x, int y)
        {
            _crosshair = new Point(x, y);
        }

        public void ClearCache()
        {
            if (_cache != null)
            {
                _cache.Dispose();
                _cache = null;
            }
        }

        public void Dispose()
        {
            ClearCache();
        }

        protected abstract void Render(Graphics g, int width, int height);

        protected abstract void DrawCrosshair(Graphics g, Pen pen, Point point, int width, int height);

        /// <summary>
        /// The schema colour of a value: below the threshold from the lower end colour to the
        /// lower zero colour, above it from the upper zero colour to the upper end colour; null
        /// for a value that is not a number.
        /// </summary>
        protected Color? ColorOf(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return null;
            var schema = Provider.ColorSchema;
            double min = Provider.MinColorSchemaValue, max = Provider.MaxColorSchemaValue, threshold = Provider.ThresholdColorSchemaValue;
            if (value < threshold)
            {
                double range = threshold - min;
                double coeff = range <= 0 ? 1 : Math.Max(0, Math.Min(1, (value - min) / range));
                return ColorSchema.GetSchemaColor(schema.LowerZeroColor, schema.LowerEndColor, coeff);
            }
            double upper = max - threshold;
            double upperCoeff = upper <= 0 ? 0 : Math.Max(0, Math.Min(1, (value - threshold) / upper));
            return ColorSchema.GetSchemaColor(schema.UpperEndColor, schema.UpperZeroColor, upperCoeff);
        }
    }

    /// <summary>
    /// Results of two optimised parameters: a cell per pair of values (X to the right, Y
    /// upwards), coloured by its result.
    /// </summary>
    public class Relief3DRenderer : ReliefRenderer
    {
        protected override void Render(Graphics g, int width, int height)
        {
            var values = Provider.Values3D;
            if (values == null)
                return;
            int countX = values.GetLength(0), countY = values.GetLength(1);
            if (countX == 0 || countY == 0)
                return;
            float cellWidth = (float)width / countX, cellHeight = (float)height / countY;
            for (int x = 0; x < countX; x++)
                for (int y = 0; y < countY; y++)
                {
                    var color = ColorOf(values[x, y]);
                    if (color == null)
                        continue;
                    using (var brush = new SolidBrush(color.Value))
                        g.FillRectangle(brush, x * cellWidth, height - (y + 1) * cellHeight, cellWidth + 1, cellHeight + 1);
                }
        }

        protected override void DrawCrosshair(Graphics g, Pen pen, Point point, int width, int height)
        {
            g.DrawLine(pen, point.X, 0, point.X, height);
            g.DrawLine(pen, 0, point.Y, width, point.Y);
        }
    }

    /// <summary>
    /// Results of one optimised parameter: a column per value, coloured by its result.
    /// </summary>
    public class Relief2DRenderer : ReliefRenderer
    {
        protected override void Render(Graphics g, int width, int height)
        {
            var values = Provider.Values2D;
            if (values == null || values.Length == 0)
                return;
            float cellWidth = (float)width / values.Length;
            for (int x = 0; x < values.Length; x++)
            {
                var color = ColorOf(values[x]);
                if (color == null)
                    continue;
                using (var brush = new SolidBrush(color.Value))
                    g.FillRectangle(brush, x * cellWidth, 0, cellWidth + 1, height);
            }
        }

        protected override void DrawCrosshair(Graphics g, Pen pen, Point point, int width, int height)
        {
            g.DrawLine(pen, point.X, 0, point.X, height);
        }
    }
}
