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

        /// <summary>
        /// The box and its list are drawn item by item (the edit part as the ComboBoxEdit item).
        /// </summary>
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0 && e.Index < Properties.Items.Count)
                DrawOneItem(e.Graphics, e.Bounds, e.Index, e.State, (e.State & DrawItemState.ComboBoxEdit) != 0);
        }
    }
}
