/*
 * Shows the client's operations from OperationsManager in a banded grid, restricted by
 * GlobalFilter to one group of operation types. A _rows index maps each operation id to its row,
 * so repeated updates of one operation overwrite that row instead of adding another. Reload copies
 * all operations under the manager's lock and rebuilds the table on the UI thread. The
 * OnOperations event merges later batches, clearing first when isInit is set, and
 * OnOperationsClear empties everything. Every change to the table and the index goes through
 * ScreenGrid.OnUi.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Core;
using DevExpress.XtraGrid.Views.BandedGrid;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Операции: the client's deals and transfers as OperationsManager holds them, newest last.
    /// GlobalFilter picks the group shown: trades, repo deals or money/securities transfers.
    /// </summary>
    public class OperationsControl : TwoRowsControl
    {
        private const string KeyColumn = "IdOperation";
        /// <summary>
        /// Type sets used by Accepts; the default Trade group is every type in neither set.
        /// </summary>
        private static readonly HashSet<OperationType> RepoTypes = new HashSet<OperationType> { OperationType.REPO };
        private static readonly HashSet<OperationType> TransactionTypes = new HashSet<OperationType>
        {
            OperationType.MON, OperationType.DEP, OperationType.MON_EXTRA, OperationType.MON_INTRA,
            OperationType.MON_PAYMENT, OperationType.DEP_EXTRA, OperationType.DEP_INTRA
        };

        private readonly Dictionary<int, DataRow> _rows = new Dictionary<int, DataRow>();
        private OrderGlobalFilterType _globalFilter = OrderGlobalFilterType.Trade;
        private DataTable _table;
        internal ADGridControl gridControl;
        internal ADGridView gridView;

        public OperationsControl()
        {
            InitializeComponent();
            Type = FormType.Operations;
            OperationsManager.Instance.OnOperations += Instance_OnOperations;
            OperationsManager.Instance.OnOperationsClear += Instance_OnOperationsClear;
            Reload();
        }

        public OperationsControl(BaseForm parent) : this()
        {
            BaseForm = parent;
        }

        /// <summary>
        /// The group of operations listed; setting it reloads the list.
        /// </summary>
        [SaveInConfig]
        public OrderGlobalFilterType GlobalFilter
        {
            get { return _globalFilter; }
            set
            {
                if (_globalFilter == value)
                    return;
                _globalFilter = value;
                Reload();
            }
        }

        public bool Accepts(OperationEntityClient operation)
        {
            switch (GlobalFilter)
            {
                case OrderGlobalFilterType.Repo:
                    return RepoTypes.Contains(operation.IdOperationType);
                case OrderGlobalFilterType.Transactions:
                    return TransactionTypes.Contains(operation.IdOperationType);
                default:
                    // Trade, and any other filter value, takes the remainder. For example, a MON
                    // transfer shows only under Transactions and a REPO deal only under Repo.
                    return !RepoTypes.Contains(operation.IdOperationType) && !TransactionTypes.Contains(operation.IdOperationType);
            }
        }

        private void Reload()
        {
            List<OperationEntityClient> operations;
            // Copied under the manager's locker, so the list can't change while it is read; the UI
            // work then uses this private list.
            lock (OperationsManager.Instance.Operations.Locker)
                operations = OperationsManager.Instance.GetOperations().ToList();
            ScreenGrid.OnUi(this, () =>
            {
                _table.Clear();
                _rows.Clear();
                Apply(operations);
            });
        }

        private void Apply(IEnumerable<OperationEntityClient> operations)
        {
            _table.BeginLoadData();
            // Sorting is by TimeOperation within each batch, so on a reload the newest operation
            // is added last.
            foreach (var operation in operations.Where(Accepts).OrderBy(o => o.TimeOperation))
            {
                DataRow row;
                // An operation already shown is updated in place; a new id gets a new row, added
                // before it is filled.
                if (!_rows.TryGetValue(operation.IdOperation, out row))
                {
                    row = _table.NewRow();
                    _table.Rows.Add(row);
                    _rows[operation.IdOperation] = row;
                }
                // ControlTableUpdater fills the row from the operation. The symbol is then set
                // from the object dictionary, falling back to the numeric IdObject when the object
                // is unknown.
                ControlTableUpdater.ApplyUpdates(GetType(), row, operation);
                ObjectEntity instrument = DataStorageShared.Objects[operation.IdObject];
                row["SymbolObject"] = instrument == null ? operation.IdObject.ToString() : instrument.SymbolObject;
            }
            _table.EndLoadData();
            if (ADAutoScroll)
                AutoScroll(gridView.AutoScrollDirection);
        }

        private void Instance_OnOperations(List<OperationEntityClient> operations, bool isInit)
        {
            // The handler's list is copied before posting, so the UI work never reads the caller's
            // list later.
            var copy = operations.ToList();
            ScreenGrid.OnUi(this, () =>
            {
                // An init batch replaces the whole content; other batches are merged by operation
                // id.
                if (isInit)
                {
                    _table.Clear();
                    _rows.Clear();
                }
                Apply(copy);
            });
        }

        private void Instance_OnOperationsClear(object sender, EventArgs e)
        {
            ScreenGrid.OnUi(this, () =>
            {
                _table.Clear();
                _rows.Clear();
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OperationsManager.Instance.OnOperations -= Instance_OnOperations;
                OperationsManager.Instance.OnOperationsClear -= Instance_OnOperationsClear;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            gridControl = new ADGridControl();
            gridView = new ADGridView();
            ScreenGrid.Init(gridControl, gridView);
            gridView.AutoScrollDirection = ADAutoScrollDirection.Ascending;
            ScreenGrid.Band(gridView, "Время\nСубсчёт", ScreenGrid.Column("TimeOperation", "Время", "HH:mm:ss"), ScreenGrid.Column("CodeSubAccount", "Субсчёт"));
            ScreenGrid.Band(gridView, "Тикер\nТип", ScreenGrid.Column("SymbolObject", "Тикер"), ScreenGrid.Column("OperationTypeRus", "Тип"));
            ScreenGrid.Band(gridView, "Направление\nКол-во", ScreenGrid.Column("BuySell", "Направление"), ScreenGrid.Column("Quantity", "Кол-во", "n0"));
            ScreenGrid.Band(gridView, "Цена\nОбъём", ScreenGrid.Column("Price", "Цена"), ScreenGrid.Column("Value", "Объём", "n2"));
            ScreenGrid.Band(gridView, "Статус\n№ заявки", ScreenGrid.Column("OperationStatusRus", "Статус"), ScreenGrid.Column("NumEDocument", "№ заявки"));
            ScreenGrid.Band(gridView, "Описание", ScreenGrid.Column("Description", "Описание"), ScreenGrid.Column(KeyColumn, KeyColumn, null, false));
            foreach (BandedGridColumn column in gridView.Columns)
                column.RowIndex = column.OwnerBand.Columns.IndexOf(column);
            _table = ScreenGrid.Table(gridView, KeyColumn);
            gridControl.DataSource = _table;
            GridControl = gridControl;
            Controls.Add(gridControl);
            Name = "OperationsControl";
            Size = new System.Drawing.Size(720, 400);
        }
    }
}
