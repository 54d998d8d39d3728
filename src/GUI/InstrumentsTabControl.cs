using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// A tab of the instrument picker (InstrumentsControl): a grid of the instruments of one
    /// object group, one row per instrument (DataTable with at least the id, status, kind,
    /// in-current-list and idea columns), a search box and a market combo. A row is chosen for the
    /// picker or put into / taken out of the picker's current symbol list.
    /// </summary>
    public abstract class InstrumentsTabControl : XtraUserControl
    {
        private const string AllMarkets = "Все рынки";

        protected readonly InstrumentsControl _parentControl;
        protected readonly DataTable _dataTable = new DataTable();
        protected readonly DataColumn _idDataColumn = new DataColumn("id", typeof(int));
        protected readonly DataColumn _statusDataColumn = new DataColumn("status", typeof(bool));
        protected readonly DataColumn _enumTypeDataColumn = new DataColumn("enumType", typeof(int));
        protected readonly DataColumn _isInCurrentListDataColumn = new DataColumn("isInCurrentList", typeof(bool));
        protected readonly DataColumn _ideaDataColumn = new DataColumn("investidea", typeof(bool));
        protected readonly Dictionary<int, DataRow> _idFiRowIndex = new Dictionary<int, DataRow>();

        /// <summary>
        /// Markets of the rows; the main ones (passed with true) come first in the combo.
        /// </summary>
        private readonly SortedSet<string> _mainMarkets = new SortedSet<string>();
        private readonly SortedSet<string> _otherMarkets = new SortedSet<string>();

        protected GridView SymbolGridView;
        protected GridColumn ExclusiveChoiseColumn;
        protected GridColumn IsInCurrentListColumn;
        protected TextEdit SearchEdit;
        protected ComboBoxEdit MarketCombo;

        /// <summary>
        /// Instruments of the group whose code holds the search text (set by the last search).
        /// </summary>
        protected IEnumerable<int> SearchInstrumentResult = Enumerable.Empty<int>();

        protected InstrumentsTabControl(InstrumentsControl parentControl)
        {
            _parentControl = parentControl;
        }

        protected abstract ObjectGroup ObjectGroup { get; }

        protected abstract void ResetFilter();

        protected abstract void ReFill();

        protected abstract void ApplyOptionChanged();

        protected void AddMarketItem(string market, bool main)
        {
            if (string.IsNullOrEmpty(market) || _mainMarkets.Contains(market) || _otherMarkets.Contains(market))
                return;
            (main ? _mainMarkets : _otherMarkets).Add(market);
        }

        /// <summary>
        /// "Все рынки", then the main markets, then the others; the selected one is kept when
        /// asked and still there.
        /// </summary>
        protected void FillMarketCombo(bool keepSelection)
        {
            string selected = keepSelection ? MarketCombo.Text : null;
            MarketCombo.Properties.Items.Clear();
            MarketCombo.Properties.Items.Add(AllMarkets);
            foreach (var market in _mainMarkets.Concat(_otherMarkets))
                MarketCombo.Properties.Items.Add(market);
            int index = selected == null ? -1 : MarketCombo.Properties.Items.IndexOf(selected);
            MarketCombo.SelectedIndex = index < 0 ? 0 : index;
        }

        /// <summary>
        /// Looks the search text up in the instruments' codes of this tab's group off the UI
        /// thread, then filters the grid anew.
        /// </summary>
        protected async Task SearchEditValueChanged(object sender, EventArgs e)
        {
            string text = (SearchEdit.Text ?? "").Trim().ToUpperInvariant();
            var group = ObjectGroup;
            SearchInstrumentResult = text.Length == 0 ? Enumerable.Empty<int>() : await Task.Run(() =>
                _idFiRowIndex.Keys.ToList().Where(id =>
                {
                    var obj = DataStorageShared.GetObject(id);
                    var type = obj == null ? null : DataStorageShared.ObjectTypes[obj.IdObjectType];
                    return type != null && type.IdObjectGroup == group
                           && DataStorageShared.GetSecurityCode(id, false, false).ToUpperInvariant().Contains(text);
                }).ToList());
            ApplyOptionChanged();
        }

        protected int CurrentFocusedSymbolIdFi()
        {
            var row = SymbolGridView == null ? null : SymbolGridView.GetFocusedDataRow();
            return row == null || row.IsNull(_idDataColumn) ? 0 : (int)row[_idDataColumn];
        }

        /// <summary>
        /// The focused instrument is the picker's choice.
        /// </summary>
        protected void ChooseSymbol()
        {
            int id = CurrentFocusedSymbolIdFi();
            if (id != 0)
                _parentControl.Choose(new[] { id });
        }

        /// <summary>
        /// Puts the focused instrument into the current list, or takes it out.
        /// </summary>
        protected void SymbolInList(bool inList)
        {
            int id = CurrentFocusedSymbolIdFi();
            if (id == 0)
                return;
            var lists = _parentControl.SymbolLists;
            string list = _parentControl.CurrentListName;
            if (inList == lists.ListContainsSymbol(list, id))
                return;
            if (inList)
                lists.AddSymbolToList(list, id);
            else
                lists.RemoveSymbolFromList(list, id);
        }

        protected internal void UpdateInSymbolListColumn()
        {
            var list = new HashSet<int>(_parentControl.SymbolLists.Contains(_parentControl.CurrentListName)
                ? _parentControl.SymbolLists.GetList(_parentControl.CurrentListName) : Enumerable.Empty<int>());
            _dataTable.BeginLoadData();
            foreach (var pair in _idFiRowIndex)
                pair.Value[_isInCurrentListDataColumn] = list.Contains(pair.Key);
            _dataTable.EndLoadData();
        }

        protected void OnSymbolListChanged(object sender, SymbolLists.SymbolListEventArgs e)
        {
            if (e.ListName == _parentControl.CurrentListName || e.ChangeType == SymbolLists.ChangeType.Deserialized)
                MarketDataGrid.Post(this, UpdateInSymbolListColumn);
        }

        /// <summary>
        /// The instruments of the rows the filter shows.
        /// </summary>
        private List<int> VisibleSymbols()
        {
            var ids = new List<int>();
            for (int i = 0; i < SymbolGridView.RowCount; i++)
            {
                var row = SymbolGridView.GetDataRow(i);
                if (row != null && !row.IsNull(_idDataColumn))
                    ids.Add((int)row[_idDataColumn]);
            }
            return ids;
        }

        /// <summary>
        /// The selected rows are the picker's choice (the focused one when none is selected).
        /// </summary>
        protected void okButton_Click(object sender, EventArgs e)
        {
            var ids = SymbolGridView.GetSelectedRows().Select(h => SymbolGridView.GetDataRow(h)).Where(r => r != null && !r.IsNull(_idDataColumn))
                .Select(r => (int)r[_idDataColumn]).ToList();
            if (ids.Count == 0)
                ChooseSymbol();
            else
                _parentControl.Choose(ids);
        }

        protected void AddAllButton_Click(object sender, EventArgs e)
        {
            _parentControl.SymbolLists.AddMultipleSymbolsToList(_parentControl.CurrentListName, VisibleSymbols());
        }

        protected void DeleteAllButton_Click(object sender, EventArgs e)
        {
            _parentControl.SymbolLists.RemoveMultipleSymbolsFromList(_parentControl.CurrentListName, VisibleSymbols());
        }
    }
}
