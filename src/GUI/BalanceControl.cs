/*
 * Shows the balance rows of each sub-account in an upper grid and the positions of the focused
 * sub-account in a lower one, both fed from PositionManager. The constructor loads a snapshot of
 * the balances, and BalanceChanged then keeps updating the same rows through _rows. Focus changes,
 * and PositionChanged for the shown sub-account, rebuild the lower table. The event handlers hand
 * their work to the UI thread through ScreenGrid.OnUi, and Dispose detaches them from the
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Helpers;
using Core.Managers;
using DevExpress.XtraGrid.Views.BandedGrid;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Балансы: the money of each sub-account by balance group (money, balance, portfolio value,
    /// requirements) as PositionManager computes them, and below it the positions of the
    /// sub-account of the focused row.
    /// </summary>
    public class BalanceControl : TwoRowsControl
    {
        private const string KeyColumn = "BalanceKey";
        /// <summary>
        /// Maps each balance key to its row, so a repeated balance updates that row instead of
        /// adding another.
        /// </summary>
        private readonly Dictionary<PositionManager.BalanceKey, DataRow> _rows = new Dictionary<PositionManager.BalanceKey, DataRow>();
        private DataTable _table;
        private DataTable _positionsTable;
        /// <summary>
        /// Stays -1 until some sub-account's positions are shown; while it is negative, each
        /// balance update tries to show the positions of the focused row.
        /// </summary>
        private int _shownSubAccount = -1;
        private SplitContainer splitContainer;
        internal ADGridControl gridControl;
        internal ADGridView gridView;
        internal ADGridControl gridControlPositions;
        internal ADGridView gridViewPositions;

        public BalanceControl(BaseForm parent) : base(parent)
        {
            InitializeComponent();
            Type = FormType.Balance;
            // The handlers are attached before the snapshot below is taken, so changes made in
            // between also arrive through the events.
            PositionManager.Instance.BalanceChanged += Instance_BalanceChanged;
            PositionManager.Instance.PositionChanged += Instance_PositionChanged;
            gridView.FocusedRowChanged += (s, e) => ShowPositions(FocusedSubAccount());
            List<ClientSubAccountBalance> balances;
            lock (PositionManager.Instance.Balances.Locker)
                // the groups' balances of the sub-accounts, as BalanceChanged brings them (no sums)
                balances = PositionManager.Instance.Balances.Values.Where(b => b.IdSubAccount > 0 && b.IdBalanceGroup != 0).ToList();
            ApplyBalances(balances);
        }

        /// <summary>
        /// Sub-account of the focused balance row; -1 when no row is focused.
        /// </summary>
        public int FocusedSubAccount()
        {
            DataRow row = gridView.GetDataRow(gridView.FocusedRowHandle);
            // The key column holds the BalanceKey itself, boxed, and its IdSubAccount is read back
            // here.
            return row == null ? -1 : ((PositionManager.BalanceKey)row[KeyColumn]).IdSubAccount;
        }

        private void ApplyBalances(IEnumerable<ClientSubAccountBalance> balances)
        {
            // BeginLoadData suspends the table's notifications, index upkeep and constraint checks
            // until EndLoadData.
            _table.BeginLoadData();
            foreach (var balance in balances)
            {
                PositionManager.BalanceKey key = balance;
                DataRow row;
                if (!_rows.TryGetValue(key, out row))
                {
                    row = _table.NewRow();
                    row[KeyColumn] = key;
                    _table.Rows.Add(row);
                    _rows[key] = row;
                }
                ControlTableUpdater.ApplyUpdates(GetType(), row, balance);
                // Written after ApplyUpdates, so the sub-account code shown is the one
                // DataStorageSharedHelper gives.
                row["CodeSubAccount"] = DataStorageSharedHelper.GetCodeBySubAccountId(balance.IdSubAccount, true);
            }
            _table.EndLoadData();
            // Fills the lower grid once, when balances first arrive and no sub-account has been
            // shown yet.
            if (_shownSubAccount < 0)
                ShowPositions(FocusedSubAccount());
        }

        /// <summary>
        /// Fills the lower grid with the sub-account's positions.
        /// </summary>
        public void ShowPositions(int idSubAccount)
        {
            // The whole table is rebuilt on every call rather than updated row by row.
            _shownSubAccount = idSubAccount;
            List<ClientTradePosition> positions;
            // Positions without a SubAccountRazdel are left out.
            lock (PositionManager.Instance.Positions.Locker)
                positions = PositionManager.Instance.Positions.Values.Where(p => p.IdSubAccount == idSubAccount && p.SubAccountRazdel != null).ToList();
            _positionsTable.BeginLoadData();
            _positionsTable.Clear();
            foreach (var position in positions)
            {
                DataRow row = _positionsTable.NewRow();
                ControlTableUpdater.ApplyUpdates(GetType(), row, position);
                ObjectEntity instrument = DataStorageShared.Objects[position.IdObject];
                // Falls back to the numeric IdObject when the instrument is not in
                // DataStorageShared.Objects.
                row["SymbolObject"] = instrument == null ? position.IdObject.ToString() : instrument.SymbolObject;
                _positionsTable.Rows.Add(row);
            }
            _positionsTable.EndLoadData();
        }

        private void Instance_BalanceChanged(IEnumerable<ClientSubAccountBalance> balances)
        {
            // The sequence is copied on the event thread, so the UI thread later works on a fixed
            // list.
            var copy = balances.ToList();
            ScreenGrid.OnUi(this, () => ApplyBalances(copy));
        }

        private void Instance_PositionChanged(ClientTradePosition position)
        {
            // Positions of other sub-accounts are ignored, and a change in the shown one reloads
            // all of its positions.
            if (position != null && position.IdSubAccount == _shownSubAccount)
                ScreenGrid.OnUi(this, () => ShowPositions(_shownSubAccount));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Without removing the handlers, the singleton would keep this control alive and
                // keep calling it after disposal.
                PositionManager.Instance.BalanceChanged -= Instance_BalanceChanged;
                PositionManager.Instance.PositionChanged -= Instance_PositionChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both grids in code. In each balance band, RowIndex is set from the column's
        /// position in its band, so the band's two columns stack in two rows. The balance table is
        /// keyed by the BalanceKey column and the positions table by IdObject, and the split
        /// container puts balances on top and positions below.
        /// </summary>
        private void InitializeComponent()
        {
            gridControl = new ADGridControl();
            gridView = new ADGridView();
            ScreenGrid.Init(gridControl, gridView);
            ScreenGrid.Band(gridView, "Субсчёт\nГруппа", ScreenGrid.Column("CodeSubAccount", "Субсчёт"), ScreenGrid.Column("NameBalanceGroup", "Группа"));
            ScreenGrid.Band(gridView, "Деньги\nНа начало", ScreenGrid.Column("Money", "Деньги", "n2"), ScreenGrid.Column("MoneyInitial", "На начало", "n2"));
            ScreenGrid.Band(gridView, "Баланс\nНа начало", ScreenGrid.Column("Balance", "Баланс", "n2"), ScreenGrid.Column("BalanceInitial", "Баланс на начало", "n2"));
            ScreenGrid.Band(gridView, "Портфель\nП/У дня", ScreenGrid.Column("PortfolioValue", "Портфель", "n2"), ScreenGrid.Column("DailyPL", "П/У дня", "n2"));
            ScreenGrid.Band(gridView, "Требования\nНемедленные", ScreenGrid.Column("Requirements", "Требования", "n2"), ScreenGrid.Column("ImmediateRequirements", "Немедленные требования", "n2"));
            foreach (BandedGridColumn column in gridView.Columns)
                column.RowIndex = column.OwnerBand.Columns.IndexOf(column);
            _table = ScreenGrid.Table(gridView, KeyColumn);
            gridControl.DataSource = _table;

            gridControlPositions = new ADGridControl();
            gridViewPositions = new ADGridView();
            ScreenGrid.Init(gridControlPositions, gridViewPositions);
            gridControlPositions.Name = "gridControlPositions";
            ScreenGrid.Band(gridViewPositions, "Тикер", ScreenGrid.Column("SymbolObject", "Тикер"), ScreenGrid.Column("NameBalanceGroup", "Группа"));
            ScreenGrid.Band(gridViewPositions, "Позиция", ScreenGrid.Column("TorgPos", "Позиция", "n0"), ScreenGrid.Column("NalPos", "Наличная", "n0"));
            ScreenGrid.Band(gridViewPositions, "П/У", ScreenGrid.Column("DailyPL", "П/У дня", "n2"), ScreenGrid.Column("NPLtoMarketCurPrice", "Нереализ. П/У", "n2"));
            _positionsTable = ScreenGrid.Table(gridViewPositions, "IdObject");
            gridControlPositions.DataSource = _positionsTable;

            splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Name = "splitContainer" };
            splitContainer.Panel1.Controls.Add(gridControl);
            splitContainer.Panel2.Controls.Add(gridControlPositions);
            GridControl = gridControl;
            Controls.Add(splitContainer);
            Name = "BalanceControl";
            Size = new System.Drawing.Size(720, 400);
        }
    }
}
