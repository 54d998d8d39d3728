// Stand-in for DevExpress (namespaces DevExpress.XtraGrid.Views.*: base, grid, banded grid, card views, their
// options, events, view infos, hit infos and handlers).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. A view holds the rows of its data source (filtered and sorted), the columns and
// the settings; the GridControl's DataGridView shows them and the view raises its events. View-info, handler and
// painter classes carry the members the project overrides or calls and do no drawing of their own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// Column views here take their rows from a DataController, which reads the bound list and
    /// passes on its IBindingList change notices; ColumnView then rebuilds its row map of list
    /// indices, filtered through ActiveFilterCriteria and CustomRowFilter and then stably sorted by
    /// SortInfo or by the columns' own sort orders. A row handle is a position in that map, so a
    /// handle and its visible index are the same number, and GetDataSourceRowIndex turns a handle
    /// back into a list index. GridView builds each cell's appearance for painting, turns grid
    /// clicks into RowCellClick and RowClick, opens button editors and toggles check editors, and
    /// saves its columns as a small XML layout.
    /// </summary>
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }
    public enum ScrollVisibility { Never, Always, Auto }

    /// <summary>Rows of a list (IList, DataTable/DataView, BindingSource...) and change notices.</summary>
    public class DataController
    {
        IBindingList bound;
        public event ListChangedEventHandler ListChanged;
        public event ListChangedEventHandler BeforeListChanged;
        internal event EventHandler Changed;
        public IList List { get; private set; }
        public PropertyDescriptorCollection Properties { get; private set; } = PropertyDescriptorCollection.Empty;

        internal void SetSource(object source, string member)
        {
            if (bound != null) bound.ListChanged -= OnListChanged;
            bound = null;
            List = null;
            Properties = PropertyDescriptorCollection.Empty;
            if (source == null) return;
            object list = ListBindingHelper.GetList(source, string.IsNullOrEmpty(member) ? null : member);
            List = list as IList;
            if (List == null && list is IEnumerable en) List = en.Cast<object>().ToList();
            if (List == null) return;
            Properties = ListBindingHelper.GetListItemProperties(List);
            bound = List as IBindingList;
            if (bound != null) bound.ListChanged += OnListChanged;
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            BeforeListChanged?.Invoke(this, e);
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
                Properties = ListBindingHelper.GetListItemProperties(List);
            Changed?.Invoke(this, EventArgs.Empty);
            ListChanged?.Invoke(this, e);
        }

        public int GetControllerRow(int rowHandle) { return rowHandle; }
        public object GetRow(int listIndex) { return List != null && listIndex >= 0 && listIndex < List.Count ? List[listIndex] : null; }
        public object GetValue(int listIndex, string field)
        {
            var row = GetRow(listIndex);
            if (row == null || string.IsNullOrEmpty(field)) return null;
            if (row is DataRowView drv) return drv.Row.Table.Columns.Contains(field) && drv.Row.RowState != DataRowState.Deleted && drv.Row.RowState != DataRowState.Detached ? drv[field] : null;
            var p = Properties.Find(field, false) ?? Properties.Find(field, true);
            if (p == null && field.IndexOf('.') > 0)
            {
                // A field of a field ("SubAccount.Name"): each step read from the value before it.
                object v = row;
                foreach (var part in field.Split('.')) v = v == null ? null : TypeDescriptor.GetProperties(v).Find(part, true)?.GetValue(v);
                return v;
            }
            return p?.GetValue(row);
        }
        public void SetValue(int listIndex, string field, object value)
        {
            var row = GetRow(listIndex);
            if (row == null) return;
            if (row is DataRowView drv) { drv[field] = value ?? DBNull.Value; return; }
            var p = Properties.Find(field, true);
            if (p != null && !p.IsReadOnly) p.SetValue(row, value);
        }
        public Type GetFieldType(string field) { return Properties.Find(field, true)?.PropertyType; }
    }

    /// <summary>Base of all views.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        GridControl gridControl;
        protected int updateCount;
        public GridControl GridControl
        {
            get { return gridControl; }
            set { gridControl = value; OnGridControlChanged(); }
        }
        protected virtual void OnGridControlChanged() { }
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string ViewCaption { get; set; }
        public BorderStyles BorderStyle { get; set; }
        protected virtual string ViewName { get { return "BaseView"; } }
        public bool IsLoading { get; protected set; }

        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
        /// <summary>The focused row (views without rows have none).</summary>
        public virtual int FocusedRowHandle { get { return GridControl.InvalidRowHandle; } set { } }
        public virtual void BeginUpdate() { updateCount++; }
        public virtual void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; LayoutChanged(); } }
        public virtual void BeginDataUpdate() { BeginUpdate(); }
        public virtual void EndDataUpdate() { EndUpdate(); }
        public virtual void BeginInit() { IsLoading = true; BeginUpdate(); }
        public virtual void EndInit() { IsLoading = false; EndUpdate(); }
        public virtual void LayoutChanged() { if (updateCount == 0 && GridControl != null && GridControl.MainView == this) GridControl.Grid.Rebuild(); }
        public virtual void Invalidate() { GridControl?.Grid.Invalidate(); }
        public virtual void RefreshData() { GridControl?.Grid.RefreshRows(); }
        /// <summary>Shows the focused cell's value again in the open editor (updateEditorValue).</summary>
        public void RefreshEditor(bool updateEditorValue) { if (updateEditorValue && GridControl != null && GridControl.Grid.IsCurrentCellInEditMode) GridControl.Grid.RefreshEdit(); }
        public virtual void Refresh() { GridControl?.Grid.Refresh(); }
        public void Focus() { GridControl?.Grid.Focus(); }

        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseWheel;
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event EventHandler GotFocus;
        public event EventHandler MouseLeave;
        public event EventHandler MouseEnter;
        public event EventHandler RowCountChanged;
        internal void RaiseMouseLeave() { MouseLeave?.Invoke(this, EventArgs.Empty); }
        internal void RaiseMouseEnter() { MouseEnter?.Invoke(this, EventArgs.Empty); }
        protected void RaiseRowCountChanged() { RowCountChanged?.Invoke(this, EventArgs.Empty); }
        internal void RaiseMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        internal void RaiseMouseUp(MouseEventArgs e) { MouseUp?.Invoke(this, e); }
        internal void RaiseMouseMove(MouseEventArgs e) { MouseMove?.Invoke(this, e); }
        internal void RaiseMouseWheel(MouseEventArgs e) { MouseWheel?.Invoke(this, e); }
        internal void RaiseClick(EventArgs e) { Click?.Invoke(this, e); }
        internal void RaiseDoubleClick(EventArgs e) { DoubleClick?.Invoke(this, e); }
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }
        internal void RaiseKeyPress(KeyPressEventArgs e) { KeyPress?.Invoke(this, e); }
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, EventArgs.Empty); }

        /// <summary>The view's layout (columns: field, visible index, width, sort) as XML.</summary>
        public virtual void SaveLayoutToStream(Stream stream) { SaveLayoutToStream(stream, OptionsLayoutBase.FullLayout); }
        /// <summary>
        /// An empty body in this stub, unlike DevExpress, where a view writes its layout to the
        /// stream; only GridView overrides it here, and the restore overload below is empty as
        /// well.
        /// </summary>
        public virtual void SaveLayoutToStream(Stream stream, OptionsLayoutBase options) { }
        public virtual void RestoreLayoutFromStream(Stream stream) { RestoreLayoutFromStream(stream, OptionsLayoutBase.FullLayout); }
        public virtual void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options) { }
        public virtual BaseViewInfo GetViewInfo() { return null; }
        /// <summary>
        /// Does nothing in this stub, unlike DevExpress, which opens a print preview of the view.
        /// </summary>
        public virtual void ShowPrintPreview() { }
    }

    /// <summary>
    /// A view of rows and columns: it holds the data source rows (after ActiveFilterCriteria/CustomRowFilter and
    /// sorting), the focused row and selection, and raises the row/cell events when the grid shows and clicks cells.
    /// </summary>
    public abstract class ColumnView : BaseView
    {
        protected readonly DataController dataController = new DataController();
        List<int> rows = new List<int>();
        int focusedRowHandle = GridControl.InvalidRowHandle;
        GridColumn focusedColumn;
        CriteriaOperator filterCriteria;
        bool activeFilterEnabled = true;

        protected ColumnView()
        {
            Columns = new GridColumnCollection(this);
            dataController.Changed += (s, e) => OnDataChanged();
            SortInfo.Changed += (s, e) => { foreach (var c in Columns) { c.SortOrder = ColumnSortOrder.None; c.SortIndex = -1; } int i = 0; foreach (var si in SortInfo) if (si.Column != null) { si.Column.SortOrder = si.SortOrder; si.Column.SortIndex = i++; } RefreshData(); };
        }

        public GridColumnCollection Columns { get; }
        public GridColumnSortInfoCollection SortInfo { get; } = new GridColumnSortInfoCollection();
        public DataController DataController { get { return dataController; } }
        public IList DataSourceList { get { return dataController.List; } }
        public object DataSource { get { return GridControl?.DataSource; } }
        public ColumnViewOptionsFilter OptionsFilter { get; } = new ColumnViewOptionsFilter();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();
        public ColumnViewOptionsFind OptionsFind { get; } = new ColumnViewOptionsFind();
        public string GroupFormat { get; set; } = "{0}: [#image]{1} {2}";
        public virtual int GroupCount { get; set; }
        /// <summary>The in-place editor (the stand-in types into a cell through the grid's own text box, no editor object).</summary>
        public XtraEditors.BaseEdit ActiveEditor { get { return null; } }

        public CriteriaOperator ActiveFilterCriteria { get { return filterCriteria; } set { filterCriteria = value; RefreshData(); } }
        public bool ActiveFilterEnabled { get { return activeFilterEnabled; } set { activeFilterEnabled = value; RefreshData(); } }

        protected override void OnGridControlChanged()
        {
            if (GridControl != null && GridControl.DataSource != null && GridControl.MainView == this) SetDataSource(GridControl.DataSource, GridControl.DataMember);
        }

        internal void SetDataSource(object source, string member)
        {
            dataController.SetSource(source, member);
            BuildRows();
            // A new data source focuses its first row unless the focused one is still a row.
            if (!IsValidRowHandle(focusedRowHandle)) SetFocusedRow(rows.Count > 0 ? 0 : GridControl.InvalidRowHandle);
        }

        protected internal virtual GridColumn CreateColumn() { return new GridColumn(); }
        internal Type GetFieldType(string field) { return dataController.GetFieldType(field); }
        internal int GetFieldIndex(string field) { return dataController.Properties.IndexOf(dataController.Properties.Find(field, true)); }

        internal void OnColumnAdded(GridColumn c) { OnColumnsChanged(); }
        internal void OnColumnRemoved(GridColumn c) { if (focusedColumn == c) focusedColumn = null; OnColumnsChanged(); }
        internal void OnColumnsChanged() { if (updateCount == 0) LayoutChanged(); }

        /// <summary>Visible columns in display order.</summary>
        protected internal virtual IEnumerable<GridColumn> GetDisplayColumns()
        {
            return Columns.Where(c => c.Visible && c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex).ThenBy(c => Columns.IndexOf(c));
        }

        public GridColumnReadOnlyCollectionList VisibleColumns { get { return new GridColumnReadOnlyCollectionList(GetDisplayColumns()); } }

        // ---- rows ----
        void OnDataChanged()
        {
            var g = GridControl;
            if (g != null && g.InvokeRequired) { try { g.BeginInvoke((Action)RefreshData); } catch (InvalidOperationException) { } return; }
            // a grid without a window takes a change on the thread that makes it: one refill of its rows at a time
            lock (dataController) RefreshData();
        }

        void BuildRows()
        {
            var list = dataController.List;
            var result = new List<int>();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    bool visible = true;
                    if (activeFilterEnabled && !ReferenceEquals(filterCriteria, null))
                    {
                        int idx = i;
                        visible = filterCriteria.Fit(f => dataController.GetValue(idx, f));
                    }
                    var rf = new RowFilterEventArgs(i, visible);
                    RaiseCustomRowFilter(rf);
                    if (rf.Handled) visible = rf.Visible;
                    if (visible) result.Add(i);
                }
                var sorts = SortInfo.Where(s => s.Column != null && s.SortOrder != ColumnSortOrder.None).ToList();
                if (sorts.Count == 0) sorts = Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).Select(c => new GridColumnSortInfo(c, c.SortOrder)).ToList();
                if (sorts.Count > 0)
                {
                    var keyed = result.Select((li, pos) => new { li, pos }).ToList();
                    keyed.Sort((a, b) =>
                    {
                        foreach (var s in sorts)
                        {
                            int c = CompareRows(s.Column, a.li, b.li);
                            if (c != 0) return s.SortOrder == ColumnSortOrder.Descending ? -c : c;
                        }
                        return a.pos.CompareTo(b.pos);
                    });
                    result = keyed.Select(k => k.li).ToList();
                }
            }
            rows = result;
        }

        int CompareRows(GridColumn col, int a, int b)
        {
            object va = GetListValue(a, col), vb = GetListValue(b, col);
            if (col.SortMode == ColumnSortMode.Custom)
            {
                var e = new CustomColumnSortEventArgs(col, va, vb, a, b, col.SortOrder);
                RaiseCustomColumnSort(e);
                if (e.Handled) return e.Result;
            }
            if (col.SortMode == ColumnSortMode.DisplayText)
                return string.Compare(GetDisplayText(col, va, a), GetDisplayText(col, vb, b), StringComparison.CurrentCulture);
            if (va is DBNull) va = null;
            if (vb is DBNull) vb = null;
            if (va == null || vb == null) return va == null && vb == null ? 0 : va == null ? -1 : 1;
            if (va is IComparable ca && va.GetType() == vb.GetType()) return ca.CompareTo(vb);
            return string.Compare(va.ToString(), vb.ToString(), StringComparison.CurrentCulture);
        }

        protected virtual void RaiseCustomRowFilter(RowFilterEventArgs e) { }
        protected virtual void RaiseCustomColumnSort(CustomColumnSortEventArgs e) { }

        public override void RefreshData()
        {
            int focusedList = GetDataSourceRowIndex(focusedRowHandle);
            BuildRows();
            if (focusedList >= 0) { int h = rows.IndexOf(focusedList); if (h >= 0) focusedRowHandle = h; }
            if (focusedRowHandle >= rows.Count) SetFocusedRow(rows.Count > 0 ? rows.Count - 1 : GridControl.InvalidRowHandle);
            int before = GridControl?.Grid.RowCount ?? -1;
            GridControl?.Grid.RefreshRows();
            if (before != rows.Count) RaiseRowCountChanged();
        }

        public override void EndDataUpdate() { base.EndDataUpdate(); RefreshData(); }
        public override void EndUpdate() { base.EndUpdate(); if (updateCount == 0) RefreshData(); }

        public virtual int RowCount { get { return rows.Count; } }
        public int DataRowCount { get { return rows.Count; } }
        public bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < rows.Count; }
        /// <summary>
        /// Always false in this stub, unlike DevExpress, where group rows have negative handles and
        /// give true.
        /// </summary>
        public bool IsGroupRow(int rowHandle) { return false; }
        public int GetDataSourceRowIndex(int rowHandle) { return IsValidRowHandle(rowHandle) ? rows[rowHandle] : -1; }
        public int GetRowHandle(int dataSourceIndex) { int h = rows.IndexOf(dataSourceIndex); return h >= 0 ? h : GridControl.InvalidRowHandle; }
        public int GetVisibleIndex(int rowHandle) { return IsValidRowHandle(rowHandle) ? rowHandle : -1; }
        public int GetNextVisibleRow(int visibleIndex) { return visibleIndex + 1 < RowCount ? visibleIndex + 1 : GridControl.InvalidRowHandle; }
        public int GetVisibleRowHandle(int visibleIndex) { return IsValidRowHandle(visibleIndex) ? visibleIndex : GridControl.InvalidRowHandle; }
        public object GetRow(int rowHandle) { return dataController.GetRow(GetDataSourceRowIndex(rowHandle)); }
        public DataRow GetDataRow(int rowHandle) { return (GetRow(rowHandle) as DataRowView)?.Row; }
        public object GetFocusedRow() { return GetRow(focusedRowHandle); }
        public DataRow GetFocusedDataRow() { return GetDataRow(focusedRowHandle); }

        internal object GetListValue(int listIndex, GridColumn column)
        {
            if (column == null) return null;
            return dataController.GetValue(listIndex, column.FieldName);
        }


        public object GetRowCellValue(int rowHandle, GridColumn column) { return GetListValue(GetDataSourceRowIndex(rowHandle), column); }
        public object GetRowCellValue(int rowHandle, string fieldName) { return GetRowCellValue(rowHandle, Columns[fieldName] ?? new GridColumn { FieldName = fieldName }); }
        public object GetFocusedRowCellValue(GridColumn column) { return GetRowCellValue(focusedRowHandle, column); }
        public object GetFocusedRowCellValue(string fieldName) { return GetRowCellValue(focusedRowHandle, fieldName); }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            var old = GetRowCellValue(rowHandle, column);
            dataController.SetValue(GetDataSourceRowIndex(rowHandle), column.FieldName, value);
            RaiseCellValueChanged(new CellValueChangedEventArgs(rowHandle, column, value));
            RefreshRow(rowHandle);
        }
        public void SetRowCellValue(int rowHandle, string fieldName, object value) { SetRowCellValue(rowHandle, Columns[fieldName] ?? new GridColumn { FieldName = fieldName }, value); }
        protected virtual void RaiseCellValueChanged(CellValueChangedEventArgs e) { }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            int li = GetDataSourceRowIndex(rowHandle);
            return GetDisplayText(column, GetListValue(li, column), li);
        }
        public string GetRowCellDisplayText(int rowHandle, string fieldName) { return GetRowCellDisplayText(rowHandle, Columns[fieldName]); }

        internal string GetDisplayText(GridColumn column, object value, int listIndex)
        {
            if (column == null) return "";
            string text = column.ColumnEdit != null ? column.ColumnEdit.GetDisplayText(value)
                : column.DisplayFormat.FormatType != FormatType.None ? column.DisplayFormat.GetDisplayText(value)
                : value == null || value is DBNull ? "" : Convert.ToString(value);
            var e = new CustomColumnDisplayTextEventArgs(column, value, text, listIndex, GetRowHandle(listIndex));
            RaiseCustomColumnDisplayText(e);
            return e.DisplayText;
        }

        protected virtual void RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e) { }

        public int LocateByValue(string fieldName, object value) { return LocateByValue(0, Columns[fieldName] ?? new GridColumn { FieldName = fieldName }, value); }
        public int LocateByValue(int startRowHandle, GridColumn column, object value)
        {
            for (int h = Math.Max(0, startRowHandle); h < rows.Count; h++)
                if (Equals(GetRowCellValue(h, column), value) || value != null && Equals(Convert.ToString(GetRowCellValue(h, column)), Convert.ToString(value))) return h;
            return GridControl.InvalidRowHandle;
        }

        // ---- focus and selection ----
        public override int FocusedRowHandle
        {
            get { return focusedRowHandle; }
            set
            {
                var grid = GridControl?.Grid;
                if (grid != null && GridControl.MainView == this && IsValidRowHandle(value) && value < grid.RowCount && grid.ColumnCount > 0)
                {
                    int ci = grid.CurrentCell?.ColumnIndex ?? -1;
                    if (ci < 0) ci = Math.Max(0, grid.IndexOf(focusedColumn));
                    try { grid.CurrentCell = grid.Rows[value].Cells[ci]; } catch (InvalidOperationException) { }
                    if (focusedRowHandle != value) SetFocusedRow(value);
                }
                else SetFocusedRow(value);
            }
        }

        void SetFocusedRow(int value)
        {
            if (focusedRowHandle == value) return;
            int prev = focusedRowHandle;
            focusedRowHandle = value;
            RaiseFocusedRowChanged(new FocusedRowChangedEventArgs(prev, value));
        }

        public GridColumn FocusedColumn
        {
            get { return focusedColumn; }
            set
            {
                // Only stores the column: the grid's current cell stays where it is, unlike
                // DevExpress, where setting FocusedColumn moves focus to that column's cell in the
                // focused row.
                focusedColumn = value;
            }
        }

        protected virtual void RaiseFocusedRowChanged(FocusedRowChangedEventArgs e) { }
        protected virtual void RaiseSelectionChanged(SelectionChangedEventArgs e) { }

        internal void OnGridFocusChanged(int rowHandle, GridColumn column)
        {
            if (column != null) FocusedColumn = column;
            if (rowHandle != GridControl.InvalidRowHandle || focusedRowHandle != GridControl.InvalidRowHandle) SetFocusedRow(rowHandle);
        }

        internal void OnGridSelectionChanged() { RaiseSelectionChanged(new SelectionChangedEventArgs()); }

        public int[] GetSelectedRows()
        {
            var grid = GridControl?.Grid;
            if (grid == null || GridControl.MainView != this) return IsValidRowHandle(focusedRowHandle) ? new[] { focusedRowHandle } : new int[0];
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
        }
        public int SelectedRowsCount { get { return GetSelectedRows().Length; } }
        public bool IsRowSelected(int rowHandle) { return GetSelectedRows().Contains(rowHandle); }
        public void SelectRow(int rowHandle) { SetSelected(rowHandle, true); }
        public void InvertRowSelection(int rowHandle) { SetSelected(rowHandle, !IsRowSelected(rowHandle)); }
        public void SelectAll() { var g = GridControl?.Grid; if (g != null) g.SelectAll(); }
        public void ClearSelection() { var g = GridControl?.Grid; if (g != null) g.ClearSelection(); }

        void SetSelected(int rowHandle, bool value)
        {
            var grid = GridControl?.Grid;
            if (grid == null || rowHandle < 0 || rowHandle >= grid.RowCount) return;
            grid.Rows[rowHandle].Selected = value;
        }


        public virtual void RefreshRow(int rowHandle)
        {
            var grid = GridControl?.Grid;
            if (grid != null && rowHandle >= 0 && rowHandle < grid.RowCount) grid.InvalidateRow(rowHandle);
        }
        public void InvalidateRow(int rowHandle) { RefreshRow(rowHandle); }

        public void MakeRowVisible(int rowHandle) { MakeRowVisible(rowHandle, false); }
        public void MakeRowVisible(int rowHandle, bool invalidate)
        {
            var grid = GridControl?.Grid;
            if (grid == null || rowHandle < 0 || rowHandle >= grid.RowCount) return;
            if (IsRowVisible(rowHandle) == RowVisibleState.Visible) return;
            grid.TopRow = rowHandle;
        }
        public RowVisibleState IsRowVisible(int rowHandle)
        {
            var grid = GridControl?.Grid;
            if (grid == null || rowHandle < 0 || rowHandle >= grid.RowCount) return RowVisibleState.Hidden;
            int i = rowHandle - grid.TopRow;
            return i < 0 || i >= grid.DisplayedRowCount(true) ? RowVisibleState.Hidden : i < grid.DisplayedRowCount(false) ? RowVisibleState.Visible : RowVisibleState.Partially;
        }
        public int TopRowIndex
        {
            get { return GridControl?.Grid.TopRow ?? 0; }
            set { var g = GridControl?.Grid; if (g != null) g.TopRow = value; }
        }

        public void DeleteRow(int rowHandle)
        {
            int li = GetDataSourceRowIndex(rowHandle);
            var list = dataController.List;
            if (li < 0 || list == null || list.IsReadOnly || list.IsFixedSize) return;
            list.RemoveAt(li);
            RefreshData();
        }

        // ---- painting ----
        internal virtual bool PaintCell(Graphics g, Rectangle bounds, int rowHandle, GridColumn column, bool selected) { return false; }
        internal virtual bool PaintHeader(Graphics g, Rectangle bounds, GridColumn column) { return false; }
        internal virtual int CalcRowHeightCore(int rowHandle, int height) { return height; }
        internal virtual void ApplyOptions(DataGridView grid) { }
        internal virtual void OnGridCellClick(int rowHandle, GridColumn column, MouseButtons button, int clicks, Point location) { }
        internal virtual void OnGridHeaderClick(GridColumn column) { }
        internal virtual void ShowMenu(Point location) { }

        public virtual void BestFitColumns()
        {
            foreach (var c in GetDisplayColumns().ToList()) BestFitColumn(c);
        }

        internal virtual void BestFitColumn(GridColumn column)
        {
            var grid = GridControl?.Grid;
            if (grid == null) return;
            int i = grid.IndexOf(column);
            if (i < 0) return;
            using (var g = grid.CreateGraphics())
            {
                var font = column.AppearanceCell.Options.UseFont ? column.AppearanceCell.Font : grid.Font;
                float w = g.MeasureString(column.GetCaption(), column.AppearanceHeader.Options.UseFont ? column.AppearanceHeader.Font : grid.ColumnHeadersDefaultCellStyle.Font ?? grid.Font).Width;
                int n = Math.Min(RowCount, BestFitMaxRowCount > 0 ? BestFitMaxRowCount : RowCount);
                for (int h = 0; h < n; h++) w = Math.Max(w, g.MeasureString(GetRowCellDisplayText(h, column), font).Width);
                column.Width = Math.Max(column.MinWidth, (int)Math.Ceiling(w) + 10);
            }
        }

        public int BestFitMaxRowCount { get; set; } = -1;

        // ---- export ----
        public void ExportToCsv(string path) { Export(path, ";"); }
        public void ExportToText(string path) { Export(path, "\t"); }
        /// <summary>
        /// Writes tab-separated text in this stub, not an Excel workbook as DevExpress does.
        /// </summary>
        public void ExportToXlsx(string path) { Export(path, "\t"); }

        void Export(string path, string sep)
        {
            var cols = GetDisplayColumns().ToList();
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(sep, cols.Select(c => c.GetCaption())));
            for (int h = 0; h < RowCount; h++) sb.AppendLine(string.Join(sep, cols.Select(c => GetRowCellDisplayText(h, c))));
            File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// An empty body in this stub, unlike DevExpress, which opens the filter editor dialog for
        /// the view.
        /// </summary>
        public void ShowFilterEditor(GridColumn column) { }
    }

    public enum RowVisibleState { Hidden, Visible, Partially }

    public class GridColumnReadOnlyCollectionList : GridColumnReadOnlyCollection
    {
        public GridColumnReadOnlyCollectionList(IEnumerable<GridColumn> cols) { List.AddRange(cols); }
    }

    public class ColumnViewOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
        public bool AllowFilterIncrementalSearch { get; set; } = true;
        public bool AllowMultiSelectInCheckedFilterPopup { get; set; } = true;
        public int ColumnFilterPopupRowCount { get; set; } = 20;
        public FilterEditorViewMode DefaultFilterEditorView { get; set; }
        public int MRUColumnFilterListCount { get; set; } = 5;
        public int MRUFilterListPopupCount { get; set; } = 15;
        public bool ShowAllTableValuesInCheckedFilterPopup { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public DefaultBoolean AllowFilterModeChanging { get; set; }
        public FilterPopupMode FilterPopupMode { get; set; }
        public DefaultBoolean FilterBySortField { get; set; }
        public bool ImmediateUpdateAutoFilter { get; set; } = true;
        public DefaultBoolean ImmediateUpdatePopupDateFilterOnCheck { get; set; }
        public DefaultBoolean ImmediateUpdatePopupDateFilterOnDateChange { get; set; }
        public bool ShowEmptyDateFilter { get; set; }
    }

    public enum FilterEditorViewMode { Visual, Text, VisualAndText, TextAndVisual }

    public class ColumnViewOptionsFind
    {
        public bool ShowClearButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowFindButton { get; set; } = true;
        public FindPanelVisibility Visibility { get; set; }
    }

    public enum FindPanelVisibility { Default, Always, Never }

    // ---- event args ----
    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText, int listSourceRowIndex, int rowHandle)
        { Column = column; Value = value; DisplayText = displayText; ListSourceRowIndex = listSourceRowIndex; RowHandle = rowHandle; }
        public GridColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
        public int ListSourceRowIndex { get; }
        public int RowHandle { get; }
    }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, int listSourceRowIndex1, int listSourceRowIndex2, ColumnSortOrder sortOrder)
        { Column = column; Value1 = value1; Value2 = value2; ListSourceRowIndex1 = listSourceRowIndex1; ListSourceRowIndex2 = listSourceRowIndex2; SortOrder = sortOrder; }
        public GridColumn Column { get; }
        public object Value1 { get; }
        public object Value2 { get; }
        public int ListSourceRowIndex1 { get; }
        public int ListSourceRowIndex2 { get; }
        public ColumnSortOrder SortOrder { get; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRow, bool visible) { ListSourceRow = listSourceRow; Visible = visible; }
        public int ListSourceRow { get; }
        public bool Visible { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);

    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; }
        public GraphicsCache Cache { get; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public bool Handled { get; set; }
    }

    /// <summary>A cell about to be drawn: set Handled after drawing it yourself.</summary>
    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowCellCustomDrawEventArgs(GraphicsCache cache, int rowHandle, GridColumn column, object cellValue, string displayText, Rectangle bounds, AppearanceObject appearance)
            : base(cache, bounds, appearance) { RowHandle = rowHandle; Column = column; CellValue = cellValue; DisplayText = displayText; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public string DisplayText { get; set; }
        public object Cell { get; internal set; }
    }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class RowObjectCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowObjectCustomDrawEventArgs(GraphicsCache cache, int rowHandle, Rectangle bounds, AppearanceObject appearance) : base(cache, bounds, appearance) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public object Info { get; set; }
    }
    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

    public class RowCellAlignmentEventArgs : EventArgs
    {
        public RowCellAlignmentEventArgs(int rowHandle, GridColumn column, HorzAlignment h) { RowHandle = rowHandle; Column = column; HorzAlignment = h; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public HorzAlignment HorzAlignment { get; set; }
    }

    /// <summary>A column or band dragged over the header area.</summary>
    public class DragObjectOverEventArgs : EventArgs
    {
        public DragObjectOverEventArgs(object dragObject, PositionInfo dropInfo) { DragObject = dragObject; DropInfo = dropInfo; }
        public object DragObject { get; }
        public PositionInfo DropInfo { get; }
    }
    public delegate void DragObjectOverEventHandler(object sender, DragObjectOverEventArgs e);

    public class DragObjectDropEventArgs : EventArgs
    {
        public DragObjectDropEventArgs(object dragObject, PositionInfo dropInfo) { DragObject = dragObject; DropInfo = dropInfo; }
        public object DragObject { get; }
        public PositionInfo DropInfo { get; }
    }
    public delegate void DragObjectDropEventHandler(object sender, DragObjectDropEventArgs e);

    public class PositionInfo
    {
        public bool Valid { get; set; } = true;
        public int Index { get; set; }
        public Rectangle Bounds { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    /// <summary>Layout information of a view (the stand-in computes it from the hosting DataGridView).</summary>
    public class BaseViewInfo
    {
        public BaseViewInfo(Views.Base.BaseView view) { View = view; }
        public Views.Base.BaseView View { get; }
        public GraphicsInfo GInfo { get; } = new GraphicsInfo();
        public Rectangle Bounds { get { return View.GridControl?.ClientRectangle ?? Rectangle.Empty; } }
        public virtual void Calc(Graphics g, Rectangle bounds) { }
    }

    public class ColumnViewInfo : BaseViewInfo
    {
        public ColumnViewInfo(Views.Base.ColumnView view) : base(view) { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
    public enum GridMenuType { User, Summary, Column, Group, Row, AutoFilter }
    public enum NewItemRowPosition { None, Top, Bottom }

    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        /// <summary>The focused row while the grid has not the focus.</summary>
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject BandPanel { get; } = new AppearanceObject();
        public AppearanceObject BandPanelBackground { get; } = new AppearanceObject();
        public AppearanceObject GroupRow { get; } = new AppearanceObject();
        public AppearanceObject GroupPanel { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject();
        public AppearanceObject VertLine { get; } = new AppearanceObject();
        public AppearanceObject RowSeparator { get; } = new AppearanceObject();
        public AppearanceObject FixedLine { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject ViewCaption { get; } = new AppearanceObject();
    }

    public class GridOptionsView
    {
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowBands { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public DefaultBoolean ShowPreviewRowLines { get; set; }
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool AllowHtmlDrawGroups { get; set; } = true;
        public bool ShowFooter { get; set; }
        public NewItemRowPosition NewItemRowPosition { get; set; }
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public EditorShowMode EditorShowMode { get; set; }
        public bool AutoExpandAllGroups { get; set; }
        public DefaultBoolean AlignGroupSummaryInGroupRow { get; set; }
        public DefaultBoolean AllowFixedGroups { get; set; }
        public DefaultBoolean AllowGroupExpandAnimation { get; set; }
        public bool KeepGroupExpandedOnSorting { get; set; } = true;
        public bool ImmediateUpdateRowPosition { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }

    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public DefaultBoolean ShowAddNewSummaryItem { get; set; }
        public bool ShowAutoFilterRowItem { get; set; } = true;
        public bool ShowDateTimeGroupIntervalItems { get; set; } = true;
        public bool ShowGroupSortSummaryItems { get; set; } = true;
        public bool ShowGroupSummaryEditorItem { get; set; }
        public bool ShowSplitItem { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsHint
    {
        public bool ShowCellHints { get; set; } = true;
        public bool ShowColumnHeaderHints { get; set; } = true;
        public bool ShowFooterHints { get; set; } = true;
    }

    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
        public bool AutoMoveRowFocus { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
    }

    public class GridOptionsFilter : ColumnViewOptionsFilter
    {
    }

    /// <summary>The grid's own menu for a header or row (shown by right-click).</summary>
    public class GridViewMenu : DXPopupMenu
    {
        public GridViewMenu(GridView view) { View = view; }
        public GridView View { get; }
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo, Point point)
        { MenuType = menuType; Menu = menu; HitInfo = hitInfo; Point = point; }
        public GridMenuType MenuType { get; }
        public GridViewMenu Menu { get; set; }
        public GridHitInfo HitInfo { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class RowCellClickEventArgs : MouseEventArgs
    {
        public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; Column = column; }
        public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column, object cellValue) : this(e, rowHandle, column) { CellValue = cellValue; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object CellValue { get; }
        public bool Handled { get; set; }
        public Point Point { get { return Location; } }
    }
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public bool Handled { get; set; }
        public GridHitInfo HitInfo { get; internal set; }
    }
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        /// <summary>
        /// The state argument is dropped here, so these arguments carry no State, unlike
        /// DevExpress's, which report the cell's state to the handler.
        /// </summary>
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, DataGridViewElementStates state, AppearanceObject appearance)
        { RowHandle = rowHandle; Column = column; Appearance = appearance; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
        public object CellValue { get; internal set; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
    }
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class RowHeightEventArgs : EventArgs
    {
        public RowHeightEventArgs(int rowHandle, int rowHeight) { RowHandle = rowHandle; RowHeight = rowHeight; }
        public int RowHandle { get; }
        public int RowHeight { get; set; }
    }
    public delegate void RowHeightEventHandler(object sender, RowHeightEventArgs e);

    public class FilterControlEventArgs : EventArgs
    {
        public FilterControlEventArgs(Form filterBuilder) { FilterBuilder = filterBuilder; }
        public Form FilterBuilder { get; }
        public bool ShowFilterEditor { get; set; } = true;
    }
    public delegate void FilterControlEventHandler(object sender, FilterControlEventArgs e);

    /// <summary>
    /// The table view: appearance, options and the events the project subscribes to. Cells are painted from
    /// Appearance (row, odd/even, focused, selected) + column AppearanceCell + RowCellStyle/FormatConditions, then
    /// CustomDrawCell may draw them itself.
    /// </summary>
    public class GridView : ColumnView
    {
        GridViewInfo viewInfo;
        BaseGridHandler handler;
        GridPainter painter;
        Padding userCellPadding;

        public GridView() { }
        public GridView(GridControl grid) { if (grid != null) GridControl = grid; }

        protected override string ViewName { get { return "GridView"; } }
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsHint OptionsHint { get; } = new GridOptionsHint();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public new GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public int RowHeight { get; set; } = -1;
        public int RowSeparatorHeight { get; set; }
        public int FixedLineWidth { get; set; } = 2;
        public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public ScrollVisibility HorzScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get { return OptionsView.ShowButtonMode; } set { OptionsView.ShowButtonMode = value; } }
        public Padding UserCellPadding { get { return userCellPadding; } set { userCellPadding = value; Invalidate(); } }
        public int State { get; private set; }

        protected virtual void SetState(int value) { State = value; }

        public GridViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = CreateViewInfo()); } }
        public BaseGridHandler Handler { get { return handler ?? (handler = CreateHandler()); } }
        public GridPainter Painter { get { return painter ?? (painter = CreatePainter()); } }
        protected virtual GridViewInfo CreateViewInfo() { return new GridViewInfo(this); }
        protected virtual BaseGridHandler CreateHandler() { return new GridHandler(this); }
        protected virtual GridPainter CreatePainter() { return new GridPainter(this); }
        public override Base.ViewInfo.BaseViewInfo GetViewInfo() { return ViewInfo; }

        // events
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event RowCellClickEventHandler RowCellClick;
        public event RowClickEventHandler RowClick;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event SelectionChangedEventHandler SelectionChanged;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CellValueChangedEventHandler CellValueChanged;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event RowHeightEventHandler CalcRowHeight;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowStyleEventHandler RowStyle;
        public event RowFilterEventHandler CustomRowFilter;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        // Columns and bands are not dragged in the stand-in, so these two are never raised.
#pragma warning disable CS0067
        public event DragObjectOverEventHandler DragObjectOver;
        public event DragObjectDropEventHandler DragObjectDrop;
#pragma warning restore CS0067
        public event FilterControlEventHandler FilterEditorCreated;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler EndSorting;

        protected override void RaiseFocusedRowChanged(FocusedRowChangedEventArgs e) { FocusedRowChanged?.Invoke(this, e); }
        protected override void RaiseSelectionChanged(SelectionChangedEventArgs e) { SelectionChanged?.Invoke(this, e); }
        protected override void RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e) { CustomColumnDisplayText?.Invoke(this, e); }
        protected override void RaiseCustomColumnSort(CustomColumnSortEventArgs e) { CustomColumnSort?.Invoke(this, e); }
        protected override void RaiseCustomRowFilter(RowFilterEventArgs e) { CustomRowFilter?.Invoke(this, e); }
        /// <summary>
        /// Both events are raised together here, after the value is already stored, unlike
        /// DevExpress, where CellValueChanging comes while the editor's value changes and before it
        /// is posted.
        /// </summary>
        protected override void RaiseCellValueChanged(CellValueChangedEventArgs e) { CellValueChanging?.Invoke(this, e); CellValueChanged?.Invoke(this, e); }
        /// <summary>
        /// EndSorting follows every refresh in this stub, unlike DevExpress, which raises it after
        /// a sort.
        /// </summary>
        public override void RefreshData() { base.RefreshData(); EndSorting?.Invoke(this, EventArgs.Empty); }

        internal override void ApplyOptions(DataGridView grid)
        {
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.AllowUserToResizeColumns = OptionsCustomization.AllowColumnResizing;
            // Columns can never be reordered by dragging, whatever AllowColumnMoving says, unlike
            // DevExpress, where that option lets the user move them.
            grid.AllowUserToOrderColumns = false;
            grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            grid.CellBorderStyle = OptionsView.ShowHorizontalLines == DefaultBoolean.False && OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.None
                : OptionsView.ShowHorizontalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleVertical
                : OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single;
            if (!Appearance.HorzLine.BackColor.IsEmpty) grid.GridColor = Appearance.HorzLine.BackColor;
            if (Appearance.Empty.Options.UseBackColor || !Appearance.Empty.BackColor.IsEmpty) grid.BackgroundColor = Appearance.Empty.BackColor;
            else if (!Appearance.Row.BackColor.IsEmpty) grid.BackgroundColor = Appearance.Row.BackColor;
            // columns fitted to the width (Fill) have no horizontal bar: Mono's grid, its filled columns a pixel or two over its width,
            // showed and hid both bars in turn from inside its paint where the rows fit only without the horizontal one
            grid.ScrollBars = VertScrollVisibility == ScrollVisibility.Never ? (HorzScrollVisibility == ScrollVisibility.Never ? ScrollBars.None : ScrollBars.Horizontal)
                : OptionsView.ColumnAutoWidth ? ScrollBars.Vertical : ScrollBars.Both;
            if (RowHeight > 0) grid.RowTemplate.Height = RowHeight;
            else if (Appearance.Row.Options.UseFont) grid.RowTemplate.Height = Appearance.Row.Font.Height + 6 + userCellPadding.Vertical;
            if (Appearance.HeaderPanel.Options.UseFont) grid.ColumnHeadersDefaultCellStyle.Font = Appearance.HeaderPanel.Font;
            if (!Appearance.HeaderPanel.ForeColor.IsEmpty) grid.ColumnHeadersDefaultCellStyle.ForeColor = Appearance.HeaderPanel.ForeColor;
        }

        /// <summary>The appearance of one cell: row (odd/even), column, focus/selection, format conditions, RowStyle/RowCellStyle.</summary>
        internal AppearanceObject GetCellAppearance(int rowHandle, GridColumn column, bool selected)
        {
            var a = new AppearanceObject();
            a.Assign(Appearance.Row);
            if (OptionsView.EnableAppearanceOddRow && rowHandle % 2 == 1) Merge(a, Appearance.OddRow);
            if (OptionsView.EnableAppearanceEvenRow && rowHandle % 2 == 0) Merge(a, Appearance.EvenRow);
            Merge(a, column.AppearanceCell);
            if (column.AppearanceCell.Options.UseTextOptions) a.TextOptions.Assign(column.AppearanceCell.TextOptions);
            else if (column.AppearanceHeader.Options.UseTextOptions) a.TextOptions.Assign(column.AppearanceHeader.TextOptions);
            var value = GetRowCellValue(rowHandle, column);
            foreach (var fc in FormatConditions)
            {
                if (fc.Column == null) continue;
                if ((fc.ApplyToRow || fc.Column == column) && fc.Fits(fc.Column == column ? value : GetRowCellValue(rowHandle, fc.Column))) Merge(a, fc.Appearance);
            }
            if (selected && rowHandle == FocusedRowHandle && OptionsSelection.EnableAppearanceFocusedRow) Merge(a, GridControl != null && !GridControl.ContainsFocus ? Appearance.HideSelectionRow : Appearance.FocusedRow);
            else if (selected) Merge(a, Appearance.SelectedRow);
            if (selected && rowHandle == FocusedRowHandle && column == FocusedColumn && OptionsSelection.EnableAppearanceFocusedCell) Merge(a, Appearance.FocusedCell);
            RowStyle?.Invoke(this, new RowStyleEventArgs(rowHandle, a));
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(rowHandle, column, DataGridViewElementStates.None, a) { CellValue = value });
            return a;
        }

        static void Merge(AppearanceObject target, AppearanceObject source)
        {
            if (source.Options.UseFont) target.Font = source.Font;
            if (source.Options.UseForeColor || !source.ForeColor.IsEmpty && !target.Options.UseForeColor) { if (!source.ForeColor.IsEmpty) target.ForeColor = source.ForeColor; }
            if (source.Options.UseBackColor || !source.BackColor.IsEmpty && !target.Options.UseBackColor) { if (!source.BackColor.IsEmpty) { target.BackColor = source.BackColor; target.BackColor2 = source.BackColor2; } }
            if (source.Options.UseTextOptions) target.TextOptions.Assign(source.TextOptions);
        }

        internal override bool PaintCell(Graphics g, Rectangle bounds, int rowHandle, GridColumn column, bool selected)
        {
            if (column == null) return false;
            var a = GetCellAppearance(rowHandle, column, selected);
            if (a.BackColor.IsEmpty) a.BackColor = selected ? SystemColors.Highlight : SystemColors.Window;
            if (a.ForeColor.IsEmpty) a.ForeColor = selected ? SystemColors.HighlightText : SystemColors.WindowText;
            using (var cache = new GraphicsCache(g))
            {
                var inner = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                var value = GetRowCellValue(rowHandle, column);
                var e = new RowCellCustomDrawEventArgs(cache, rowHandle, column, value, GetRowCellDisplayText(rowHandle, column), inner, a);
                CustomDrawCell?.Invoke(this, e);
                if (!e.Handled)
                {
                    a.FillRectangle(cache, inner);
                    var textBounds = new Rectangle(inner.X + 2 + userCellPadding.Left, inner.Y, inner.Width - 4 - userCellPadding.Horizontal, inner.Height);
                    a.DrawString(cache, e.DisplayText, textBounds);
                }
                DrawLines(g, bounds);
            }
            return true;
        }

        void DrawLines(Graphics g, Rectangle bounds)
        {
            if (OptionsView.ShowHorizontalLines != DefaultBoolean.False)
                using (var p = new Pen(Appearance.HorzLine.BackColor.IsEmpty ? SystemColors.ControlLight : Appearance.HorzLine.BackColor)) g.DrawLine(p, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            if (OptionsView.ShowVerticalLines != DefaultBoolean.False)
                using (var p = new Pen(Appearance.VertLine.BackColor.IsEmpty ? SystemColors.ControlLight : Appearance.VertLine.BackColor)) g.DrawLine(p, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
        }

        internal override bool PaintHeader(Graphics g, Rectangle bounds, GridColumn column)
        {
            var a = new AppearanceObject();
            a.Assign(Appearance.HeaderPanel);
            if (column.AppearanceHeader.Options.UseFont) a.Font = column.AppearanceHeader.Font;
            if (!column.AppearanceHeader.ForeColor.IsEmpty) a.ForeColor = column.AppearanceHeader.ForeColor;
            if (!column.AppearanceHeader.BackColor.IsEmpty) a.BackColor = column.AppearanceHeader.BackColor;
            a.TextOptions.Assign(column.AppearanceHeader.TextOptions);
            if (a.BackColor.IsEmpty) a.BackColor = SystemColors.Control;
            if (a.ForeColor.IsEmpty) a.ForeColor = SystemColors.ControlText;
            using (var cache = new GraphicsCache(g))
            {
                a.FillRectangle(cache, bounds);
                g.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                string text = column.OptionsColumn.ShowCaption ? column.GetCaption() : "";
                if (column.SortOrder == ColumnSortOrder.Ascending) text += " \u25B4"; else if (column.SortOrder == ColumnSortOrder.Descending) text += " \u25BE";
                a.DrawString(cache, text, new Rectangle(bounds.X + 3, bounds.Y, bounds.Width - 6, bounds.Height));
            }
            return true;
        }

        internal override int CalcRowHeightCore(int rowHandle, int height)
        {
            if (CalcRowHeight == null) return RowHeight > 0 ? RowHeight : height;
            var e = new RowHeightEventArgs(rowHandle, RowHeight > 0 ? RowHeight : height);
            CalcRowHeight(this, e);
            return e.RowHeight;
        }

        internal override void OnGridCellClick(int rowHandle, GridColumn column, MouseButtons button, int clicks, Point location)
        {
            var me = new MouseEventArgs(button, clicks, location.X, location.Y, 0);
            if (column != null) RowCellClick?.Invoke(this, new RowCellClickEventArgs(me, rowHandle, column, GetRowCellValue(rowHandle, column)));
            RowClick?.Invoke(this, new RowClickEventArgs(me, rowHandle) { HitInfo = CalcGridHitInfo(location) });
            // A click on an editable cell with a button editor (not a popup) opens it, as pressing its button.
            var edit = column?.ColumnEdit as RepositoryItemButtonEdit;
            if (edit != null && !(edit is RepositoryItemPopupBase) && OptionsBehavior.Editable && !column.OptionsColumn.ReadOnly)
            {
                FocusedColumn = column;
                if (RaiseShowingEditor())
                {
                    edit.RaiseClick(this);
                    edit.RaiseButtonClick(this, edit.Buttons.Count > 0 ? edit.Buttons[0] : null);
                }
            }
            // A click on an editable check-edit cell toggles it through an in-place CheckEdit, the sender of the item's EditValueChanged.
            var check = column?.ColumnEdit as RepositoryItemCheckEdit;
            if (check != null && OptionsBehavior.Editable && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly && RaiseShowingEditor())
            {
                var editor = new XtraEditors.CheckEdit { Checked = !Equals(GetRowCellValue(rowHandle, column), check.ValueChecked) };
                check.RaiseEditValueChanged(editor);
                SetRowCellValue(rowHandle, column, editor.Checked ? check.ValueChecked : check.ValueUnchecked);
            }
        }

        internal override void OnGridHeaderClick(GridColumn column)
        {
            if (column == null || column.OptionsColumn.AllowSort == DefaultBoolean.False || !OptionsCustomization.AllowSort) return;
            var order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            // Each header click replaces all sorting with this one column and flips its direction,
            // so a new column always starts ascending; DevExpress also lets Shift+click add a
            // column to the sort and Ctrl+click clear it.
            SortInfo.ClearAndAddRange(new[] { new GridColumnSortInfo(column, order) });
        }

        internal override void ShowMenu(Point location)
        {
            var hit = CalcGridHitInfo(location);
            var type = hit.InColumnPanel ? GridMenuType.Column : hit.InRow ? GridMenuType.Row : GridMenuType.User;
            var menu = new GridViewMenu(this);
            if (type == GridMenuType.Column && OptionsMenu.EnableColumnMenu && hit.Column != null)
            {
                var col = hit.Column;
                // The column menu here holds only sort ascending, sort descending and best fit,
                // fewer items than DevExpress's column menu, which also offers grouping, hiding
                // and filter commands.
                menu.Items.Add(new DXMenuItem(Localization.GridLocalizer.Active.GetLocalizedString(Localization.GridStringId.MenuColumnSortAscending), (s, e) => SortInfo.ClearAndAddRange(new[] { new GridColumnSortInfo(col, ColumnSortOrder.Ascending) })) { Tag = Localization.GridStringId.MenuColumnSortAscending });
                menu.Items.Add(new DXMenuItem(Localization.GridLocalizer.Active.GetLocalizedString(Localization.GridStringId.MenuColumnSortDescending), (s, e) => SortInfo.ClearAndAddRange(new[] { new GridColumnSortInfo(col, ColumnSortOrder.Descending) })) { Tag = Localization.GridStringId.MenuColumnSortDescending });
                menu.Items.Add(new DXMenuItem(Localization.GridLocalizer.Active.GetLocalizedString(Localization.GridStringId.MenuColumnBestFit), (s, e) => col.BestFit()) { Tag = Localization.GridStringId.MenuColumnBestFit, BeginGroup = true });
            }
            var args = new PopupMenuShowingEventArgs(type, type == GridMenuType.Column ? menu : null, hit, location);
            PopupMenuShowing?.Invoke(this, args);
            if (args.Allow && args.Menu != null && args.Menu.Items.Count > 0 && GridControl != null) args.Menu.Show(GridControl.Grid, location);
        }

        // ---- hit test ----
        internal GridHitInfo CalcGridHitInfo(Point pt)
        {
            var hit = CreateHitInfo();
            hit.HitPoint = pt;
            var grid = GridControl?.Grid;
            if (grid == null) return hit;
            var ht = grid.HitTest(pt.X, pt.Y);
            hit.RowHandle = ht.RowIndex >= 0 ? ht.RowIndex : GridControl.InvalidRowHandle;
            hit.Column = grid.ColumnAt(ht.ColumnIndex);
            switch (ht.Type)
            {
                case DataGridViewHitTestType.Cell: hit.HitTest = GridHitTest.RowCell; break;
                case DataGridViewHitTestType.ColumnHeader: hit.HitTest = GridHitTest.Column; break;
                case DataGridViewHitTestType.RowHeader: hit.HitTest = GridHitTest.RowIndicator; break;
                case DataGridViewHitTestType.TopLeftHeader: hit.HitTest = GridHitTest.ColumnPanel; break;
                case DataGridViewHitTestType.HorizontalScrollBar: hit.HitTest = GridHitTest.HScrollBar; break;
                case DataGridViewHitTestType.VerticalScrollBar: hit.HitTest = GridHitTest.VScrollBar; break;
                default: hit.HitTest = GridHitTest.EmptyRow; break;
            }
            if (hit.HitTest == GridHitTest.Column && ht.ColumnIndex >= 0)
            {
                var r = grid.GetCellDisplayRectangle(ht.ColumnIndex, -1, false);
                if (pt.X >= r.Right - 3) hit.HitTest = GridHitTest.ColumnEdge;
            }
            return hit;
        }

        protected virtual GridHitInfo CreateHitInfo() { return new GridHitInfo(); }
        public GridHitInfo CalcHitInfo(Point pt) { return CalcGridHitInfo(pt); }
        public GridHitInfo CalcHitInfo(int x, int y) { return CalcGridHitInfo(new Point(x, y)); }

        // ---- groups and details (the stand-in shows no groups or detail views) ----
        public void ExpandGroupRow(int rowHandle) { }
        public void ExpandGroupRow(int rowHandle, bool recursive) { }
        public void CollapseGroupRow(int rowHandle) { }
        public void CollapseGroupRow(int rowHandle, bool recursive) { }
        public bool GetRowExpanded(int rowHandle) { return false; }
        public void SetRowExpanded(int rowHandle, bool expanded) { }
        public void SetRowExpanded(int rowHandle, bool expanded, bool recursive) { }
        public bool IsMasterRow(int rowHandle) { return false; }
        public bool GetMasterRowExpanded(int rowHandle) { return false; }
        public void ExpandMasterRow(int rowHandle) { }
        public object GetGroupRowValue(int rowHandle) { return null; }
        public object GetGroupRowValue(int rowHandle, GridColumn column) { return null; }
        public bool CanDragColumn(GridColumn column) { return column != null && column.OptionsColumn.AllowMove && OptionsCustomization.AllowColumnMoving; }
        protected void RaiseFilterEditorCreated(FilterControlEventArgs e) { FilterEditorCreated?.Invoke(this, e); }
        /// <summary>An editable column whose editor takes typed text (a text or spin editor) is typed into in place.</summary>
        internal bool CanTypeInto(GridColumn column)
        {
            var edit = column.ColumnEdit;
            return OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly
                && edit is RepositoryItemTextEdit && (!(edit is RepositoryItemButtonEdit) || edit is RepositoryItemSpinEdit);
        }

        internal bool BeginTyping() { if (!RaiseShowingEditor()) return false; RaiseShownEditor(); return true; }

        /// <summary>The typed text is the editor's new value, which its EditValueChanging may refuse; else it goes into the row.</summary>
        internal void PostTypedValue(int rowHandle, GridColumn column, object text)
        {
            var e = new ChangingEventArgs(GetRowCellValue(rowHandle, column), text);
            column.ColumnEdit.RaiseEditValueChanging(column.ColumnEdit, e);
            var type = GetFieldType(column.FieldName);
            if (e.Cancel || type == null) return;
            try { SetRowCellValue(rowHandle, column, string.IsNullOrWhiteSpace(Convert.ToString(e.NewValue)) ? null : Convert.ChangeType(e.NewValue, Nullable.GetUnderlyingType(type) ?? type)); }
            catch (FormatException) { }
        }

        protected bool RaiseShowingEditor() { var e = new CancelEventArgs(); ShowingEditor?.Invoke(this, e); return !e.Cancel; }
        /// <summary>
        /// ColumnFilterChanged is raised here whenever an editor is shown, unlike DevExpress, which
        /// raises it when a column filter changes.
        /// </summary>
        protected void RaiseShownEditor() { ShownEditor?.Invoke(this, EventArgs.Empty); ColumnFilterChanged?.Invoke(this, EventArgs.Empty); }
        protected void RaiseCustomDrawGroupRow(RowObjectCustomDrawEventArgs e) { CustomDrawGroupRow?.Invoke(this, e); }

        /// <summary>
        /// The options argument is ignored, and only each column's name, field name, visible index,
        /// width and sort order are written, in this stub's own XML; DevExpress's layout follows
        /// the options and also stores view settings.
        /// </summary>
        public override void SaveLayoutToStream(Stream stream, OptionsLayoutBase options)
        {
            var doc = new System.Xml.Linq.XElement("Layout",
                Columns.Select(c => new System.Xml.Linq.XElement("Column",
                    new System.Xml.Linq.XAttribute("Name", c.Name ?? ""), new System.Xml.Linq.XAttribute("FieldName", c.FieldName ?? ""),
                    new System.Xml.Linq.XAttribute("VisibleIndex", c.VisibleIndex), new System.Xml.Linq.XAttribute("Width", c.Width),
                    new System.Xml.Linq.XAttribute("SortOrder", c.SortOrder))));
            doc.Save(stream);
        }

        /// <summary>
        /// The options argument is ignored here too, and only columns found by SavedColumn take the
        /// stored visible index, width and sort order; elements with no match are skipped.
        /// </summary>
        public override void RestoreLayoutFromStream(Stream stream, OptionsLayoutBase options)
        {
            System.Xml.Linq.XElement doc;
            try { doc = System.Xml.Linq.XElement.Load(stream); } catch (System.Xml.XmlException) { return; }
            BeginUpdate();
            try
            {
                foreach (var e in doc.Elements("Column"))
                {
                    var col = SavedColumn(e);
                    if (col == null) continue;
                    col.VisibleIndex = (int?)e.Attribute("VisibleIndex") ?? col.VisibleIndex;
                    col.Width = (int?)e.Attribute("Width") ?? col.Width;
                    if (Enum.TryParse((string)e.Attribute("SortOrder"), out ColumnSortOrder so)) col.SortOrder = so;
                }
            }
            finally { EndUpdate(); }
        }

        // A saved column by its name, or by its field name when it has none (columns added by field name have none).
        internal GridColumn SavedColumn(System.Xml.Linq.XElement e) { return Columns.FirstOrDefault(c => c.Name != "" && c.Name == (string)e.Attribute("Name")) ?? Columns.ColumnByFieldName((string)e.Attribute("FieldName")); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Base.ViewInfo;
    using DevExpress.XtraGrid.Columns;

    public enum GridHitTest { None, Column, ColumnEdge, ColumnButton, ColumnPanel, ColumnFilterButton, RowIndicator, RowCell, Row, RowEdge, EmptyRow, GroupPanel, GroupPanelColumn, FilterPanel, HScrollBar, VScrollBar, RowPreview, Footer, RowFooter, Band, BandEdge, BandPanel, BandPanelRow }

    /// <summary>What lies under a point of the grid.</summary>
    public class GridHitInfo
    {
        public Point HitPoint { get; set; }
        public GridHitTest HitTest { get; set; }
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; set; }
        public bool InRow { get { return HitTest == GridHitTest.RowCell || HitTest == GridHitTest.Row || HitTest == GridHitTest.RowIndicator || HitTest == GridHitTest.RowEdge; } }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
        public bool InColumn { get { return HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnEdge; } }
        public bool InColumnPanel { get { return InColumn || HitTest == GridHitTest.ColumnPanel || HitTest == GridHitTest.ColumnButton || HitTest == GridHitTest.ColumnFilterButton; } }
        public bool InGroupColumn { get { return HitTest == GridHitTest.GroupPanelColumn; } }
        public bool InGroupPanel { get { return HitTest == GridHitTest.GroupPanel || HitTest == GridHitTest.GroupPanelColumn; } }
        public bool InFilterPanel { get { return HitTest == GridHitTest.FilterPanel; } }
    }

    public class GridCellInfo
    {
        public GridCellInfo(GridColumn column, int rowHandle, Rectangle bounds) { Column = column; RowHandle = rowHandle; Bounds = bounds; }
        public GridColumn Column { get; }
        public int RowHandle { get; }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class GridRowInfo
    {
        public GridRowInfo(int rowHandle, Rectangle bounds) { RowHandle = rowHandle; Bounds = bounds; }
        public int RowHandle { get; }
        public Rectangle Bounds { get; }
        public bool IsGroupRow { get { return false; } }
    }

    public class GridDataRowInfo : GridRowInfo
    {
        public GridDataRowInfo(int rowHandle, Rectangle bounds) : base(rowHandle, bounds) { }
    }

    /// <summary>Layout of a grid view, read from the DataGridView that shows it. No drawing of its own.</summary>
    public class GridViewInfo : ColumnViewInfo
    {
        public GridViewInfo(GridView view) : base(view) { }
        public new GridView View { get { return (GridView)base.View; } }
        DataGridView Grid { get { return View.GridControl?.Grid; } }

        public List<GridRowInfo> RowsInfo
        {
            get
            {
                var list = new List<GridRowInfo>();
                var g = Grid;
                if (g == null) return list;
                int first = ((GridDataView)g).TopRow;
                for (int i = first; i < g.RowCount; i++)
                {
                    var r = g.GetRowDisplayRectangle(i, false);
                    if (r.IsEmpty) break;
                    list.Add(new GridDataRowInfo(i, r));
                }
                return list;
            }
        }

        public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column)
        {
            var g = Grid;
            if (g == null || rowHandle < 0 || rowHandle >= g.RowCount) return null;
            int ci = View.GridControl.Grid.IndexOf(column);
            if (ci < 0) return null;
            var r = g.GetCellDisplayRectangle(ci, rowHandle, false);
            return r.IsEmpty ? null : new GridCellInfo(column, rowHandle, r);
        }

        public GridCellInfo GetGridCellInfo(GridHitInfo hit) { return hit == null ? null : GetGridCellInfo(hit.RowHandle, hit.Column); }

        public int ColumnRowHeight { get { var g = Grid; return g == null ? 20 : g.ColumnHeadersHeight; } }
        protected virtual int CalcMinRowHeight() { var g = Grid; return g == null ? 16 : g.RowTemplate.Height; }
        protected virtual int CalcMinColumnRowHeight(int headerHeight) { return headerHeight; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    /// <summary>Mouse/keyboard handler of a grid view; the project subclasses it. The stand-in's DataGridView does the handling.</summary>
    public class BaseGridHandler
    {
        public BaseGridHandler(GridView view) { View = view; }
        public GridView View { get; }
        public GridHitInfo DownPointHitInfo { get; protected set; } = new GridHitInfo();
        protected virtual object CanStartDragObject(GridHitInfo hi, Point offs) { return null; }
        public virtual bool OnMouseDown(MouseEventArgs e) { DownPointHitInfo = View.CalcHitInfo(e.Location); return false; }
        public virtual bool OnMouseMove(MouseEventArgs e) { return false; }
        public virtual bool OnMouseUp(MouseEventArgs e) { return false; }
    }

    public class GridHandler : BaseGridHandler
    {
        public GridHandler(GridView view) : base(view) { }
    }

    /// <summary>Painter of a grid view: sizing state only (no drawing of its own).</summary>
    public class GridPainter
    {
        public GridPainter(GridView view) { View = view; }
        public GridView View { get; }
        public int StartSizerPos { get; set; }
        public int CurrentSizerPos { get; set; }
        public object ReSizingObject { get; set; }
        public void StartSizing(object obj, int pos) { ReSizingObject = obj; StartSizerPos = CurrentSizerPos = pos; }
        public void StopSizing() { ReSizingObject = null; StartSizerPos = CurrentSizerPos = 0; }
    }
}
