namespace GUI
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using DevExpress.XtraGrid.Views.BandedGrid;

    /// <summary>
    /// The grid of a market-data screen (queue, trades, quotes): one band of columns, each bound
    /// to the table column of the same name; and the hand-over of manager events to the UI thread.
    /// </summary>
    internal static class MarketDataGrid
    {
        public static BandedGridColumn Column(DataTable table, string name, string caption, Type type)
        {
            table.Columns.Add(name, type);
            var column = new BandedGridColumn { Name = name, FieldName = name, Caption = caption, Visible = true };
            // prices and changes without the binary remainders of their sums (0.07, not 0.0700000000001)
            if (type == typeof(double))
            {
                column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                column.DisplayFormat.FormatString = "#,##0.######";
            }
            return column;
        }

        public static ADGridControl Create(Control host, DataTable table, params BandedGridColumn[] columns)
        {
            return Create(host, table, grid => new ADGridView(grid), columns);
        }

        public static ADGridControl Create(Control host, DataTable table, Func<ADGridControl, ADGridView> makeView, params BandedGridColumn[] columns)
        {
            var grid = new ADGridControl { Dock = DockStyle.Fill };
            var view = makeView(grid);
            var band = new GridBand { Name = "gridBand1" };
            view.Bands.Add(band);
            foreach (var column in columns)
            {
                view.Columns.Add(column);
                band.Columns.Add(column);
            }
            view.OptionsView.ShowGroupPanel = false;
            view.OptionsView.ShowBands = false;
            view.OptionsBehavior.Editable = false;
            grid.MainView = view;
            grid.DataSource = table;
            host.Controls.Add(grid);
            return grid;
        }

        /// <summary>
        /// Managers raise their events on network threads; the grid is changed on its own thread
        /// (at once while the control has no window yet).
        /// </summary>
        public static void Post(Control control, Action action)
        {
            if (control.IsDisposed)
                return;
            if (control.IsHandleCreated && control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
