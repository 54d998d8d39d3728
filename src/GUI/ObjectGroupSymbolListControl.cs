/*
 * Lists, in one grid tab, every financial instrument whose object type falls in the given object
 * group, and narrows the list by market and search text. The constructor builds the table columns
 * (most inherited from InstrumentsTabControl), the grid, the filter strip and the buttons, then
 * subscribes to symbol-list changes and calls ReFill. ReFill rebuilds the table from
 * DataStorageShared.FinInstruments through AddRow, which indexes each row by instrument id in
 * _idFiRowIndex and feeds the market combo. ApplyOptionChanged turns the combo and the search box
 * into the grid's filter criteria. Dispose drops the subscription and frees the table.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// Picker tab of one object group (shares, bonds, options, ...), built as the index tab
    /// (IndexSymbolListControl): one row per instrument whose object's type belongs to the group,
    /// filtered by market and search text; OK (or a double click) chooses the selected rows.
    /// </summary>
    public class ObjectGroupSymbolListControl : InstrumentsTabControl
    {
        private readonly ObjectGroup _objectGroup;
        /// <summary>
        /// Created with the control; the constructor gives it a GridView and binds it to
        /// _dataTable.
        /// </summary>
        private readonly GridControl _symbolsGrid = new GridControl { Dock = DockStyle.Fill };
        /// <summary>
        /// The four columns owned here; the id, status, type, in-list and idea columns come from
        /// the base class.
        /// </summary>
        private readonly DataColumn _issueDataColumn = new DataColumn("issue", typeof(string));
        private readonly DataColumn _marketDataColumn = new DataColumn("market", typeof(string));
        private readonly DataColumn _descriptionDataColumn = new DataColumn("description", typeof(string));
        private readonly DataColumn _shortTypeDataColumn = new DataColumn("shortType", typeof(string));

        public ObjectGroupSymbolListControl(InstrumentsControl parentControl, ObjectGroup objectGroup)
            : base(parentControl)
        {
            _objectGroup = objectGroup;
            // This sets the DataTable's column order; the grid's visible order comes from the
            // caption list below.
            _dataTable.Columns.AddRange(new[] { _idDataColumn, _issueDataColumn, _marketDataColumn, _descriptionDataColumn, _shortTypeDataColumn,
                _statusDataColumn, _enumTypeDataColumn, _isInCurrentListDataColumn, _ideaDataColumn });
            SymbolGridView = new GridView(_symbolsGrid);
            _symbolsGrid.MainView = SymbolGridView;
            SymbolGridView.OptionsBehavior.Editable = false;
            SymbolGridView.OptionsSelection.MultiSelect = true;
            SymbolGridView.OptionsView.ShowGroupPanel = false;
            // index gives each captioned column its visible position in list order: instrument 0,
            // name 1, market 2, type 3, in-list 4.
            int index = 0;
            foreach (var column in new[] { Tuple.Create(_issueDataColumn, "Инструмент"), Tuple.Create(_descriptionDataColumn, "Наименование"),
                         Tuple.Create(_marketDataColumn, "Рынок"), Tuple.Create(_shortTypeDataColumn, "Тип"), Tuple.Create(_isInCurrentListDataColumn, "В списке") })
                SymbolGridView.Columns.Add(new GridColumn { FieldName = column.Item1.ColumnName, Caption = column.Item2, Visible = true, VisibleIndex = index++ });
            // Kept by the base class so it can mark the rows already in the current list.
            IsInCurrentListColumn = SymbolGridView.Columns[_isInCurrentListDataColumn.ColumnName];
            SymbolGridView.Columns[_issueDataColumn.ColumnName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            _symbolsGrid.DataSource = _dataTable;
            // A double click on the grid acts like the OK button.
            _symbolsGrid.DoubleClick += okButton_Click;

            SearchEdit = new TextEdit { Dock = DockStyle.Fill };
            SearchEdit.EditValueChanged += async (s, e) => await SearchEditValueChanged(s, e);
            MarketCombo = new ComboBoxEdit { Dock = DockStyle.Right, Width = 180 };
            // Every change of market refilters at once.
            MarketCombo.SelectedIndexChanged += (s, e) => ApplyOptionChanged();
            var filterPanel = new Panel { Dock = DockStyle.Top, Height = 26, Padding = new Padding(3) };
            filterPanel.Controls.Add(SearchEdit);
            filterPanel.Controls.Add(new LabelControl { Text = "Поиск:", Dock = DockStyle.Left, AutoSize = true });
            filterPanel.Controls.Add(MarketCombo);
            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30, FlowDirection = FlowDirection.RightToLeft };
            var okButton = new SimpleButton { Text = "OK", Width = 90 };
            okButton.Click += okButton_Click;
            var addAllButton = new SimpleButton { Text = "Добавить все", Width = 110 };
            addAllButton.Click += AddAllButton_Click;
            var deleteAllButton = new SimpleButton { Text = "Удалить все", Width = 110 };
            deleteAllButton.Click += DeleteAllButton_Click;
            buttonPanel.Controls.AddRange(new Control[] { okButton, addAllButton, deleteAllButton });
            Controls.Add(_symbolsGrid);
            Controls.Add(filterPanel);
            Controls.Add(buttonPanel);

            // Subscribed here and removed in Dispose. ReFill runs last, once every control exists,
            // because it fills the market combo and the in-list column.
            _parentControl.SymbolLists.Changed += OnSymbolListChanged;
            ReFill();
        }

        protected override ObjectGroup ObjectGroup => _objectGroup;

        /// <summary>
        /// The rows of the group's instruments that the dictionaries hold now.
        /// </summary>
        protected override void ReFill()
        {
            // BeginLoadData suspends notifications while the table is cleared and refilled.
            // _idFiRowIndex is cleared in the same step, so it never points at removed rows.
            _dataTable.BeginLoadData();
            _dataTable.Clear();
            _idFiRowIndex.Clear();
            // The cast needs the store to be a ConcurrentDictionary. Its Keys property returns a
            // snapshot, so instruments added meanwhile don't break the loop.
            foreach (int id in ((ConcurrentDictionary<int, FinInstrumentEntity>)DataStorageShared.FinInstruments).Keys)
                AddRow(id);
            _dataTable.EndLoadData();
            // Both run after EndLoadData, so they see the full table.
            FillMarketCombo(true);
            UpdateInSymbolListColumn();
        }

        private void AddRow(int id)
        {
            var finInstrument = DataStorageShared.FinInstruments[id];
            // Each lookup tolerates a missing link: no instrument, object or object type means no
            // row.
            var obj = finInstrument == null ? null : DataStorageShared.GetObjectsByIdObject(finInstrument.IdObject);
            var objType = obj == null ? null : DataStorageShared.ObjectTypes[obj.IdObjectType];
            // Instruments of other groups are skipped, and an id already indexed is never added
            // twice.
            if (objType == null || objType.IdObjectGroup != _objectGroup || _idFiRowIndex.ContainsKey(id))
                return;
            var board = DataStorageShared.MarketBoards[finInstrument.IdMarketBoard];
            // An unknown board gives an empty market name, and that name still reaches the combo
            // through AddMarketItem.
            string market = board == null ? "" : board.NameMarketBoard;
            var row = _dataTable.NewRow();
            row[_idDataColumn] = id;
            row[_issueDataColumn] = obj.SymbolObject;
            row[_marketDataColumn] = market;
            row[_descriptionDataColumn] = obj.NameObject;
            row[_shortTypeDataColumn] = objType.ShortNameObjectType;
            // Any non-zero Expired value marks the row's status true.
            row[_statusDataColumn] = obj.Expired != 0;
            row[_enumTypeDataColumn] = (int)obj.IdObjectType;
            row[_isInCurrentListDataColumn] = false;
            row[_ideaDataColumn] = false;
            _dataTable.Rows.Add(row);
            // The index entry is added together with the row, so the two stay in step until ReFill
            // clears both.
            _idFiRowIndex.Add(id, row);
            AddMarketItem(market, true);
        }

        protected override void ResetFilter()
        {
            // Item 0 is the one ApplyOptionChanged treats as no market filter.
            SearchEdit.Text = null;
            MarketCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Rows of the market chosen whose code or name holds the search text.
        /// </summary>
        protected override void ApplyOptionChanged()
        {
            var filters = new List<CriteriaOperator>();
            // Index 0 means all markets; any higher index filters on the combo text exactly.
            if (MarketCombo.SelectedIndex > 0)
                filters.Add(new BinaryOperator(_marketDataColumn.ColumnName, MarketCombo.Text, BinaryOperatorType.Equal));
            // The text is upper-cased once and compared with Upper() of each column, so the search
            // ignores case. For example, "sber" becomes "SBER" and matches a name containing
            // "Sber".
            string text = (SearchEdit.Text ?? "").Trim().ToUpperInvariant();
            if (text.Length > 0)
                filters.Add(CriteriaOperator.Or(new[] { _issueDataColumn, _descriptionDataColumn }
                    .Select(c => (CriteriaOperator)new FunctionOperator(FunctionOperatorType.Contains,
                        new FunctionOperator(FunctionOperatorType.Upper, new OperandProperty(c.ColumnName)), new OperandValue(text)))
                    .Concat(SearchInstrumentResult.Select(x => new BinaryOperator(_idDataColumn.ColumnName, x, BinaryOperatorType.Equal)))));
            // Conditions are ANDed: with market X and text AB, a row must be on X and match AB.
            // With no conditions at all, the filter is removed.
            SymbolGridView.ActiveFilterCriteria = filters.Count == 0 ? null : CriteriaOperator.And(filters);
        }

        protected override void Dispose(bool disposing)
        {
            // Removed whether or not disposing is true; the table is freed only when it is.
            _parentControl.SymbolLists.Changed -= OnSymbolListChanged;
            if (disposing)
                _dataTable.Dispose();
            base.Dispose(disposing);
        }
    }
}
