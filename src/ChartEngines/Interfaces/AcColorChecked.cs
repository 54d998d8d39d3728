/*
 * Pairs a checkbox state with a color and converts it to and from text and XML. XML serialization
 * goes through ColorValue, which holds the color as a 32-bit ARGB integer, because Color itself is
 * excluded. ToString writes the form "True,255", which TryParse reads back.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace ChartEngines.Interfaces
{
    public class AcColorChecked
    {
        public bool Checked { get; set; }

        [XmlIgnore]
        public Color Color { get; set; }

        /// <summary>
        /// XML stores this in place of Color. Setting it rebuilds Color from the integer, so a
        /// named color comes back as a plain ARGB value.
        /// </summary>
        public int ColorValue
        {
            get
            {
                return Color.ToArgb();
            }
            set
            {
                Color = Color.FromArgb(value);
            }
        }

        public override string ToString()
        {
            return String.Format("{0},{1}", Checked, Color.ToArgb());
        }

        public AcColorChecked()
        {
        }

        public AcColorChecked(bool check, Color color)
        {
            Checked = check;
            Color = color;
        }

        /// <summary>
        /// Needs exactly two comma-separated parts: a flag that Boolean.TryParse accepts and an
        /// Int32. On any failure it returns false with result null; a null text throws from Split.
        /// </summary>
        public static bool TryParse(string text, out AcColorChecked result)
        {
            bool retval = false;

            result = null;

            string[] texts = text.Split(new[] { ',' });

            bool check;
            int color;

            if (texts.Length == 2 &&
                Boolean.TryParse(texts[0], out check) &&
                Int32.TryParse(texts[1], out color))
            {
                Color col = Color.FromArgb(color);
                result = new AcColorChecked(check, col);

                retval = true;
            }

            return retval;
        }
    }
}
