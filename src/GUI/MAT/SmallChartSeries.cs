using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GUI.MAT
{
    /// <summary>
    /// The small equity chart of the robot report (ComplexGrid): the values as an area above and
    /// below the base line, in the positive or negative pen and brush, and the regression line of
    /// the values. The value limits grow over SetLimits calls until ClearLimits.
    /// </summary>
    public class SmallChartSeries
    {
        private Rectangle area;
        private Color backColor;
        private bool border;
        private int count;
        private double? min;
        private double? max;
        private double baseLine;
        private IList<double> lastValues;

        /// <summary>
        /// count points across bounds less the margins (left, right, top, bottom).
        /// </summary>
        public void Initialize(int count, Rectangle bounds, Color backColor, bool border, int left, int right, int top, int bottom)
        {
            this.count = count;
            this.backColor = backColor;
            this.border = border;
            area = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(1, bounds.Width - left - right), Math.Max(1, bounds.Height - top - bottom));
        }

        public void SetLimits(IList<double> values, double baseLine)
        {
            this.baseLine = baseLine;
            double low = Math.Min(values.Count > 0 ? values.Min() : baseLine, baseLine);
            double high = Math.Max(values.Count > 0 ? values.Max() : baseLine, baseLine);
            min = min.HasValue ? Math.Min(min.Value, low) : low;
            max = max.HasValue ? Math.Max(max.Value, high) : high;
        }

        public void ClearLimits()
        {
            min = null;
            max = null;
        }

        public void DrawBackgound(Graphics canvas)
        {
            using (var brush = new SolidBrush(backColor))
                canvas.FillRectangle(brush, area);
            if (border)
                canvas.DrawRectangle(Pens.Gray, area);
        }

        private float X(double index)
        {
            return count <= 1 ? area.Left : (float)(area.Left + index * (area.Width - 1) / (count - 1));
        }

        private float Y(double value)
        {
            double low = min ?? 0, high = max ?? 0;
            return high <= low ? area.Top + area.Height / 2f : (float)(area.Bottom - (value - low) * (area.Height - 1) / (high - low));
        }

        /// <summary>
        /// Fills each step between the value and the base line (fill) and draws the curve (line),
        /// in the positive colours above the base line and the negative ones below it.
        /// </summary>
        public void DrawAreaSeries(Graphics canvas, IList<double> values, bool fill, bool line, Pen penPositive, Pen penNegative, Brush brushPositive, Brush brushNegative)
        {
            lastValues = values;
            float yBase = Y(baseLine);
            for (int i = 0; i < values.Count; i++)
            {
                bool positive = values[i] >= baseLine;
                float x0 = X(Math.Max(0, i - 0.5)), x1 = X(Math.Min(values.Count - 1, i + 0.5));
                float y = Y(values[i]);
                if (fill)
                    canvas.FillRectangle(positive ? brushPositive : brushNegative, x0, Math.Min(y, yBase), Math.Max(1, x1 - x0), Math.Abs(yBase - y));
                if (line && i > 0)
                    canvas.DrawLine(positive ? penPositive : penNegative, X(i - 1), Y(values[i - 1]), X(i), y);
            }
        }

        /// <summary>
        /// The least-squares line of the values last drawn, from the first point to lastIndex.
        /// </summary>
        public void DrawRegression(Graphics canvas, Dictionary<TA.OptimizationResult.Kind, double> indexes, int lastIndex)
        {
            if (lastValues == null || lastValues.Count < 2)
                return;
            int n = lastValues.Count;
            double sx = 0, sy = 0, sxx = 0, sxy = 0;
            for (int i = 0; i < n; i++)
            {
                sx += i;
                sy += lastValues[i];
                sxx += (double)i * i;
                sxy += i * lastValues[i];
            }
            double k = (n * sxy - sx * sy) / (n * sxx - sx * sx);
            double b = (sy - k * sx) / n;
            using (var pen = new Pen(Color.DodgerBlue, 2))
                canvas.DrawLine(pen, X(0), Y(b), X(lastIndex), Y(b + k * lastIndex));
        }
    }
}
