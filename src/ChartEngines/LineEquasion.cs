using System;
using System.Drawing;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// The line through two points, y = K * x + B (x = X1 for a vertical line). LineState tells
    /// the direction from the first point to the second: screen sense, so UpToDown means Y grows.
    /// </summary>
    public class LineEquasion
    {
        public double X1, Y1, X2, Y2;
        public double K;
        public double B;
        public LineDirection LineState;

        public LineEquasion(double x1, double y1, double x2, double y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            LineState = LineDirection.Empty;
            if (x1 == x2 && y1 == y2)
            {
                LineState = LineDirection.Point;
            }
            else if (x1 == x2)
            {
                LineState = LineDirection.Vertical;
            }
            else if (y1 == y2)
            {
                LineState = LineDirection.Horizontal;
            }
            if (x2 > x1) LineState |= LineDirection.LeftToRight;
            if (x2 < x1) LineState |= LineDirection.RightToLeft;
            if (y2 > y1) LineState |= LineDirection.UpToDown;
            if (y2 < y1) LineState |= LineDirection.DownToUp;
            if (x1 != x2)
            {
                K = (y2 - y1) / (x2 - x1);
                B = y1 - K * x1;
            }
        }

        public LineEquasion(Point p1, Point p2) : this(p1.X, p1.Y, p2.X, p2.Y)
        {
        }

        public LineEquasion(AcPoint p1, AcPoint p2) : this(p1.X, p1.Y, p2.X, p2.Y)
        {
        }

        public bool IsVertical
        {
            get { return X1 == X2; }
        }

        /// <summary>
        /// Y at x; false for a vertical line or a point.
        /// </summary>
        public bool GetY(double x, ref double y)
        {
            if (IsVertical)
            {
                return false;
            }
            y = K * x + B;
            return true;
        }

        public bool GetY(int x, ref int y)
        {
            double d = 0;
            if (!GetY((double)x, ref d))
            {
                return false;
            }
            y = (int)Math.Round(d);
            return true;
        }

        /// <summary>
        /// X at y; false for a horizontal line or a point.
        /// </summary>
        public bool GetX(double y, ref double x)
        {
            if (IsVertical)
            {
                x = X1;
                return Y1 != Y2;
            }
            if (K == 0)
            {
                return false;
            }
            x = (y - B) / K;
            return true;
        }

        /// <summary>
        /// The line of the same direction through point, moved by shift along Y.
        /// </summary>
        public LineEquasion Parallel(Point point, int shift)
        {
            return new LineEquasion(point.X, point.Y + shift, point.X + (X2 - X1), point.Y + shift + (Y2 - Y1));
        }
    }

    /// <summary>
    /// Clips a line given by two chart points (X - bar index, Y - value) to a rectangle.
    /// </summary>
    public static class LineRectIntercetion
    {
        /// <summary>
        /// Cuts the segment pt1-pt2 to rect, extending it past pt1 when left2 and past pt2 when
        /// right2 (rays). On success pt1/pt2 are the visible ends, left to right.
        /// </summary>
        public static bool FindIntercection(ref AcPoint pt1, ref AcPoint pt2, AcRect rect, bool left2, bool right2, out LineEquasion equasion)
        {
            equasion = new LineEquasion(pt1, pt2);
            double x1 = pt1.X, y1 = pt1.Y, x2 = pt2.X, y2 = pt2.Y;
            double dx = x2 - x1, dy = y2 - y1;
            if (dx == 0 && dy == 0)
            {
                return rect.Contains(x1, y1);
            }
            // Parametric form p = p1 + t * (p2 - p1); t in [0, 1] is the segment.
            double tMin = left2 ? double.NegativeInfinity : 0;
            double tMax = right2 ? double.PositiveInfinity : 1;
            if (!Clip(-dx, x1 - rect.Left, ref tMin, ref tMax) ||
                !Clip(dx, rect.Right - x1, ref tMin, ref tMax) ||
                !Clip(-dy, y1 - rect.Bottom, ref tMin, ref tMax) ||
                !Clip(dy, rect.Top - y1, ref tMin, ref tMax))
            {
                return false;
            }
            AcPoint a = pt1;
            AcPoint b = pt2;
            a.X = (long)Math.Round(x1 + tMin * dx);
            a.Y = y1 + tMin * dy;
            b.X = (long)Math.Round(x1 + tMax * dx);
            b.Y = y1 + tMax * dy;
            if (a.X > b.X)
            {
                AcPoint t = a;
                a = b;
                b = t;
            }
            pt1 = a;
            pt2 = b;
            return true;
        }

        private static bool Clip(double p, double q, ref double tMin, ref double tMax)
        {
            if (p == 0)
            {
                return q >= 0;
            }
            double r = q / p;
            if (p < 0)
            {
                if (r > tMax) return false;
                if (r > tMin) tMin = r;
            }
            else
            {
                if (r < tMin) return false;
                if (r < tMax) tMax = r;
            }
            return true;
        }
    }

    /// <summary>
    /// A rectangle in chart units: X - bar index (or time), Y - value; Top is the larger value.
    /// </summary>
    public struct AcRect
    {
        public double Left;
        public double Bottom;
        public double Right;
        public double Top;

        public AcRect(double left, double bottom, double right, double top)
        {
            Left = left;
            Bottom = bottom;
            Right = right;
            Top = top;
        }

        public bool Contains(double x, double y)
        {
            return x >= Left && x <= Right && y >= Bottom && y <= Top;
        }

        public bool Contains(AcPoint point)
        {
            return Contains(point.X, point.Y);
        }
    }
}
