namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraGrid.Views.BandedGrid.Handler;
    using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
    using DevExpress.XtraGrid.Views.Base;

    /// <summary>
    /// The terminal's grid (its views are ADGridViews).
    /// </summary>
    public class ADGridControl : GridControl
    {
        /// <summary>
        /// When set, the row last clicked stays marked (ADGridView.FoucusedRowEx) even after the
        /// grid loses focus.
        /// </summary>
        public bool EnableFocusRowEx { get; set; }

        /// <summary>
        /// Raised after the grid has painted itself.
        /// </summary>
        public event OnPaintHandler OnPaintDone;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (OnPaintDone != null)
                OnPaintDone(e);
        }

        private IEnumerable<GridColumn> ViewColumns
        {
            get
            {
                var view = MainView as ColumnView;
                return view == null ? Enumerable.Empty<GridColumn>() : view.Columns.OfType<GridColumn>();
            }
        }

        private static string ColumnKey(GridColumn column, DataTableFields fields)
        {
            switch (fields)
            {
                case DataTableFields.ByFieldName: return column.FieldName;
                case DataTableFields.ByCaption: return column.Caption;
                default: return column.Name;
            }
        }

        private static Type ColumnType(Type type)
        {
            return Nullable.GetUnderlyingType(type) ?? type;
        }

        /// <summary>
        /// A table with a column for each public property of the entity type (ControlTableUpdater
        /// fills its rows); the grid columns matching a property (by name, field name or caption,
        /// any case) are bound to it.
        /// </summary>
        public DataTable GenerateDataTable(Type entityType, DataTableFields fields)
        {
            var table = new DataTable(entityType.Name);
            foreach (PropertyInfo property in entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || table.Columns.Contains(property.Name))
                    continue;
                table.Columns.Add(property.Name, ColumnType(property.PropertyType));
                foreach (var column in ViewColumns.Where(c => string.Equals(ColumnKey(c, fields), property.Name, StringComparison.OrdinalIgnoreCase)))
                    column.FieldName = property.Name;
            }
            return table;
        }

        /// <summary>
        /// Adds to the table the columns of another entity's own properties (not inherited) that
        /// grid columns show (by name), so its rows can carry that entity's values too.
        /// </summary>
        public void AssignDataTable(Type entityType, DataTable table)
        {
            foreach (PropertyInfo property in entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (property.GetIndexParameters().Length > 0)
                    continue;
                foreach (var column in ViewColumns.Where(c => string.Equals(c.Name, property.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    if (!table.Columns.Contains(property.Name))
                        table.Columns.Add(property.Name, ColumnType(property.PropertyType));
                    column.FieldName = property.Name;
                }
            }
        }
    }

    /// <summary>
    /// Layout data of an ADGridView: rows of banded columns, best column widths and cell texts.
    /// </summary>
    public class ADGridViewInfo : AdvBandedGridViewInfo
    {
        public OnCalcColumnBestWidthHandler OnCalcColumnBestWidth;
        public GetControlTextHandler GetControlText;

        public ADGridViewInfo(AdvBandedGridView gridView)
            : base(gridView)
        {
        }

        private AdvBandedGridView BandedView
        {
            get { return (AdvBandedGridView)View; }
        }

        /// <summary>
        /// The highest row index of the visible columns (0 for a one-row view).
        /// </summary>
        public int MaxRowIndex
        {
            get
            {
                return BandedView.Columns.OfType<BandedGridColumn>().Where(c => c.Visible)
                                 .Select(c => c.RowIndex).DefaultIfEmpty(0).Max();
            }
        }

        private Font ColumnFont(BandedGridColumn column)
        {
            return column.AppearanceCell.Options.UseFont ? column.AppearanceCell.Font : BandedView.Appearance.Row.Font;
        }

        /// <summary>
        /// For each column row (RowIndex 0, 1, ...) of the visible columns in the bands, the
        /// height of its largest font.
        /// </summary>
        public void PrepareCalcRowHeight(IEnumerable<GridBand> bands, out IList<int> rowMaxFont)
        {
            var heights = new List<int>();
            foreach (var band in bands)
            {
                foreach (var column in band.Columns.OfType<BandedGridColumn>().Where(c => c.Visible))
                {
                    while (heights.Count <= column.RowIndex)
                        heights.Add(0);
                    Font font = ColumnFont(column);
                    if (font != null)
                        heights[column.RowIndex] = Math.Max(heights[column.RowIndex], font.Height);
                }
            }
            rowMaxFont = heights;
        }

        /// <summary>
        /// The width of the widest cell text of the column, measured in the given font.
        /// </summary>
        public int CalcColumnBestWidthBase(GridColumn column, Font font)
        {
            int width = 0;
            for (int row = 0; row < BandedView.RowCount; row++)
            {
                string text = FormatValue(BandedView.GetRowCellValue(row, column), column);
                if (!string.IsNullOrEmpty(text))
                    width = Math.Max(width, TextRenderer.MeasureText(text, font).Width);
            }
            return width;
        }

        /// <summary>
        /// The best width of a column: a handler of OnCalcColumnBestWidth may set it; otherwise
        /// the widest text plus the cell padding.
        /// </summary>
        public int CalcColumnBestWidth(GridColumn column)
        {
            if (OnCalcColumnBestWidth != null)
            {
                var e = new EventCalcColumnBestWidth(column);
                OnCalcColumnBestWidth(e);
                if (e.Handled)
                    return e.NewWidth;
            }
            var banded = column as BandedGridColumn;
            Font font = banded != null ? ColumnFont(banded) : BandedView.Appearance.Row.Font;
            return BandedView.UserCellPadding.Horizontal + CalcColumnBestWidthBase(column, font);
        }

        /// <summary>
        /// The text the grid shows for the column in this row: from GetControlText when a handler
        /// gives one, else the value in the column's display format.
        /// </summary>
        public string GetText(DataRow row, GridColumn column)
        {
            string text;
            if (GetControlText != null)
            {
                int rowHandle = BandedView.LocateByValue(column.FieldName, row[column.FieldName]);
                if (GetControlText(column, rowHandle, out text))
                    return text;
            }
            return FormatValue(row[column.FieldName], column);
        }

        private static string FormatValue(object value, GridColumn column)
        {
            string format = column.DisplayFormat.FormatString;
            var formattable = value as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(format))
                return formattable.ToString(format, null);
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }
    }

    /// <summary>
    /// Mouse and keyboard handling of an ADGridView (the banded grid's own).
    /// </summary>
    public class ADGridHandler : AdvBandedGridHandler
    {
        public ADGridHandler(AdvBandedGridView gridView)
            : base(gridView)
        {
        }

        /// <summary>
        /// Starts resizing the band from the mouse position (band view).
        /// </summary>
        public void StartBandSizing(GridBand band, Point location)
        {
            if (band != null)
                View.Painter.StartSizing(band, location.X);
        }

        /// <summary>
        /// Starts resizing the column from the mouse position.
        /// </summary>
        public void StartColumnSizing(BandedGridColumn column, Point location)
        {
            if (column != null)
                View.Painter.StartSizing(column, location.X);
        }
    }

    /// <summary>
    /// Passed to OnCalcColumnBestWidth handlers: set NewWidth and Handled to give the column's width.
    /// </summary>
    public class EventCalcColumnBestWidth
    {
        public GridColumn Column { get; private set; }
        public int NewWidth { get; set; }
        public bool Handled { get; set; }

        public EventCalcColumnBestWidth(GridColumn column)
        {
            Column = column;
        }
    }

    /// <summary>
    /// One column of a multi-column parameter value: its name, label, value and width.
    /// </summary>
    public class ColumnValue
    {
        public string Name;
        public string Label;
        public object Value;
        public int Width;

        public ColumnValue(string name, string label, object value, int width)
        {
            Name = name;
            Label = label;
            Value = value;
            Width = width;
        }
    }
}
