namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraGrid.Views.BandedGrid;

    /// <summary>
    /// The row information pop-up (informer) of the grid windows: shows the chosen columns of one
    /// grid row (RowDetailsControl) beside the row's rectangle, in the window's informer colours
    /// and fonts. One pop-up serves all windows.
    /// </summary>
    public class PopupQuotesInfo : ADPopupForm
    {
        private static PopupQuotesInfo instance;

        private readonly RowDetailsControl _details;
        private readonly Timer _hideTimer = new Timer { Interval = 500 };
        private ISet<BandedGridColumn> _columns = new HashSet<BandedGridColumn>();

        public static PopupQuotesInfo Instance
        {
            get { return instance ?? (instance = new PopupQuotesInfo()); }
        }

        private PopupQuotesInfo()
        {
            _details = new RowDetailsControl { Dock = DockStyle.Fill };
            Controls.Add(_details);
            ClientSize = _details.Size;
            _hideTimer.Tick += (s, e) =>
            {
                _hideTimer.Stop();
                HideIfNotHighLight();
            };
            KeyPreview = true;
            KeyPress += (s, e) =>
            {
                if (e.KeyChar == 27)
                    Hide();
            };
        }

        /// <summary>
        /// The window whose row is shown (its informer settings apply).
        /// </summary>
        public ADControl Ctrl { get; set; }

        public ADGridView View { get; set; }

        public int RowHandle { get; set; }

        /// <summary>
        /// The row's rectangle on the screen; the pop-up opens right of it.
        /// </summary>
        public Rectangle Rect { get; set; }

        /// <summary>
        /// The columns shown, in this order.
        /// </summary>
        public ISet<BandedGridColumn> Columns
        {
            get { return _columns; }
            set { _columns = value ?? new HashSet<BandedGridColumn>(); }
        }

        public void AddColumn(BandedGridColumn column)
        {
            if (_columns.Add(column))
                UpdateData();
        }

        public void RemoveColumn(BandedGridColumn column)
        {
            if (_columns.Remove(column))
                UpdateData();
        }

        /// <summary>
        /// Shows the row's values again (or hides the pop-up when the row is gone).
        /// </summary>
        public void UpdateData()
        {
            if (Ctrl == null || View == null)
                return;
            DataRow row = View.GetDataRow(RowHandle);
            if (row == null)
            {
                Hide();
                return;
            }
            _details.mADControl = Ctrl;
            _details.ShowDialog(_columns.Select(c => c.Name).ToList(), row, View, Ctrl);
            ClientSize = new Size(_details.Width, Math.Max(4, _details.Height));
            Location = new Point(Rect.Right + 2, Rect.Top);
            if (!Visible)
                Show();
        }

        /// <summary>
        /// Hides the pop-up shortly after, unless the mouse is over it by then.
        /// </summary>
        public void StartHideTimer()
        {
            _hideTimer.Stop();
            _hideTimer.Start();
        }

        public void HideIfNotHighLight()
        {
            if (Visible && !Bounds.Contains(Cursor.Position))
                Hide();
        }
    }
}
