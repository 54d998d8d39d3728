/*
 * Extension helpers for the chart engine. They make translucent copies of brushes and pens, count
 * the decimals a double uses to build a format string, offset rectangles, compare doubles against
 * double.Epsilon, test point-type membership and draw axis labels. DimBrush and DimPen return new
 * clones, and the caller owns and disposes them.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Globalization;

using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    public static class ClassExtentions
    {
        /// <summary>
        /// Divides alpha by times using integer division, so alpha 255 with times 2 gives 127. A
        /// times of 0 throws DivideByZeroException, and any brush that is not a SolidBrush throws
        /// InvalidCastException.
        /// </summary>
        public static Brush DimBrush(this Brush brush, int times)
        {
            SolidBrush result = (SolidBrush)brush.Clone();
            result.Color = Color.FromArgb(result.Color.A / times, result.Color);
            
            return result;
        }

        public static Pen DimPen(this Pen pen, int times)
        {
            Pen result = (Pen)pen.Clone();
            result.Color = Color.FromArgb(result.Color.A / times, result.Color);

            return result;
        }

        public static int GetDecimalsInUse(this double value)
        {
            int result = 0;
            bool zero = true;
            // N20 in the invariant culture always uses '.' as the decimal separator. Group commas
            // appear only in the integer part, which the split ignores.
            string[] aaa = value.ToString("N20", CultureInfo.InvariantCulture).Split('.');
            if (aaa.Length == 2)
            {
                string str = aaa[1];
                // Counts leading zeros and the first run of nonzero digits, then stops at the
                // first zero after that run. For 0.25 the fraction is 25000…, so the result is 2.
                foreach (char c in str)
                {
                    if (c == '0')
                    {
                        if (!zero)
                            break;
                        result++;
                    }
                    else
                    {
                        zero = false;
                        result++;
                    }
                }
            }

            // A fraction made only of zeros, such as 3.0, gives 0.
            return zero ? 0 : result;
        }

        public static string GetFormat(this double value)
        {
            // 0.25 gives "0.##". A whole number gives "0.", which formats with no decimals.
            return "0." + new string('#', GetDecimalsInUse(value));
        }

        public static Rectangle Shift(this Rectangle rect, int x, int y)
        {
            return new Rectangle(rect.Left + x, rect.Top + y, rect.Width, rect.Height); ;
        }

        public static bool IsEmpty(this PartsOfPrimitive result)
        {
            // The value -1 of PartsOfPrimitive marks "no part".
            return (int)result == -1;
        }

        public static long SecondsFromDateTime(this DateTime time)
        {
            return DataPoint.SecondsFromDateTime(time);
        }

        public static void DrawLabel(this DataPoint point, IAcSeries series, IGraphics canvas, Rectangle area,
            Brush backBrush, double val, Font font, Brush fontBrush, string format)
        {
            // For profile series whose aggregate can draw, the profile label is drawn first when
            // GetProfileLabel supplies one. The regular label is then always drawn in the same
            // area on top of it.
            if (series.PointType == PointTypes.Profile && series.Aggregate is IDrawingForAggregatedSeries seriesWithDrawing)
            {
                if (seriesWithDrawing.GetProfileLabel(out double labelValue, out Brush profileLabelBrush))
                    series.Axis.DrawLabel(canvas, area, profileLabelBrush, labelValue, font, fontBrush, format);
            }
            
            series.Axis.DrawLabel(canvas, area, backBrush, val, font, fontBrush, format);
        }

        public static bool EqualsTo(this double first, double second)
        {
            return (first - second).IsZero();
        }
        
        public static bool IsZero(this double value)
        {
            // double.Epsilon is the smallest positive subnormal, about 4.9e-324, so this is true
            // only for zero or that subnormal. EqualsTo therefore needs a difference that small.
            return Math.Abs(value) <= double.Epsilon;
        }

        public static bool IsPositive(this double value)
        {
            return (value > +double.Epsilon);
        }

        public static bool IsNegative(this double value)
        {
            return (value < -double.Epsilon);
        }

        public static bool In(this PointTypes type, params PointTypes[] set)
        {
            // A null set gives false instead of throwing.
            return set != null && set.Contains(type);
        }
    }
}
