/*
 * Holds a horizontal chart level's value and line settings, and mirrors each change onto the
 * attached line in RealLevel when one is set. Each setter stores its value in a backing field
 * first and then updates the line only if RealLevel is non-null. Nothing here copies stored values
 * onto a line attached after they were set.
 */
using System.Drawing;

using ChartEngines;
using ChartEngines.Interfaces;
using System.Windows.Forms;

namespace TA.Script
{
    public class AdsLevel
    {
        public AcHorizontalLine RealLevel;

        public string Owner = "";

        private double _Level = 0;
        public double Level
        {
            get
            {
                return _Level;
            }
            set
            {
                SetLevel(value);
            }
        }
        private void SetLevel(double value)
        {
            _Level = value;
            if (RealLevel != null)
                RealLevel.Value = value;
        }

        public bool Visible
        {
            get
            {
                // Reports false while no line is attached, and the setter does nothing then.
                return RealLevel != null && RealLevel.Visible;
            }
            set
            {
                if (RealLevel != null)
                    RealLevel.Visible = value;
            }
        }

        private Color _Color;
        public Color Color
        {
            get
            {
                return _Color;
            }
            set
            {
                SetColor(value);
            }
        }
        private void SetColor(Color value)
        {
            _Color = value;
            if (RealLevel != null)
                RealLevel.VirtualPen = new AcPen(Color, Width, (ExtLineStyles)Style);
        }

        private LineStyles _Style;
        public LineStyles Style
        {
            get
            {
                return _Style;
            }
            set
            {
                SetStyle(value);
            }
        }
        private void SetStyle(LineStyles value)
        {
            _Style = value;
            if (RealLevel != null)
                RealLevel.VirtualPen = new AcPen(Color, Width, (ExtLineStyles)Style);
        }

        private int _Width;
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                SetWidth(value);
            }
        }
        private void SetWidth(int value)
        {
            _Width = value;
            if (RealLevel != null)
                RealLevel.VirtualPen = new AcPen(Color, Width, (ExtLineStyles)Style);
        }

        public AdsLevel(double level, int color)
        {
            this.Level = level;
            // FromArgb takes the alpha from the high byte, so 0x00FF0000 gives a fully transparent
            // red. Style and Width keep their default values.
            this.Color = Color.FromArgb(color);
        }
        public AdsLevel(double level, Color color, LineStyles style = LineStyles.Solid, int width = 1)
        {
            this.Level = level;
            this.Color = color;
            this.Style = style;
            this.Width = width;
        }
    }
}
