/*
 * Keeps a time-ordered log for one order number. Reload lists the order's current state from
 * OrdersManager and then its deals from OperationsManager, and later events from both managers
 * append rows as they arrive. Setting GroupNumEDocument clears and reloads on the UI thread; zero
 * means no order and leaves the log empty. Appended rows are never matched to earlier ones, so the
 * same state arriving twice shows twice.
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
    /// История по заявке: the states one order went through and the deals it made. The order is
    /// chosen by its number (GroupNumEDocument, from the linked orders window); its current state
    /// and its deals are shown at once, and each later change of the order adds a row.
    /// </summary>
    public class OrderLogControl : TwoRowsControl, IGroupOutsideSelection
    {
        private long _numEDocument;
        private DataTable _table;
        internal ADGridControl gridControl;
        internal ADGridView gridView;

        public OrderLogControl(BaseForm parent) : base(parent)
        {
            InitializeComponent();
            Type = FormType.OrderLog;
            OrdersManager.Instance.LocalOrdersUpdated += Instance_LocalOrdersUpdated;
            OperationsManager.Instance.OnOperations += Instance_OnOperations;
        }

        public int GroupInstrument { get; set; }

        public int GroupObject { get; set; }

        public int GroupSubAccount { get; set; }

        /// <summary>
        /// The order whose history is shown; setting another one restarts the log.
        /// </summary>
        [SaveInConfig]
        public long GroupNumEDocument
        {
            get { return _numEDocument; }
            set
            {
                if (_numEDocument == value)
                    return;
                _numEDocument = value;
                // Reload touches the table, so it runs through ScreenGrid.OnUi.
                ScreenGrid.OnUi(this, Reload);
            }
        }

        private void Reload()
        {
            _table.Clear();
            if (_numEDocument == 0)
                return;
            OrderEntityEx order = OrdersManager.Instance[_numEDocument];
            if (order != null)
                AddOrderRow(order);
            // Deals are added oldest first, after the order's own row.
            foreach (var operation in OperationsManager.Instance.GetOperationsByNumEDocument(_numEDocument).OrderBy(o => o.TimeOperation))
                AddOperationRow(operation);
        }

        private void AddOrderRow(OrderEntityEx order)
        {
            // An unset ChangeTime (DateTime.MinValue) falls back to AcceptTime, so a fresh order
            // is stamped with its acceptance time.
            DateTime time = order.ChangeTime != DateTime.MinValue ? order.ChangeTime : order.AcceptTime;
            // The values are positional and must follow the table's column order: time, event,
            // direction, quantity, rest, price, comment.
            _table.Rows.Add(time, order.IdOrderStatus.ToString(), order.BuySell.ToString(), order.Quantity, order.Rest, order.LimitPrice, order.Comment);
        }

        private void AddOperationRow(OperationEntityClient operation)
        {
            // A deal has no remaining quantity, so Rest is null, and the event text marks the row
            // as a deal.
            _table.Rows.Add(operation.TimeOperation, "Сделка", operation.BuySell.ToString(), operation.Quantity, null, operation.Price, operation.Description);
        }

        private void Instance_LocalOrdersUpdated(IEnumerable<OrderEntityEx> orders, bool init)
        {
            // Only the first matching order in a batch is logged.
            var order = orders.FirstOrDefault(o => o.NumEDocument == _numEDocument);
            if (order != null)
                ScreenGrid.OnUi(this, () => AddOrderRow(order));
        }

        private void Instance_OnOperations(List<OperationEntityClient> operations, bool isInit)
        {
            // With no order chosen (0), nothing is taken, even deals that carry number 0.
            var own = operations.Where(o => o.NumEDocument == _numEDocument && _numEDocument != 0).ToList();
            if (own.Count > 0)
                ScreenGrid.OnUi(this, () => own.ForEach(AddOperationRow));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OrdersManager.Instance.LocalOrdersUpdated -= Instance_LocalOrdersUpdated;
                OperationsManager.Instance.OnOperations -= Instance_OnOperations;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            gridControl = new ADGridControl();
            gridView = new ADGridView();
            ScreenGrid.Init(gridControl, gridView);
            gridView.AutoScrollDirection = ADAutoScrollDirection.Ascending;
            ScreenGrid.Band(gridView, "Время", ScreenGrid.Column("Time", "Время", "HH:mm:ss.fff"));
            ScreenGrid.Band(gridView, "Событие", ScreenGrid.Column("Event", "Событие"), ScreenGrid.Column("BuySell", "Направление"));
            ScreenGrid.Band(gridView, "Кол-во", ScreenGrid.Column("Quantity", "Кол-во", "n0"), ScreenGrid.Column("Rest", "Остаток", "n0"));
            ScreenGrid.Band(gridView, "Цена", ScreenGrid.Column("Price", "Цена"));
            ScreenGrid.Band(gridView, "Примечание", ScreenGrid.Column("Comment", "Примечание"));
            foreach (BandedGridColumn column in gridView.Columns)
                column.RowIndex = column.OwnerBand.Columns.IndexOf(column);
            _table = ScreenGrid.Table(gridView, "Time");
            gridControl.DataSource = _table;
            GridControl = gridControl;
            Controls.Add(gridControl);
            Name = "OrderLogControl";
            Size = new System.Drawing.Size(600, 300);
        }
    }
}
