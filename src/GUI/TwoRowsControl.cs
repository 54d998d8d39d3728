namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using DevExpress.Utils;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.BandedGrid;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using Core.Enums.MetricaEnums;

    /// <summary>
    /// Text settings of a grid whose cells are shown in two rows: the columns on row 0 form the
    /// first (main) row, the others the second row. Setting a colour or font applies it to the
    /// cells of that row, except those with their own setting unless ApplyForeColorToAll /
    /// ApplyFontToAll is set (each is cleared after one use).
    /// </summary>
    public abstract class TwoRowsControlHelper : ITwoRowsControlSettings
    {
        public static readonly Color FirstRowColorDefault = Color.White;
        public static readonly Color SecondRowColorDefault = Color.Silver;

        private Font _firstRowFont;
        private Font _secondRowFont;
        private Color _firstRowColor = FirstRowColorDefault;
        private Color _secondRowColor = SecondRowColorDefault;

        public abstract ADGridView GridView { get; }

        public bool ApplyForeColorToAll { get; set; }
        public bool ApplyFontToAll { get; set; }

        public VertAlignment FirstRowVertAlignment { get; set; } = VertAlignment.Center;
        public VertAlignment SecondRowVertAlignment { get; set; } = VertAlignment.Center;

        /// <summary>
        /// Layout rows taken by the first and the second row of a band.
        /// </summary>
        public int FirstRowRows { get { return 1; } }
        public int SecondRowRows { get { return 1; } }

        public Font FirstRowFontDefault
        {
            get { return new Font("Tahoma", 10F, FontStyle.Bold); }
        }

        public Font SecondRowFontDefault
        {
            get { return new Font("Tahoma", 8.25F); }
        }

        public Font FirstRowFont
        {
            get { return _firstRowFont ?? (_firstRowFont = FirstRowFontDefault); }
            set
            {
                _firstRowFont = value ?? FirstRowFontDefault;
                ApplyToRow(true, c => SetFont(c, _firstRowFont), ApplyFontToAll, c => c.AppearanceCell.Options.UseFont);
                ApplyFontToAll = false;
            }
        }

        public Font SecondRowFont
        {
            get { return _secondRowFont ?? (_secondRowFont = SecondRowFontDefault); }
            set
            {
                _secondRowFont = value ?? SecondRowFontDefault;
                ApplyToRow(false, c => SetFont(c, _secondRowFont), ApplyFontToAll, c => c.AppearanceCell.Options.UseFont);
                ApplyFontToAll = false;
            }
        }

        public int FirstRowFontSize
        {
            get { return (int)Math.Round(FirstRowFont.Size); }
            set { FirstRowFont = new Font(FirstRowFont.FontFamily, Math.Max(1, value), FirstRowFont.Style); }
        }

        public int SecondRowFontSize
        {
            get { return (int)Math.Round(SecondRowFont.Size); }
            set { SecondRowFont = new Font(SecondRowFont.FontFamily, Math.Max(1, value), SecondRowFont.Style); }
        }

        public Color FirstRowColor
        {
            get { return _firstRowColor; }
            set
            {
                _firstRowColor = value;
                ApplyToRow(true, c => SetColor(c, value), ApplyForeColorToAll, c => c.AppearanceCell.Options.UseForeColor);
                ApplyForeColorToAll = false;
            }
        }

        public Color SecondRowColor
        {
            get { return _secondRowColor; }
            set
            {
                _secondRowColor = value;
                ApplyToRow(false, c => SetColor(c, value), ApplyForeColorToAll, c => c.AppearanceCell.Options.UseForeColor);
                ApplyForeColorToAll = false;
            }
        }

        /// <summary>
        /// With force, the default colour of the first row is given to all its cells.
        /// </summary>
        public void ApplyFirstRowDefaultColor(bool force)
        {
            ApplyForeColorToAll = force;
            FirstRowColor = FirstRowColorDefault;
        }

        public void ApplySecondRowDefaultColor(bool force)
        {
            ApplyForeColorToAll = force;
            SecondRowColor = SecondRowColorDefault;
        }

        public void ApplyFirstRowDefaultFont(bool force)
        {
            ApplyFontToAll = force;
            FirstRowFont = FirstRowFontDefault;
        }

        public void ApplySecondRowDefaultFont(bool force)
        {
            ApplyFontToAll = force;
            SecondRowFont = SecondRowFontDefault;
        }

        /// <summary>
        /// Gives a column about to be shown the font and colour of its row, unless it has its own.
        /// </summary>
        public void Apply(BandedGridColumn column)
        {
            bool firstRow = column.RowIndex == 0;
            if (!column.AppearanceCell.Options.UseFont)
                SetFont(column, firstRow ? FirstRowFont : SecondRowFont);
            if (!column.AppearanceCell.Options.UseForeColor)
                SetColor(column, firstRow ? FirstRowColor : SecondRowColor);
        }

        private static void SetFont(BandedGridColumn column, Font font)
        {
            column.AppearanceCell.Font = font;
            column.AppearanceCell.Options.UseFont = true;
        }

        private static void SetColor(BandedGridColumn column, Color color)
        {
            column.AppearanceCell.ForeColor = color;
            column.AppearanceCell.Options.UseForeColor = !color.IsEmpty;
        }

        private void ApplyToRow(bool firstRow, Action<BandedGridColumn> apply, bool all, Func<BandedGridColumn, bool> hasOwn)
        {
            var view = GridView;
            if (view == null)
                return;
            view.BeginUpdate();
            try
            {
                foreach (var column in view.Columns.OfType<BandedGridColumn>())
                {
                    if ((column.RowIndex == 0) != firstRow)
                        continue;
                    if (all || !hasOwn(column))
                        apply(column);
                }
            }
            finally
            {
                view.EndUpdate();
            }
        }
    }

    /// <summary>
    /// Base of the grid windows shown in two rows (orders, positions, strategies, signals): the
    /// two-row text settings, group and counter rows, and buttons drawn in cells of the button
    /// columns (ColumnsInUse) - a click on one calls GridCellClicked.
    /// </summary>
    public class TwoRowsControl : ADControl, ITwoRowsControl
    {
        private readonly Helper _settings;
        private ADGridView _hookedView;
        private int _pressedRow = int.MinValue;
        private GridColumn _pressedColumn;

        /// <summary>
        /// Solid brushes by colour, kept for drawing.
        /// </summary>
        protected readonly BrushCache Brushes = new BrushCache();

        protected readonly StringFormat formatButtons = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        /// <summary>
        /// The table the window's grid shows.
        /// </summary>
        protected DataTable dataTable = new DataTable();

        /// <summary>
        /// Guards dataTable against updates from several threads.
        /// </summary>
        protected readonly object locker = new object();

        /// <summary>
        /// The columns whose cells are buttons.
        /// </summary>
        public readonly List<GridColumn> ColumnsInUse = new List<GridColumn>();

        /// <summary>
        /// Columns whose cells the window draws itself.
        /// </summary>
        public readonly Dictionary<GridColumn, DrawButtonInRow> DrawButtonsForColumns = new Dictionary<GridColumn, DrawButtonInRow>();

        public TwoRowsControl()
        {
            _settings = new Helper(this);
            Load += (s, e) => HookGrid();
        }

        public TwoRowsControl(BaseForm parent)
            : this()
        {
            BaseForm = parent;
        }

        public ITwoRowsControlSettings ControlSettings
        {
            get
            {
                HookGrid();
                return _settings;
            }
        }

        [SaveInConfig]
        public Color FirstRowColor
        {
            get { return _settings.FirstRowColor; }
            set { _settings.FirstRowColor = value; }
        }

        [SaveInConfig]
        public int FirstRowFontSize
        {
            get { return _settings.FirstRowFontSize; }
            set { _settings.FirstRowFontSize = value; }
        }

        [SaveInConfig]
        public int SecondRowFontSize
        {
            get { return _settings.SecondRowFontSize; }
            set { _settings.SecondRowFontSize = value; }
        }

        [SaveInConfig] public Color GroupingColor { get; set; } = Color.White;
        [SaveInConfig] public int GroupingFontHeight { get; set; } = 10;
        [SaveInConfig] public Color CounterColor { get; set; } = Color.Silver;
        [SaveInConfig] public int CounterFontHeight { get; set; } = 8;

        /// <summary>
        /// How an order made from this window's context menu is counted.
        /// </summary>
        protected virtual OrderSendFrom OrderSendFromTypeByContextMenu
        {
            get { return OrderSendFrom.Unknown; }
        }

        #region Cells

        /// <summary>
        /// Value of the row's data column (by handle); null for a row outside the data.
        /// </summary>
        protected object GetCell(int rowHandle, int columnHandle)
        {
            var view = GridView;
            if (view == null || columnHandle < 0)
                return null;
            DataRow dataRow = view.GetDataRow(rowHandle);
            if (dataRow == null || columnHandle >= dataRow.Table.Columns.Count)
                return null;
            return dataRow[columnHandle];
        }

        /// <summary>
        /// Text of a cell given by the window; false leaves the grid's own text.
        /// </summary>
        public virtual bool GetText(GridColumn column, int rowHandle, out string text)
        {
            text = null;
            return false;
        }

        /// <summary>
        /// The focused row of the grid, or null.
        /// </summary>
        protected DataRow GetSelectedRow()
        {
            return GridView == null ? null : GridView.GetFocusedDataRow();
        }

        /// <summary>
        /// Best width of a column in the two-row layout: cells stacked in the same place of a
        /// band (first and second row) get the width of the widest of them, so the rows stay
        /// aligned.
        /// </summary>
        protected void OnCalcColumnBestWidth(EventCalcColumnBestWidth e)
        {
            var view = GridView;
            var column = e.Column as BandedGridColumn;
            var viewInfo = view == null ? null : view.GetViewInfo() as ADGridViewInfo;
            if (column == null || viewInfo == null || column.OwnerBand == null)
                return;
            int width = 0;
            foreach (var stacked in column.OwnerBand.Columns.OfType<BandedGridColumn>()
                                          .Where(c => c.Visible && c.ColVIndex == column.ColVIndex))
            {
                Font font = stacked.AppearanceCell.Options.UseFont ? stacked.AppearanceCell.Font : view.Appearance.Row.Font;
                width = Math.Max(width, viewInfo.CalcColumnBestWidthBase(stacked, font));
            }
            e.NewWidth = view.UserCellPadding.Horizontal + width;
            e.Handled = true;
        }

        protected virtual bool ButtonIsVisible(BandedGridColumn button, int row)
        {
            return true;
        }

        /// <summary>
        /// Draws the face (caption or picture) of a cell button on its bitmap.
        /// </summary>
        protected virtual void DrawDetailsForButton(Graphics g, Bitmap bitmap, Rectangle buttonRect, GridColumn column, int buttonNum, bool focused, bool pressed, DataRow row, Color color)
        {
        }

        /// <summary>
        /// A button cell was clicked.
        /// </summary>
        protected virtual void GridCellClicked(int rowHandle, GridColumn column)
        {
        }

        private void HookGrid()
        {
            var view = GridView;
            if (view == null || view == _hookedView)
                return;
            if (_hookedView != null)
            {
                _hookedView.CustomDrawCell -= View_CustomDrawCell;
                _hookedView.RowCellClick -= View_RowCellClick;
                _hookedView.MouseDown -= View_MouseDown;
                _hookedView.MouseUp -= View_MouseUp;
            }
            _hookedView = view;
            view.CustomDrawCell += View_CustomDrawCell;
            view.RowCellClick += View_RowCellClick;
            view.MouseDown += View_MouseDown;
            view.MouseUp += View_MouseUp;
            view.GetControlText = GetText;
        }

        private void View_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var hit = _hookedView.CalcHitInfo(e.Location);
            if (hit.InRowCell && ColumnsInUse.Contains(hit.Column))
            {
                _pressedRow = hit.RowHandle;
                _pressedColumn = hit.Column;
                if (GridControl != null) GridControl.Invalidate();
            }
        }

        private void View_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_pressedColumn != null)
                if (GridControl != null) GridControl.Invalidate();
            _pressedRow = int.MinValue;
            _pressedColumn = null;
        }

        private void View_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            if (!ColumnsInUse.Contains(e.Column))
                return;
            var banded = e.Column as BandedGridColumn;
            if (banded == null || ButtonIsVisible(banded, e.RowHandle))
                GridCellClicked(e.RowHandle, e.Column);
        }

        private void View_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (!ColumnsInUse.Contains(e.Column))
                return;
            Rectangle r = e.Bounds;
            DrawButtonInRow draw;
            if (DrawButtonsForColumns.TryGetValue(e.Column, out draw))
            {
                draw(e, r);
                e.Handled = true;
                return;
            }
            var banded = e.Column as BandedGridColumn;
            e.Handled = true;
            Color back = _hookedView.Appearance.Row.BackColor;
            e.Graphics.FillRectangle(Brushes[back.IsEmpty ? RowColor : back], r);
            if (banded != null && !ButtonIsVisible(banded, e.RowHandle))
                return;
            bool pressed = e.RowHandle == _pressedRow && e.Column == _pressedColumn;
            bool focused = e.RowHandle == _hookedView.FocusedRowHandle;
            var buttonRect = new Rectangle(r.X + 1, r.Y + 1, Math.Max(1, r.Width - 2), Math.Max(1, r.Height - 2));
            Color color = MainFontColor;
            using (var bitmap = new Bitmap(buttonRect.Width, buttonRect.Height))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    using (var pen = new Pen(Color.FromArgb(pressed ? 160 : 90, color)))
                        g.DrawRectangle(pen, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
                    DataRow dataRow = _hookedView.GetDataRow(e.RowHandle);
                    DrawDetailsForButton(g, bitmap, buttonRect, e.Column, ColumnsInUse.IndexOf(e.Column), focused, pressed, dataRow, color);
                }
                e.Graphics.DrawImageUnscaled(bitmap, buttonRect.Location);
            }
        }

        #endregion

        private class Helper : TwoRowsControlHelper
        {
            private readonly TwoRowsControl _owner;

            public Helper(TwoRowsControl owner)
            {
                _owner = owner;
            }

            public override ADGridView GridView
            {
                get { return _owner.GridView; }
            }
        }

        /// <summary>
        /// One solid brush per colour.
        /// </summary>
        protected class BrushCache
        {
            private readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();

            public Brush this[Color color]
            {
                get
                {
                    SolidBrush brush;
                    if (!_brushes.TryGetValue(color, out brush))
                        _brushes[color] = brush = new SolidBrush(color);
                    return brush;
                }
            }
        }
    }
}
