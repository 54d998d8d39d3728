/*
 * Shows, per sub-account and ticker, how the summed robot position compares with the sub-account
 * position, and refreshes every five seconds. The constructor that takes a PositionChecker starts
 * a timer and hooks Shown, and both call UpdateData. UpdateData asks the checker to recompute and
 * binds a ticker-sorted copy of its items. Cell painting reads that bound list to draw the icons.
 * Hovering the info icon fills a popup grid with that row's robots, and closing the form stops the
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;


using MTS;

namespace GUI.MAT.CheckControls
{
    public partial class PositionCheckerForm : XtraForm
    {
        Timer timer = new Timer();

        /// <summary>
        /// Only builds the controls; no timer or Shown handler is attached, so nothing refreshes.
        /// </summary>
        public PositionCheckerForm()
        {
            InitializeComponent();
        }

        private Bitmap bitmapInfo { get; set; }
        private Bitmap bitmapAlert { get; set; }


        public PositionCheckerForm(PositionChecker positionChecker)
        {
            InitializeComponent();

            bitmapInfo = ProjectResources.Info;
            bitmapAlert = ProjectResources.Alert;

            this.positionChecker = positionChecker;
            Shown += PositionCheckerForm_Shown;
            FormClosed += PositionCheckerForm_FormClosed;

            timer.Interval = 5 * 1000;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void PositionCheckerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            bitmapInfo = null;
            bitmapAlert = null;

            timer.Stop();
            // Unhooking the tick keeps a late tick from calling UpdateData after the form has
            // closed.
            timer.Tick -= Timer_Tick;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            UpdateData();
        }

        private void PositionCheckerForm_Shown(object sender, EventArgs e)
        {
            UpdateData();
        }

        private PositionChecker positionChecker;
        private void UpdateData()
        {
            // Focus and scroll are saved before rebinding and restored in the finally block, so
            // each five-second refresh doesn't jump the user back to the top.
            var focusedRowHandle = gridView1.FocusedRowHandle;
            var topRowIndex = gridView1.TopRowIndex;

            try
            {
                gridView1.BeginDataUpdate();

                positionChecker.UpdatePositionState();
                gridControl1.DataSource = positionChecker.PositionCheckerItems.OrderBy(i => i.Ticker.Name).ToList();
            }
            finally
            {
                gridView1.EndDataUpdate();
                gridView1.FocusedRowHandle = focusedRowHandle;
                gridView1.TopRowIndex = topRowIndex;
            }
        }

        private void sbClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            var rect = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
            // The view groups and sorts rows, so the row handle is mapped to the index in the
            // bound list rather than used directly.
            var itemSource = gridView1.GetDataSourceRowIndex(e.RowHandle);
            List<PositionCheckerItem> list = gridControl1.DataSource as List<PositionCheckerItem>;

            // A DataSource that isn't a List<PositionCheckerItem> (for example, before the first
            // refresh) is skipped.
            if (list == null)
            {
                return;
            }

            PositionCheckerItem item = list[itemSource];

            if (e.Column == gcTicker && item.Correct==false)
            {
                var size = e.Graphics.MeasureString(e.DisplayText, e.Appearance.Font);

                // The alert icon is placed just past the measured text width, so it sits right
                // after the ticker name.
                e.Graphics.DrawImage(bitmapAlert, new PointF(rect.X + size.Width, rect.Y - 2));
            }

            if (e.Column == gcInfo)
            { 
                var size = e.Graphics.MeasureString(e.DisplayText, e.Appearance.Font);
               
                e.Graphics.DrawImage(bitmapInfo, new PointF(rect.X + (rect.Width - bitmapInfo.Width) / 2, rect.Y + 2));
            }
        }

        /// <summary>
        /// The popup is hidden whenever the pointer leaves an info cell.
        /// </summary>
        private void gridControl1_MouseMove(object sender, MouseEventArgs e)
        {
            GridHitInfo info = gridView1.CalcHitInfo(e.Location);

            if (info.HitTest != GridHitTest.RowCell)
            {
                popupContainerControl1.Hide();

                return;
            }

            if (info.Column != gcInfo)
            {
                popupContainerControl1.Hide();

                return;
            }

            var rect = gridView1.GetCellRectExt(info.RowHandle, info.Column);

            // The ignored band is half the cell height minus its width; for a cell 20 wide and 24
            // high, pr is 2, so the top and bottom 2 pixels leave the popup as it is.
            var pr = (rect.Height - rect.Width) / 2;

            if (e.Location.Y >= rect.Y && e.Location.Y <= rect.Y + pr)
            {
                return;
            }

            if (e.Location.Y >= rect.Y + rect.Height - pr && e.Location.Y <= rect.Y + rect.Height)
            {
                return;
            }

            var item = gridView1.GetRow(info.RowHandle) as PositionCheckerItem;
            
            if (item == null)
            {
                return;
            }

            gridControlRobots.DataSource = item.RobotsByTicker.OrderBy(r => r.Robot.Name);
            popupContainerControl1.Location = new Point(rect.X + rect.Width, rect.Y + rect.Height);
            // The popup is two row heights taller than the robot count; with 3 robots and 20-pixel
            // rows it is 100 pixels high.
            popupContainerControl1.Height = (item.RobotsByTicker.Count + 2) * rect.Height;
            popupContainerControl1.Show();
        }
    }
}
