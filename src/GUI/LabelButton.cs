/*
 * Keeps both behaviours tied to two flags: the setter updates the cursor and repaints, the click
 * is forwarded only when allowed, and the dotted underline is drawn after the base paint.
 */
namespace GUI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    /// <summary>
    /// A label that works as a button while ButtonEnabled is set: the text is underlined, the
    /// cursor becomes a hand and a click raises ButtonClicked.
    /// </summary>
    public class LabelButton : LabelControl
    {
        /// <summary>
        /// Starts true to match the hand cursor set in the constructor.
        /// </summary>
        private bool _buttonEnabled = true;

        public event EventHandler ButtonClicked;

        public LabelButton()
        {
            Cursor = Cursors.Hand;
        }

        public bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            set
            {
                _buttonEnabled = value;
                Cursor = value ? Cursors.Hand : Cursors.Default;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Ordinary Click subscribers run first, and ButtonClicked follows only when both the
            // button flag and Enabled are set.
            base.OnClick(e);
            if (_buttonEnabled && Enabled && ButtonClicked != null)
                ButtonClicked(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_buttonEnabled && !string.IsNullOrEmpty(Text))
            {
                Font font = Appearance.Font ?? Font;
                Size size = TextRenderer.MeasureText(e.Graphics, Text, font);
                // The line sits on the text's last measured row, clipped to the control. Text
                // measuring 80 by 15 in a 60 by 20 label gives a line from x 0 to 59 at y 14.
                using (var pen = new Pen(Enabled ? ForeColor : SystemColors.GrayText) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                    e.Graphics.DrawLine(pen, 0, Math.Min(Height - 1, size.Height - 1), Math.Min(Width - 1, size.Width), Math.Min(Height - 1, size.Height - 1));
            }
        }
    }
}
