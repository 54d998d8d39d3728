/*
 * Draws a borderless button from one image holding equal-height frames stacked vertically, picking
 * the frame from two flags: pressed, flipped by each click or set through Pressed, and hover, set
 * on mouse enter and cleared on leave. Every change to either flag invalidates the control so
 * OnPaint redraws with the new frame.
 */
namespace GUI.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A flat button drawn from a strip of frames of the button's size stacked from top to
    /// bottom: IndexDefault / IndexDefaultHover while released, IndexPressed / IndexPressedHover
    /// while Pressed (a click toggles it) - hover means the mouse is over the button.
    /// </summary>
    public class ImageButton : Button
    {
        private bool _hover;
        private bool _pressed;

        public int IndexDefault { get; set; }
        public int IndexDefaultHover { get; set; }
        public int IndexPressed { get; set; }
        public int IndexPressedHover { get; set; }

        public ImageButton()
        {
            // The flat style with no border and transparent mouse colours keeps the stock button
            // chrome from showing over the painted frame.
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            FlatAppearance.MouseDownBackColor = Color.Transparent;
            FlatAppearance.MouseOverBackColor = Color.Transparent;
            Text = "";
        }

        public bool Pressed
        {
            get { return _pressed; }
            set
            {
                _pressed = value;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Toggles before base.OnClick so Click handlers already see the new Pressed value.
            _pressed = !_pressed;
            Invalidate();
            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(BackColor == Color.Transparent && Parent != null ? Parent.BackColor : BackColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            if (Image == null)
                return;
            int index = _pressed ? (_hover ? IndexPressedHover : IndexPressed) : (_hover ? IndexDefaultHover : IndexDefault);
            // A frame is as tall as the button, capped by the image height; an image 96 pixels
            // high on a 24-pixel button gives 4 frames, and index 5 is clamped to 3 and drawn from
            // y 72.
            int frameHeight = Math.Min(Height, Image.Height);
            int frames = Math.Max(1, Image.Height / Math.Max(1, frameHeight));
            index = Math.Max(0, Math.Min(index, frames - 1));
            var source = new Rectangle(0, index * frameHeight, Math.Min(Width, Image.Width), frameHeight);
            e.Graphics.DrawImage(Image, new Rectangle(0, 0, source.Width, source.Height), source, GraphicsUnit.Pixel);
        }
    }
}
