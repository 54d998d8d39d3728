namespace GUI
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using DevExpress.XtraGrid.Views.BandedGrid;

    /// <summary>
    /// Builds the read-only banded grids of the account screens (operations, balances, order log,
    /// certificates): bands of columns over a table with one column per grid column, rows filled
    /// from entities by ControlTableUpdater.
    /// </summary>
    internal static class ScreenGrid
    {
        public static void Init(ADGridControl grid, ADGridView view)
        {
            grid.Dock = DockStyle.Fill;
            grid.MainView = view;
            grid.Name = "gridControl";
            grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { view });
            view.GridControl = grid;
            view.Name = "gridView";
            view.OptionsBehavior.Editable = false;
            view.OptionsBehavior.ReadOnly = true;
            view.OptionsView.ShowGroupPanel = false;
            view.OptionsView.ShowIndicator = false;
            view.OptionsView.ColumnAutoWidth = true;
            view.OptionsSelection.EnableAppearanceFocusedCell = false;
        }

        public static BandedGridColumn Column(string field, string caption, string format = null, bool visible = true)
        {
            var column = new BandedGridColumn { FieldName = field, Name = field, Caption = caption, Visible = visible };
            column.OptionsColumn.AllowEdit = false;
            if (format != null)
            {
                column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
                column.DisplayFormat.FormatString = format;
            }
            return column;
        }

        public static GridBand Band(ADGridView view, string caption, params BandedGridColumn[] columns)
        {
            var band = new GridBand { Caption = caption, Name = "band" + view.Bands.Count, RowCount = columns.Length };
            view.Bands.Add(band);
            foreach (var column in columns)
            {
                view.Columns.Add(column);
                band.Columns.Add(column);
            }
            return band;
        }

        /// <summary>
        /// A table with a column for each grid column, plus the key column when the grid has none.
        /// </summary>
        public static DataTable Table(ADGridView view, string key)
        {
            var table = new DataTable();
            foreach (BandedGridColumn column in view.Columns)
                if (!table.Columns.Contains(column.FieldName))
                    table.Columns.Add(column.FieldName, typeof(object));
            if (!table.Columns.Contains(key))
                table.Columns.Add(key, typeof(object));
            return table;
        }

        /// <summary>
        /// Runs the action on the control's thread (managers raise their events on network
        /// threads).
        /// </summary>
        public static void OnUi(Control control, Action action)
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
