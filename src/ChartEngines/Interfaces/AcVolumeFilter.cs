/*
 * A volume threshold paired with a color, written as "value,argb", where the color is its ARGB
 * integer.
 */
using System;
using System.Drawing;

namespace ChartEngines.Interfaces
{
    public class AcVolumeFilter
    {
        public AcVolumeFilter(int value, Color color)
        {
            Value = value;
            Color = color;
        }

        public int Value
        {
            get;
            private set;
        }
        public Color Color
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return String.Format("{0},{1}", Value, Color.ToArgb());
        }

        /// <summary>
        /// Always returns true. An empty default color becomes black first. Text that isn't exactly
        /// two integers gives threshold 0 with the default color, e.g. "abc" with an empty default
        /// gives 0 and black. A null value throws from Split.
        /// </summary>
        public static bool TryParse(string value, Color defaultColor, out AcVolumeFilter result)
        {
            if (defaultColor == Color.Empty)
            {
                defaultColor = Color.Black;
            }

            var texts = value.Split(new[] { ',' });
            
            int val;
            int col;
            if (texts.Length == 2 &&
                Int32.TryParse(texts[0], out val) &&
                Int32.TryParse(texts[1], out col))
            {
                var color = Color.FromArgb(col);

                if (color == Color.Empty)
                {
                    color = defaultColor;
                }

                result = new AcVolumeFilter(val, color);
            }
            else
            {
                result = new AcVolumeFilter(0, defaultColor);
            }

            return true;
        }

        public static AcVolumeFilter Parse(string value, Color defaultColor)
        {
            AcVolumeFilter result;
                        
            if (!TryParse(value, defaultColor, out result))
            {
                throw new InvalidOperationException();
            }

            return result;
        }
    }
}
