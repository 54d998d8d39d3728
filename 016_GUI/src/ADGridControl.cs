namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraGrid.Views.BandedGrid.Handler;
    using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
    using DevExpress.XtraGrid.Registrator;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Base.Handler;
    using DevExpress.XtraGrid.Views.Base.ViewInfo;

    /// <summary>
    /// The terminal's grid: a GridControl that knows the ADGridView kind of view ("MyGridView"),
    /// so its views get their ADGridViewInfo layout and ADGridHandler input handling.
    /// </summary>
    public class ADGridControl : GridControl
    {
        /// <summary>
        /// When set, the row last clicked stays marked (ADGridView.FoucusedRowEx) even after the
        /// grid loses focus.
        /// </summary>
        public bool EnableFocusRowEx { get; set; }

        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new ADGridInfoRegistrator());
        }
    }

    /// <summary>
    /// Makes the parts of an ADGridView (its ViewName is "MyGridView").
    /// </summary>
    public class ADGridInfoRegistrator : AdvBandedGridInfoRegistrator
    {
        public override string ViewName
        {
            get { return "MyGridView"; }
        }

        public override BaseView CreateView(GridControl grid)
        {
            return new ADGridView(grid);
        }

        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new ADGridViewInfo((AdvBandedGridView)view);
        }

        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new ADGridHandler((AdvBandedGridView)view);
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
