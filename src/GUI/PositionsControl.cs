/*
 * Shows client trade positions in a banded grid whose rows come from a DataTable built from the
 * position fields, with ObjectEntity and SubAccountRazdelEntity fields registered on the same
 * table. Tab pages stand for the groups of the current Grouping: by account, by sub-account, or
 * none. Position changes never touch the tabs directly. Each one tries to arm a one-second timer
 * behind a per-instance flag, and the timer callback recounts positions per group on the UI thread
 * and rewrites the captions of tabs that already exist. Changing Grouping releases the index
 * subscription made under this control's hash code, resets SelectedGroup to -2 and reloads.
 * GroupSubAccount maps a sub-account onto the tab to select, and Dispose detaches the
 * subscriptions and releases the pages, grid references and table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Enums;
using Core.Enums.MetricaEnums;
using Core.Helpers;
using Core.Managers;
using Core.Model.InvestIdea;
using Core.Services;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SortOrder = System.Windows.Forms.SortOrder;

namespace GUI
{
    public partial class PositionsControl : TwoRowsControl, ITabbedControl, IGroupOutsideSelection
    {
        /// <summary>
        /// Armed by Instance_PositionChanged and torn down in the finally block of UpdateStates.
        /// Null means no refresh is pending, and arming also requires it to be null.
        /// </summary>
        private System.Threading.Timer _timer;
        /// <summary>
        /// Used as a 0/1 gate through Interlocked.CompareExchange. It is per instance, so a pending
        /// refresh stops only this control from arming another timer until the flag is cleared.
        /// </summary>
        private double _isUpdating;
        private double _allPosRur = 0;
        private bool assignChecked;
        /// <summary>
        /// Set up when the context menu first opens. Dispose uses a non-null _bbiRefresh to decide
        /// whether the click handlers have to be detached.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem _bbiRefresh;
        private DevExpress.XtraBars.BarButtonItem _bbiWithdraw;

        /// <summary>
        /// Tab headers keyed by group id: an account id under Account grouping and a sub-account id
        /// under SubAccount grouping. These are the same keys UpdateStates counts by and
        /// GroupSubAccount looks up. UpdateStates only rewrites entries already present here, and
        /// Dispose disposes their pages.
        /// </summary>
        public Dictionary<int, TabPageHeader> TabPageNames = new Dictionary<int, TabPageHeader>();

        /// <summary>
        /// Persisted with the control's settings through SaveInConfig, starting from All.
        /// </summary>
        [SaveInConfig(DefaultValue = LongShortFilterType.All)]
        private LongShortFilterType _idDirectionFilterType = LongShortFilterType.All;

        private const string DangerLevelColumnName = "DangerLevel";
        /// <summary>
        /// Index of the DangerLevel column in dataTable, cached once in the constructor. The
        /// constructor adds this column itself, so the index always points at a real column.
        /// </summary>
        private readonly int _dangerLevelColumnHandle;

        private const string IsCloseEnabledColumnName = "IsCloseEnabled";
        /// <summary>
        /// Cached index of IsCloseEnabled. The constructor either reuses the generated column or
        /// adds a bool one, so the column is present by the time the index is read.
        /// </summary>
        private readonly int _isCloseEnabledColumnHandle;

        private const string IdRazdelColumnName = "IdRazdel";
        /// <summary>
        /// Cached index of IdRazdel, which the constructor adds as an int column when generation
        /// did not supply it.
        /// </summary>
        private readonly int _idRazdelColumnHandle;
        
        private const string CodeSubAccountColumnName = "CodeSubAccount";
        /// <summary>
        /// DataColumnCollection.IndexOf returns -1 for an absent column. Unlike the three columns
        /// above, CodeSubAccount is not added here, so this index is valid only if one of the
        /// registered entity types supplied the column.
        /// </summary>
        private readonly int _codeSubAccountColumnHandle;


        private const float koef = 0.66f;

        /// <summary>
        /// Maps a position key to its DataRow in the grid table. It is public and emptied in
        /// Dispose.
        /// </summary>
        public Dictionary<PositionManager.PositionKey, DataRow> PositionRows = new Dictionary<PositionManager.PositionKey, DataRow>();
        
        private readonly Label _testLabel = new Label();
        private readonly Label _testLabelTabs = new Label();

        /// <summary>
        /// Text layout that centres horizontally, anchors to the top of the rectangle, keeps the
        /// text on one line and never trims it.
        /// </summary>
        public StringFormat FormatCounter = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Near,
            FormatFlags = StringFormatFlags.NoWrap,
            Trimming = StringTrimming.None
        };

        /// <summary>
        /// Per-column functions that take the column and an int and return display text. Built by
        /// InitializeTextGetters at the end of the constructor and cleared in Dispose.
        /// </summary>
        private readonly Dictionary<GridColumn, Func<GridColumn, int, string>> _textGetters;

        private System.ComponentModel.IContainer components;
        internal ADGridControl gridControl;
        internal ADGridView gridView;
        internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdObject;
        internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn CodeSubAccount;
        internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SymbolObject;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn UchPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TorgPosUch;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Price;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PriceStep;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NPLPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NPL;
        private DevExpress.XtraBars.PopupMenu popupMenuGrouping;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarCheckItem bciGroupNone;
        private DevExpress.XtraBars.BarCheckItem bciGroupByAccount;
        private DevExpress.XtraBars.BarCheckItem bciGroupBySybaccount;
        internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Account;
        internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SubAccount;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DailyPL;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DailyPLtoMarketCurPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DailyPLPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DescObject;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NameObject;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SubAccNalPos;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PlanLong;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PlanShort;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn LongOrders;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ShortOrders;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn btnKillBuy;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn btnKillPosition;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn btnRevers;
        internal DevExpress.XtraTab.XtraTabControl xtraTabControl;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraEditors.PanelControl panelControl;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn btnDouble;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn btnKillSell;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DailyBuylVolume;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DailySellVolume;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DailyBuylQuantity;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DailySellQuantity;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TurnoverRur;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TurnoverQuantity;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn VariationMargin;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NameBalanceGroup;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TorgPos;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TorgPosRur;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TorgPosRurForBalance;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TorgPosCostRur;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn BackPosCostRur;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn LongPositionLiquidRur;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Instructions;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IsMoney;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NameRazdelType;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Lot;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdRazdelType;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdSubAccount;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdFiBalance;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IsRur;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn BackPos;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn BackPosRur;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PrevQuote;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PSTNKD;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NKD;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TrnIn;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn TrnOut;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn AssetsPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn YieldValue;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NextCoupon;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn MatDate;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn MarketCurSymbol;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn MarketPriceSymbol;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand БэкОфис;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand17;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand10;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand11;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand18;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand15;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand12;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand2;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand3;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand14;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand7;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand8;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand5;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand19;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand6;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand4;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand16;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand9;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandAssetsPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBandDailyPLPercent;

        /// <summary>
        /// Backing field for Grouping. UpdateStates switches on this field directly rather than on
        /// the property.
        /// </summary>
        private GridGroupType grouping = GridGroupType.None;

        /// <summary>
        /// Persisted grouping mode. Assigning it always syncs the toolbar's grouping toggle, even
        /// when the value is unchanged, and only a real change triggers the reload.
        /// </summary>
        [SaveInConfig(DefaultValue = GridGroupType.None)]
        public GridGroupType Grouping
        {
            get
            {
                return grouping;
            }

            set
            {
                // Runs before the equality check, so restoring the current value still leaves the
                // toolbar button in the right checked state; the button is checked for any mode
                // other than None.
                if (BaseForm != null)
                    BaseForm.SetButtonChecked(ToolBarAction.GroupingOnOff, value != GridGroupType.None);

                if (grouping == value)
                    return;

                // The index subscription is looked up by the filter name while grouping still
                // holds the old value, and it is keyed by this control's hash code. Dispose
                // releases it with the same pair.
                PositionManager.Instance.Positions.UnSubscribeIndex(PositionManager.Instance.Positions[GetFilterConditionName().Name], GetHashCode());

                grouping = value;

                // -2 marks "no group selected". Set after grouping changes, so the SelectedGroup
                // setter sees the new mode when deciding whether to notify the form.
                SelectedGroup = -2;

                ReloadPositions();
            }
        }

        /// <summary>
        /// -2 is the sentinel for no selected group.
        /// </summary>
        private int _selectedGroup = -2;

        public int SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                if (_selectedGroup == value)
                    return;

                _selectedGroup = value;
                // A reset to -2 is reported only when grouping is None. For example, with Grouping
                // = Account, setting 5 calls GroupIndexChanged(Account, 5), but setting -2
                // afterwards stays silent.
                if (BaseForm != null && (value != -2 || Grouping == GridGroupType.None))
                    BaseForm.GroupIndexChanged(Grouping, value);
            }
        }

        private int _infoRowHandle = -1;

        public int GroupInstrument { get; set; }

        public int GroupObject { get; set; }

        private int _groupSubAccount;

        /// <summary>
        /// Selects the tab matching a sub-account under the current grouping. If no tab matches and
        /// nothing useful is selected, it falls back to the first tab and corrects the stored
        /// sub-account.
        /// </summary>
        public int GroupSubAccount
        {
            get
            {
                return _groupSubAccount;
            }

            set
            {
                if (_groupSubAccount == value)
                    return;

                // Stored before the grouping check, so under None the value is kept even though
                // the method returns without touching any tab.
                _groupSubAccount = value;
                try
                {
                    int idAccount = -1;
                    switch (Grouping)
                    {
                        case GridGroupType.None:
                            return;
                        case GridGroupType.SubAccount:
                            idAccount = value;
                            break;
                        case GridGroupType.Account:
                            // Under Account grouping, tabs are keyed by account, so the
                            // sub-account is mapped to its owning account before the lookup. If
                            // the grouping matches none of these cases, idAccount stays -1.
                            idAccount = DataStorageSharedHelper.GetAccountIdBySubAccount(value);
                            break;
                    }


                    TabPageHeader val;
                    if (TabPageNames.TryGetValue(idAccount, out val))
                    {
                        xtraTabControl.SelectedTabPage = val.Page;
                    }
                    else if (xtraTabControl.SelectedTabPage == null || ((int)xtraTabControl.SelectedTabPage.Tag <= 0))
                    {
                        if (xtraTabControl.TabPages.Count > 0)
                        {
                            // Written to the field rather than through the property, so the setter
                            // does not run again. The first tab's Tag holds its group id, which
                            // GroupSubAccountSelector turns back into a sub-account for the
                            // current grouping.
                            _groupSubAccount = GroupSubAccountSelector.GetSubAccount(Grouping, (int)xtraTabControl.TabPages[0].Tag);
                            xtraTabControl.SelectedTabPage = xtraTabControl.TabPages[0];
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any failure while mapping or selecting is logged and swallowed, so the
                    // assignment itself never throws; the new value has already been stored by
                    // then.
                    LogFileManager.AddError("Position LinkedIdSubAccountChanged exeption", ex, "error");
                }
            }
        }

        public long GroupNumEDocument { get; set; }

        /// <summary>
        /// Builds the row table, caches column indexes after every extra column exists, and only
        /// then binds the grid. It wires change, form and popup events, registers the button
        /// columns and subscribes to the Engine. Dispose removes these subscriptions.
        /// </summary>
        public PositionsControl(BaseForm parent) : base(parent)
        {
            InitializeComponent();
            xtraTabControl.ShowTabHeader = DefaultBoolean.False;
            GridControl = gridControl;

            Type = FormType.Positions;

            dataTable = gridControl.GenerateDataTable(typeof(ClientTradePosition), DataTableFields.ByName);
            // ObjectEntity and SubAccountRazdelEntity are registered against the same table that
            // was generated from ClientTradePosition.
            gridControl.AssignDataTable(typeof(ObjectEntity), dataTable);
            gridControl.AssignDataTable(typeof(SubAccountRazdelEntity), dataTable);
            // Columns not taken from the entity types. The Instructions column name is taken from
            // the grid column's Name.
            dataTable.Columns.Add(DangerLevelColumnName, typeof(PositionsDangerLevel));
            dataTable.Columns.Add(Instructions.Name, typeof(int));
            // The caption stores the position type's name alongside the column.
            // GenerateDataTable has made the position's own IsCloseEnabled and IdRazdel already
            (dataTable.Columns[IsCloseEnabledColumnName] ?? dataTable.Columns.Add(IsCloseEnabledColumnName, typeof(bool))).Caption = typeof(ClientTradePosition).ToString();
            // Added only when absent, because DataColumnCollection.Add throws
            // DuplicateNameException for a name that already exists.
            if (!dataTable.Columns.Contains(IdRazdelColumnName))
                dataTable.Columns.Add(IdRazdelColumnName, typeof(int));
            // Read after all columns are in place. Reading earlier would give -1 for the columns
            // added above.
            _dangerLevelColumnHandle = dataTable.Columns.IndexOf(DangerLevelColumnName);
            _isCloseEnabledColumnHandle = dataTable.Columns.IndexOf(IsCloseEnabledColumnName);
            _idRazdelColumnHandle = dataTable.Columns.IndexOf(IdRazdelColumnName);
            _codeSubAccountColumnHandle = dataTable.Columns.IndexOf(CodeSubAccountColumnName);

            DataStorageShared.OnTableLoaded += DataStorageShared_OnTableLoaded;

            PositionManager.Instance.PositionChanged += Instance_PositionChanged;

            if (parent != null)
            {
                // Form events are attached only when there is a parent. Dispose detaches them
                // through BaseForm with the same null check.
                parent.Shown += parent_Shown;
                parent.FormCaptionButtonPressed += parent_FormCaptionButtonPressed;
            }

            BeforePopup += PositionsControl_BeforePopup;
            // The data source is set once the table has its full set of columns.
            gridControl.DataSource = dataTable;

            // The five action columns are registered as in use and paired with their own draw
            // routines. Reverse and double share one routine.
            ColumnsInUse.Add(btnKillBuy);
            ColumnsInUse.Add(btnKillSell);
            ColumnsInUse.Add(btnKillPosition);
            ColumnsInUse.Add(btnRevers);
            ColumnsInUse.Add(btnDouble);

            DrawButtonsForColumns.Add(btnKillBuy, DrawKillBuy);
            DrawButtonsForColumns.Add(btnKillSell, DrawKillSell);
            DrawButtonsForColumns.Add(btnKillPosition, DrawKillPosition);
            DrawButtonsForColumns.Add(btnRevers, DrawReversOrDouble);
            DrawButtonsForColumns.Add(btnDouble, DrawReversOrDouble);      

            // Registers this control with the Engine for positions. Dispose calls
            // UnSubscribePositions with the same instance.
            Engine.Instance.SubscribePositions(this);

            //Применение высоты шрифтов и цвета в строках грида
            TwoRowsControlHelper CS = (TwoRowsControlHelper)((ITwoRowsControl)this).ControlSettings;
            CS.ApplyFirstRowDefaultColor(true);
            CS.ApplyFirstRowDefaultFont(true);
            CS.ApplySecondRowDefaultColor(true);
            CS.ApplySecondRowDefaultFont(true);


            gridView.DataRowSelectedEx += gridView_DataRowSelectedEx;
            gridView.ConvertForTwoRowsView(false);
            gridView.StretchBandRows = true;
            InfoPopupsAdd(CodeSubAccount);
            InfoPopupsAdd(NameBalanceGroup);
            InfoPopupsAdd(SymbolObject);
            InfoPopupsAdd(TorgPos);
            InfoPopupsAdd(Price);


            _textGetters = InitializeTextGetters();

            Load += PositionsControl_Load;
        }

        /// <summary>
        /// A metrics event is sent on load only when gridBand17 is visible at that moment.
        /// </summary>
        private void PositionsControl_Load(object sender, EventArgs e)
        {
            if (gridBand17.Visible)
            {
                TorlafenMetricaService.Instance.TrackIdeaEvent(idea: null, category: IdeaEventCategoryType.PositionTerminalCreate,
                   sendFrom: null, eventName: "Positions ");
            }
        }

        /// <summary>
        /// Coalesces bursts of changes. CompareExchange swaps the gate from 0 to 1 only for the
        /// first caller. For example, 50 changes within 300 ms arm one timer, the other 49 see 1
        /// and return, and a single refresh runs a second later.
        /// </summary>
        private void Instance_PositionChanged(ClientTradePosition obj)
        {
            if (Interlocked.CompareExchange(ref _isUpdating, 1, 0) == 0 && _timer == null)
            {
                _timer = new System.Threading.Timer(UpdateStates, null, 1000, 1000);
            }
        }

        /// <summary>
        /// Orders placed from this control's context menu are tagged as coming from the positions
        /// view.
        /// </summary>
        protected override OrderSendFrom OrderSendFromTypeByContextMenu
        {
            get { return OrderSendFrom.OrderControlCalledFromPositions; }
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread. It recounts positions per group and
        /// relabels existing tabs, then tears down its own timer and reopens the gate.
        /// </summary>
        void UpdateStates(object State)
        {
            try
            {
            // Tabs and headers are UI objects, so the work is marshalled through
            // MainForm.ExecWithInvoke.
            MainForm.ExecWithInvoke(
                () =>
                {
                    // Dispose sets Updating before it tears down the pages, so a refresh arriving
                    // during teardown does nothing. With no tabs there is nothing to relabel.
                    if (Updating || TabPageNames.Count == 0)
                        return;

                    int subAccountIdSelected = GroupSubAccountSelector.GetSubAccount(Grouping, SelectedGroup);

                    // Positions.Locker is held while the index is built and read, so the
                    // collection is enumerated under the same lock other users of Locker take.
                    lock (PositionManager.Instance.Positions.Locker)
                    {
                        FilteredIndexProperties<ClientTradePosition> fip = GetFilterConditionName();
                        IIndexedEnumerable<int, ClientTradePosition> ie = null;


                        // The key selector picks the grouping key. Under None every position maps
                        // to -1, giving a single bucket that the inner switch below ignores.
                        switch (grouping)
                        {
                            case GridGroupType.Account:
                                ie = Engine.Instance
                                    .GetIndex
                                    <PositionManager.PositionKey,
                                        ClientTradePosition
                                        >(
                                        PositionManager.Instance.Positions,
                                        fip,
                                        (ClientTradePosition oper) => { return oper.IdAccount; });
                                break;
                            case GridGroupType.SubAccount:
                                ie = Engine.Instance
                                    .GetIndex
                                    <PositionManager.PositionKey,
                                        ClientTradePosition
                                        >(
                                        PositionManager.Instance.Positions,
                                        fip,
                                        (ClientTradePosition oper) => { return oper.IdSubAccount; });
                                break;

                            case GridGroupType.None:
                                ie = Engine.Instance
                                    .GetIndex
                                    <PositionManager.PositionKey,
                                        ClientTradePosition
                                        >(
                                        PositionManager.Instance.Positions,
                                        fip,
                                        (ClientTradePosition oper) => { return -1; });
                                break;
                        }


                        // Only groups with at least one position are visited. If account 7 has 3
                        // positions and account 9 has none, only 7's tab is rewritten, and 9's tab
                        // keeps its last text.
                        foreach (
                            KeyValuePair<int, int> key in ie.Count().Where(cnt => cnt.Value > 0))
                        {
                            string accountCode = DataStorageSharedHelper.GetCodeByAccountId(key.Key, true);
                            TabPageHeader th = TabPageNames.ContainsKey(key.Key)
                                                   ? TabPageNames[key.Key]
                                                   : null;
                            // Groups without a tab are skipped; tabs are never created here.
                            if (th != null)
                            {
                                // The first position in the group is used only to build the
                                // caption; any position in the group shares its key.
                                ClientTradePosition ctp = ie[key.Key].First();
                                TabPageHeader t = null;
                                switch (grouping)
                                {
                                    case GridGroupType.Account:
                                        t = new TabPageHeader(key.Key,
                                                              DataStorageSharedHelper.GetCodeByAccountId(
                                                                  ctp.IdAccount, true),
                                                              key.Value);
                                        // The page text comes from t, which carries the group's
                                        // own count key.Value. th.Count is set from the same
                                        // group count.
                                        th.Count = key.Value;
                                        th.Page.Text = t.ToString();
                                        th.Caption = t.Caption;
                                        break;
                                    case GridGroupType.SubAccount:
                                        // Without SubAccountRazdel the caption falls back to
                                        // "IdAccount/IdSubAccount", for example "12/345".
                                        // Otherwise it is the sub-account's code.
                                        t = new TabPageHeader(key.Key,
                                                              ctp.SubAccountRazdel == null
                                                                  ? ctp.IdAccount + "/" + ctp.IdSubAccount
                                                                  : DataStorageSharedHelper.GetCodeBySubAccountId(
                                                                      ctp.SubAccountRazdel.IdSubAccount, true),
                                                                      key.Value);
                                        th.Count = key.Value;
                                        th.Page.Text = t.ToString();
                                        th.Caption = t.Caption;
                                        break;
                                }
                            }
                        }
                    }
                });

            
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // The timer is disposed after its first tick, so each arming yields exactly one
                // refresh despite the one-second period. It is nulled before the gate reopens. If
                // the order were reversed, a change that took the gate while _timer was still set
                // would arm nothing and leave the gate at 1, stopping all later refreshes.
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }

                Interlocked.Exchange(ref _isUpdating, 0);
            }


        }

        private void DataStorageShared_OnTableLoaded(EntityType obj)
        {
        }

        /// <summary>
        /// Undoes the constructor's subscriptions and releases tab pages, grid references and the
        /// table before handing off to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DataStorageShared.OnTableLoaded -= DataStorageShared_OnTableLoaded;
                PositionManager.Instance.PositionChanged -= Instance_PositionChanged;

                Engine.Instance.UnSubscribePositions(this);
                // Same index name and hash-code key used when Grouping changes.
                PositionManager.Instance.Positions.UnSubscribeIndex(PositionManager.Instance.Positions[GetFilterConditionName().Name], GetHashCode());

                if (BaseForm != null)
                {
                    BaseForm.Shown -= parent_Shown;
                    BaseForm.FormCaptionButtonPressed -= parent_FormCaptionButtonPressed;
                }

                xtraTabControl.SelectedPageChanged -= xtraTabControl1_SelectedPageChanged;
                gridView.CustomDrawGroupRow -= gridView_CustomDrawGroupRow;
                popupMenuGrouping.CloseUp -= popupMenuGrouping_CloseUp;
                popupMenuGrouping.BeforePopup -= popupMenuGrouping_BeforePopup;
                bciGroupNone.CheckedChanged -= bciGroupNone_CheckedChanged;
                bciGroupByAccount.CheckedChanged -= bciGroupNone_CheckedChanged;
                bciGroupBySybaccount.CheckedChanged -= bciGroupNone_CheckedChanged;
                gridView.DataRowSelectedEx -= gridView_DataRowSelectedEx;
                // the menu items exist once the context menu has opened
                if (_bbiRefresh != null)
                {
                    // Both click handlers are detached under the one check on _bbiRefresh.
                    _bbiWithdraw.ItemClick -= bbiWithdraw_ItemClick;
                    _bbiRefresh.ItemClick -= bbiRefresh_ItemClick;
                }

                BeforePopup -= PositionsControl_BeforePopup;
                
                gridControl.DataSource = null;

                // Set before pages are disposed so a queued UpdateStates returns early instead of
                // writing to disposed pages.
                Updating = true;

                foreach (KeyValuePair<int, TabPageHeader> th in TabPageNames)
                {
                    // Only headers that own a page dispose it; the dictionary is cleared
                    // afterwards.
                    if (th.Value.HasPage)
                        th.Value.Page.Dispose();
                }

                TabPageNames.Clear();

                
                _textGetters.Clear();
                PositionRows.Clear();
                // The grid fields are nulled after the data source was detached above.
                gridControl = null;
                gridView = null;

                if (dataTable != null)
                {
                    dataTable.Dispose();
                    dataTable = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }

            }
            // Runs for both disposing and finalizer paths, after this control's own cleanup.
            base.Dispose(disposing);
        }
    }
}
