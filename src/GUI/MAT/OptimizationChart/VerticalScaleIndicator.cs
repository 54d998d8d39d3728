/*
 * Paints a vertical scale into a picture box that fills the control: a rotated caption, the
 * range's extremes, an optional threshold label and the current value's label. YOf and ValueOf
 * convert between values and pixel heights using the base's _minValue and _maxValue, with the
 * minimum at the bottom. A left-button drag on an Interactive scale turns the mouse height into a
 * value, clamps it to the threshold bounds, stores it and raises ThresholdValueChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUI.MAT.OptimizationChart
{
    /// <summary>
    /// A vertical painted scale (the Y axis and the value scale of the optimisation chart):
    /// minimum at the bottom, maximum at the top, the current value's label pointing at its
    /// height. The value scale also marks a threshold, which the user drags when Interactive
    /// (ThresholdValueChanged), within RangeMinValue..RangeMaxValue when those are set.
    /// </summary>
    public class VerticalScaleIndicator : ScaleIndicator
    {
        public delegate void ValueChangedHandler(object sender, double? value);

        private double? _thresholdValue;
        /// <summary>
        /// _dragging is set by a left press on an Interactive scale and cleared by any button
        /// release; while it is set, every mouse move updates the threshold.
        /// </summary>
        private bool _dragging;

        public VerticalScaleIndicator()
        {
            pictureBox = new PictureBox { Dock = DockStyle.Fill, Name = "pictureBox", TabStop = false };
            pictureBox.Paint += PictureBox_Paint;
            pictureBox.MouseDown += PictureBox_MouseDown;
            pictureBox.MouseMove += PictureBox_MouseMove;
            pictureBox.MouseUp += (s, e) => _dragging = false;
            Controls.Add(pictureBox);
        }

        public event ValueChangedHandler ThresholdValueChanged;

        /// <summary>
        /// The threshold can be dragged with the mouse.
        /// </summary>
        public bool Interactive { get; set; }

        public bool ShowMaxMinValue { get; set; } = true;

        public bool ShowThresholdValue { get; set; }

        /// <summary>
        /// Bounds of the threshold (NaN: the scale's own).
        /// </summary>
        public double RangeMinValue { get; set; } = double.NaN;
        public double RangeMaxValue { get; set; } = double.NaN;

        public double? ThresholdValue
        {
            get { return _thresholdValue; }
            // Setting the value from code calls RefreshScale but never raises
            // ThresholdValueChanged; only a drag does, so a handler that writes the value back
            // does not loop.
            set { _thresholdValue = value; RefreshScale(); }
        }

        /// <summary>
        /// Maps a value to a pixel row. With min 0, max 10 and a height of 200, value 5 gives 200 -
        /// 5*200/10 = 100. A zero-width range puts every value in the middle.
        /// </summary>
        private float YOf(double value)
        {
            double full = _maxValue - _minValue;
            if (Math.Abs(full) < double.Epsilon)
                return pictureBox.Height / 2f;
            return (float)(pictureBox.Height - (value - _minValue) * pictureBox.Height / full);
        }

        /// <summary>
        /// This is the inverse of YOf, and Math.Max(1, ...) keeps a zero-height box from dividing
        /// by zero. On the same scale, y 50 gives 0 + 150*10/200 = 7.5.
        /// </summary>
        private double ValueOf(int y)
        {
            return _minValue + (pictureBox.Height - y) * (_maxValue - _minValue) / Math.Max(1, pictureBox.Height);
        }

        private void PictureBox_Paint(object sender, PaintEventArgs e)
        {
            // Without a legend font nothing is drawn, not even the caption.
            if (LegendFont == null)
                return;
            var g = e.Graphics;
            using (var textBrush = new SolidBrush(CaptionColor))
            {
                if (!string.IsNullOrEmpty(Caption) && CaptionFont != null)
                {
                    // The graphics state is saved so that the rotation does not carry over to the
                    // labels drawn below.
                    var state = g.Save();
                    var size = g.MeasureString(Caption, CaptionFont);
                    // After rotating by -90 degrees the text runs upward from the origin. Starting
                    // at (height + text width)/2 therefore centres it vertically, and (width -
                    // text height)/2 centres it horizontally.
                    g.TranslateTransform((pictureBox.Width - size.Height) / 2, (pictureBox.Height + size.Width) / 2);
                    g.RotateTransform(-90);
                    g.DrawString(Caption, CaptionFont, textBrush, 0, 0);
                    g.Restore(state);
                }
                if (ShowMaxMinValue)
                {
                    string max = string.Format(ValueFormat, _maxValue), min = string.Format(ValueFormat, _minValue);
                    g.DrawString(max, LegendFont, textBrush, 0, 0);
                    g.DrawString(min, LegendFont, textBrush, 0, pictureBox.Height - g.MeasureString(min, LegendFont).Height);
                }
            }
            // The threshold label is drawn first, so the current value's label lies on top where
            // the two overlap.
            if (ShowThresholdValue && _thresholdValue != null)
                DrawLabel(g, _thresholdValue.Value, string.Format(ValueFormat, _thresholdValue.Value), LabelBackgroundColor);
            if (_currentValue != null)
                DrawLabel(g, _currentValue.Value, ValueLabel ?? string.Format(ValueFormat, _currentValue.Value), LabelBackgroundColor);
        }

        /// <summary>
        /// A label whose pointed left edge is at the value's height, kept inside the control.
        /// </summary>
        private void DrawLabel(Graphics g, double value, string text, Color back)
        {
            var size = g.MeasureString(text, LegendFont);
            float y = YOf(value);
            // The box is clamped to the control, so a value at the very top keeps top at 0, while
            // the tip at (0, y) still points at the exact height.
            float top = Math.Max(0, Math.Min(pictureBox.Height - size.Height, y - size.Height / 2));
            var points = new[]
            {
                new PointF(0, y),
                new PointF(size.Height / 2, top),
                new PointF(size.Height / 2 + size.Width, top),
                new PointF(size.Height / 2 + size.Width, top + size.Height),
                new PointF(size.Height / 2, top + size.Height)
            };
            using (var brush = new SolidBrush(back))
                g.FillPolygon(brush, points);
            using (var textBrush = new SolidBrush(LabelFontColor))
                g.DrawString(text, LegendFont, textBrush, size.Height / 2, top);
        }

        private void PictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (!Interactive || e.Button != MouseButtons.Left)
                return;
            _dragging = true;
            SetThresholdAt(e.Y);
        }

        private void PictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging)
                SetThresholdAt(e.Y);
        }

        private void SetThresholdAt(int y)
        {
            double value = ValueOf(y);
            double low = double.IsNaN(RangeMinValue) ? _minValue : RangeMinValue;
            double high = double.IsNaN(RangeMaxValue) ? _maxValue : RangeMaxValue;
            // Clamps to the bounds whichever of them is larger: with low -100 and high 100, a drag
            // to 130 gives 100. NaN bounds fall back to the scale's own min and max.
            value = Math.Max(Math.Min(low, high), Math.Min(Math.Max(low, high), value));
            ThresholdValue = value;
            if (ThresholdValueChanged != null)
                ThresholdValueChanged(this, value);
        }
    }
}
