namespace GUI
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    /// <summary>
    /// Drop-down whose items are pictures (line samples) drawn by the subclass in DrawOneItem, in
    /// ImageForeColor and with the dash style of the line being edited. The edit box shows the
    /// selected item drawn the same way.
    /// </summary>
    public abstract class ComboBoxWithDrawing : ComboBoxEdit
    {
        /// <summary>
        /// The frame last drawn around the highlighted item, erased before the next one.
        /// </summary>
        protected Rectangle? lastRect;

        private Color _imageForeColor = Color.White;

        public Color ImageForeColor
        {
            get { return _imageForeColor; }
            set
            {
                _imageForeColor = value;
                if (DoRecalculation)
                    Refresh();
                else
                    Invalidate();
            }
        }

        public Color ImageBackColor { get; set; }

        /// <summary>
        /// When set, the items are redrawn whenever the colours change.
        /// </summary>
        public bool DoRecalculation { get; set; }

        public DashStyle DashStyle { get; set; }

        public float[] DashPattern { get; set; }

        protected ComboBoxWithDrawing()
        {
            DashStyle = DashStyle.Solid;
            SelectedIndexChanged += (s, e) => Invalidate();
        }

        protected void InitializeComponent()
        {
            SuspendLayout();
            Name = GetType().Name;
            Size = new Size(40, 25);
            ResumeLayout(false);
        }

        protected abstract void DrawOneItem(Graphics canvas, Rectangle rect, int index, DrawItemState state, bool ineditor);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (SelectedIndex < 0 || SelectedIndex >= Properties.Items.Count)
                return;
            // The selected item over the text part of the box, left of the drop-down button.
            var rect = new Rectangle(1, 1, System.Math.Max(1, Width - SystemInformation.VerticalScrollBarWidth - 2), System.Math.Max(1, Height - 2));
            DrawOneItem(e.Graphics, rect, SelectedIndex, DrawItemState.None, true);
        }
    }
}
