/*
 * Builds the order-entry panel for one instrument and adapts its layout to the
 * NewOrderInstrumentFilter passed in. The constructor stores the filter and the two change
 * callbacks, then creates the designer controls. It shows or hides the contragent, price-plus, INT
 * and order-type controls by filter, sets the panel height from the visible main panels, and
 * registers the window handle with the popup manager. It subscribes to table-loaded and
 * quote-update events on process-wide singletons, then wires the symbol and market-board controls.
 * The many dictionaries and sets hold allowed order parameters, each keyed by a different id.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Core;
 using DevExpress.XtraBars;
 using DevExpress.XtraEditors;
 using GUI.Preferences;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Commissions;
using LordaRex;
using DevExpress.XtraGrid.Columns;

namespace GUI
{
	public partial class NewOrderInstrumentSelection : XtraUserControl
	{
        /// <summary>
        /// Set once in the constructor from the window handle and used as this panel's key in
        /// PopupCompletitionManager; being readonly, no later code can reassign it.
        /// </summary>
        public readonly int iHandle;
        /// <summary>
        /// Public and unset by the constructor, so it keeps the default false until a caller
        /// assigns it.
        /// </summary>
        public bool IsSave;

        /// <summary>
        /// The stop-instruction and iceberg-instruction popups below are declared here but not
        /// created by the constructor.
        /// </summary>
        private NewOrderControl _parentControl;
        private NewOrderStopInstructions _popupStopInstuctions;
        private NewOrderIceInstuctions _popupIceInstructions;
        private bool _assignFinalOrderType;
        /// <summary>
        /// Ценные бумаги с которыми работает панель.
        /// </summary>
        private ObjectGroup _objectGroup;

        /// <summary>
        /// Заявки которые редактируются через панель.
        /// </summary>
        private ClientOrderEntity _newOrder = new ClientOrderEntity();
        /// <summary>
        /// Starting price step of 1e-05, which is 0.00001 per step.
        /// </summary>
        private double _priceStep = 1e-05;
        /// <summary>
        /// Starts at 1; internal, so other classes in the assembly can change it.
        /// </summary>
        internal int Lot = 1;
        /// <summary>
        /// The price source starts as LastPrice.
        /// </summary>
        private SELRABEX.Common.DataStructures.PriceType _priceType = SELRABEX.Common.DataStructures.PriceType.LastPrice;
        private PriceTypeForOrderType _priceType2;
        /// <summary>
        /// Taken from the constructor argument, together with _idFiChanged below.
        /// </summary>
        private OrderUpdatedHandler _orderUpdated;
        private IdFiChangedHandler _idFiChanged;
        /// <summary>
        /// Starts at 0 when the control is built.
        /// </summary>
        private int _updateCounter;
        /// <summary>
        /// Chosen at construction and read there to pick the layout: RPS shows the contragent panel
        /// and the INT button, StandardPlus shows the price-plus panel and hides the market price
        /// item, Standard locks the order type to Normal.
        /// </summary>
        private NewOrderInstrumentFilter _filter;

        /// <summary>
        /// Allowed order parameters filtered by market board.
        /// Dictionary key is ALLOWED_ORDER_PARAM_CODE.
        /// Value is ALLOWED_ORDER_PARAM_CODE (duplicates ALLOWED_ORDER_PARAM_CODE from dictionary key).
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsFilteredByMarketBoard =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Allowed order parameters by quantity type.
        /// Dictionary key is IdQuantityType (AD.Common.DataStructures.QuantityType).
        /// Value is ALLOWED_ORDER_PARAM_CODE.
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsByQuantityType =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Allowed order parameters by order type to plus.
        /// Dictionary key is IdOrderTypePlus (AD.Common.DataStructures.OrderType).
        /// Value is allowed ORDER_TYPE_TO_PLUS_CODE.
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsByOrderTypePlus =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Allowed order parameters by price type.
        /// Dictionary key is IdPriceType (AD.Common.DataStructures.PriceType).
        /// Value is allowed PRICE_TYPE_CODE.
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsByPriceType =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Allowed order parameters by market board.
        /// Dictionary key is IdMarketBoard (AD.Common.DataStructures.MarketBoardType).
        /// Value is allowed ALLOWED_ORDER_PARAM_CODE.
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsByMarket =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Allowed order parameters by life time.
        /// Dictionary key is IdLifeTime (AD.Common.DataStructures.LifeTime).
        /// Value is allowed ALLOWED_ORDER_PARAM_CODE.
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsByLifeTime =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Allowed order parameters by order type.
        /// Dictionary key is IdOrderType (AD.Common.DataStructures.OrderType).
        /// Value is allowed ALLOWED_ORDER_PARAM_CODE.
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsByOrderType =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Allowed order parameters by quantity type final.
        /// Dictionary key is IdOrderTypePlus (AD.Common.DataStructures.QuantityType).
        /// Value is allowed ALLOWED_ORDER_PARAM_CODE.
        /// </summary>
        private readonly Dictionary<int, AllowedOrderParamEntity> _allowedOrderParamsByQuantityTypeFinal =
            new Dictionary<int, AllowedOrderParamEntity>();

        /// <summary>
        /// Flag - filtering order types.
        /// </summary>
        private bool _filteringOrderTypes;

        /// <summary>
        /// Flag - filtering life time.
        /// </summary>
        private bool _filteringLifeTime;

        /// <summary>
        /// Internal, so other classes in the assembly can set it; the constructor leaves it null.
        /// </summary>
        internal DevExpress.XtraEditors.SpinEdit SpinEdit;
        /// <summary>
        /// Internal and left at 0 by the constructor.
        /// </summary>
        internal int ObservedIdFi;

        /// <summary>
        /// Available order types.
        /// </summary>
        private readonly HashSet<SELRABEX.Common.DataStructures.OrderType> _availableOrderTypes =
            new HashSet<SELRABEX.Common.DataStructures.OrderType>();

        /// <summary>
        /// Allowed plus order types.
        /// Key is _allowedOrderParamsByOrderType.
        /// Value is _allowedOrderParamsByOrderTypePlus.
        /// </summary>
        private readonly SortedList<SELRABEX.Common.DataStructures.OrderType, HashSet<SELRABEX.Common.DataStructures.OrderType>> _allowedPlusOrderTypes =
            new SortedList<SELRABEX.Common.DataStructures.OrderType, HashSet<SELRABEX.Common.DataStructures.OrderType>>();

        /// <summary>
        /// Starts as -1 cast to the enum rather than as a named member, so it differs from any
        /// board that has a non-negative value.
        /// </summary>
        MarketBoardType _idMarketBoard = (MarketBoardType)(-1);

        /// <summary>
        /// IdFI by NUM_ACCOUNT.
        /// </summary>
        int _balanceIdFI = -1;

        /// <summary>
        /// Allowed quantity types.
        /// Collection of _allowedOrderParamsByQuantityType keys.
        /// </summary>
        private readonly HashSet<SELRABEX.Common.DataStructures.QuantityType> _allowedQuantityTypes =
            new HashSet<SELRABEX.Common.DataStructures.QuantityType>();

        /// <summary>
        /// OCONum and OTONum below both start at -1, and _fillingOco starts as true.
        /// </summary>
        long OCONum = -1;
        private bool _fillingOco = true;
        long OTONum = -1;

        /// <summary>
        /// Number of Order to change.
        /// </summary>
        long _activeOrderNum = -1;

        /// <summary>
        /// Starting choices: penalty type Registration, discount type Last and direction Buy.
        /// </summary>
        private SELRABEX.Common.DataStructures.PenaltyType _idPenaltyType = SELRABEX.Common.DataStructures.PenaltyType.Registration;
        private SELRABEX.Common.DataStructures.DiscountType _idDiscountType = SELRABEX.Common.DataStructures.DiscountType.Last;
        private SELRABEX.Common.DataStructures.OrderDirection _buySell = SELRABEX.Common.DataStructures.OrderDirection.Buy;
        /// <summary>
        /// Id ценной бумаги.
        /// </summary>
        int idFI = -1;

        /// <summary>
        /// Starts as true.
        /// </summary>
        bool isQuantity = true;
        /// <summary>
        /// Cроки действия заявки.
        /// </summary>
        private SELRABEX.Common.DataStructures.LifeTime lifeTime = SELRABEX.Common.DataStructures.LifeTime.Session;
        /// <summary>
        /// Starts at 0.
        /// </summary>
        private double _requestedPercent;
        /// <summary>
        /// Needs to put identifier of the current deal to a deal summary quote (Deal Summary Quote)
        /// </summary>
        int _idSettleCode;
        /// <summary>
        /// The final quantity type starts as FullQuantity and the final order type starts as
        /// Normal.
        /// </summary>
        private QuantityType finalQuantityType = SELRABEX.Common.DataStructures.QuantityType.FullQuantity;
        private SELRABEX.Common.DataStructures.OrderType _finalOrderType = SELRABEX.Common.DataStructures.OrderType.Normal;
        /// <summary>
        /// Both flags start as false.
        /// </summary>
        private bool _assignQuantityCheck;
        private bool _useHightLights;

        /// <summary>
        /// Delegate fields typed by the symbol and market controls' handler types; the constructor
        /// subscribes its own handler methods instead and leaves these null.
        /// </summary>
        private AggregateSymbolControl.SymbolChangedEventHandler OnChangeSymbol;
        private MarketBoardControl.SymbolChangedEventHandler   OnChangeMarket;
        private OrderBuySellChangedHandler OrderBuySellChanged;

        /// <summary>
        /// Starts as false.
        /// </summary>
        bool _limitRequestSended;

        /// <summary>
        /// Last response time.
        /// </summary>
        TradeLimitResponseEntity _cachedTradeLimitResponseEntity;
        /// <summary>
        /// Paired with _cachedTradeLimitResponseEntity above; the two fields sit side by side so
        /// that a cached trade-limit response can be stored together with a time.
        /// </summary>
        DateTime _cachedTradeLimitResponseEntityTime;

        #region Designer components

        /// <summary>
        /// The designer fields in this region are created by InitializeComponent, so they are null
        /// until the constructor calls it.
        /// </summary>
        internal DevExpress.XtraEditors.LabelControl lSubAccount;
        internal DevExpress.XtraEditors.LookUpEdit lookUpEditSubAccount;
        internal DevExpress.XtraEditors.LabelControl labelControl1;
        internal GUI.LabelButton lMarket;
        /// <summary>
        /// The designer's component container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal DevExpress.XtraEditors.SimpleButton buttonInstructions;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxLifeTime;
        internal DevExpress.XtraEditors.SimpleButton simpleButton1;
        internal DevExpress.XtraEditors.SimpleButton simpleButtonPrice;
        /// <summary>
        /// Quantity input; internal, so other classes in the assembly can reach it.
        /// </summary>
        internal ADSpinEdit eQuantity;
        private ADSpinEdit ePriceLimit;
        /// <summary>
        /// Host for the bar items and popup menus declared below.
        /// </summary>
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.PopupMenu popupMenuPriceType;
        internal DevExpress.XtraBars.PopupMenu popupMenuPrice;
        private BarButtonItem bbiMarket;
        private BarButtonItem bbiLast;
        private BarButtonItem bbiMid;
        private BarButtonItem bbiAsk;
        private BarSubItem bbiAskPlusPercent;
        private BarSubItem bbiAskPlus;
        private BarButtonItem bbiBid;
        private BarSubItem bbiBidMinusPercent;
        private BarSubItem bbiMinus;
        private BarButtonItem barButtonItem1;
        private BarButtonItem barButtonItem2;
        private BarButtonItem barButtonItem3;
        private BarButtonItem barButtonItem4;
        private BarButtonItem barButtonItem5;
        private BarButtonItem barButtonItem6;
        private BarButtonItem barButtonItem7;
        private BarButtonItem barButtonItem8;
        private BarButtonItem barButtonItem9;
        private BarButtonItem barButtonItem10;
        private BarButtonItem barButtonItem11;
        private BarButtonItem barButtonItem12;
        private BarButtonItem barButtonItem13;
        private BarButtonItem barButtonItem14;
        private BarButtonItem barButtonItem15;
        private BarButtonItem barButtonItem16;
        private BarButtonItem barButtonItem17;
        private BarButtonItem barButtonItem18;
        private BarButtonItem barButtonItem19;
        private BarButtonItem barButtonItem20;
        private BarCheckItem buttonLimitIfTouch;
        private BarCheckItem buttonMIT;
        private BarCheckItem buttonOTO;
        private BarCheckItem buttonAON;
        private BarCheckItem buttonICE;
        private BarCheckItem buttonXN;
        private BarCheckItem buttonOCO;
        private PopupMenu popupMenuInstructions;
        private BarCheckItem buttonMISC;
        private BarButtonItem barButtonItem21;
        private BarButtonItem barButtonItem22;
        private BarButtonItem barButtonItem23;
        private BarButtonItem barButtonItem24;
        private BarButtonItem barButtonItem25;
        private BarButtonItem barButtonItem26;
        private BarButtonItem barButtonItem27;
        private BarButtonItem barButtonItem28;
        private BarButtonItem barButtonItem29;
        private BarButtonItem barButtonItem30;
        private BarButtonItem barButtonItem31;
        private BarButtonItem barButtonItem32;
        private BarButtonItem barButtonItem33;
        private BarButtonItem barButtonItem34;
        private BarButtonItem barButtonItem35;
        private BarButtonItem barButtonItem36;
        private BarButtonItem barButtonItem37;
        private BarButtonItem barButtonItem38;
        private BarButtonItem barButtonItem39;
        private BarButtonItem barButtonItem40;
        private DevExpress.XtraEditors.LabelControl labelWarning;
        private DevExpress.XtraBars.PopupControlContainer popupControlContainer;
        internal GUI.LabelButton lTime;
        private DevExpress.XtraEditors.TimeEdit timeEdit;
        private DevExpress.XtraEditors.DateEdit dateEdit;
        internal GUI.LabelButton labelButton1;
        internal DevExpress.XtraEditors.SimpleButton withdrawTimeOk;
        private ADPanelControl panelMain3;
        private DevExpress.XtraEditors.TextEdit textEditComment2;
        private ADPanelControl panelPricePlus;
        internal DevExpress.XtraEditors.SimpleButton simpleButtonPrice2;
        private ADSpinEdit eSlip;
        internal DevExpress.XtraEditors.SimpleButton simpleButtonSlip;
        private ADSpinEdit ePrice2;
        private ADPanelControl panelPrice;
        private ADPanelControl panelContragent;
        private ADPanelControl panelMain;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxOrderTypeSelect;
        internal GUI.LabelButton lWithDrawToolTip;
        private DevExpress.XtraEditors.CheckButton checkButtonActivationTime;
        private DevExpress.XtraBars.PopupControlContainer popupActivationTime;
        internal GUI.LabelButton labelButton2;
        internal GUI.LabelButton labelButton3;
        private DevExpress.XtraEditors.TimeEdit timeEditActivation;
        private DevExpress.XtraEditors.DateEdit dateEditActivation;
        internal GUI.LabelButton labelButton4;
        internal DevExpress.XtraEditors.SimpleButton activationTimeOk;
        private BarSubItem barSubItem1;
        private BarSubItem setQuantityBuPosition;
        private BarSubItem barSubItem3;
        private DevExpress.XtraBars.PopupMenu popupMenuQuantity;
        private BarButtonItem barButtonItem41;
        private BarButtonItem barButtonItem42;
        private BarButtonItem barButtonItem43;
        private BarButtonItem barButtonItem44;
        private BarButtonItem barButtonItem45;
        private BarButtonItem barButtonItem46;
        private BarButtonItem barButtonItem47;
        private BarButtonItem barButtonItem48;
        private BarButtonItem barButtonItem49;
        private BarButtonItem barButtonItem50;
        private DevExpress.XtraBars.PopupControlContainer popupOcoOto;
        internal GUI.LabelButton lOtoComment;
        internal GUI.LabelButton labelButton24;
        internal GUI.LabelButton lOtoLifeTime;
        internal GUI.LabelButton labelButton22;
        internal GUI.LabelButton lOtoQuantity;
        internal GUI.LabelButton labelButton20;
        internal GUI.LabelButton lOtoPrice;
        internal GUI.LabelButton labelButton18;
        internal GUI.LabelButton lOtoInstument;
        internal GUI.LabelButton labelButton16;
        internal GUI.LabelButton lOtoType;
        internal GUI.LabelButton labelButton14;
        internal GUI.LabelButton lOtoGuid;
        internal GUI.LabelButton labelButton12;
        internal GUI.LabelButton lOtoLogin;
        internal GUI.LabelButton labelButton10;
        internal GUI.LabelButton lOtoFilled;
        internal GUI.LabelButton labelButton7;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxOrders;
        internal GUI.LabelButton labelButton6;
        internal GUI.LabelButton lOtoOco;
        internal DevExpress.XtraEditors.SimpleButton buttonCloseOcoOto;
        private DevExpress.XtraBars.PopupControlContainer popupMisc;
        private ADPanelControl adPanelControl3;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraEditors.CheckEdit checkEdit3;
        private ADPanelControl adPanelControl2;
        internal DevExpress.XtraEditors.SimpleButton simpleButton5;
        internal ADSpinEdit adSpinEdit3;
        internal GUI.LabelButton labelButton9;
        internal DevExpress.XtraEditors.SimpleButton simpleButton4;
        internal ADSpinEdit adSpinEdit2;
        internal GUI.LabelButton labelButton8;
        private DevExpress.XtraEditors.CheckEdit allowDiscount;
        private ADPanelControl adPanelControl1;
        internal DevExpress.XtraEditors.SimpleButton simpleButton3;
        internal ADSpinEdit adSpinEdit1;
        private DevExpress.XtraEditors.CheckEdit allowPenalty;
        internal GUI.LabelButton labelButton5;
        internal DevExpress.XtraEditors.SimpleButton simpleButton2;
        private DevExpress.XtraEditors.CheckButton isINT;
        /// <summary>
        /// The buy and sell stop-price popup menus each own their own group of ten bar button
        /// items.
        /// </summary>
        private PopupMenu popupMenuAssignStopPriceBuy;
        private BarButtonItem barButtonItem51;
        private BarButtonItem barButtonItem52;
        private BarButtonItem barButtonItem53;
        private BarButtonItem barButtonItem54;
        private BarButtonItem barButtonItem55;
        private BarButtonItem barButtonItem56;
        private BarButtonItem barButtonItem57;
        private BarButtonItem barButtonItem58;
        private BarButtonItem barButtonItem59;
        private BarButtonItem barButtonItem60;
        private PopupMenu popupMenuAssignStopPriceSell;
        private BarButtonItem barButtonItem61;
        private BarButtonItem barButtonItem62;
        private BarButtonItem barButtonItem63;
        private BarButtonItem barButtonItem64;
        private BarButtonItem barButtonItem65;
        private BarButtonItem barButtonItem66;
        private BarButtonItem barButtonItem67;
        private BarButtonItem barButtonItem68;
        private BarButtonItem barButtonItem69;
        private BarButtonItem barButtonItem70;
        private DevExpress.XtraEditors.TextEdit textEditContragent;
        private BarButtonItem barButtonItem71;
        private BarButtonItem barButtonItem72;
        private BarButtonItem barButtonItem73;
        private BarButtonItem barButtonItem74;
        private BarButtonItem barButtonItem75;
        private PopupMenu popupMenuSlip;
        /// <summary>
        /// The constructor calls symbolEdit.Init, links symbolEdit to marketEdit through
        /// BuddyMarketControl, and then attaches change handlers to both controls.
        /// </summary>
        private AggregateSymbolControl symbolEdit;
        private MarketBoardControl marketEdit;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        #endregion
        /// <summary>
        /// Комиссия
        /// </summary>
        private readonly CommisionService commissionService = new CommisionService();
        /// <summary>
        /// These controls are declared outside the designer region, yet the constructor reads
        /// orderTypeSelectionPanel and so needs InitializeComponent to have created them first.
        /// </summary>
        internal DevExpress.XtraEditors.LabelControl labelObject;
        internal DevExpress.XtraEditors.LabelControl labelControlClient;
        private ADPanelControl adPanelControl6;
        private ADPanelControl adPanelControl5;
        internal GUI.LabelButton labelButton11;
        private DevExpress.XtraEditors.SimpleButton orderSellButton;
        private DevExpress.XtraEditors.SimpleButton orderBuyButton;
        internal DevExpress.XtraEditors.LabelControl labelControlSum;
        internal DevExpress.XtraEditors.LabelControl labelControlFee;
        internal DevExpress.XtraEditors.SimpleButton simpleButtonPriceType;
        private ADPanelControl orderTypeSelectionPanel;
        internal LabelButton lPrice;
        internal LabelButton lSlip;
        internal LabelButton lPrice2;
        internal LabelButton lQuantity;
        internal DevExpress.XtraEditors.LabelControl lContragent;
        internal LabelButton lOtoDirection;
        internal LabelButton directionButton;

        #region Кэширование баланса

	    /// <summary>
	    /// Stands inside the balance-caching region, while the other balance-related fields are
	    /// declared further up.
	    /// </summary>
	    private SELRABEX.Common.DataStructures.OrderType idOrderTypePlus;


        #endregion

	    /// <summary>
	    /// The limits panel and its two labels are not touched by the constructor.
	    /// </summary>
	    private ADPanelControl panelLimits;
	    internal LabelButton labelLimits;
	    internal LabelButton labelCashLimits;
        /// <summary>
        /// Starts as false.
        /// </summary>
        private bool isMarket;

        /// <summary>
        /// The filter fixes the layout for this control's lifetime, since the constructor is the
        /// only shown code that shows or hides panels by it.
        /// </summary>
        public NewOrderInstrumentSelection(NewOrderInstrumentFilter filter, OrderUpdatedHandler orderUpdated, IdFiChangedHandler idFiChanged)
		{
            // The filter and callbacks are stored before InitializeComponent runs, so they are
            // already set while the controls are being built.
            _filter = filter;
            _orderUpdated = orderUpdated;
            _idFiChanged = idFiChanged;

            // Creates every designer control; all steps below that touch panels, combos or bar
            // items depend on this having run first.
            InitializeComponent();
            AssignColors();
            // Subscribes to an event on the ADCore singleton, which then holds a reference to this
            // control for as long as the handler stays attached.
            Core.ADCore.Instance.OnTableLoadedDelayed += DataStorage_OnTableLoaded;

            // Панель контрагент.
            panelContragent.Visible = filter == NewOrderInstrumentFilter.RPS;

            // Панель цены плюс.
            panelPricePlus.Visible = filter == NewOrderInstrumentFilter.StandardPlus;

            // In Standard mode the order type is fixed: one Normal item with an empty set of plus
            // types is added and selected, the combo is disabled, and the instructions button,
            // activation-time button and order-type panel are hidden.
            if (filter == NewOrderInstrumentFilter.Standard)
            {
                comboBoxOrderTypeSelect.Properties.Items.Add(
                    new OrderTypeItem(SELRABEX.Common.DataStructures.OrderType.Normal, new HashSet<SELRABEX.Common.DataStructures.OrderType>()));
                // Selects the first item in the combo so that an order type is chosen before the
                // control is disabled.
                comboBoxOrderTypeSelect.SelectedIndex = 0;
                comboBoxOrderTypeSelect.Enabled = false;
                buttonInstructions.Visible = false;
                checkButtonActivationTime.Visible = false;
                orderTypeSelectionPanel.Visible = false;
            }
            // The INT toggle appears only in RPS mode and takes the order-type combo's exact
            // bounds, so the two controls share one spot.
            isINT.Visible = filter == NewOrderInstrumentFilter.RPS;
            isINT.Bounds = comboBoxOrderTypeSelect.Bounds;

            // Панель "STANARD PLUS" использует свой набор данных для заполенения list'а с копнками:

            if (filter == NewOrderInstrumentFilter.StandardPlus)
            {
                // StandardPlus takes the Market entry out of the price-type menu, then calls
                // CheckOrderTypePlus.
                bbiMarket.Visibility = BarItemVisibility.Never;
                CheckOrderTypePlus();
            }

            #region Set height based on visible panels

            // The control's height is the sum of the heights of whichever of panelMain and
            // panelMain3 are visible; for example, heights of 120 and 40 give 160, only panelMain3
            // visible gives 40, and neither visible gives 0.
            int nHeight = 0;

            if (panelMain.Visible)
            {
                nHeight = panelMain.Height;
            }

            if (panelMain3.Visible)
            {
                nHeight += panelMain3.Height;
            }

            // Replaces the designer height with the computed sum; panels other than panelMain and
            // panelMain3 do not enter it.
            Height = nHeight;

            #endregion

            // Applied after the layout and height steps above.
            SetColors();

            // Runs the order-combo selection handler once with null sender and null arguments, so
            // that handler must work without reading either parameter.
            comboBoxOrders_SelectedIndexChanged(null, null);

            // Initialised before SymbolChanged is subscribed at the end of the constructor, so any
            // symbol change raised during Init does not reach this control's handler.
            symbolEdit.Init();

            // Reading Handle creates the window handle if it does not exist yet; IntPtr.ToInt32
            // throws OverflowException on a 64-bit process when the value does not fit in an int.
            iHandle = Handle.ToInt32();
		    // Registers the handle with the PopupCompletitionManager singleton, using the same
		    // value stored in iHandle.
		    PopupCompletitionManager.Instance.RegisterPopup(iHandle);
		    UpdatePercentageTask();
            // A second singleton subscription; like the ADCore one, it keeps this control
            // referenced while it stays attached.
            QuotesManager.Instance.OnQuotesUpdated += Instance_OnQuotesUpdated;
            // Links the market control to the symbol control before either change handler is
            // attached.
            symbolEdit.BuddyMarketControl = marketEdit;

            // Both change handlers are attached last, after Init and the buddy link, so changes
            // raised by those earlier steps do not reach them.
            symbolEdit.SymbolChanged += symbolEdit_SymbolChanged;
            marketEdit.MarketBoardChanged += marketEdit_MarketBoardChanged;
        }
	}
}
