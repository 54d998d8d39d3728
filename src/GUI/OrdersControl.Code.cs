/*
 * Keeps the orders window. _orders holds a copy of every order by number, and a DataTable with the
 * row index _rows holds only the orders that pass Accepts. The constructor builds the table from
 * OrderEntityEx's fields plus display columns, subscribes to OrdersManager and copies its orders
 * under its lock before calling Reload. Reload rebuilds the tabs and then the rows; FillRows runs
 * Apply over every order, and Apply adds, updates or removes one row. Batches from OrdersManager
 * update _orders and pass through Apply on the UI thread. The status boxes and grouping items
 * write back through StatusFilter and Grouping, and _syncingChecks stops these controls from
 * reacting to their own changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Extensions;
using Core.Extensions.EntityExtensions;
using Core.Enums.MetricaEnums;
using Core.Helpers;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace GUI
{
    /// <summary>
    /// Заявки: the client's orders as OrdersManager holds them. GlobalFilter picks trade, repo or
    /// transfer documents; the status boxes (active, filled, cancelled, rejected, parked) narrow
    /// the list; grouping by account or sub-account puts each group on its own tab. The cell
    /// buttons cancel an order or move its price by price steps; clicking a row tells the linked
    /// windows the order number.
    /// </summary>
    public partial class OrdersControl
    {
        private const string IdSubAccountColumnName = "IdSubAccount";
        private const string NumEDocumentColumnName = "NumEDocument";

        /// <summary>
        /// Every order received, whatever the filters. Rows are derived from it, so a filter change
        /// needs no new data from the manager.
        /// </summary>
        private readonly Dictionary<long, OrderEntityEx> _orders = new Dictionary<long, OrderEntityEx>();
        /// <summary>
        /// Order number to row; an order has a row exactly when it passed Accepts at its last
        /// Apply.
        /// </summary>
        private readonly Dictionary<long, DataRow> _rows = new Dictionary<long, DataRow>();
        /// <summary>
        /// Instruments whose FinInfoExt stream is held for price steps; each is subscribed once and
        /// released in Dispose.
        /// </summary>
        private readonly HashSet<int> _priceStepIdFis = new HashSet<int>();
        private OrderFilterType _statusFilter;
        private GridGroupType _grouping = GridGroupType.None;
        /// <summary>
        /// The tag of the chosen group tab. -1 means the "Все" tab or no grouping, and Accepts then
        /// lets every group through.
        /// </summary>
        private int _selectedGroup = -1;
        /// <summary>
        /// The order whose price menu is open; editOrder_ItemClick reads it later.
        /// </summary>
        private long _editNumEDocument;
        /// <summary>
        /// True while code sets the boxes or menu items, so their change handlers don't take it as
        /// user input.
        /// </summary>
        private bool _syncingChecks;

        private System.ComponentModel.IContainer components;
        internal ADGridControl gridControl;
        internal ADGridView gridView;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand13;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Instructions;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand9;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Delete;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NewEdit;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand7;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Edit;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand3;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SymbolObject;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NameMarketBoard;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand11;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn AcceptTime1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SignTime;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandLogin;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Login;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ClientNumEDocument;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandSubAccount;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn CodeSubAccount;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NumEDocument;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand12;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdLifeTime;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn WithDrawTime;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand2;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn BuySell;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdQuantityType;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand4;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Rest;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Executed;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandPriceSign;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PriceSign;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NameObject;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand6;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdOrderType;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdOrderStatus;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand5;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DisplayPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn LimitPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandDescription;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Description1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Description2;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandValue;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn FilledValue;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn FullValue;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Quantity;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Comment;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdObject;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdMarketBoard;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ClientOrderNum;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SignTime2;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn StopPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdRazdel;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DeltaClient;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DeltaSign;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExtOrderNum;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DeltaW;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OpenQuantity;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn AcceptTime2;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdPriceType;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn LimitLevelAlternative;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ActivateIdFiInstrument;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdFiActivate;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Contragent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ActivationPriceDirection;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdPriceControlType;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OCOGroup;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn RefundRate;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn CodeSettleCode;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn LowerDiscount;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn UpperDiscount;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdDocumentType;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdExecutionType;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NumEDocumentBase;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdSubAccount;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn AcceptTime;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand8;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn MKT;
        private DevExpress.XtraBars.PopupMenu popupMenuGrouping;
        private DevExpress.XtraBars.BarCheckItem bciGroupNone;
        private DevExpress.XtraBars.BarCheckItem bciGroupByAccount;
        private DevExpress.XtraBars.BarCheckItem bciGroupBySybaccount;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarEditItem barEditItem3;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        internal DevExpress.XtraTab.XtraTabControl xtraTabControl;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraBars.PopupControlContainer statusFilterPopup;
        private DevExpress.XtraEditors.SimpleButton filterOkButton;
        private DevExpress.XtraEditors.CheckEdit checkFilterStatus;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControlStatusFilter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.CheckEdit isActive;
        private DevExpress.XtraEditors.CheckEdit isRejected;
        private DevExpress.XtraEditors.CheckEdit isFilled;
        private DevExpress.XtraEditors.CheckEdit isParked;
        private DevExpress.XtraEditors.CheckEdit isCanceled;
        private DevExpress.XtraBars.PopupMenu popupMenuPrice;

        public OrdersControl(BaseForm parent, OrderGlobalFilterType globalFilter, OrderFilter filter) : base(parent)
        {
            InitializeComponent();
            GridControl = gridControl;
            Type = FormType.Orders;
            GlobalFilter = globalFilter;
            StatusFilter = ToFilterType(filter);

            // Columns come from OrderEntityEx by field name. The loop below adds the display
            // columns, or retypes those that already exist, because Apply writes display values
            // into them.
            dataTable = gridControl.GenerateDataTable(typeof(OrderEntityEx), DataTableFields.ByName);
            // the unbound text columns, and the columns Apply gives from other members
            foreach (var name in new[] { "SymbolObject", "NameMarketBoard", "DisplayPrice", "NameObject", "IdOrderStatus", "BuySell", "IdOrderType", "IdLifeTime", "WithDrawTime", "IdQuantityType", "CodeSubAccount", "Executed", "AcceptTime1", "AcceptTime2" })
            {
                // Executed holds a filled count and the two AcceptTime copies hold times; all the
                // others hold text. For example, BuySell becomes a string column holding "Купить"
                // or "Продать".
                Type type = name == "Executed" ? typeof(int) : name.StartsWith("AcceptTime") ? typeof(DateTime) : typeof(string);
                if (!dataTable.Columns.Contains(name))
                    dataTable.Columns.Add(name, type);
                dataTable.Columns[name].DataType = type;
                // The grid column of the same name is bound to the table column, so each of these
                // must exist in the view.
                gridView.Columns[name].FieldName = name;
            }
            gridControl.DataSource = dataTable;
            ColumnsInUse.Add(Delete);
            ColumnsInUse.Add(NewEdit);
            xtraTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;

            // Subscribed before the orders are copied. A batch raised during the copy is posted to
            // the UI thread and applied after construction, so it is not missed.
            OrdersManager.Instance.LocalOrdersUpdated += Instance_LocalOrdersUpdated;
            if (parent != null)
                parent.FormCaptionButtonPressed += parent_FormCaptionButtonPressed;
            // The manager's orders are read under its locker and keyed by number; a repeated
            // number keeps the last one seen.
            lock (OrdersManager.Instance.AllOrders.Locker)
                foreach (var order in OrdersManager.Instance.AllOrders.Values)
                    _orders[order.NumEDocument] = order;
            // Runs once dataTable exists; the StatusFilter and Grouping setters skip Reload while
            // it is still null.
            Reload();
        }

        /// <summary>
        /// The kind of documents listed: trades, repo or transfers.
        /// </summary>
        [SaveInConfig]
        public OrderGlobalFilterType GlobalFilter { get; set; }

        /// <summary>
        /// The order states listed (flags); setting it ticks the status boxes and reloads.
        /// </summary>
        [SaveInConfig]
        public OrderFilterType StatusFilter
        {
            get { return _statusFilter; }
            set
            {
                _statusFilter = value;
                // The flag hides these Checked changes from Condition_CheckedChanged, which would
                // otherwise build a filter from half-set boxes and re-enter this setter.
                _syncingChecks = true;
                isActive.Checked = (value & OrderFilterType.Active) != 0;
                isFilled.Checked = (value & OrderFilterType.Filled) != 0;
                isCanceled.Checked = (value & OrderFilterType.Canceled) != 0;
                isRejected.Checked = (value & OrderFilterType.Rejected) != 0;
                isParked.Checked = (value & OrderFilterType.Parked) != 0;
                _syncingChecks = false;
                // Null during construction, when this setter first runs before the table is built.
                if (dataTable != null)
                    Reload();
            }
        }

        [SaveInConfig]
        public GridGroupType Grouping
        {
            get { return _grouping; }
            set
            {
                // The toolbar button follows the value even when the value is unchanged.
                if (BaseForm != null)
                    BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, value != GridGroupType.None);
                if (_grouping == value)
                    return;
                _grouping = value;
                // A group chosen under the old grouping means nothing under the new one, so the
                // selection returns to all.
                _selectedGroup = -1;
                if (dataTable != null)
                    Reload();
            }
        }

        public int GroupInstrument { get; set; }

        public int GroupObject { get; set; }

        public int GroupSubAccount { get; set; }

        public long GroupNumEDocument { get; set; }

        public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            return new List<ToolBarActionAndData>
            {
                new ToolBarActionAndData(ToolBarAction.GroupingOnOff, null, AdSubMenus.asmRight),
                new ToolBarActionAndData(ToolBarAction.BestFitColumns, null, AdSubMenus.asmUnused)
            };
        }

        protected override OrderSendFrom OrderSendFromTypeByContextMenu
        {
            get { return OrderSendFrom.OrderControlCalledFromOrders; }
        }

        private static OrderFilterType ToFilterType(OrderFilter filter)
        {
            switch (filter)
            {
                case OrderFilter.Active: return OrderFilterType.Active;
                case OrderFilter.Filled: return OrderFilterType.Filled;
                case OrderFilter.Canceled: return OrderFilterType.Canceled;
                case OrderFilter.Rejected: return OrderFilterType.Rejected;
                case OrderFilter.Parked: return OrderFilterType.Parked;
                // Any other value ticks all five boxes.
                default: return OrderFilterType.Active | OrderFilterType.Filled | OrderFilterType.Canceled | OrderFilterType.Rejected | OrderFilterType.Parked;
            }
        }

        /// <summary>
        /// The status box an order's state falls in.
        /// </summary>
        public static OrderFilterType StateOf(OrderEntityEx order)
        {
            switch (order.IdOrderStatus)
            {
                case OrderStatus.Filled:
                case OrderStatus.ExchangeFilled:
                    return OrderFilterType.Filled;
                case OrderStatus.Cancelled:
                case OrderStatus.UserCanceled:
                case OrderStatus.ExchangeDeleted:
                case OrderStatus.ExchangeRemoved:
                case OrderStatus.Expired:
                    return OrderFilterType.Canceled;
                case OrderStatus.Rejected:
                case OrderStatus.ExchangeRejected:
                case OrderStatus.Refused:
                    return OrderFilterType.Rejected;
                case OrderStatus.Parked:
                case OrderStatus.Pending:
                case OrderStatus.Suspended:
                    return OrderFilterType.Parked;
                default:
                    // Unlisted statuses count as Active when IsActive says so. Otherwise they get
                    // None, which matches no filter, so such orders are never listed.
                    return order.IsActive() ? OrderFilterType.Active : OrderFilterType.None;
            }
        }

        /// <summary>
        /// Whether the order belongs to the list: its kind of document, its state and the
        /// selected group.
        /// </summary>
        public bool Accepts(OrderEntityEx order)
        {
            bool repo = order.IdDocumentType == DocumentType.REP;
            // Money and depository documents together make up the transfer group.
            bool transfer = order.IdDocumentType == DocumentType.MON || order.IdDocumentType == DocumentType.DEP;
            switch (GlobalFilter)
            {
                case OrderGlobalFilterType.Repo:
                    if (!repo) return false;
                    break;
                case OrderGlobalFilterType.Transactions:
                    if (!transfer) return false;
                    break;
                default:
                    // The trade view takes every document that is neither repo nor transfer.
                    if (repo || transfer) return false;
                    break;
            }
            // StateOf gives one flag. For example, a filled order passes the filter Active|Filled
            // but not Active alone.
            if ((StateOf(order) & StatusFilter) == 0)
                return false;
            // With no grouping, _selectedGroup stays -1, so this is always true.
            return _selectedGroup < 0 || GroupKey(order) == _selectedGroup;
        }

        private int GroupKey(OrderEntityEx order)
        {
            // Any grouping other than Account, None included, yields the sub-account.
            return _grouping == GridGroupType.Account ? order.IdAccount : order.IdSubAccount;
        }

        private void Reload()
        {
            // Tabs come first, because UpdateTabs may reset _selectedGroup to -1, and FillRows
            // then uses that value through Accepts.
            UpdateTabs();
            FillRows();
        }

        private void Apply(OrderEntityEx order)
        {
            DataRow row;
            bool shown = _rows.TryGetValue(order.NumEDocument, out row);
            // An order that no longer passes, through a new status or another tab, loses its row;
            // one never shown is just skipped.
            if (!Accepts(order))
            {
                if (shown)
                {
                    dataTable.Rows.Remove(row);
                    _rows.Remove(order.NumEDocument);
                }
                return;
            }
            if (!shown)
            {
                // The row is added before it is filled, and later calls update it in place.
                row = dataTable.NewRow();
                dataTable.Rows.Add(row);
                _rows[order.NumEDocument] = row;
            }
            // The display columns below are written after UpdateRowFromEntity, so they hold the
            // final values.
            Engine.UpdateRowFromEntity(row, order);
            ObjectEntity instrument = DataStorageShared.Objects[order.IdObject];
            MarketBoardEntity board = DataStorageShared.MarketBoards[order.IdMarketBoard];
            // Unknown objects and boards show their numeric ids; an unknown object leaves the name
            // empty.
            row["SymbolObject"] = instrument == null ? order.IdObject.ToString() : instrument.SymbolObject;
            row["NameObject"] = instrument == null ? null : instrument.NameObject;
            row["NameMarketBoard"] = board == null ? order.IdMarketBoard.ToString() : board.NameMarketBoard;
            // The limit price wins, then the stop price; with both zero the cell shows the market
            // text. For example, limit 0 and stop 101.5 give "101.5".
            row["DisplayPrice"] = order.LimitPrice != 0 ? order.LimitPrice.ToString() : order.StopPrice != 0 ? order.StopPrice.ToString() : "Рын.";
            row["IdOrderStatus"] = order.IdOrderStatus.ToString();
            row["BuySell"] = order.BuySell == OrderDirection.Buy ? "Купить" : order.BuySell == OrderDirection.Sell ? "Продать" : "";
            row["IdOrderType"] = TypeText(order.IdOrderType);
            // The enum's Description attribute text is used when present, otherwise its name.
            row["IdLifeTime"] = order.IdLifeTime.GetDescriptionAttribute()?.Description ?? order.IdLifeTime.ToString();
            row["WithDrawTime"] = order.GetWithDrawTimeDescription();
            row["IdQuantityType"] = order.GetInstructionDescription();
            row["CodeSubAccount"] = order.GetSubAccountDescription();
            row["Executed"] = order.FilledQuantity;
            row["AcceptTime1"] = row["AcceptTime2"] = order.AcceptTime;
            // the price steps of the edit cells come with the instrument's FinInfoExt
            int idFi = DataStorageShared.GetIdFI(order);
            // HashSet.Add returns false for an instrument already held, so each stream is
            // subscribed once; an id of 0 or less is never subscribed.
            if (idFi > 0 && _priceStepIdFis.Add(idFi))
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfoExt, idFi);
        }

        /// <summary>
        /// The text of the order type's wire code, from whichever of its names carries one
        /// ("Лимит", "Маркет").
        /// </summary>
        private static string TypeText(OrderType type)
        {
            // Every enum name whose value equals type is checked, aliases included, and the first
            // with an EnumDescriptionAttribute gives the text; with none, the enum's ToString is
            // used.
            var text = typeof(OrderType).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where(f => Equals(f.GetValue(null), type))
                .Select(f => (EnumDescriptionAttribute)Attribute.GetCustomAttribute(f, typeof(EnumDescriptionAttribute)))
                .FirstOrDefault(a => a != null);
            return text != null ? text.Text : type.ToString();
        }

        /// <summary>
        /// The active box shows the number of active orders the window's kind of documents holds.
        /// </summary>
        private void ShowActiveCount()
        {
            // Accepts reads StatusFilter, so the field is set to Active for the count and then
            // restored. The field is written directly rather than through the property, so the
            // boxes and the rows are not touched.
            var saved = _statusFilter;
            _statusFilter = OrderFilterType.Active;
            // The count keeps the document kind and the selected group but ignores the unticked
            // boxes. For example, 3 active trades are counted even when only Filled is ticked.
            int count = _orders.Values.Count(o => Accepts(o) && StateOf(o) == OrderFilterType.Active);
            _statusFilter = saved;
            isActive.Properties.Caption = string.Format("Активные <color=255, 0, 0><b>({0})</b></color>", count);
        }

        private void Instance_LocalOrdersUpdated(IEnumerable<OrderEntityEx> orders, bool init)
        {
            // The batch is copied before posting, so the UI work reads its own list.
            var copy = orders.ToList();
            ScreenGrid.OnUi(this, () =>
            {
                if (dataTable == null)
                    return;
                dataTable.BeginLoadData();
                foreach (var order in copy)
                {
                    // A deleted order leaves both _orders and the grid. Any other operation stores
                    // the new state and runs the filters on it again.
                    if (order.Operation == Operation.Delete)
                    {
                        _orders.Remove(order.NumEDocument);
                        DataRow row;
                        if (_rows.TryGetValue(order.NumEDocument, out row))
                        {
                            dataTable.Rows.Remove(row);
                            _rows.Remove(order.NumEDocument);
                        }
                        continue;
                    }
                    _orders[order.NumEDocument] = order;
                    Apply(order);
                }
                dataTable.EndLoadData();
                // Refreshed after each batch, since any order in it may have changed state.
                ShowActiveCount();
                if (ADAutoScroll)
                    AutoScroll(gridView.AutoScrollDirection);
            });
        }

        /// <summary>
        /// With grouping one tab per account (or sub-account) holding orders, "Все" first; the
        /// selected tab holds the grid.
        /// </summary>
        private void UpdateTabs()
        {
            // Detached while pages are removed and added, so those changes don't call FillRows.
            // The finally block reattaches the handler even on an exception.
            xtraTabControl.SelectedPageChanged -= xtraTabControl1_SelectedPageChanged;
            try
            {
                // Headers show only when grouping is on; otherwise the first page just hosts the
                // grid.
                xtraTabControl.ShowTabHeader = _grouping == GridGroupType.None ? DevExpress.Utils.DefaultBoolean.False : DevExpress.Utils.DefaultBoolean.True;
                XtraTabPage selected = xtraTabPage1;
                if (_grouping != GridGroupType.None)
                {
                    // Keys come from every order, not only the shown ones, so there is a tab for
                    // each group holding any order, in ascending order.
                    var groups = _orders.Values.Select(GroupKey).Distinct().OrderBy(k => k).ToList();
                    // Every page except the first is rebuilt; the first stays as the "Все" page
                    // with tag -1.
                    while (xtraTabControl.TabPages.Count > 1)
                        xtraTabControl.TabPages.RemoveAt(1);
                    xtraTabPage1.Text = "Все";
                    xtraTabPage1.Tag = -1;
                    foreach (var group in groups)
                    {
                        string caption = _grouping == GridGroupType.Account
                            ? DataStorageSharedHelper.GetCodeByAccountId(group, true)
                            : DataStorageSharedHelper.GetCodeBySubAccountId(group, true);
                        var page = new XtraTabPage { Text = caption, Tag = group };
                        xtraTabControl.TabPages.Add(page);
                        // The group chosen before keeps its tab selected if it still holds orders.
                        if (group == _selectedGroup)
                            selected = page;
                    }
                }
                // When the chosen group is gone, or grouping is off, the selection falls back to
                // all.
                if (selected == xtraTabPage1)
                    _selectedGroup = -1;
                // The one grid moves onto the selected page; adding a control to a new parent
                // removes it from its old one.
                selected.Controls.Add(gridControl);
                xtraTabControl.SelectedTabPage = selected;
            }
            finally
            {
                xtraTabControl.SelectedPageChanged += xtraTabControl1_SelectedPageChanged;
            }
        }

        private void xtraTabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            if (e.Page == null)
                return;
            e.Page.Controls.Add(gridControl);
            // A page without an int tag counts as all.
            _selectedGroup = e.Page.Tag is int ? (int)e.Page.Tag : -1;
            // Only the rows are rebuilt; the tabs stay.
            FillRows();
        }

        private void FillRows()
        {
            dataTable.BeginLoadData();
            dataTable.Clear();
            _rows.Clear();
            // Orders are applied in number order. dataTable and _rows are cleared together, so
            // Apply always adds fresh rows here.
            foreach (var order in _orders.Values.OrderBy(o => o.NumEDocument))
                Apply(order);
            dataTable.EndLoadData();
            ShowActiveCount();
        }

        private OrderEntityEx OrderOfRow(int rowHandle)
        {
            DataRow row = gridView.GetDataRow(rowHandle);
            OrderEntityEx order;
            // A group row, or a row whose number isn't a long, gives null. The order comes from
            // _orders, the copy the grid was built from.
            return row != null && row[NumEDocumentColumnName] is long && _orders.TryGetValue((long)row[NumEDocumentColumnName], out order) ? order : null;
        }

        /// <summary>
        /// The cancel cell cancels the order, the edit cells open the price steps; any other cell
        /// tells the linked windows the order.
        /// </summary>
        private void OnRowCellClick(object sender, RowCellClickEventArgs e)
        {
            OrderEntityEx order = OrderOfRow(e.RowHandle);
            if (order == null)
                return;
            if (e.Column == Delete)
            {
                // OrderSendManager is asked to cancel only when it reports the order as killable.
                if (OrderSendManager.IsOrderKillable(order.NumEDocument))
                    OrderSendManager.CancelOrder(order, true, "Снятие из окна заявок");
            }
            else if (e.Column == NewEdit || e.Column == Edit)
            {
                if (!OrderSendManager.AllowEditOrderPrice(order.NumEDocument))
                    return;
                // The number is kept because the menu's item handler runs later, without the row.
                _editNumEDocument = order.NumEDocument;
                // The menu's items carry the step counts that editOrder_ItemClick reads.
                popupMenuPrice.ShowPopup(Cursor.Position);
            }
            else if (BaseForm != null)
                BaseForm.NumEDocumentSelected(order.NumEDocument);
        }

        /// <summary>
        /// Moves the price of the order being edited by the item's number of price steps.
        /// </summary>
        private void editOrder_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The order is read afresh from the manager when the item is clicked. A missing order,
            // or an item without an int tag, does nothing.
            OrderEntityEx order = OrdersManager.Instance[_editNumEDocument];
            if (order == null || !(e.Item.Tag is int))
                return;
            double step = DataStorageShared.GetPriceStep(order);
            // The tag is a signed number of steps. For example, limit 100.00, step 0.05 and tag -2
            // give 99.90.
            OrderSendManager.EditOrderPrice(order.NumEDocument, order.LimitPrice + (int)e.Item.Tag * step, true, OrderSendFrom.OrdersControlChangePrice);
        }

        private void Condition_CheckedChanged(object sender, EventArgs e)
        {
            if (_syncingChecks)
                return;
            // The filter is rebuilt from all five boxes, not toggled, so it always matches what is
            // ticked. With no box ticked it is None and the list is empty.
            var filter = OrderFilterType.None;
            if (isActive.Checked) filter |= OrderFilterType.Active;
            if (isFilled.Checked) filter |= OrderFilterType.Filled;
            if (isCanceled.Checked) filter |= OrderFilterType.Canceled;
            if (isRejected.Checked) filter |= OrderFilterType.Rejected;
            if (isParked.Checked) filter |= OrderFilterType.Parked;
            StatusFilter = filter;
        }

        private void checkFilterStatus_CheckedChanged(object sender, EventArgs e)
        {
            // The status boxes can be changed only while the status filter box is ticked.
            panelControlStatusFilter.Enabled = checkFilterStatus.Checked;
        }

        private void filterOkButton_Click(object sender, EventArgs e)
        {
            statusFilterPopup.HidePopup();
        }

        private void bciGroupNone_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Unchecks, and the checks this control sets itself, are ignored; only the item just
            // checked chooses the grouping.
            if (_syncingChecks || !((BarCheckItem)e.Item).Checked)
                return;
            Grouping = e.Item == bciGroupByAccount ? GridGroupType.Account : e.Item == bciGroupBySybaccount ? GridGroupType.SubAccount : GridGroupType.None;
            // Re-syncing the three items makes them act as a radio group: the item just checked
            // stays checked and the others clear.
            popupMenuGrouping_BeforePopup(null, null);
        }

        private void popupMenuGrouping_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _syncingChecks = true;
            bciGroupNone.Checked = _grouping == GridGroupType.None;
            bciGroupByAccount.Checked = _grouping == GridGroupType.Account;
            bciGroupBySybaccount.Checked = _grouping == GridGroupType.SubAccount;
            _syncingChecks = false;
        }

        private void popupMenuGrouping_CloseUp(object sender, EventArgs e)
        {
            // Once the menu closes, the toolbar button shows whether any grouping is on.
            if (BaseForm != null)
                BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, _grouping != GridGroupType.None);
        }

        private void parent_FormCaptionButtonPressed(ADCaptionButton button)
        {
            switch (button.Action.Action)
            {
                case ToolBarAction.GroupingOnOff:
                    popupMenuGrouping.ShowPopup(Cursor.Position);
                    break;
                case ToolBarAction.BestFitColumns:
                    gridView.BestFitColumns();
                    break;
            }
        }

        /// <summary>
        /// Faces of the cell buttons: cancel and edit.
        /// </summary>
        protected override void DrawDetailsForButton(Graphics g, Bitmap bitmap, Rectangle buttonRect, DevExpress.XtraGrid.Columns.GridColumn column, int buttonNum, bool focused, bool pressed, DataRow row, Color color)
        {
            // The Delete column gets the cross; any other button column gets the plus-minus sign.
            string face = column == Delete ? "×" : "±";
            using (var brush = new SolidBrush(color))
                g.DrawString(face, Font, brush, new RectangleF(0, 0, bitmap.Width, bitmap.Height), formatButtons);
        }

        private void gridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
        }

        private void gridView_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OrdersManager.Instance.LocalOrdersUpdated -= Instance_LocalOrdersUpdated;
                // Every price-step stream taken in Apply is released. The caption-button handler
                // is detached only when there is a form.
                foreach (var idFi in _priceStepIdFis)
                    SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfoExt, idFi);
                if (BaseForm != null)
                    BaseForm.FormCaptionButtonPressed -= parent_FormCaptionButtonPressed;
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
