/*
 * A two-component float vector with component-wise addition and subtraction, scaling by a number
 * from either side, Euclidean length and conversion to and from an integer Point.
 */
using System;
using System.Drawing;

namespace ChartEngines
{
    public struct Vector2D
    {
        public float x;
        public float y;
        public Vector2D(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public Vector2D(Point point) : this(point.X, point.Y)
        {
        }

        public static Vector2D operator -(Vector2D v1, Vector2D v2)
        {
            return new Vector2D(v1.x - v2.x, v1.y - v2.y);
        }

        public static Vector2D operator +(Vector2D v1, Vector2D v2)
        {
            return new Vector2D(v1.x + v2.x, v1.y + v2.y);
        }

        /// <summary>
        /// Float division: dividing by 0 yields infinities or NaN instead of throwing.
        /// </summary>
        public static Vector2D operator /(Vector2D v1, float number)
        {
            return new Vector2D(v1.x / number, v1.y / number);
        }

        public static Vector2D operator *(Vector2D v1, float number)
        {
            return new Vector2D(v1.x * number, v1.y * number);
        }

        public static Vector2D operator *(float number, Vector2D v1)
        {
            return new Vector2D(v1.x * number, v1.y * number);
        }

        public float length()
        {
            return (float) Math.Sqrt(x*x + y*y);
        }

        /// <summary>
        /// The casts truncate toward zero, e.g. (2.7, -1.5) becomes (2, -1).
        /// </summary>
        public Point AsPoint()
        {
            return new Point((int) x, (int) y);
        }
    }
}
