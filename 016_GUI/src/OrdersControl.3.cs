namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Core;
    using Core.Enums.MetricaEnums;
    using Core.Helpers;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraTab;
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;

    /// <summary>
    /// Orders: one row per order of OrdersManager of the window's kind (trade, repo or money
    /// orders) whose state the status boxes let through; grouped by account or sub-account, each
    /// group is a tab. Button columns cancel the order, change its price (price menu) or open the
    /// order ticket on its instrument.
    /// </summary>
    public partial class OrdersControl
    {
        private const string IdSubAccountColumnName = "IdSubAccount";
        private const OrderFilterType AllStates = OrderFilterType.Active | OrderFilterType.Parked | OrderFilterType.Filled | OrderFilterType.Canceled | OrderFilterType.Rejected;

        private readonly OrderGlobalFilterType _globalFilter;
        private readonly Dictionary<long, DataRow> _orderRows = new Dictionary<long, DataRow>();
        private OrderFilterType _statusFilter = AllStates;
        private GridGroupType _grouping = GridGroupType.None;
        private int _selectedGroup = -2;
        private bool _assignChecked;
        private long _editedOrder;

        /// <summary>
        /// Raised with the number of rows after they change.
        /// </summary>
        public event CountChangedHandler CountChanged;

        public OrdersControl(BaseForm parent, OrderGlobalFilterType globalFilter, OrderFilter filter)
            : base(parent)
        {
            _globalFilter = globalFilter;
            dataTable = new DataTable();
            InitializeComponent();
            Type = FormType.Orders;
            GridControl = gridControl;

            dataTable = gridControl.GenerateDataTable(typeof(OrderEntityEx), DataTableFields.ByName);
            gridControl.AssignDataTable(typeof(ObjectEntity), dataTable);
            gridControl.DataSource = dataTable;

            _statusFilter = StatesOf(filter);
            SyncStatusChecks();

            foreach (var column in new GridColumn[] { Delete, Edit, NewEdit })
                ColumnsInUse.Add(column);
            DrawButtonsForColumns.Add(Delete, (e, r) => DrawButton(e, r, "X", o => OrderSendManager.IsOrderKillable(o.NumEDocument)));
            DrawButtonsForColumns.Add(Edit, (e, r) => DrawButton(e, r, "Цена", o => OrderSendManager.AllowEditOrderPrice(o.NumEDocument)));
            DrawButtonsForColumns.Add(NewEdit, (e, r) => DrawButton(e, r, "Заявка", o => true));

            gridView.ConvertForTwoRowsView(false);
            gridView.DataRowSelectedEx += gridView_DataRowSelectedEx;
            OrdersManager.Instance.LocalOrdersUpdated += Instance_LocalOrdersUpdated;
            if (parent != null)
            {
                parent.Shown += parent_Shown;
                parent.FormCaptionButtonPressed += parent_FormCaptionButtonPressed;
            }
        }

        protected override OrderSendFrom OrderSendFromTypeByContextMenu
        {
            get { return OrderSendFrom.OrderControlCalledFromOrders; }
        }

        #region Settings

        /// <summary>
        /// The states of the orders shown (the status boxes).
        /// </summary>
        [SaveInConfig(DefaultValue = AllStates)]
        public OrderFilterType StatusFilter
        {
            get { return _statusFilter; }
            set
            {
                _statusFilter = value;
                SyncStatusChecks();
                ReloadOrders();
            }
        }

        [SaveInConfig(DefaultValue = GridGroupType.None)]
        public GridGroupType Grouping
        {
            get { return _grouping; }
            set
            {
                if (BaseForm != null)
                    BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, value != GridGroupType.None);
                if (_grouping == value)
                    return;
                _grouping = value;
                _selectedGroup = -2;
                ReloadOrders();
            }
        }

        private static OrderFilterType StatesOf(OrderFilter filter)
        {
            switch (filter)
            {
                case OrderFilter.Active: return OrderFilterType.Active;
                case OrderFilter.Filled: return OrderFilterType.Filled;
                case OrderFilter.Canceled: return OrderFilterType.Canceled;
                case OrderFilter.Rejected: return OrderFilterType.Rejected;
                case OrderFilter.Parked: return OrderFilterType.Parked;
                default: return AllStates;
            }
        }

        #endregion

        #region IGroupOutsideSelection

        public int GroupInstrument { get; set; }

        public int GroupObject { get; set; }

        public long GroupNumEDocument { get; set; }

        /// <summary>
        /// A linked window chose a sub-account: with grouping, its tab is selected.
        /// </summary>
        public int GroupSubAccount
        {
            get { return GroupSubAccountSelector.GetSubAccount(_grouping, _selectedGroup); }
            set
            {
                int group = _grouping == GridGroupType.Account ? value.GetAccountIdBySubAccount() : value;
                var page = xtraTabControl.TabPages.Cast<XtraTabPage>().FirstOrDefault(p => p.Tag is int && (int)p.Tag == group);
                if (_grouping != GridGroupType.None && page != null)
                    xtraTabControl.SelectedTabPage = page;
            }
        }

        #endregion

        #region Rows

        /// <summary>
        /// The state group of an order, as the status boxes name them.
        /// </summary>
        private static OrderFilterType StateOf(OrderEntity order)
        {
            switch (order.IdOrderStatus)
            {
                case OrderStatus.Parked:
                    return OrderFilterType.Parked;
                case OrderStatus.Filled:
                case OrderStatus.ExchangeFilled:
                    return OrderFilterType.Filled;
                case OrderStatus.Rejected:
                case OrderStatus.ExchangeRejected:
                    return OrderFilterType.Rejected;
            }
            return OrderEntity.IsActive(order.IdOrderStatus) ? OrderFilterType.Active : OrderFilterType.Canceled;
        }

        /// <summary>
        /// Repo windows show repo orders, transaction windows money orders, trade windows the rest.
        /// </summary>
        private bool IsOfWindowKind(OrderEntity order)
        {
            bool repo = order.IdOrderType == OrderType.RPS || order.IdOrderType == OrderType.TechRPS;
            bool money = order.IdOrderType == OrderType.CLMON || order.IdOrderType == OrderType.DUMON;
            switch (_globalFilter)
            {
                case OrderGlobalFilterType.Repo: return repo;
                case OrderGlobalFilterType.Transactions: return money;
                default: return !repo && !money;
            }
        }

        private int GroupOf(OrderEntity order)
        {
            switch (_grouping)
            {
                case GridGroupType.Account: return order.IdSubAccount.GetAccountIdBySubAccount();
                case GridGroupType.SubAccount: return order.IdSubAccount;
                default: return -1;
            }
        }

        private bool IsShown(OrderEntityEx order)
        {
            return IsOfWindowKind(order) && (StateOf(order) & _statusFilter) != 0
                   && (_grouping == GridGroupType.None || GroupOf(order) == _selectedGroup);
        }

        /// <summary>
        /// Builds the group tabs and the rows again from the orders held.
        /// </summary>
        private void ReloadOrders()
        {
            if (gridControl == null)
                return;
            List<OrderEntityEx> orders;
            lock (OrdersManager.Instance.AllOrders.Locker)
                orders = OrdersManager.Instance.AllOrders.Values.Where(IsOfWindowKind).ToList();

            xtraTabControl.SelectedPageChanged -= xtraTabControl1_SelectedPageChanged;
            try
            {
                var groups = _grouping == GridGroupType.None
                    ? new List<int>()
                    : orders.Where(o => (StateOf(o) & _statusFilter) != 0).Select(GroupOf).Distinct().OrderBy(g => g).ToList();
                while (xtraTabControl.TabPages.Count > 0)
                    xtraTabControl.TabPages.RemoveAt(0);
                XtraTabPage selected = null;
                foreach (int group in groups)
                {
                    var page = new XtraTabPage { Text = GroupCaption(group), Tag = group };
                    xtraTabControl.TabPages.Add(page);
                    if (group == _selectedGroup)
                        selected = page;
                }
                if (groups.Count == 0)
                {
                    xtraTabControl.TabPages.Add(xtraTabPage1);
                    selected = xtraTabPage1;
                }
                selected = selected ?? xtraTabControl.TabPages[0];
                xtraTabControl.ShowTabHeader = groups.Count > 0 ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
                xtraTabControl.SelectedTabPage = selected;
                ShowPage(selected);
            }
            finally
            {
                xtraTabControl.SelectedPageChanged += xtraTabControl1_SelectedPageChanged;
            }
            UpdateStatusCounts(orders);
        }

        private string GroupCaption(int group)
        {
            return _grouping == GridGroupType.Account
                ? DataStorageSharedHelper.GetCodeByAccountId(group, true)
                : DataStorageSharedHelper.GetCodeBySubAccountId(group, true);
        }

        private void ShowPage(XtraTabPage page)
        {
            if (page == null)
                return;
            if (gridControl.Parent != page)
                page.Controls.Add(gridControl);
            if (_grouping != GridGroupType.None && page.Tag is int)
                _selectedGroup = (int)page.Tag;
            FillRows();
        }

        private void FillRows()
        {
            List<OrderEntityEx> orders;
            lock (OrdersManager.Instance.AllOrders.Locker)
                orders = OrdersManager.Instance.AllOrders.Values.Where(IsShown).ToList();
            lock (locker)
            {
                dataTable.BeginLoadData();
                try
                {
                    dataTable.Rows.Clear();
                    _orderRows.Clear();
                    foreach (var order in orders)
                        AddRow(order);
                }
                finally
                {
                    dataTable.EndLoadData();
                }
            }
            RaiseCountChanged();
        }

        private void AddRow(OrderEntityEx order)
        {
            var row = dataTable.NewRow();
            FillRow(row, order);
            dataTable.Rows.Add(row);
            _orderRows[order.NumEDocument] = row;
        }

        private static void FillRow(DataRow row, OrderEntityEx order)
        {
            ControlTableUpdater.ApplyUpdates(typeof(OrdersControl), row, order);
            var objectEntity = DataStorageShared.Objects[order.IdObject];
            if (objectEntity != null)
                ControlTableUpdater.ApplyUpdates(typeof(OrdersControl), row, objectEntity);
        }

        /// <summary>
        /// Orders changed: their rows are updated, added or removed; a new group makes the tabs
        /// be built again.
        /// </summary>
        private void Instance_LocalOrdersUpdated(IEnumerable<OrderEntityEx> orders, bool initial)
        {
            var changed = orders.ToList();
            if (!IsHandleCreated || IsDisposed)
                return;
            BeginInvoke((MethodInvoker)(() =>
            {
                if (IsDisposed || dataTable == null)
                    return;
                if (_grouping != GridGroupType.None && changed.Any(o => IsOfWindowKind(o) && xtraTabControl.TabPages.Cast<XtraTabPage>().All(p => !(p.Tag is int) || (int)p.Tag != GroupOf(o))))
                {
                    ReloadOrders();
                    return;
                }
                lock (locker)
                {
                    foreach (var order in changed)
                    {
                        DataRow row;
                        _orderRows.TryGetValue(order.NumEDocument, out row);
                        if (!IsShown(order))
                        {
                            if (row != null)
                            {
                                _orderRows.Remove(order.NumEDocument);
                                dataTable.Rows.Remove(row);
                            }
                        }
                        else if (row == null)
                            AddRow(order);
                        else
                            FillRow(row, order);
                    }
                }
                List<OrderEntityEx> all;
                lock (OrdersManager.Instance.AllOrders.Locker)
                    all = OrdersManager.Instance.AllOrders.Values.Where(IsOfWindowKind).ToList();
                UpdateStatusCounts(all);
                RaiseCountChanged();
            }));
        }

        private void RaiseCountChanged()
        {
            if (CountChanged != null)
                CountChanged(this, dataTable.Rows.Count);
        }

        private OrderEntityEx GetOrder(int rowHandle)
        {
            var row = gridView.GetDataRow(rowHandle);
            if (row == null || !(row["NumEDocument"] is long))
                return null;
            return OrdersManager.Instance[(long)row["NumEDocument"]];
        }

        #endregion

        #region Status filter

        private IEnumerable<KeyValuePair<CheckEdit, OrderFilterType>> StatusChecks
        {
            get
            {
                yield return new KeyValuePair<CheckEdit, OrderFilterType>(isActive, OrderFilterType.Active);
                yield return new KeyValuePair<CheckEdit, OrderFilterType>(isCanceled, OrderFilterType.Canceled);
                yield return new KeyValuePair<CheckEdit, OrderFilterType>(isFilled, OrderFilterType.Filled);
                yield return new KeyValuePair<CheckEdit, OrderFilterType>(isParked, OrderFilterType.Parked);
                yield return new KeyValuePair<CheckEdit, OrderFilterType>(isRejected, OrderFilterType.Rejected);
            }
        }

        private void SyncStatusChecks()
        {
            _assignChecked = true;
            foreach (var check in StatusChecks)
                check.Key.Checked = (_statusFilter & check.Value) != 0;
            checkFilterStatus.Checked = _statusFilter == AllStates;
            _assignChecked = false;
        }

        /// <summary>
        /// Each status box shows how many orders of its state there are.
        /// </summary>
        private void UpdateStatusCounts(List<OrderEntityEx> orders)
        {
            var names = new Dictionary<OrderFilterType, string>
            {
                { OrderFilterType.Active, "Активные" }, { OrderFilterType.Canceled, "Снятые" }, { OrderFilterType.Filled, "Исполненные" },
                { OrderFilterType.Parked, "Отложенные" }, { OrderFilterType.Rejected, "Отвергнутые" }
            };
            foreach (var check in StatusChecks)
                check.Key.Properties.Caption = string.Format("{0} <color=255, 0, 0><b>({1})", names[check.Value], orders.Count(o => StateOf(o) == check.Value));
        }

        private void Condition_CheckedChanged(object sender, EventArgs e)
        {
            if (_assignChecked)
                return;
            var filter = OrderFilterType.None;
            foreach (var check in StatusChecks)
                if (check.Key.Checked)
                    filter |= check.Value;
            _statusFilter = filter;
            SyncStatusChecks();
            ReloadOrders();
        }

        private void checkFilterStatus_CheckedChanged(object sender, EventArgs e)
        {
            if (_assignChecked)
                return;
            StatusFilter = checkFilterStatus.Checked ? AllStates : OrderFilterType.Active;
        }

        private void filterOkButton_Click(object sender, EventArgs e)
        {
            statusFilterPopup.HidePopup();
            ReloadOrders();
        }

        #endregion

        #region Buttons and menus

        private void DrawButton(RowCellCustomDrawEventArgs e, Rectangle r, string caption, Func<OrderEntityEx, bool> allowed)
        {
            Color back = gridView.Appearance.Row.BackColor;
            e.Graphics.FillRectangle(Brushes[back.IsEmpty ? RowColor : back], r);
            var order = GetOrder(e.RowHandle);
            if (order == null)
                return;
            Color color = allowed(order) ? MainFontColor : InactiveRowColor;
            var button = new Rectangle(r.X + 1, r.Y + 1, Math.Max(1, r.Width - 3), Math.Max(1, r.Height - 3));
            using (var pen = new Pen(Color.FromArgb(90, color)))
                e.Graphics.DrawRectangle(pen, button);
            e.Graphics.DrawString(caption, gridView.Appearance.Row.Font ?? Font, Brushes[color], button, formatButtons);
        }

        /// <summary>
        /// A button cell: cancel the order, open the price menu, or the order ticket on the
        /// order's instrument.
        /// </summary>
        private void OnRowCellClick(object sender, RowCellClickEventArgs e)
        {
            var order = GetOrder(e.RowHandle);
            if (order == null)
                return;
            if (e.Column == Delete)
            {
                if (OrderSendManager.IsOrderKillable(order.NumEDocument) && ConfirmKill(order))
                    OrderSendManager.CancelOrder(order, true, "OrdersControl " + order.IdOrderStatus + " " + order.OrderStatusRevision);
            }
            else if (e.Column == Edit)
            {
                if (!OrderSendManager.AllowEditOrderPrice(order.NumEDocument))
                    return;
                _editedOrder = order.NumEDocument;
                barEditItem3.EditValue = order.LimitPrice;
                popupMenuPrice.ShowPopup(MousePosition);
            }
            else if (e.Column == NewEdit && BaseForm != null)
            {
                var filter = new Filter();
                filter.PapersList.Add(OrdersManager.GetIdFI(order));
                BaseForm.BuildForm(FormType.NewOrder, filter).Show();
            }
        }

        private bool ConfirmKill(OrderEntity order)
        {
            if (AppConfig.Common.DisableKillConfirmation)
                return true;
            return XtraMessageBox.Show(this, string.Format("Снять заявку {0}?", order.NumEDocument), "Подтверждение",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Moves the order's price by the item's number of price steps.
        /// </summary>
        private void editOrder_ItemClick(object sender, ItemClickEventArgs e)
        {
            var order = OrdersManager.Instance[_editedOrder];
            if (order == null || !(e.Item.Tag is int))
                return;
            var finInfo = DataStorageShared.FinInfoExt[OrdersManager.GetIdFI(order)];
            double step = finInfo == null || finInfo.PriceStep <= 0 ? 0 : finInfo.PriceStep;
            if (step == 0)
                return;
            double price = Math.Round(order.LimitPrice + (int)e.Item.Tag * step, 10);
            OrderSendManager.EditOrderPrice(order.NumEDocument, price, true, OrderSendFrom.OrdersControlChangePrice);
        }

        private void parent_Shown(object sender, EventArgs e)
        {
            ReloadOrders();
        }

        private void parent_FormCaptionButtonPressed(ADCaptionButton button)
        {
            switch (button.Action.Action)
            {
                case ToolBarAction.BestFitColumns:
                    gridView.BestFitColumns();
                    break;
                case ToolBarAction.GroupingOnOff:
                    button.Checked = true;
                    var point = ParentForm.Location;
                    point.X += button.ButtonRectangle.X;
                    point.Y += button.ButtonRectangle.Bottom;
                    popupMenuGrouping.ShowPopup(point);
                    break;
            }
        }

        private void gridView_DataRowSelectedEx(DataRow dr)
        {
            if (dr == null || BaseForm == null || !(dr["IdObject"] is int))
                return;
            BaseForm.ObjectSelected((int)dr["IdObject"]);
            if (dr[IdSubAccountColumnName] is int)
                BaseForm.SubAccountSelected((int)dr[IdSubAccountColumnName]);
        }

        private void gridView_MouseLeave(object sender, EventArgs e)
        {
            if (GridControl != null)
                GridControl.Invalidate();
        }

        private void gridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes[RowColor], e.Bounds);
            using (var font = new Font(MainFont, GroupingFontHeight, FontStyle.Bold))
                e.Graphics.DrawString(Convert.ToString(gridView.GetGroupRowValue(e.RowHandle)), font, Brushes[GroupingColor], e.Bounds.X + 4, e.Bounds.Y);
            e.Handled = true;
        }

        private void xtraTabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            ShowPage(e.Page);
        }

        private void SyncGroupingItems()
        {
            bciGroupNone.Checked = _grouping == GridGroupType.None;
            bciGroupByAccount.Checked = _grouping == GridGroupType.Account;
            bciGroupBySybaccount.Checked = _grouping == GridGroupType.SubAccount;
        }

        private void popupMenuGrouping_BeforePopup(object sender, CancelEventArgs e)
        {
            _assignChecked = true;
            SyncGroupingItems();
            _assignChecked = false;
        }

        private void popupMenuGrouping_CloseUp(object sender, EventArgs e)
        {
            if (BaseForm != null)
                BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, _grouping != GridGroupType.None);
        }

        private void bciGroupNone_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            var item = e.Item as BarCheckItem;
            if (_assignChecked || item == null || !item.Checked)
                return;
            Grouping = item == bciGroupByAccount ? GridGroupType.Account
                     : item == bciGroupBySybaccount ? GridGroupType.SubAccount
                     : GridGroupType.None;
            _assignChecked = true;
            SyncGroupingItems();
            _assignChecked = false;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OrdersManager.Instance.LocalOrdersUpdated -= Instance_LocalOrdersUpdated;
                if (BaseForm != null)
                {
                    BaseForm.Shown -= parent_Shown;
                    BaseForm.FormCaptionButtonPressed -= parent_FormCaptionButtonPressed;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
