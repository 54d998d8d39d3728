/*
 * Lists index instruments in a DevExpress grid and lets the user filter them and pick them for a
 * symbol list. AddRow reads instrument ids from the shared data storage and follows each id
 * through its object, object type and object group. Only index instruments on the three boards in
 * _boards become rows in the inherited _dataTable. Each row is also recorded in _idFiRowIndex by
 * id and in _typeRows by type name, and RemoveRow and ReFill update all three together.
 * ApplyOptionChanged turns the market combo, the kind and archive check boxes and the search text
 * into one AND criteria on the grid view. The focused row drives the description label under the
 * grid.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Core;
using TA;

namespace GUI
{
    /// <summary>
    /// Index picker tab. Rows come only from instruments on the three index boards in _boards whose
    /// object group is Index. The grid is filtered by market, index kind, archive status and search
    /// text.
    /// </summary>
    public class IndexSymbolListControl : InstrumentsTabControl
    {
        /// <summary>
        /// Designer controls. InitializeComponent creates, lays out and wires all of them, so they
        /// stay null until it has run.
        /// </summary>
        private GridControl _symbolsGrid;
        private GridView symbolsGridView;
        private GridColumn _numberColumn;
        private GridColumn _ideaColumn;
        private GridColumn _issueColumn;
        private GridColumn _marketColumn;
        private GridColumn _expirationColumn;
        private GridColumn _descriptionColumn;
        private GridColumn _statusColumn;
        private IContainer components;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private GridColumn _typeColumn;
        private GridColumn _idColumn;
        private GridColumn _shortTypeColumn;
        private LabelControl _descriptionLabel;
        private GridColumn _strikeColumn;
        private GridColumn _exclusiveChoiseColumn;
        private SimpleButton okButton;
        private SimpleButton addAllButton;
        private SimpleButton deleteAllButton;
        private GridColumn _lotSizeColumn;
        private GridColumn _isInCurrentListColumn;
        private GridColumn _enumTypeColumn;
        private GridColumn _enumModeColumn;
        private CheckEdit _filterFondIndexCheck;
        private CheckEdit _filterGoodsIndexСheck;
        private CheckEdit _filterCurrencyIndexCheck;
        private CheckEdit _filterMacroIndicatorsCheck;
        private RepositoryItemCheckEdit _isInCurrentListСheck;
        private RepositoryItemSpinEdit _lotSizeSpinEdit;
        private RepositoryItemButtonEdit _chooseSymbolButton;
        private SimpleButton _clearFilterButton;
        private CheckEdit _filterArchiveCheck;
        private ComboBoxEdit _marketCombo;
        private TextEdit _searchEdit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;

        /// <summary>
        /// Table columns the grid binds to through each GridColumn.FieldName, so a column name here
        /// must match the FieldName set in InitializeComponent. The id, status, in-list, enum type
        /// and idea columns are not declared in this class.
        /// </summary>
        private readonly DataColumn _numberDataColumn = new DataColumn("number", typeof(int));
        private readonly DataColumn _issueDataColumn = new DataColumn("issue", typeof(string));
        private readonly DataColumn _marketDataColumn = new DataColumn("market", typeof(string));
        /// <summary>
        /// AddRow never writes this column, so every row holds DBNull here.
        /// </summary>
        private readonly DataColumn _expirationDataColumn = new DataColumn("expiration", typeof(DateTime)) { AllowDBNull = true };
        private readonly DataColumn _descriptionDataColumn = new DataColumn("description", typeof(string));
        private readonly DataColumn _descCodeDataColumn = new DataColumn("desccodeobject", typeof(string));
        private readonly DataColumn _shortTypeDataColumn = new DataColumn("shortType", typeof(string));
        /// <summary>
        /// AddRow never writes strike or lot size, so these cells stay DBNull as well.
        /// </summary>
        private readonly DataColumn _strikeDataColumn = new DataColumn("strike", typeof(double));
        private readonly DataColumn _lotSizeDataColumn = new DataColumn("lotSize", typeof(int));

        private readonly SymbolLists _symbolLists;

        /// <summary>
        /// Groups rows under the full object type name. RemoveRow drops a row from it by the row
        /// alone, so the type name is not needed at removal.
        /// </summary>
        private readonly ParentChildDictionary<string, DataRow> _typeRows =
            new ParentChildDictionary<string, DataRow>();

        /// <summary>
        /// AddRow skips any instrument whose board type is not one of these three.
        /// </summary>
        private readonly HashSet<MarketBoardType> _boards = new HashSet<MarketBoardType>(new[]
        {
            MarketBoardType.FobooStocksIndexes,
            MarketBoardType.FobooCommoditiesIndexes,
            MarketBoardType.FobooEconomicIndexes
        });

        /// <summary>
        /// Builds the grid and its table schema, binds them, subscribes to symbol list changes and
        /// loads every instrument currently in shared storage.
        /// </summary>
        public IndexSymbolListControl(InstrumentsControl parentControl, SymbolLists symbolLists)
            : base(parentControl)
        {
            // This call must run first because it creates the controls that the lines below hand
            // to the base class and bind to data.
            InitializeComponent();

            // Hands the designer controls to base class properties so that shared logic can reach
            // this tab's grid, columns, search box and market combo.
            SymbolGridView = symbolsGridView;
            ExclusiveChoiseColumn = _exclusiveChoiseColumn;
            IsInCurrentListColumn = _isInCurrentListColumn;
            SearchEdit = _searchEdit;
            MarketCombo = _marketCombo;

            // The id column is added first, then the columns of this class together with the
            // inherited status, in-list, enum type and idea columns.
            _dataTable.Columns.Add(_idDataColumn);
            _dataTable.Columns.Add(_numberDataColumn);
            _dataTable.Columns.Add(_issueDataColumn);
            _dataTable.Columns.Add(_marketDataColumn);
            _dataTable.Columns.Add(_expirationDataColumn);
            _dataTable.Columns.Add(_descriptionDataColumn);
            _dataTable.Columns.Add(_descCodeDataColumn);
            _dataTable.Columns.Add(_statusDataColumn);
            _dataTable.Columns.Add(_shortTypeDataColumn);
            _dataTable.Columns.Add(_strikeDataColumn);
            _dataTable.Columns.Add(_lotSizeDataColumn);
            _dataTable.Columns.Add(_isInCurrentListDataColumn);
            _dataTable.Columns.Add(_enumTypeDataColumn);
            _dataTable.Columns.Add(_ideaDataColumn);
            // The data source is bound only after all data columns are added, so the grid sees the
            // full schema.
            _symbolsGrid.DataSource = _dataTable;

            _symbolLists = symbolLists;
            // The grid is shown sorted by ticker, so the number column does not set the on-screen
            // order.
            _issueColumn.SortOrder = ColumnSortOrder.Ascending;
            // This subscription lasts as long as the control, and Dispose removes it.
            _symbolLists.Changed += OnSymbolListChanged;

            // The shared instrument store is cast to ConcurrentDictionary to enumerate its keys.
            // If the store is of another type, this cast throws.
            Fill(((ConcurrentDictionary<int, FinInstrumentEntity>)DataStorageShared.FinInstruments).Keys, null);
        }

        /// <summary>
        /// The handler is async void because it is an event handler. It fires only after the 700 ms
        /// buffered delay set on the search box.
        /// </summary>
        private async void OnSearchEditValueChanged(object sender, EventArgs e)
        {
            await SearchEditValueChanged(sender, e);
        }

        private void OnFilterOptionChanged(object sender, EventArgs e)
        {
            ApplyOptionChanged();
        }

        /// <summary>
        /// Restores the defaults. The market combo goes back to all markets, every index kind is
        /// shown and archived rows are hidden.
        /// </summary>
        protected override void ResetFilter()
        {
            // Each assignment raises its control's change event, so the filter is rebuilt several
            // times during a reset.
            _searchEdit.Text = null;
            _marketCombo.SelectedIndex = 0;
            _filterFondIndexCheck.Checked = true;
            _filterGoodsIndexСheck.Checked = true;
            _filterCurrencyIndexCheck.Checked = true;
            _filterMacroIndicatorsCheck.Checked = true;
            _filterArchiveCheck.Checked = false;
        }

        /// <summary>
        /// Counts every row in the table, including rows that the active grid filter hides.
        /// </summary>
        public int SymbolCount => _dataTable.Rows.Count;

        public string SymbolSearchHint
        {
            get => _searchEdit.Text;
            set
            {
                // The text is emptied first so that assigning a value equal to the current text
                // still raises a change and reruns the search. The market is reset so the hint
                // searches across all markets.
                _marketCombo.SelectedIndex = 0;
                _searchEdit.Text = string.Empty;
                _searchEdit.Text = value;
            }
        }

        /// <summary>
        /// Looks the id up through instrument, object, object type and object group. If any link is
        /// missing, it returns without adding a row.
        /// </summary>
        private void AddRow(int id)
        {
            // An id already in the table is skipped, so Fill can be called again with overlapping
            // ids without creating duplicate rows.
            if (_idFiRowIndex.ContainsKey(id))
            {
                return;
            }

            // A null result at any lookup in this chain ends the method, and the id is not
            // recorded in any index.
            var finInstrument = DataStorageShared.FinInstruments[id];
            if (finInstrument == null || !_boards.Contains(finInstrument.IdMarketBoard))
            {
                return;
            }

            var obj = DataStorageShared.GetObjectsByIdObject(finInstrument.IdObject);
            if (obj == null)
            {
                return;
            }

            var objType = DataStorageShared.ObjectTypes[obj.IdObjectType];
            if (objType == null)
            {
                return;
            }

            var objGr = DataStorageShared.ObjectGroups[objType.IdObjectGroup];
            if (objGr == null)
            {
                return;
            }

            // Only the Indexes group adds a row. Ids of other groups leave nothing behind, so a
            // later Fill checks them again.
            switch (objGr.IdObjectGroup)
            {
                case ObjectGroup.Indexes:
                    {
                        var board = DataStorageShared.MarketBoards[finInstrument.IdMarketBoard];
                        // Rows whose board is missing or has board type 0 are not shown.
                        if (board == null || board.IdBoardType == 0)
                        {
                            return;
                        }

                        DataRow newRow = _dataTable.NewRow();
                        // The board name is both the market cell and the value that the market
                        // filter compares with the combo text.
                        string market = board.NameMarketBoard;
                        // Row numbers are spaced by ten from the row count at insert time. For
                        // example, the third row added to an empty table gets 20.
                        int number = _dataTable.Rows.Count * 10;
                        newRow[_idDataColumn] = id;
                        newRow[_numberDataColumn] = number;
                        newRow[_issueDataColumn] = obj.SymbolObject;
                        newRow[_marketDataColumn] = market;
                        newRow[_enumTypeDataColumn] = obj.IdObjectType;
                        // Whether the board type equals 2 is passed to AddMarketItem along with
                        // the market name. The name also becomes an entry in the market combo.
                        AddMarketItem(market, board.IdBoardType == 2);
                        newRow[_descriptionDataColumn] = obj.NameObject;
                        newRow[_descCodeDataColumn] = obj.DescObject;
                        // Status is true for any nonzero Expired value. The archive filter matches
                        // on it.
                        newRow[_statusDataColumn] = obj.Expired != 0;
                        newRow[_shortTypeDataColumn] = objType.ShortNameObjectType;

                        // The row joins the table before the two indexes. The ContainsKey check at
                        // the top keeps the same id from being indexed twice.
                        _dataTable.Rows.Add(newRow);

                        _idFiRowIndex.Add(id, newRow);
                        // Rows are indexed by the full type name, while the grid shows the short
                        // one.
                        _typeRows.Add(objType.NameObjectType, newRow);

                        break;
                    }
            }
        }

        /// <summary>
        /// Undoes AddRow for one id. An id that was never added, such as one AddRow rejected, is
        /// ignored.
        /// </summary>
        private void RemoveRow(int id)
        {
            if (!_idFiRowIndex.ContainsKey(id))
            {
                return;
            }

            // A row lives in the table, the id index and the type index at once. All three must be
            // updated together to keep them consistent.
            var row = _idFiRowIndex[id];
            _dataTable.Rows.Remove(row);
            _idFiRowIndex.Remove(id);
            _typeRows.RemoveChild(row);
        }

        protected override void Dispose(bool disposing)
        {
            // The handler on the shared symbol lists is removed on every Dispose call, not only
            // when disposing is true.
            _symbolLists.Changed -= OnSymbolListChanged;

            // The table is disposed before the columns it holds, and base.Dispose runs last.
            if (disposing)
            {
                _dataTable?.Dispose();
                _numberDataColumn?.Dispose();
                _idDataColumn?.Dispose();
                _issueDataColumn?.Dispose();
                _marketDataColumn?.Dispose();
                _expirationDataColumn?.Dispose();
                _descriptionDataColumn?.Dispose();
                _descCodeDataColumn?.Dispose();
                _statusDataColumn?.Dispose();
                _shortTypeDataColumn?.Dispose();
                _strikeDataColumn?.Dispose();
                _lotSizeDataColumn?.Dispose();
                _isInCurrentListDataColumn?.Dispose();
                _enumTypeDataColumn?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds ids, then removes ids, within one load batch. An id in both lists is added and then
        /// removed, so it ends up absent. Either list may be null.
        /// </summary>
        private void Fill(IEnumerable<int> toAdd, IEnumerable<int> toRemove)
        {
            // The focus handler is detached while rows are bulk added or removed. Otherwise every
            // focus shift would rebuild the description label. It is attached again before
            // EndLoadData.
            symbolsGridView.FocusedRowChanged -= symbolsGridView_FocusedRowChanged;
            // BeginLoadData suspends notifications, index upkeep and constraints while rows
            // change, and EndLoadData turns them back on.
            _dataTable.BeginLoadData();
            if (toAdd != null)
            {
                foreach (int id in toAdd)
                {
                    AddRow(id);
                }
            }

            if (toRemove != null)
            {
                foreach (int id in toRemove)
                {
                    RemoveRow(id);
                }
            }
            // Runs once, after every AddMarketItem call of this batch has happened.
            FillMarketCombo(true);
            symbolsGridView.FocusedRowChanged += symbolsGridView_FocusedRowChanged;
            _dataTable.EndLoadData();
        }


        /// <summary>
        /// Selecting a market reuses the common option handler.
        /// </summary>
        private void OnFilterMarketOptionChanged(object sender, EventArgs e)
        {
            OnFilterOptionChanged(null, null);
        }

        /// <summary>
        /// Rebuilds the table from all instruments currently in shared storage. It keeps the
        /// current filter controls as they are.
        /// </summary>
        protected override void ReFill()
        {
            // The id and type indexes are cleared together with the table. If stale entries stayed
            // in _idFiRowIndex, AddRow would treat every id as present and the refill would add
            // nothing.
            _dataTable.BeginLoadData();
            _dataTable.Clear();
            _idFiRowIndex.Clear();
            _typeRows.Clear();
            // The clear runs in its own load batch because Fill opens another one.
            _dataTable.EndLoadData();

            // Fill is called with no removals because the table is already empty.
            Fill(((ConcurrentDictionary<int, FinInstrumentEntity>)DataStorageShared.FinInstruments).Keys, null);

            // The in-list column is refreshed only when this control's tab is the selected one.
            if (Parent is XtraTabPage tab && tab.TabControl.SelectedTabPage == tab)
            {
                UpdateInSymbolListColumn();
            }
        }

        /// <summary>
        /// Matches the Indexes case in AddRow's switch.
        /// </summary>
        protected override ObjectGroup ObjectGroup => ObjectGroup.Indexes;

        /// <summary>
        /// Rebuilds the grid's whole filter from the current control values. For example, if the
        /// market combo shows "X" at a nonzero index, the fund index box is unchecked, the archive
        /// box is unchecked and the search box is empty, the result is [market] = 'X' AND
        /// [enumType] &lt;&gt; FondIndex AND [status] = False.
        /// </summary>
        protected override void ApplyOptionChanged()
        {
            // Per-column filters are cleared so that only the combined criteria built below
            // restrict the rows.
            foreach (GridColumn c in symbolsGridView.Columns)
            {
                // An empty ColumnFilterInfo removes any filter the user set on that column.
                c.FilterInfo = new ColumnFilterInfo();
            }

            List<CriteriaOperator> filters = new List<CriteriaOperator>();

            // Index 0 is the "all markets" position that ResetFilter selects, so it adds no market
            // condition.
            if (_marketCombo.SelectedIndex != 0)
            {
                // This is exact text equality, so the combo item must equal the board name stored
                // in the market column.
                filters.Add(new BinaryOperator(_marketDataColumn.ColumnName, _marketCombo.Text, BinaryOperatorType.Equal));
            }

            // Each unchecked kind box excludes its type by the enumType value stored in AddRow.
            if (!_filterFondIndexCheck.Checked)
            {
                filters.Add(new BinaryOperator(_enumTypeDataColumn.ColumnName, (int)ObjectType.FondIndex, BinaryOperatorType.NotEqual));
            }

            if (!_filterGoodsIndexСheck.Checked)
            {
                filters.Add(new BinaryOperator(_enumTypeDataColumn.ColumnName, (int)ObjectType.GoodsIndex, BinaryOperatorType.NotEqual));
            }

            if (!_filterCurrencyIndexCheck.Checked)
            {
                filters.Add(new BinaryOperator(_enumTypeDataColumn.ColumnName, (int)ObjectType.CurrencyIndex, BinaryOperatorType.NotEqual));
            }

            if (!_filterMacroIndicatorsCheck.Checked)
            {
                filters.Add(new BinaryOperator(_enumTypeDataColumn.ColumnName, (int)ObjectType.MacroIndex, BinaryOperatorType.NotEqual));
            }

            // This condition is always added. An unchecked archive box shows only active indexes,
            // and a checked one shows only archived ones rather than both.
            filters.Add(new BinaryOperator(_statusDataColumn.ColumnName, _filterArchiveCheck.Checked, BinaryOperatorType.Equal));

            // A null or empty search adds no condition, so only the market, kind and status
            // conditions apply.
            if (!string.IsNullOrEmpty(_searchEdit.Text))
            {
                // Both the search text and the column values are upper-cased, so matching is
                // case-insensitive. A row also matches when its id is in SearchInstrumentResult.
                string s = _searchEdit.Text.ToUpper();
                // A row matches if any of description, object description or ticker contains the
                // text, or if its id is in SearchInstrumentResult. For example, the text "abc"
                // becomes "ABC" and matches the ticker "XABC1".
                filters.Add(CriteriaOperator.Or(
                    new FunctionOperator(
                        FunctionOperatorType.Contains,
                        new FunctionOperator(
                            FunctionOperatorType.Upper,
                            new OperandProperty(_descriptionDataColumn.ColumnName)),
                        new OperandValue(s)),
                    new FunctionOperator(
                        FunctionOperatorType.Contains,
                        new FunctionOperator(
                            FunctionOperatorType.Upper,
                            new OperandProperty(_descCodeDataColumn.ColumnName)),
                        new OperandValue(s)),
                    new FunctionOperator(
                        FunctionOperatorType.Contains,
                        new FunctionOperator(
                            FunctionOperatorType.Upper,
                            new OperandProperty(_issueDataColumn.ColumnName)),
                        new OperandValue(s)),
                    CriteriaOperator.Or(SearchInstrumentResult.Select(x => new BinaryOperator(_idDataColumn.ColumnName, x, BinaryOperatorType.Equal)))));
            }

            // The status condition is always present, so the list is never empty here. The null
            // branch is reached only if that condition is removed.
            symbolsGridView.ActiveFilterCriteria = filters.Count == 0 ? null : CriteriaOperator.And(filters);

            // обновляем описание после очистки фильтрации, чтобы не ссылались на удаленную строку
            UpdateDetailedDescription();
        }

        /// <summary>
        /// Shows the object description, a blank line, then the board description for the focused
        /// row. The label is cleared when the instrument or its object cannot be found.
        /// </summary>
        private void UpdateDetailedDescription()
        {
            // The focused row's id comes from the base class and is looked up again in shared
            // storage rather than read from the row.
            int id = CurrentFocusedSymbolIdFi();
            var finInstrument = DataStorageShared.FinInstruments[id];
            if (finInstrument == null)
            {
                _descriptionLabel.Text = string.Empty;
                return;
            }

            var o = DataStorageShared.GetObjectsByIdObject(finInstrument.IdObject);
            if (o == null)
            {
                _descriptionLabel.Text = string.Empty;
                return;
            }

            StringBuilder sb = new StringBuilder();

            var board = DataStorageShared.MarketBoards[finInstrument.IdMarketBoard];
            if (board == null)
            {
                return;
            }

            // AppendLine uses Environment.NewLine, so the label reads: object description,
            // newline, empty line, board description.
            sb.AppendLine(o.DescObject);
            sb.AppendLine();
            sb.Append(board.DescMarketBoard);
            _descriptionLabel.Text = sb.ToString();
        }

        /// <summary>
        /// Fill detaches this handler while rows are loaded and attaches it again afterwards.
        /// </summary>
        private void symbolsGridView_FocusedRowChanged(object sender,
            FocusedRowChangedEventArgs e)
        {
            UpdateDetailedDescription();
        }

        /// <summary>
        /// Raised by the ellipsis button shown in every cell of the choose column.
        /// </summary>
        private void chooseSymbolButton_ButtonClick(object sender, EventArgs e)
        {
            ChooseSymbol();
        }

        /// <summary>
        /// The sender is the in-place check editor, so its Checked value is the new state of the
        /// row being edited.
        /// </summary>
        private void _isInCurrentListСheck_EditValueChanged(object sender, EventArgs e)
        {
            var check = (CheckEdit) sender;
            SymbolInList(check.Checked);
        }

        private void _clearFilterButton_Click(object sender, EventArgs e)
        {
            ResetFilter();
        }

        /// <summary>
        /// Builds the layout and grid columns and wires the events. The four kind boxes and the
        /// archive box go to OnFilterOptionChanged, the market combo to OnFilterMarketOptionChanged
        /// and the search box to OnSearchEditValueChanged. A format condition paints a row dark
        /// blue when its in-list cell equals true. _dataTable is used here inside
        /// BeginInit/EndInit, so it must exist before the constructor calls this method.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.TableLayoutPanel mainFilterLayout;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
            System.Windows.Forms.TableLayoutPanel marketComboLayout;
            LabelControl marketModeLabel;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
            LabelControl labelControl1;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
            DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraGrid.StyleFormatCondition();
            _filterCurrencyIndexCheck = new CheckEdit();
            _filterMacroIndicatorsCheck = new CheckEdit();
            _clearFilterButton = new SimpleButton();
            _filterArchiveCheck = new CheckEdit();
            _filterGoodsIndexСheck = new CheckEdit();
            _filterFondIndexCheck = new CheckEdit();
            tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            _marketCombo = new ComboBoxEdit();
            _searchEdit = new TextEdit();
            _descriptionLabel = new LabelControl();
            okButton = new SimpleButton();
            addAllButton = new SimpleButton();
            deleteAllButton = new SimpleButton();
            _isInCurrentListColumn = new GridColumn();
            _isInCurrentListСheck = new RepositoryItemCheckEdit();
            _lotSizeSpinEdit = new RepositoryItemSpinEdit();
            _chooseSymbolButton = new RepositoryItemButtonEdit();
            _symbolsGrid = new GridControl();
            symbolsGridView = new GridView();
            _numberColumn = new GridColumn();
            _ideaColumn = new GridColumn();
            _issueColumn = new GridColumn();
            _marketColumn = new GridColumn();
            _shortTypeColumn = new GridColumn();
            _expirationColumn = new GridColumn();
            _descriptionColumn = new GridColumn();
            _statusColumn = new GridColumn();
            _typeColumn = new GridColumn();
            _lotSizeColumn = new GridColumn();
            _idColumn = new GridColumn();
            _strikeColumn = new GridColumn();
            _exclusiveChoiseColumn = new GridColumn();
            _enumTypeColumn = new GridColumn();
            _enumModeColumn = new GridColumn();
            popupMenu1 = new DevExpress.XtraBars.PopupMenu(components);
            mainFilterLayout = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            marketComboLayout = new System.Windows.Forms.TableLayoutPanel();
            marketModeLabel = new LabelControl();
            tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            labelControl1 = new LabelControl();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            ((ISupportInitialize)_dataTable).BeginInit();
            mainFilterLayout.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)_filterCurrencyIndexCheck.Properties).BeginInit();
            ((ISupportInitialize)_filterMacroIndicatorsCheck.Properties).BeginInit();
            tableLayoutPanel5.SuspendLayout();
            ((ISupportInitialize)_filterArchiveCheck.Properties).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)_filterGoodsIndexСheck.Properties).BeginInit();
            ((ISupportInitialize)_filterFondIndexCheck.Properties).BeginInit();
            tableLayoutPanel4.SuspendLayout();
            marketComboLayout.SuspendLayout();
            ((ISupportInitialize)_marketCombo.Properties).BeginInit();
            tableLayoutPanel8.SuspendLayout();
            ((ISupportInitialize)_searchEdit.Properties).BeginInit();
            tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)_isInCurrentListСheck).BeginInit();
            ((ISupportInitialize)_lotSizeSpinEdit).BeginInit();
            ((ISupportInitialize)_chooseSymbolButton).BeginInit();
            ((ISupportInitialize)_symbolsGrid).BeginInit();
            ((ISupportInitialize)symbolsGridView).BeginInit();
            ((ISupportInitialize)popupMenu1).BeginInit();
            SuspendLayout();
            //
            // mainFilterLayout
            //
            mainFilterLayout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            mainFilterLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mainFilterLayout.ColumnCount = 9;
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.14763F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22.28412F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22.28412F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22.28412F));
            mainFilterLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            mainFilterLayout.Controls.Add(tableLayoutPanel2, 5, 0);
            mainFilterLayout.Controls.Add(tableLayoutPanel5, 7, 0);
            mainFilterLayout.Controls.Add(tableLayoutPanel1, 3, 0);
            mainFilterLayout.Controls.Add(tableLayoutPanel4, 1, 0);
            mainFilterLayout.Location = new System.Drawing.Point(3, 6);
            mainFilterLayout.Margin = new System.Windows.Forms.Padding(0);
            mainFilterLayout.Name = "mainFilterLayout";
            mainFilterLayout.RowCount = 1;
            mainFilterLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            mainFilterLayout.Size = new System.Drawing.Size(712, 70);
            mainFilterLayout.TabIndex = 30;
            //
            // tableLayoutPanel2
            //
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(_filterCurrencyIndexCheck, 0, 0);
            tableLayoutPanel2.Controls.Add(_filterMacroIndicatorsCheck, 0, 1);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(389, 0);
            tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel2.Size = new System.Drawing.Size(150, 70);
            tableLayoutPanel2.TabIndex = 38;
            //
            // _filterCurrencyIndexCheck
            //
            _filterCurrencyIndexCheck.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _filterCurrencyIndexCheck.EditValue = true;
            _filterCurrencyIndexCheck.Location = new System.Drawing.Point(3, 8);
            _filterCurrencyIndexCheck.Name = "_filterCurrencyIndexCheck";
            _filterCurrencyIndexCheck.Properties.Appearance.Options.UseTextOptions = true;
            _filterCurrencyIndexCheck.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _filterCurrencyIndexCheck.Properties.Caption = "валютные индексы";
            _filterCurrencyIndexCheck.Size = new System.Drawing.Size(144, 19);
            _filterCurrencyIndexCheck.TabIndex = 2;
            _filterCurrencyIndexCheck.EditValueChanged += OnFilterOptionChanged;
            //
            // _filterMacroIndicatorsCheck
            //
            _filterMacroIndicatorsCheck.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _filterMacroIndicatorsCheck.EditValue = true;
            _filterMacroIndicatorsCheck.Location = new System.Drawing.Point(3, 43);
            _filterMacroIndicatorsCheck.Name = "_filterMacroIndicatorsCheck";
            _filterMacroIndicatorsCheck.Properties.Appearance.Options.UseTextOptions = true;
            _filterMacroIndicatorsCheck.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _filterMacroIndicatorsCheck.Properties.Caption = "макроиндикаторы";
            _filterMacroIndicatorsCheck.Size = new System.Drawing.Size(144, 19);
            _filterMacroIndicatorsCheck.TabIndex = 3;
            _filterMacroIndicatorsCheck.EditValueChanged += OnFilterOptionChanged;
            //
            // tableLayoutPanel5
            //
            tableLayoutPanel5.ColumnCount = 1;
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel5.Controls.Add(_clearFilterButton, 0, 0);
            tableLayoutPanel5.Controls.Add(_filterArchiveCheck, 0, 0);
            tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel5.Location = new System.Drawing.Point(544, 0);
            tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 1;
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel5.Size = new System.Drawing.Size(150, 70);
            tableLayoutPanel5.TabIndex = 39;
            //
            // _clearFilterButton
            //
            _clearFilterButton.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _clearFilterButton.Location = new System.Drawing.Point(0, 41);
            _clearFilterButton.Margin = new System.Windows.Forms.Padding(0);
            _clearFilterButton.Name = "_clearFilterButton";
            _clearFilterButton.Size = new System.Drawing.Size(150, 23);
            _clearFilterButton.TabIndex = 36;
            _clearFilterButton.Text = "Сбросить фильтры";
            _clearFilterButton.Click += _clearFilterButton_Click;
            //
            // _filterArchiveCheck
            //
            _filterArchiveCheck.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _filterArchiveCheck.Location = new System.Drawing.Point(0, 9);
            _filterArchiveCheck.Margin = new System.Windows.Forms.Padding(0, 6, 3, 3);
            _filterArchiveCheck.Name = "_filterArchiveCheck";
            _filterArchiveCheck.Properties.Caption = "- архив";
            _filterArchiveCheck.Size = new System.Drawing.Size(147, 19);
            _filterArchiveCheck.TabIndex = 34;
            _filterArchiveCheck.EditValueChanged += OnFilterOptionChanged;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(_filterGoodsIndexСheck, 0, 1);
            tableLayoutPanel1.Controls.Add(_filterFondIndexCheck, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(234, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new System.Drawing.Size(150, 70);
            tableLayoutPanel1.TabIndex = 41;
            //
            // _filterGoodsIndexСheck
            //
            _filterGoodsIndexСheck.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _filterGoodsIndexСheck.EditValue = true;
            _filterGoodsIndexСheck.Location = new System.Drawing.Point(3, 43);
            _filterGoodsIndexСheck.Name = "_filterGoodsIndexСheck";
            _filterGoodsIndexСheck.Properties.Appearance.Options.UseTextOptions = true;
            _filterGoodsIndexСheck.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _filterGoodsIndexСheck.Properties.Caption = "товарные индексы";
            _filterGoodsIndexСheck.Size = new System.Drawing.Size(144, 19);
            _filterGoodsIndexСheck.TabIndex = 1;
            _filterGoodsIndexСheck.EditValueChanged += OnFilterOptionChanged;
            //
            // _filterFondIndexCheck
            //
            _filterFondIndexCheck.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _filterFondIndexCheck.EditValue = true;
            _filterFondIndexCheck.Location = new System.Drawing.Point(3, 8);
            _filterFondIndexCheck.Name = "_filterFondIndexCheck";
            _filterFondIndexCheck.Properties.Appearance.Options.UseTextOptions = true;
            _filterFondIndexCheck.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _filterFondIndexCheck.Properties.Caption = "фондовые индексы";
            _filterFondIndexCheck.Size = new System.Drawing.Size(144, 19);
            _filterFondIndexCheck.TabIndex = 0;
            _filterFondIndexCheck.EditValueChanged += OnFilterOptionChanged;
            //
            // tableLayoutPanel4
            //
            tableLayoutPanel4.ColumnCount = 1;
            tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel4.Controls.Add(marketComboLayout, 0, 0);
            tableLayoutPanel4.Controls.Add(tableLayoutPanel8, 0, 1);
            tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel4.Location = new System.Drawing.Point(5, 0);
            tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 2;
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel4.Size = new System.Drawing.Size(224, 70);
            tableLayoutPanel4.TabIndex = 42;
            //
            // marketComboLayout
            //
            marketComboLayout.ColumnCount = 3;
            marketComboLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            marketComboLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            marketComboLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            marketComboLayout.Controls.Add(marketModeLabel, 0, 0);
            marketComboLayout.Controls.Add(_marketCombo, 1, 0);
            marketComboLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            marketComboLayout.Location = new System.Drawing.Point(0, 0);
            marketComboLayout.Margin = new System.Windows.Forms.Padding(0);
            marketComboLayout.Name = "_marketComboLayout";
            marketComboLayout.RowCount = 1;
            marketComboLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            marketComboLayout.Size = new System.Drawing.Size(224, 35);
            marketComboLayout.TabIndex = 26;
            //
            // marketModeLabel
            //
            marketModeLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            marketModeLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline);
            marketModeLabel.AutoEllipsis = true;
            marketModeLabel.AutoSizeMode = LabelAutoSizeMode.None;
            marketModeLabel.Location = new System.Drawing.Point(0, 11);
            marketModeLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            marketModeLabel.Name = "marketModeLabel";
            marketModeLabel.Size = new System.Drawing.Size(40, 13);
            marketModeLabel.TabIndex = 16;
            marketModeLabel.Text = "Рынок";
            //
            // _marketCombo
            //
            _marketCombo.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _marketCombo.Location = new System.Drawing.Point(43, 7);
            _marketCombo.Margin = new System.Windows.Forms.Padding(0);
            _marketCombo.Name = "_marketCombo";
            _marketCombo.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            _marketCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            _marketCombo.Size = new System.Drawing.Size(181, 20);
            _marketCombo.TabIndex = 20;
            _marketCombo.SelectedIndexChanged += OnFilterMarketOptionChanged;
            //
            // tableLayoutPanel8
            //
            tableLayoutPanel8.ColumnCount = 2;
            tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel8.Controls.Add(labelControl1, 0, 0);
            tableLayoutPanel8.Controls.Add(_searchEdit, 1, 0);
            tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel8.Location = new System.Drawing.Point(0, 35);
            tableLayoutPanel8.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel8.Name = "tableLayoutPanel8";
            tableLayoutPanel8.RowCount = 1;
            tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel8.Size = new System.Drawing.Size(224, 35);
            tableLayoutPanel8.TabIndex = 19;
            //
            // labelControl1
            //
            labelControl1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline);
            labelControl1.AutoEllipsis = true;
            labelControl1.AutoSizeMode = LabelAutoSizeMode.None;
            labelControl1.Location = new System.Drawing.Point(0, 11);
            labelControl1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(40, 13);
            labelControl1.TabIndex = 34;
            labelControl1.Text = "Выпуск";
            //
            // _searchEdit
            //
            _searchEdit.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _searchEdit.Location = new System.Drawing.Point(43, 7);
            _searchEdit.Margin = new System.Windows.Forms.Padding(0);
            _searchEdit.Name = "_searchEdit";
            _searchEdit.Properties.EditValueChangedDelay = 700;
            _searchEdit.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            _searchEdit.Size = new System.Drawing.Size(181, 20);
            _searchEdit.TabIndex = 24;
            _searchEdit.EditValueChanged += OnSearchEditValueChanged;
            //
            // tableLayoutPanel3
            //
            tableLayoutPanel3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 4;
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            tableLayoutPanel3.Controls.Add(_descriptionLabel, 0, 0);
            tableLayoutPanel3.Controls.Add(okButton, 3, 0);
            tableLayoutPanel3.Controls.Add(addAllButton, 2, 0);
            tableLayoutPanel3.Controls.Add(deleteAllButton, 1, 0);
            tableLayoutPanel3.Location = new System.Drawing.Point(8, 707);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.Size = new System.Drawing.Size(707, 54);
            tableLayoutPanel3.TabIndex = 33;
            //
            // _descriptionLabel
            //
            _descriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _descriptionLabel.AutoEllipsis = true;
            _descriptionLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
            _descriptionLabel.Cursor = System.Windows.Forms.Cursors.Default;
            _descriptionLabel.Location = new System.Drawing.Point(3, 3);
            _descriptionLabel.Name = "_descriptionLabel";
            _descriptionLabel.Size = new System.Drawing.Size(581, 0);
            _descriptionLabel.TabIndex = 29;
            _descriptionLabel.UseMnemonic = false;
            //
            // okButton
            //
            okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            okButton.Location = new System.Drawing.Point(597, 24);
            okButton.Margin = new System.Windows.Forms.Padding(10);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(100, 20);
            okButton.TabIndex = 32;
            okButton.Text = "ОК";
            okButton.Click += okButton_Click;
            //
            // addAllButton
            //
            addAllButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            addAllButton.Location = new System.Drawing.Point(569, 24);
            addAllButton.Margin = new System.Windows.Forms.Padding(10);
            addAllButton.Name = "addAllButton";
            addAllButton.Size = new System.Drawing.Size(100, 20);
            addAllButton.TabIndex = 32;
            addAllButton.Text = "Добавить все";
            addAllButton.Click += AddAllButton_Click;
            //
            // deleteAllButton
            //
            deleteAllButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            deleteAllButton.Location = new System.Drawing.Point(569, 24);
            deleteAllButton.Margin = new System.Windows.Forms.Padding(10);
            deleteAllButton.Name = "deleteAllButton";
            deleteAllButton.Size = new System.Drawing.Size(100, 20);
            deleteAllButton.TabIndex = 32;
            deleteAllButton.Text = "Удалить все";
            deleteAllButton.Click += DeleteAllButton_Click;
            //
            // _isInCurrentListColumn
            //
            _isInCurrentListColumn.AppearanceHeader.Options.UseTextOptions = true;
            _isInCurrentListColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _isInCurrentListColumn.Caption = "Список";
            _isInCurrentListColumn.ColumnEdit = _isInCurrentListСheck;
            _isInCurrentListColumn.FieldName = "isInCurrentList";
            _isInCurrentListColumn.Name = "_isInCurrentListColumn";
            _isInCurrentListColumn.OptionsFilter.AllowAutoFilter = false;
            _isInCurrentListColumn.OptionsFilter.AllowFilter = false;
            _isInCurrentListColumn.OptionsFilter.AllowFilterModeChanging = DefaultBoolean.False;
            _isInCurrentListColumn.OptionsFilter.FilterBySortField = DefaultBoolean.False;
            _isInCurrentListColumn.Visible = true;
            _isInCurrentListColumn.VisibleIndex = 4;
            _isInCurrentListColumn.Width = 50;
            //
            // _isInCurrentListСheck
            //
            _isInCurrentListСheck.AutoHeight = false;
            _isInCurrentListСheck.LookAndFeel.SkinName = "Black";
            _isInCurrentListСheck.Name = "_isInCurrentListСheck";
            _isInCurrentListСheck.EditValueChanged += _isInCurrentListСheck_EditValueChanged;
            //
            // _lotSizeSpinEdit
            //
            _lotSizeSpinEdit.AutoHeight = false;
            _lotSizeSpinEdit.Buttons.AddRange(new EditorButton[] {
                new EditorButton()});
            _lotSizeSpinEdit.IsFloatValue = false;
            _lotSizeSpinEdit.Mask.EditMask = "N00";
            _lotSizeSpinEdit.MaxValue = new decimal(new int[] { 100000, 0, 0, 0 });
            _lotSizeSpinEdit.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            _lotSizeSpinEdit.Name = "_lotSizeSpinEdit";
            //
            // _chooseSymbolButton
            //
            _chooseSymbolButton.AutoHeight = false;
            _chooseSymbolButton.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Ellipsis)});
            _chooseSymbolButton.Name = "_chooseSymbolButton";
            _chooseSymbolButton.TextEditStyle = TextEditStyles.HideTextEditor;
            _chooseSymbolButton.Click += chooseSymbolButton_ButtonClick;
            //
            // _symbolsGrid
            //
            _symbolsGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _symbolsGrid.Location = new System.Drawing.Point(3, 79);
            _symbolsGrid.MainView = symbolsGridView;
            _symbolsGrid.Name = "_symbolsGrid";
            _symbolsGrid.Size = new System.Drawing.Size(712, 625);
            _symbolsGrid.TabIndex = 1;
            _symbolsGrid.ViewCollection.AddRange(new BaseView[] {
                symbolsGridView});
            //
            // symbolsGridView
            //
            symbolsGridView.ActiveFilterEnabled = false;
            symbolsGridView.BestFitMaxRowCount = 100;
            symbolsGridView.Columns.AddRange(new GridColumn[] {
                _numberColumn,
                _ideaColumn,
                _issueColumn,
                _marketColumn,
                _shortTypeColumn,
                _expirationColumn,
                _descriptionColumn,
                _statusColumn,
                _typeColumn,
                _lotSizeColumn,
                _idColumn,
                _strikeColumn,
                _exclusiveChoiseColumn,
                _isInCurrentListColumn,
                _enumTypeColumn,
                _enumModeColumn});
            symbolsGridView.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            styleFormatCondition1.Appearance.BackColor = System.Drawing.Color.FromArgb(0, 0, 80);
            styleFormatCondition1.Appearance.Options.UseBackColor = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = _isInCurrentListColumn;
            styleFormatCondition1.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
            styleFormatCondition1.Value1 = true;
            symbolsGridView.FormatConditions.AddRange(new DevExpress.XtraGrid.StyleFormatCondition[] {
                styleFormatCondition1});
            symbolsGridView.GridControl = _symbolsGrid;
            symbolsGridView.GroupFooterShowMode = GroupFooterShowMode.Hidden;
            symbolsGridView.Name = "symbolsGridView";
            symbolsGridView.OptionsCustomization.AllowQuickHideColumns = false;
            symbolsGridView.OptionsFilter.AllowColumnMRUFilterList = false;
            symbolsGridView.OptionsFilter.AllowFilterEditor = false;
            symbolsGridView.OptionsFilter.AllowFilterIncrementalSearch = false;
            symbolsGridView.OptionsFilter.AllowMRUFilterList = false;
            symbolsGridView.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
            symbolsGridView.OptionsFilter.ColumnFilterPopupRowCount = 4;
            symbolsGridView.OptionsFilter.DefaultFilterEditorView = FilterEditorViewMode.Visual;
            symbolsGridView.OptionsFilter.MRUColumnFilterListCount = 0;
            symbolsGridView.OptionsFilter.MRUFilterListPopupCount = 0;
            symbolsGridView.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
            symbolsGridView.OptionsMenu.EnableColumnMenu = false;
            symbolsGridView.OptionsMenu.EnableFooterMenu = false;
            symbolsGridView.OptionsMenu.EnableGroupPanelMenu = false;
            symbolsGridView.OptionsMenu.ShowAddNewSummaryItem = DefaultBoolean.False;
            symbolsGridView.OptionsMenu.ShowAutoFilterRowItem = false;
            symbolsGridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            symbolsGridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            symbolsGridView.OptionsMenu.ShowSplitItem = false;
            symbolsGridView.OptionsView.EnableAppearanceEvenRow = true;
            symbolsGridView.OptionsView.EnableAppearanceOddRow = true;
            symbolsGridView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            symbolsGridView.OptionsView.ShowGroupPanel = false;
            symbolsGridView.OptionsView.ShowIndicator = false;
            symbolsGridView.FocusedRowChanged += symbolsGridView_FocusedRowChanged;
            //
            // _numberColumn
            //
            _numberColumn.AppearanceHeader.Options.UseTextOptions = true;
            _numberColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _numberColumn.Caption = "Номер";
            _numberColumn.DisplayFormat.FormatType = FormatType.Custom;
            _numberColumn.FieldName = "number";
            _numberColumn.MinWidth = 3;
            _numberColumn.Name = "_numberColumn";
            _numberColumn.OptionsColumn.AllowEdit = false;
            _numberColumn.OptionsColumn.AllowFocus = false;
            _numberColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _numberColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _numberColumn.OptionsColumn.ReadOnly = true;
            _numberColumn.OptionsFilter.AllowFilter = false;
            _numberColumn.Visible = true;
            _numberColumn.VisibleIndex = 0;
            _numberColumn.Width = 4;
            //
            // _ideaColumn
            //
            _ideaColumn.AppearanceHeader.Options.UseTextOptions = true;
            _ideaColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _ideaColumn.Caption = " ";
            _ideaColumn.DisplayFormat.FormatType = FormatType.Custom;
            _ideaColumn.FieldName = "investidea";
            _ideaColumn.MinWidth = 3;
            _ideaColumn.Name = "_ideaColumn";
            _ideaColumn.OptionsColumn.AllowEdit = false;
            _ideaColumn.OptionsColumn.AllowFocus = false;
            _ideaColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _ideaColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _ideaColumn.OptionsColumn.ReadOnly = true;
            _ideaColumn.OptionsFilter.AllowFilter = false;
            _ideaColumn.Visible = true;
            _ideaColumn.VisibleIndex = 0;
            _ideaColumn.Width = 4;
            //
            // _issueColumn
            //
            _issueColumn.AppearanceHeader.Options.UseTextOptions = true;
            _issueColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _issueColumn.Caption = "Тикер";
            _issueColumn.DisplayFormat.FormatType = FormatType.Custom;
            _issueColumn.FieldName = "issue";
            _issueColumn.MinWidth = 60;
            _issueColumn.Name = "_issueColumn";
            _issueColumn.OptionsColumn.AllowEdit = false;
            _issueColumn.OptionsColumn.AllowFocus = false;
            _issueColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _issueColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _issueColumn.OptionsColumn.ReadOnly = true;
            _issueColumn.OptionsFilter.AllowFilter = false;
            _issueColumn.Visible = true;
            _issueColumn.VisibleIndex = 0;
            _issueColumn.Width = 121;
            //
            // _marketColumn
            //
            _marketColumn.AppearanceCell.Options.UseTextOptions = true;
            _marketColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            _marketColumn.AppearanceHeader.Options.UseTextOptions = true;
            _marketColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _marketColumn.Caption = "Рынок";
            _marketColumn.FieldName = "market";
            _marketColumn.MaxWidth = 150;
            _marketColumn.MinWidth = 100;
            _marketColumn.Name = "_marketColumn";
            _marketColumn.OptionsColumn.AllowEdit = false;
            _marketColumn.OptionsColumn.AllowFocus = false;
            _marketColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _marketColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _marketColumn.OptionsColumn.ReadOnly = true;
            _marketColumn.OptionsFilter.AllowFilter = false;
            _marketColumn.Visible = true;
            _marketColumn.VisibleIndex = 3;
            _marketColumn.Width = 149;
            //
            // _shortTypeColumn
            //
            _shortTypeColumn.AppearanceCell.Options.UseTextOptions = true;
            _shortTypeColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            _shortTypeColumn.AppearanceHeader.Options.UseTextOptions = true;
            _shortTypeColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _shortTypeColumn.Caption = "Тип";
            _shortTypeColumn.FieldName = "shortType";
            _shortTypeColumn.MaxWidth = 150;
            _shortTypeColumn.MinWidth = 60;
            _shortTypeColumn.Name = "_shortTypeColumn";
            _shortTypeColumn.OptionsColumn.AllowEdit = false;
            _shortTypeColumn.OptionsColumn.AllowFocus = false;
            _shortTypeColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _shortTypeColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _shortTypeColumn.OptionsColumn.ReadOnly = true;
            _shortTypeColumn.OptionsFilter.AllowFilter = false;
            _shortTypeColumn.Visible = true;
            _shortTypeColumn.VisibleIndex = 2;
            _shortTypeColumn.Width = 60;
            //
            // _expirationColumn
            //
            _expirationColumn.Caption = "Экспирация";
            _expirationColumn.FieldName = "expiration";
            _expirationColumn.Name = "_expirationColumn";
            _expirationColumn.OptionsColumn.AllowEdit = false;
            _expirationColumn.OptionsColumn.AllowFocus = false;
            _expirationColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _expirationColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _expirationColumn.OptionsColumn.ReadOnly = true;
            _expirationColumn.OptionsFilter.AllowFilter = false;
            _expirationColumn.Width = 69;
            //
            // _descriptionColumn
            //
            _descriptionColumn.AppearanceCell.Options.UseTextOptions = true;
            _descriptionColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            _descriptionColumn.AppearanceHeader.Options.UseTextOptions = true;
            _descriptionColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _descriptionColumn.Caption = "Выпуск";
            _descriptionColumn.FieldName = "description";
            _descriptionColumn.Name = "_descriptionColumn";
            _descriptionColumn.OptionsColumn.AllowEdit = false;
            _descriptionColumn.OptionsColumn.AllowFocus = false;
            _descriptionColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _descriptionColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _descriptionColumn.OptionsColumn.ReadOnly = true;
            _descriptionColumn.OptionsFilter.AllowFilter = false;
            _descriptionColumn.Visible = true;
            _descriptionColumn.VisibleIndex = 1;
            _descriptionColumn.Width = 320;
            //
            // _statusColumn
            //
            _statusColumn.AppearanceCell.Options.UseTextOptions = true;
            _statusColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            _statusColumn.AppearanceHeader.Options.UseTextOptions = true;
            _statusColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            _statusColumn.Caption = "Статус";
            _statusColumn.FieldName = "status";
            _statusColumn.MaxWidth = 50;
            _statusColumn.MinWidth = 50;
            _statusColumn.Name = "_statusColumn";
            _statusColumn.OptionsColumn.AllowEdit = false;
            _statusColumn.OptionsColumn.AllowFocus = false;
            _statusColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _statusColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _statusColumn.OptionsColumn.ReadOnly = true;
            _statusColumn.OptionsFilter.AllowFilter = false;
            _statusColumn.Width = 50;
            //
            // _typeColumn
            //
            _typeColumn.Caption = "Тип";
            _typeColumn.FieldName = "type";
            _typeColumn.Name = "_typeColumn";
            _typeColumn.OptionsColumn.AllowEdit = false;
            _typeColumn.OptionsColumn.AllowFocus = false;
            _typeColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
            _typeColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _typeColumn.OptionsColumn.ReadOnly = true;
            _typeColumn.OptionsFilter.AllowFilter = false;
            _typeColumn.Width = 67;
            //
            // _lotSizeColumn
            //
            _lotSizeColumn.Caption = "Лот";
            _lotSizeColumn.ColumnEdit = _lotSizeSpinEdit;
            _lotSizeColumn.FieldName = "lotSize";
            _lotSizeColumn.MinWidth = 60;
            _lotSizeColumn.Name = "_lotSizeColumn";
            _lotSizeColumn.OptionsFilter.AllowFilter = false;
            //
            // _idColumn
            //
            _idColumn.Caption = "Идентификатор";
            _idColumn.FieldName = "id";
            _idColumn.Name = "_idColumn";
            _idColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _idColumn.OptionsColumn.ReadOnly = true;
            _idColumn.OptionsFilter.AllowFilter = false;
            //
            // _strikeColumn
            //
            _strikeColumn.Caption = "Страйк";
            _strikeColumn.FieldName = "strike";
            _strikeColumn.Name = "_strikeColumn";
            _strikeColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
            _strikeColumn.OptionsColumn.ReadOnly = true;
            _strikeColumn.OptionsFilter.AllowFilter = false;
            //
            // _exclusiveChoiseColumn
            //
            _exclusiveChoiseColumn.Caption = "Выбрать";
            _exclusiveChoiseColumn.ColumnEdit = _chooseSymbolButton;
            _exclusiveChoiseColumn.MaxWidth = 55;
            _exclusiveChoiseColumn.MinWidth = 55;
            _exclusiveChoiseColumn.Name = "_exclusiveChoiseColumn";
            _exclusiveChoiseColumn.OptionsFilter.AllowAutoFilter = false;
            _exclusiveChoiseColumn.OptionsFilter.AllowFilter = false;
            _exclusiveChoiseColumn.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
            _exclusiveChoiseColumn.Width = 55;
            //
            // _enumTypeColumn
            //
            _enumTypeColumn.Caption = "Enum Type";
            _enumTypeColumn.FieldName = "enumType";
            _enumTypeColumn.Name = "_enumTypeColumn";
            _enumTypeColumn.OptionsFilter.AllowFilter = false;
            //
            // _enumModeColumn
            //
            _enumModeColumn.Caption = "Enum Mode";
            _enumModeColumn.Name = "_enumModeColumn";
            _enumModeColumn.OptionsFilter.AllowAutoFilter = false;
            _enumModeColumn.OptionsFilter.AllowFilter = false;
            _enumModeColumn.OptionsFilter.AllowFilterModeChanging = DefaultBoolean.False;
            _enumModeColumn.OptionsFilter.FilterBySortField = DefaultBoolean.False;
            _enumModeColumn.OptionsFilter.ImmediateUpdateAutoFilter = false;
            _enumModeColumn.OptionsFilter.ImmediateUpdatePopupDateFilterOnCheck = DefaultBoolean.False;
            _enumModeColumn.OptionsFilter.ImmediateUpdatePopupDateFilterOnDateChange = DefaultBoolean.False;
            //
            // popupMenu1
            //
            popupMenu1.Name = "popupMenu1";
            //
            // IndexSymbolListControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel3);
            Controls.Add(mainFilterLayout);
            Controls.Add(_symbolsGrid);
            Name = "IndexSymbolListControl";
            Size = new System.Drawing.Size(718, 763);
            ((ISupportInitialize)_dataTable).EndInit();
            mainFilterLayout.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)_filterCurrencyIndexCheck.Properties).EndInit();
            ((ISupportInitialize)_filterMacroIndicatorsCheck.Properties).EndInit();
            tableLayoutPanel5.ResumeLayout(false);
            ((ISupportInitialize)_filterArchiveCheck.Properties).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)_filterGoodsIndexСheck.Properties).EndInit();
            ((ISupportInitialize)_filterFondIndexCheck.Properties).EndInit();
            tableLayoutPanel4.ResumeLayout(false);
            marketComboLayout.ResumeLayout(false);
            ((ISupportInitialize)_marketCombo.Properties).EndInit();
            tableLayoutPanel8.ResumeLayout(false);
            ((ISupportInitialize)_searchEdit.Properties).EndInit();
            tableLayoutPanel3.ResumeLayout(false);
            ((ISupportInitialize)_isInCurrentListСheck).EndInit();
            ((ISupportInitialize)_lotSizeSpinEdit).EndInit();
            ((ISupportInitialize)_chooseSymbolButton).EndInit();
            ((ISupportInitialize)_symbolsGrid).EndInit();
            ((ISupportInitialize)symbolsGridView).EndInit();
            ((ISupportInitialize)popupMenu1).EndInit();
            ResumeLayout(false);
        }
    }
}
