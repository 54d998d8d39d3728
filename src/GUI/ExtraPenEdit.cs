namespace GUI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using GUI.Charting;
    using GUI.Charting.Controls;

    /// <summary>
    /// Editor of a line: its colour and its width side by side. ControlValue (and VirtualPen) is
    /// the pen they describe.
    /// </summary>
    public class ExtraPenEdit : XtraUserControl, ITorlafenControl
    {
        private readonly ExtendedColorEdit _color;
        private readonly PenWidth _width;
        private int _editorWidth = 176;

        public event EventHandler ControlValueChanged;

        public ExtraPenEdit()
        {
            _color = new ExtendedColorEdit { Dock = DockStyle.Fill };
            _width = new PenWidth { Dock = DockStyle.Right, Width = 60 };
            Controls.Add(_color);
            Controls.Add(_width);
            _color.ColorChanged += (s, e) =>
            {
                _width.ImageForeColor = _color.Color;
                RaiseChanged();
            };
            _width.SelectedIndexChanged += (s, e) => RaiseChanged();
            Size = new Size(_editorWidth, 22);
        }

        private void RaiseChanged()
        {
            if (ControlValueChanged != null)
                ControlValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Width of the whole editor; the width part keeps its size.
        /// </summary>
        public int EditorWidth
        {
            get { return _editorWidth; }
            set
            {
                _editorWidth = value;
                Width = value;
            }
        }

        public Color PenColor
        {
            get { return _color.Color; }
            set
            {
                _color.Color = value;
                _width.ImageForeColor = value;
            }
        }

        /// <summary>
        /// A new pen of the chosen colour and width (1 when none is chosen).
        /// </summary>
        public Pen VirtualPen
        {
            get
            {
                int width = 1;
                if (_width.SelectedIndex >= 0)
                {
                    Color color;
                    _width.GetSelectedPen(out color, out width);
                }
                return new Pen(PenColor, width);
            }
        }

        public object ControlValue
        {
            get { return VirtualPen; }
            set
            {
                var pen = value as Pen;
                if (pen == null)
                    return;
                PenColor = pen.Color;
                _width.SetPen(pen);
            }
        }

        public void PrepareControl(AcPropertyDefinition prop)
        {
        }
    }
}
