// Stand-in for DevExpress (namespaces DevExpress.XtraGrid, .Columns, .Localization, .Dragging, .Drawing).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. A GridControl hosts a DataGridView that shows the rows of the main view's
// data source in the view's visible columns; see XtraGrid.Views.cs for the views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Imitates the grid: a GridControl passes its DataSource to the main ColumnView and rebuilds
    /// an inner DataGridView in virtual mode, taking the columns and row count from the view. That
    /// inner grid then asks the view for each cell's text, painting and row height as it draws. It
    /// passes focus, selection, clicks, keys and typed values back to the view. GridColumn and its
    /// collection tell the owning view when columns are added, moved, resized or restyled. A
    /// rebuilding flag keeps the grid's own changes from being echoed back to the view.
    /// </summary>
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
    public enum ColumnFilterMode { Value, DisplayText }
    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }
    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    /// <summary>
    /// The grid: a panel hosting a DataGridView in virtual mode. The main view (a ColumnView) holds the columns, the
    /// settings and the events; the grid takes the rows of DataSource through the view and paints each cell with the
    /// view's appearance, raising the view's cell events.
    /// </summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int AutoFilterRowHandle = -2147483646;
        public const int NewItemRowHandle = -2147483647;

        internal readonly GridDataView Grid;
        BaseView mainView;
        object dataSource;
        int initCount;

        public GridControl()
        {
            Grid = new GridDataView(this) { Dock = DockStyle.Fill };
            Controls.Add(Grid);
            ViewCollection = new ViewRepositoryCollection(this);
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                if (mainView == value) return;
                mainView = value;
                if (value != null)
                {
                    value.GridControl = this;
                    if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                }
                Grid.Rebuild();
            }
        }

        public ViewRepositoryCollection ViewCollection { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public IDXMenuManager MenuManager { get; set; }
        public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel(null);
        public string DataMember { get; set; } = "";

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                if (mainView is ColumnView cv) cv.SetDataSource(value, DataMember);
                Grid.Rebuild();
            }
        }

        public void RefreshDataSource()
        {
            if (mainView is ColumnView cv) cv.RefreshData();
        }

        // a grid without a window is refilled on the thread of a change, under this lock (ColumnView.OnDataChanged)
        protected override void Dispose(bool disposing)
        {
            lock ((object)(mainView as ColumnView)?.DataController ?? this) base.Dispose(disposing);
        }

        public void BeginUpdate() { mainView?.BeginUpdate(); }
        public void EndUpdate() { mainView?.EndUpdate(); }
        public void ForceInitialize() { Grid.Rebuild(); }

        public void BeginInit() { initCount++; }
        public void EndInit()
        {
            if (--initCount > 0) return;
            initCount = 0;
            if (mainView is ColumnView cv && dataSource != null && cv.DataSourceList == null) cv.SetDataSource(dataSource, DataMember);
            Grid.Rebuild();
        }

        internal bool IsInitializing { get { return initCount > 0; } }

        /// <summary>
        /// The body is empty, so no preview ever opens; in DevExpress this call shows a print
        /// preview window for the grid.
        /// </summary>
        public void ShowPrintPreview() { }
        public void ExportToXlsx(string path) { (mainView as ColumnView)?.ExportToXlsx(path); }
        public void ExportToCsv(string path) { (mainView as ColumnView)?.ExportToCsv(path); }

        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); Grid.Invalidate(); }

        internal void OnGridClick(EventArgs e) { OnClick(e); }
        internal void OnGridDoubleClick(EventArgs e) { OnDoubleClick(e); }
        internal void OnGridKeyDown(KeyEventArgs e) { OnKeyDown(e); }
        internal void OnGridKeyUp(KeyEventArgs e) { OnKeyUp(e); }
        internal void OnGridMouseMove(MouseEventArgs e) { OnMouseMove(e); }
        internal void OnGridMouseDown(MouseEventArgs e) { OnMouseDown(e); }
        internal void OnGridMouseUp(MouseEventArgs e) { OnMouseUp(e); }
    }

    public class ViewRepositoryCollection : System.Collections.ObjectModel.Collection<BaseView>
    {
        readonly GridControl owner;
        internal ViewRepositoryCollection(GridControl owner) { this.owner = owner; }
        public void AddRange(BaseView[] views) { foreach (var v in views) if (!Contains(v)) Add(v); }
        protected override void InsertItem(int index, BaseView item) { base.InsertItem(index, item); if (item != null && item.GridControl == null) item.GridControl = owner; }
    }

    public class NavigatorButton
    {
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public string Hint { get; set; }
    }

    public class NavigatorButtons
    {
        public NavigatorButton First { get; } = new NavigatorButton();
        public NavigatorButton PrevPage { get; } = new NavigatorButton();
        public NavigatorButton Prev { get; } = new NavigatorButton();
        public NavigatorButton Next { get; } = new NavigatorButton();
        public NavigatorButton NextPage { get; } = new NavigatorButton();
        public NavigatorButton Last { get; } = new NavigatorButton();
        public NavigatorButton Append { get; } = new NavigatorButton();
        public NavigatorButton Remove { get; } = new NavigatorButton();
        public NavigatorButton Edit { get; } = new NavigatorButton();
        public NavigatorButton EndEdit { get; } = new NavigatorButton();
        public NavigatorButton CancelEdit { get; } = new NavigatorButton();
        public object ImageList { get; set; }
    }

    /// <summary>Record navigator settings (the stand-in shows no navigator).</summary>
    public class ControlNavigator
    {
        public NavigatorButtons Buttons { get; } = new NavigatorButtons();
        public NavigatorButtonsTextLocation TextLocation { get; set; }
        public List<NavigatorCustomButton> CustomButtons { get; } = new List<NavigatorCustomButton>();
        public bool Visible { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public ImageLayout BackgroundImageLayout { get; set; }
        public bool ShowToolTips { get; set; }
        public string TextStringFormat { get; set; }
        public Padding Margin { get; set; }
    }

    /// <summary>Colours a cell (or its row) whose value meets the condition.</summary>
    public class StyleFormatCondition
    {
        public StyleFormatCondition() { }
        public StyleFormatCondition(FormatConditionEnum condition, GridColumn column, object tag, object val1)
        { Condition = condition; Column = column; Tag = tag; Value1 = val1; }
        public StyleFormatCondition(FormatConditionEnum condition, GridColumn column, object tag, object val1, object val2, bool applyToRow)
            : this(condition, column, tag, val1) { Value2 = val2; ApplyToRow = applyToRow; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormatConditionEnum Condition { get; set; }
        public GridColumn Column { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public string Expression { get; set; }
        public object Tag { get; set; }

        internal bool Fits(object value)
        {
            if (!Enabled) return false;
            int c1 = Cmp(value, Value1), c2 = Cmp(value, Value2);
            switch (Condition)
            {
                case FormatConditionEnum.Equal: return c1 == 0;
                case FormatConditionEnum.NotEqual: return c1 != 0;
                case FormatConditionEnum.Less: return c1 < 0;
                case FormatConditionEnum.Greater: return c1 > 0;
                case FormatConditionEnum.LessOrEqual: return c1 <= 0;
                case FormatConditionEnum.GreaterOrEqual: return c1 >= 0;
                case FormatConditionEnum.Between: return c1 >= 0 && c2 <= 0;
                case FormatConditionEnum.NotBetween: return c1 < 0 || c2 > 0;
                // Expression and None conditions never match in this stub, and Expression is never
                // evaluated; in DevExpress an Expression condition styles the cells of rows that
                // meet its Expression.
                default: return false;
            }
        }

        static int Cmp(object a, object b)
        {
            if (a == null || a is DBNull || b == null) return (a == null || a is DBNull) && b == null ? 0 : a == null || a is DBNull ? -1 : 1;
            try
            {
                if (a is IConvertible && b is IConvertible && a.GetType() != b.GetType()) b = Convert.ChangeType(b, a.GetType());
                return a is IComparable c ? c.CompareTo(b) : Equals(a, b) ? 0 : 1;
            }
            catch (Exception) { return Equals(a, b) ? 0 : 1; }
        }
    }

    public class StyleFormatConditionCollection : System.Collections.ObjectModel.Collection<StyleFormatCondition>
    {
        public void AddRange(StyleFormatCondition[] conditions) { foreach (var c in conditions) Add(c); }
    }

    /// <summary>The DataGridView inside a GridControl: virtual mode; every cell is painted from the main view.</summary>
    internal class GridDataView : DataGridView
    {
        readonly GridControl owner;
        bool rebuilding;

        public GridDataView(GridControl owner)
        {
            this.owner = owner;
            VirtualMode = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersWidth = 24;
            BackgroundColor = SystemColors.Window;
            BorderStyle = BorderStyle.None;
            DoubleBuffered = true;
            EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        }

        ColumnView View { get { return owner.MainView as ColumnView; } }

        /// <summary>Columns and row count again from the view.</summary>
        public void Rebuild()
        {
            var view = View;
            if (rebuilding || owner.IsInitializing) return;
            rebuilding = true;
            try
            {
                Rows.Clear();
                Columns.Clear();
                if (view == null) return;
                view.ApplyOptions(this);
                foreach (var col in view.GetDisplayColumns())
                {
                    var c = new DataGridViewTextBoxColumn
                    {
                        Name = col.Name ?? col.FieldName,
                        HeaderText = col.OptionsColumn.ShowCaption ? col.GetCaption() : "",
                        Tag = col,
                        ReadOnly = !((view as GridView)?.CanTypeInto(col) ?? false),
                        SortMode = DataGridViewColumnSortMode.Programmatic,
                        Resizable = col.OptionsColumn.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False,
                        MinimumWidth = Math.Max(2, col.MinWidth),
                    };
                    c.Width = Math.Max(c.MinimumWidth, col.Width > 0 ? col.Width : 75);
                    // with ColumnAutoWidth (Fill) the columns share the grid's width by their widths
                    c.FillWeight = c.Width;
                    if (col.OptionsColumn.FixedWidth) c.Resizable = DataGridViewTriState.False;
                    Columns.Add(c);
                }
                if (Columns.Count > 0) RowCount = view.RowCount;
            }
            finally { rebuilding = false; }
            SyncFocus();
        }

        /// <summary>Keeps the grid's current row on the view's focused row (or tells the view which row the grid focused).</summary>
        void SyncFocus()
        {
            var view = View;
            if (view == null || Columns.Count == 0) return;
            int cur = CurrentCell?.RowIndex ?? GridControl.InvalidRowHandle;
            int want = view.FocusedRowHandle;
            if (want >= 0 && want < RowCount)
            {
                if (cur == want) return;
                rebuilding = true;
                try { CurrentCell = Rows[want].Cells[Math.Max(0, CurrentCell?.ColumnIndex ?? 0)]; }
                catch (InvalidOperationException) { }
                finally { rebuilding = false; }
            }
            else if (RowCount > 0) view.OnGridFocusChanged(cur, ColumnAt(CurrentCell?.ColumnIndex ?? -1));
        }

        public void RefreshRows()
        {
            var view = View;
            if (view == null || rebuilding) return;
            if (Columns.Count == 0) { Rebuild(); return; }
            int n = view.RowCount;
            if (RowCount != n)
            {
                rebuilding = true;
                // a current cell whose row goes is dropped first: the grid would move it up row by row and scroll
                // to it (its scroll bar hidden once the rows left fit), and a refill keeps the view's TopRowIndex
                try { if (CurrentCell?.RowIndex >= n) CurrentCell = null; RowCount = n; } finally { rebuilding = false; }
                SyncFocus();
            }
            Invalidate();
        }

        /// <summary>
        /// The first row shown, read from the scrolled offset. Set: FirstDisplayedScrollingRowIndex, and as that scrolls
        /// nothing where the grid keeps the number only and scrolls by its scroll bar (Mono's, which also shows the top
        /// again when its rows are refilled), the bar is moved to the row and the rows follow it, as on a resize.
        /// </summary>
        internal int TopRow
        {
            get
            {
                int y = VerticalScrollingOffset, i = 0;
                while (i < RowCount - 1 && y >= Rows.SharedRow(i).Height) y -= Rows.SharedRow(i++).Height;
                return i;
            }
            set
            {
                if (value < 0 || value >= RowCount) return;
                try { FirstDisplayedScrollingRowIndex = value; } catch (InvalidOperationException) { }
                var bar = VerticalScrollBar;
                if (!bar.Visible) return;
                int y = 0;
                for (int i = 0; i < value; i++) y += Rows.SharedRow(i).Height;
                bar.Value = Math.Max(bar.Minimum, Math.Min(y, bar.Maximum - bar.LargeChange + 1));
                OnResize(EventArgs.Empty);
            }
        }

        public GridColumn ColumnAt(int index) { return index >= 0 && index < Columns.Count ? Columns[index].Tag as GridColumn : null; }

        public int IndexOf(GridColumn col)
        {
            for (int i = 0; i < Columns.Count; i++) if (Columns[i].Tag == col) return i;
            return -1;
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            var view = View;
            var col = ColumnAt(e.ColumnIndex);
            if (view != null && col != null) e.Value = view.GetRowCellDisplayText(e.RowIndex, col);
            base.OnCellValueNeeded(e);
        }

        // A typed cell: the view's ShowingEditor may refuse it; the text goes to the view when the edit ends.
        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e) { e.Cancel = !((View as GridView)?.BeginTyping() ?? false); base.OnCellBeginEdit(e); }
        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e) { (View as GridView)?.PostTypedValue(e.RowIndex, ColumnAt(e.ColumnIndex), e.Value); base.OnCellValuePushed(e); }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            var view = View;
            if (view == null || e.Handled) return;
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                e.Handled = view.PaintCell(e.Graphics, e.CellBounds, e.RowIndex, ColumnAt(e.ColumnIndex), (e.State & DataGridViewElementStates.Selected) != 0);
            }
            else if (e.RowIndex < 0 && e.ColumnIndex >= 0)
            {
                var col = ColumnAt(e.ColumnIndex);
                e.Handled = col != null && view.PaintHeader(e.Graphics, e.CellBounds, col);
            }
        }

        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            base.OnRowPrePaint(e);
            var view = View;
            if (view != null)
            {
                int h = view.CalcRowHeightCore(e.RowIndex, Rows[e.RowIndex].Height);
                if (h > 0 && h != Rows[e.RowIndex].Height) Rows[e.RowIndex].Height = h;
            }
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            if (!rebuilding && e.Column.Tag is GridColumn col) col.SetWidthFromGrid(e.Column.Width);
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            // The DataGridView drops its current cell while it moves focus; the view keeps its focused row then.
            if (!rebuilding && CurrentCell != null) View?.OnGridFocusChanged(CurrentCell.RowIndex, ColumnAt(CurrentCell.ColumnIndex));
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!rebuilding) View?.OnGridSelectionChanged();
        }

        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            var view = View;
            if (view == null) return;
            var p = PointToClient(Cursor.Position);
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && !Columns[e.ColumnIndex].ReadOnly) BeginEdit(true);
            if (e.RowIndex >= 0) view.OnGridCellClick(e.RowIndex, ColumnAt(e.ColumnIndex), e.Button, e.Clicks, p);
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (e.ColumnIndex >= 0 && e.Button == MouseButtons.Left) View?.OnGridHeaderClick(ColumnAt(e.ColumnIndex));
        }

        protected override void OnCellMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDoubleClick(e);
            if (e.RowIndex >= 0) View?.OnGridCellClick(e.RowIndex, ColumnAt(e.ColumnIndex), e.Button, 2, PointToClient(Cursor.Position));
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); View?.RaiseMouseDown(e); owner.OnGridMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            owner.OnGridMouseUp(e);
            var view = View;
            if (view == null) return;
            view.RaiseMouseUp(e);
            if (e.Button == MouseButtons.Right) view.ShowMenu(e.Location);
        }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); View?.RaiseMouseMove(e); owner.OnGridMouseMove(e); }
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); View?.RaiseMouseWheel(e); }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); View?.RaiseMouseLeave(); }
        protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); View?.RaiseMouseEnter(); }
        protected override void OnClick(EventArgs e) { base.OnClick(e); View?.RaiseClick(e); owner.OnGridClick(e); }
        protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); View?.RaiseDoubleClick(e); owner.OnGridDoubleClick(e); }
        protected override void OnKeyDown(KeyEventArgs e) { View?.RaiseKeyDown(e); owner.OnGridKeyDown(e); if (!e.Handled) base.OnKeyDown(e); }
        protected override void OnKeyUp(KeyEventArgs e) { View?.RaiseKeyUp(e); owner.OnGridKeyUp(e); if (!e.Handled) base.OnKeyUp(e); }
        protected override void OnKeyPress(KeyPressEventArgs e) { View?.RaiseKeyPress(e); if (!e.Handled) base.OnKeyPress(e); }
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumnSortInfo
    {
        public GridColumnSortInfo() { }
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
    }

    public class GridColumnSortInfoCollection : System.Collections.ObjectModel.Collection<GridColumnSortInfo>
    {
        internal event EventHandler Changed;
        public void AddRange(GridColumnSortInfo[] infos) { foreach (var i in infos) base.Add(i); Changed?.Invoke(this, EventArgs.Empty); }
        public void ClearAndAddRange(GridColumnSortInfo[] infos) { base.ClearItems(); AddRange(infos); }
        /// <summary>
        /// groupCount is ignored here and GroupCount is left unchanged; in DevExpress the first
        /// groupCount entries of the array become the grouped columns.
        /// </summary>
        public void ClearAndAddRange(GridColumnSortInfo[] infos, int groupCount) { ClearAndAddRange(infos); }
        public GridColumnSortInfo Add(GridColumn column, ColumnSortOrder order) { var i = new GridColumnSortInfo(column, order); base.Add(i); Changed?.Invoke(this, EventArgs.Empty); return i; }
        public int GroupCount { get; set; }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public enum FixedStyle { None, Left, Right }
    public enum FilterPopupMode { Default, List, CheckedList, DateSmart, Date, DateAlt, Excel }
    public enum AutoFilterCondition { Default, Like, Equals, Contains, BeginsWith }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; }
        public bool AllowIncrementalSearch { get; set; } = true;
        public DefaultBoolean AllowMerge { get; set; }
        public bool AllowMove { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowCaption { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowInExpressionEditor { get; set; } = true;
        public bool TabStop { get; set; } = true;
        public bool ImmediateUpdateRowPosition { get; set; }
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public bool ShowEmptyDateFilter { get; set; }
        public DefaultBoolean AllowFilterModeChanging { get; set; }
        public FilterPopupMode FilterPopupMode { get; set; }
        public DefaultBoolean FilterBySortField { get; set; }
        public bool ImmediateUpdateAutoFilter { get; set; } = true;
        public DefaultBoolean ImmediateUpdatePopupDateFilterOnCheck { get; set; }
        public DefaultBoolean ImmediateUpdatePopupDateFilterOnDateChange { get; set; }
        public AutoFilterCondition AutoFilterCondition { get; set; }
    }

    /// <summary>A column of a view: which field it shows (FieldName), its caption, place, width, editor and format.</summary>
    public class GridColumn
    {
        bool visible; int visibleIndex = -1; int width = 75; string caption = "";
        internal ColumnView view;

        public GridColumn()
        {
            AppearanceCell.Changed += (s, e) => Invalidate();
            AppearanceHeader.Changed += (s, e) => Invalidate();
        }

        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Caption { get { return caption; } set { caption = value ?? ""; Layout(); } }
        public string CustomizationCaption { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public virtual ColumnView View { get { return view; } }
        public int AbsoluteIndex { get { return view == null ? -1 : view.Columns.IndexOf(this); } }
        /// <summary>The index of the column's field among the data source's fields (a row's values are read by it); a column bound to no field keeps its place in the view.</summary>
        public int ColumnHandle { get { int index = view == null ? -1 : view.GetFieldIndex(FieldName); return index >= 0 ? index : AbsoluteIndex; } }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (value && visibleIndex < 0) visibleIndex = view == null ? 0 : view.Columns.Max(c => c != this && c.visible ? c.visibleIndex + 1 : 0);
                if (!value) visibleIndex = -1;
                Layout();
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                if (visibleIndex == value) return;
                visibleIndex = value;
                visible = value >= 0;
                Layout();
            }
        }

        public int Width { get { return width; } set { width = Math.Max(MinWidth, value); Layout(); } }
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public int GroupIndex { get; set; } = -1;
        public ColumnSortMode SortMode { get; set; }
        public ColumnFilterMode FilterMode { get; set; }
        public FixedStyle Fixed { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public bool AutoFillDown { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo GroupFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public ColumnFilterInfo FilterInfo { get; set; } = new ColumnFilterInfo();
        public void Group() { if (GroupIndex < 0) GroupIndex = view == null ? 0 : view.Columns.Count(c => c.GroupIndex >= 0); }
        public void UnGroup() { GroupIndex = -1; }
        public Image Image { get; set; }

        public string GetCaption() { return string.IsNullOrEmpty(caption) ? FieldName : caption; }
        public string GetTextCaption() { return GetCaption(); }
        public void BestFit() { view?.BestFitColumn(this); }
        public override string ToString() { return GetCaption(); }

        internal void SetWidthFromGrid(int w) { width = w; }
        protected void Layout() { view?.OnColumnsChanged(); }
        protected void Invalidate() { view?.Invalidate(); }
    }

    /// <summary>The filter set on a column (the stand-in keeps it; the view filters by ActiveFilterCriteria).</summary>
    public class ColumnFilterInfo
    {
        public ColumnFilterInfo() { }
        public ColumnFilterInfo(string filterString) { FilterString = filterString; }
        public string FilterString { get; } = "";
        public object Value { get; set; }
    }

    public class GridColumnReadOnlyCollection : IEnumerable<GridColumn>
    {
        protected readonly List<GridColumn> List = new List<GridColumn>();
        public int Count { get { return List.Count; } }
        public GridColumn this[int index] { get { return List[index]; } }
        public IEnumerator<GridColumn> GetEnumerator() { return List.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return List.GetEnumerator(); }
        public bool Contains(GridColumn c) { return List.Contains(c); }
        public int IndexOf(GridColumn c) { return List.IndexOf(c); }
    }

    public class GridColumnCollection : IList, IEnumerable<GridColumn>
    {
        readonly List<GridColumn> list = new List<GridColumn>();
        readonly ColumnView view;
        public GridColumnCollection(ColumnView view) { this.view = view; }
        public int Count { get { return list.Count; } }
        public GridColumn this[int index] { get { return list[index]; } }
        public GridColumn this[string fieldName]
        {
            get { return list.FirstOrDefault(c => c.FieldName == fieldName) ?? list.FirstOrDefault(c => c.Name == fieldName); }
        }
        public GridColumn ColumnByFieldName(string fieldName) { return list.FirstOrDefault(c => c.FieldName == fieldName); }
        public virtual GridColumn Add() { var c = view.CreateColumn(); Add(c); return c; }
        public GridColumn AddField(string fieldName) { var c = view.CreateColumn(); c.FieldName = fieldName; c.Caption = fieldName; Add(c); return c; }
        public GridColumn AddVisible(string fieldName) { var c = AddField(fieldName); c.Visible = true; return c; }
        public GridColumn AddVisible(string fieldName, string caption) { var c = AddVisible(fieldName); c.Caption = caption; return c; }
        public int Add(GridColumn column)
        {
            if (list.Contains(column)) return list.IndexOf(column);
            column.view = view;
            list.Add(column);
            view.OnColumnAdded(column);
            return list.Count - 1;
        }
        public void AddRange(GridColumn[] columns) { view.BeginUpdate(); try { foreach (var c in columns) Add(c); } finally { view.EndUpdate(); } }
        public void Insert(int index, GridColumn column) { column.view = view; list.Insert(index, column); view.OnColumnAdded(column); }
        public void Remove(GridColumn column) { if (list.Remove(column)) { view.OnColumnRemoved(column); column.view = null; } }
        public void RemoveAt(int index) { Remove(list[index]); }
        public void Clear() { foreach (var c in list.ToArray()) Remove(c); }
        public bool Contains(GridColumn column) { return list.Contains(column); }
        public int IndexOf(GridColumn column) { return list.IndexOf(column); }
        public IEnumerator<GridColumn> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
        object IList.this[int index] { get { return list[index]; } set { throw new NotSupportedException(); } }
        int IList.Add(object value) { return Add((GridColumn)value); }
        bool IList.Contains(object value) { return list.Contains(value as GridColumn); }
        int IList.IndexOf(object value) { return list.IndexOf(value as GridColumn); }
        void IList.Insert(int index, object value) { Insert(index, (GridColumn)value); }
        void IList.Remove(object value) { Remove((GridColumn)value); }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
    }
}

namespace DevExpress.XtraGrid.Images
{
    public enum ImageAlign { Default, Near, Center, Far }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId { MenuColumnBestFit, MenuColumnBestFitAllColumns, MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnClearSorting, MenuColumnGroup, MenuColumnUnGroup, MenuColumnColumnCustomization, MenuColumnFilterEditor, MenuColumnRemoveColumn, MenuGroupPanelFullExpand, MenuGroupPanelFullCollapse, MenuGroupPanelClearGrouping, MenuColumnAutoFilterRowShow, MenuColumnFindFilterShow }

    /// <summary>The texts of the grid's own menu items.</summary>
    public class GridLocalizer
    {
        public static GridLocalizer Active { get; set; } = new GridLocalizer();
        public virtual string GetLocalizedString(GridStringId id)
        {
            switch (id)
            {
                case GridStringId.MenuColumnBestFit: return "Best Fit";
                case GridStringId.MenuColumnBestFitAllColumns: return "Best Fit (all columns)";
                case GridStringId.MenuColumnSortAscending: return "Sort Ascending";
                case GridStringId.MenuColumnSortDescending: return "Sort Descending";
                case GridStringId.MenuColumnClearSorting: return "Clear Sorting";
                // Every other id returns its enum name in this stub, while the DevExpress
                // localizer returns a display text for each id.
                default: return id.ToString();
            }
        }
    }
}
