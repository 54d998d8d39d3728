using System.Drawing;
using System.Windows.Forms;

namespace GUI.MAT.OptimizationChart
{
    /// <summary>
    /// Base of the optimisation chart's painted scales: the range (MinValue..MaxValue in Step
    /// slots) with its caption and legend fonts, and the current value pointed at with its label
    /// (ValueLabel, or the value in ValueFormat). Subclasses paint on pictureBox.
    /// </summary>
    public class ScaleIndicator : UserControl
    {
        protected PictureBox pictureBox;
        protected double _minValue;
        protected double _maxValue;
        protected double? _currentValue;
        private string _caption;
        private string _valueLabel;

        public ScaleIndicator()
        {
            DoubleBuffered = true;
        }

        public double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; RefreshScale(); }
        }

        public double MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; RefreshScale(); }
        }

        /// <summary>
        /// Width of one slot of the range (0: a continuous range).
        /// </summary>
        public double Step { get; set; }

        /// <summary>
        /// The value pointed at; null points at none.
        /// </summary>
        public double? CurrentValue
        {
            get { return _currentValue; }
            set { _currentValue = value; RefreshScale(); }
        }

        /// <summary>
        /// Text of the current value's label; null shows the value in ValueFormat.
        /// </summary>
        public string ValueLabel
        {
            get { return _valueLabel; }
            set { _valueLabel = value; RefreshScale(); }
        }

        public string ValueFormat { get; set; } = "{0:G8}";

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; RefreshScale(); }
        }

        public Color CaptionColor { get; set; } = Color.White;
        public Font CaptionFont { get; set; }
        public Font LegendFont { get; set; }
        public Color LabelBackgroundColor { get; set; } = Color.White;
        public Color LabelFontColor { get; set; } = Color.Black;

        protected void RefreshScale()
        {
            if (pictureBox != null)
                pictureBox.Invalidate();
            else
                Invalidate();
        }
    }
}
