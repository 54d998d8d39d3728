/*
 * Builds the chart control: one long constructor wires a chart engine, an order-entry module, an
 * info window, menu strips and navigation panels to this control's handlers, then subscribes it to
 * app-wide quote, aggregation, order and position events. Most wiring goes both ways: engine
 * events go to handlers here, and engine delegate properties are pointed at methods here so the
 * engine can ask for colours, times, fonts and cursor values. Settings are assigned in a fixed
 * order, so later assignments override earlier ones. A small helper reports chart drawing actions
 * as metrics events with five numbered chart parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using GUI.Controls;

using System.Drawing.Printing;
using System.Collections.Concurrent;

using ChartEngines;
using ChartEngines.Interfaces;
using Core;
using Core.Extensions;
using Core.Model;
using Core.Services;
using Core.Enums;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;


using GUI.Services;

using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Control = System.Windows.Forms.Control;
using Size = System.Drawing.Size;


namespace GUI.Charting
{
    public partial class ChartingControl
        : ADControl, Charting.Controls.IChart, IControlForArchiveRequest, IControlWithFilter, ITradingControl, IGroupOutsideSelection
        , IProcessFormMessage<SelectedRobotMessage>
        , IProcessFormMessage<UpdateIndicatorsMessage>
        , IHotkeyReceiver
    {
        public ChartingControl(BaseForm parent, IDataAggregator aggregator, IDataVisualization dataVisualization)
            : base(parent)
        {
            // Builds the designer-made components. Every later use of _chartEngine, the strips,
            // progressBar and customBarAndDockingController needs this call to run first.
            InitializeComponent();

            // The message processor is handed this control before any other state exists, so it
            // must not read chart data while being built.
            messageProcessor = new ChartingMessageProcessor(this);

            // Loaded primitives are built once here; nothing below replaces the collection.
            LoadedPrimitives = CreateLoadedPrimitives();

            // Active orders are kept in one list with three lookup indexes: a unique one by
            // document number, a non-unique one by buy/sell direction, and one by the pair of
            // instrument id and sub-account. An order can therefore be found by number, by side,
            // or by account and instrument without scanning the list.
            ActiveOrders = new IndexedListManager<long, ChartTradingOrder>(new List<ChartTradingOrder>(), new List<IIndex<ChartTradingOrder>>
                {
                    new UniqueIndexedList<long, ChartTradingOrder>("Primary key", o => o.Order.NumEDocument),
                    new IndexedList<OrderDirection, ChartTradingOrder>("BuySell key", o => o.Order.BuySell),
                    new IndexedList<IdFiSubAccountKey, ChartTradingOrder>("IdFiSubAccount key", 
                        o => new IdFiSubAccountKey(o.IdFI, o.Order.IdSubAccount))
                    
                }
            );
            // The aggregator must be stored before the DaysFromBase4Period call and the
            // ReadyAction and subscription lines below, which all read it.
            Aggregator = aggregator;

            DataVisualization = dataVisualization;
            // Display properties take a caption and two flags. The caption text is kept exactly as
            // written.
            DisplayProperties = new ChartingControlDisplayProperties("График", false, true);

            // Order counters and position start at zero until order and position events arrive.
            OrderModule.SellOrders = 0;
            OrderModule.BuyOrders = 0;
            OrderModule.Position = 0;
            // The price step is read lazily, whenever the order module asks. With no master series
            // it falls back to 0.01, so a price moved by two steps changes by 0.02 until data is
            // loaded.
            OrderModule.PriceStep = () => { var s = GetMaster(); return s == null ? 0.01 : s.GetPriceStep(); };
            progressBar.Visible = false;

            // Market is the default order type when the order panel first shows.
            OrderModule.SelectedOrderType = OrderType.Market;

            // This resource manager is kept in a local only to load the navigation button images
            // for TopPanels further down.
            var manager = ProjectResources.ResourceManager;

            // Copies the global choice of whether to pause indicator calculation while the chart
            // scrolls.
            _chartEngine.SuspendIndicatrosWhileScroll = ChartManager.Instance.SuspendIndicatrosWhileScroll;

            _chartEngine.AxisRestoreImage = ProjectResources.ResetAxis;

            // The info table gets two columns: an order direction and a text line for that
            // direction.
            _infoTabel.Columns.Add("ColumnDirection", typeof(OrderDirection));
            _infoTabel.Columns.Add("ColumnInformation", typeof(string));

            // The info window is created before the engine delegates below, because those lambdas
            // read and write its fonts, brush, pen and padding.
            ChartInformator = new ChartInformator(this);
            ChartInformator.BackColorChanged += ChartInformator_BackColorChanged;
            ChartInformator.BorderChanged += ChartInformator_BorderChanged;
            ChartInformator.ValuesFontChanged += ChartInformator_ValuesFontChanged;
            ChartInformator.NamesFontChanged += ChartInformator_NamesFontChanged;
            // Each getter/setter pair lets the engine read and change an info window setting
            // without holding the informator itself. The font setters cast with "as", so a font
            // that is not an AcFont is stored as null.
            _chartEngine.GetIwNamesFont = () => ChartInformator.NamesFont;
            _chartEngine.SetIwNamesFont = font => ChartInformator.NamesFont = font as AcFont;
            _chartEngine.GetIwValuesFont = () => ChartInformator.ValuesFont;
            _chartEngine.SetIwValuesFont = font => ChartInformator.ValuesFont = font as AcFont;
            _chartEngine.GetIwSmallValuesFont = () => ChartInformator.SmallValuesFont;
            _chartEngine.SetIwSmallValuesFont = font => ChartInformator.SmallValuesFont = font as AcFont;
            _chartEngine.GetIwBackground = () => ChartInformator.BackgroundBrush;
            _chartEngine.SetIwBackground = brush => ChartInformator.BackgroundBrush = brush;
            _chartEngine.GetIwBorder = () => ChartInformator.BorderPen;
            _chartEngine.SetIwBorder = pen => ChartInformator.BorderPen = pen;
            _chartEngine.GetIwPadding = () => ChartInformator.Padding.Value;
            // Padding is wrapped in a new AcInteger on every set, and the getter unwraps .Value.
            _chartEngine.SetIwPadding = padding => ChartInformator.Padding = new AcInteger(padding);

            // The engine calls back here for the latest available time and to prepare the info
            // cursor before drawing it.
            _chartEngine.GetMaxDateTimeAvailable = GetMaxDateTimeAvailable;
            _chartEngine.PrepareToDrawInfoCursor = PrepareToDrawInfoCursor;

            // Mouse enter, leave and move on the engine go to this control's handlers.
            // MouseOnTradingObject lets the engine ask whether the pointer is over an order or
            // trade mark.
            _chartEngine.MouseEnter += _chartEngine_MouseEnter;
            _chartEngine.MouseLeave += control_MouseLeave;
            _chartEngine.MouseMove += control_MouseMove;
            _chartEngine.MouseOnTradingObject = MouseOnTradingObject;

            // The order module reports its own mouse moves both through an event and through a
            // delegate property.
            OrderModule.MouseMove += OrderModule_MouseMove;
            OrderModule.MouseMoved = MouseMoved;

            // Cursors.No is the cursor used whenever the chart cursor is meant to be hidden.
            InvisibleCursor = Cursors.No;

            // A WinForms timer ticks every 500 ms on the UI thread. The tick counter and Tag start
            // at 0, and ScrollTimer_Tick reads and advances them.
            ScrollTimer = new System.Windows.Forms.Timer();
            ScrollTimerTicks = 0;
            ScrollTimer.Tick += ScrollTimer_Tick;
            ScrollTimer.Tag = 0;
            ScrollTimer.Interval = 500;

			// Every popup strip gets the same renderer and closes its submenus on mouse leave
			// through Strip_MouseLeave.
			IndicatorsStrip.Renderer = new AdContextMenuStripRenderer();
            IndicatorsStrip.MouseLeave += Strip_MouseLeave;

            SeriesStylesStrip.Renderer = new AdContextMenuStripRenderer();
            SeriesStylesStrip.MouseLeave += Strip_MouseLeave;
            // Series style and cursor mode items come from action tables, and all of them go to
            // the shared image-strip click handler.
            PrepareMenuItems(SeriesStylesStrip, _DrawAsActions, item_ImageStripClick);

            CursorModesStrip.Renderer = new AdContextMenuStripRenderer();
            CursorModesStrip.MouseLeave += Strip_MouseLeave;
            PrepareMenuItems(CursorModesStrip, _CursorActions, item_ImageStripClick);

            StandardIndicatorsStrip.Renderer = new AdContextMenuStripRenderer();
            StandardIndicatorsStrip.MouseLeave += Strip_MouseLeave;
            UserIndicatorsStrip.Renderer = new AdContextMenuStripRenderer();
            UserIndicatorsStrip.MouseLeave += Strip_MouseLeave;
            ObjectsStrip.Renderer = new AdContextMenuStripRenderer();
            ObjectsStrip.MouseLeave += Strip_MouseLeave;

            // One standard indicator item is added per usual indicator known to the chart manager.
            // The caption comes from the action's ToolbarAction attribute, so each action listed
            // there needs that attribute.
            foreach (var a in ChartManager.Instance.UsualIndicators)
            {
                var descriptionAttribute = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(a.Action);
                StandardIndicatorsStrip.AddItem(item_IndicatorClick, descriptionAttribute.FullName, null,
                                                new ToolBarActionAndData(a.Action, null, AdSubMenus.asmUnused), true);
            }
            
            PrimitivesStrip.Renderer = new AdContextMenuStripRenderer();
            PrimitivesStrip.MouseLeave += Strip_MouseLeave;
            StandardPrimitivesStrip.Renderer = new AdContextMenuStripRenderer();
            StandardPrimitivesStrip.MouseLeave += Strip_MouseLeave;

            foreach (var a in ChartManager.Instance.UsualPrimitives)
            {
                var descriptionAttribute = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(a.Action);
                var image = (Bitmap)ProjectResources.ResourceManager.GetObject(descriptionAttribute.ButtonImageName);
                ADUtils.OverrideColor(image, StandardPrimitivesStrip.ForeColor);
                // Each usual primitive's icon is loaded by the name in its attribute and
                // recoloured to the strip's text colour. A LeftIndent of int.MinValue means no
                // indent and becomes 0.
                StandardPrimitivesStrip.AddItem(item_PrimitiveClick, descriptionAttribute.FullName, image, a, true, a.LeftIndent > int.MinValue? a.LeftIndent : 0);
            }

            //menu items
            PeriodsStrip.Renderer = new AdContextMenuStripRenderer();
            PeriodsStrip.MouseLeave += Strip_MouseLeave;
            // Period items go through the same image-strip handler as series styles and cursor
            // modes.
            PrepareMenuItems(PeriodsStrip, _PeriodActions, item_ImageStripClick);

            // The drawing panel (Рисование): the drawing group's tools, each done as its caption button.
            foreach (var action in _DrawingActions)
            {
                // The action data is created inside the loop, so each button's click lambda
                // captures its own tool rather than the last one.
                var data = new ToolBarActionAndData(action, null, AdSubMenus.asmDrawing);
                var button = new Button { Text = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(action).FullName, Dock = DockStyle.Top, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft };
                button.Click += (s, e) => ToolBarItemChecked(data, true, true);
                DrawingBar.Controls.Add(button);
                // With Dock Top, WinForms docks the controls at the back of the z-order first.
                // Bringing each new button to the front docks it last, so the buttons run top to
                // bottom in the order of _DrawingActions.
                button.BringToFront();
            }

            // The time line and trading area colours both take this control as their owner.
            TimeLine = new AcTimeLine(this);
            TradingAreaColors = new TradingArea(this);
            popupMenuBase.Popup += popupMenuBase_Popup;

            // Printing runs through printDocument; each page is drawn by printDocument_PrintPage.
            printDocument = new PrintDocument();
            printDocument.PrintPage += printDocument_PrintPage;

            // The portfolio combo box starts hidden at 150x20.
            Portfolio = new ComboBoxEdit {Visible = false, Size = new Size(150, 20)};

            // The colour tables start empty. The up and down indicator colours take whatever
            // UpColor and DownColor hold at this point, before those are set further down.
            MasterColorsTable = new List<CandleColors>();

            IndicatorColorsTable = new List<Color>();
            UpIndicatorColor = UpColor;
            DownIndicatorColor = DownColor;

            PrimitiveColorsTable = new Dictionary<string, PrimitiveColors>();

            // Three button panels sit at the top right of the engine. Buttons are 23 px squares
            // placed every 25 px from x=0 to x=225, leaving a 2 px gap. The panels have right
            // paddings of 165, 40 and 15, which keeps the navigation, zoom/interval and go-to-last
            // groups apart.
            TopPanels = new[]
                             {
                                 new AdImagePanel(ChartEngine, HVAlignment.Right | HVAlignment.Top,
                                                  new List<AdImageButton>
                                                      {
                                                          new AdImageButton(
                                                              (Image) manager.GetObject("_19xDoubleStepBack"),
                                                              new ToolBarActionAndData(
                                                                  ToolBarAction.NavigationDoubleBack, null, AdSubMenus.asmUnused),
                                                              new Rectangle(0, 0, 23, 23)),
                                                          new AdImageButton((Image) manager.GetObject("_19xStepBack"),
                                                                            new ToolBarActionAndData(
                                                                                ToolBarAction.NavigationBack, null, AdSubMenus.asmUnused),
                                                                            new Rectangle(25, 0, 23, 23)),
                                                          new AdImageButton((Image) manager.GetObject("_19xStepForward"),
                                                                            new ToolBarActionAndData(
                                                                                ToolBarAction.NavigationForward, null, AdSubMenus.asmUnused),
                                                                            new Rectangle(50, 0, 23, 23)),
                                                          new AdImageButton(
                                                              (Image) manager.GetObject("_19xDoubleStepForward"),
                                                              new ToolBarActionAndData(
                                                                  ToolBarAction.NavigationDoubleForward, null, AdSubMenus.asmUnused),
                                                              new Rectangle(75, 0, 23, 23))
                                                      }, new Size(300, 150), new Padding(0, 0, 165, 0)),
                                 new AdImagePanel(ChartEngine, HVAlignment.Right | HVAlignment.Top,
                                                  new List<AdImageButton>
                                                      {
                                                          new AdImageButton((Image) manager.GetObject("_19xZoomIn"),
                                                                            new ToolBarActionAndData(
                                                                                ToolBarAction.ZoomIn, null, AdSubMenus.asmUnused),
                                                                            new Rectangle(100, 0, 23, 23)),
                                                          new AdImageButton((Image) manager.GetObject("_19xZoomOut"),
                                                                            new ToolBarActionAndData(
                                                                                ToolBarAction.ZoomOut, null, AdSubMenus.asmUnused),
                                                                            new Rectangle(125, 0, 23, 23)),
                                                          new AdImageButton((Image) manager.GetObject("_19xZoomRect"),
                                                                            new ToolBarActionAndData(
                                                                                ToolBarAction.ZoomRect, null, AdSubMenus.asmUnused),
                                                                            new Rectangle(150, 0, 23, 23)),
                                                          new AdImageButton((Image) manager.GetObject("VerySmallCandle"),
                                                                            new ToolBarActionAndData(ToolBarAction.ChartIntervalMaximum, null, AdSubMenus.asmUnused),
                                                                            new Rectangle(175, 0, 23, 23)),
                                                          new AdImageButton((Image) manager.GetObject("NormalCandle"), 
                                                                            new ToolBarActionAndData(ToolBarAction.ChartIntervalOptimal, null, AdSubMenus.asmUnused), 
                                                                            new Rectangle(200, 0, 23, 23)),
                                                      }, new Size(200, 150), new Padding(0, 0, 40, 0)),
                                 new AdImagePanel(ChartEngine, HVAlignment.Right | HVAlignment.Top,
                                                  new List<AdImageButton>
                                                      {
                                                          new AdImageButton(
                                                              (Image) manager.GetObject("_19xForwardToLast"),
                                                              new ToolBarActionAndData(
                                                                  ToolBarAction.NavigationLast, null, AdSubMenus.asmUnused),
                                                              new Rectangle(225, 0, 23, 23)),
                                                      }, new Size(100, 150), new Padding(0, 0, 15, 0))
                             };

            // Images used on the engine's panel minimize and maximize buttons.
            _chartEngine.MinimizeBitmap = (Image) ProjectResources.ResourceManager.GetObject("PanelMinimize");
            _chartEngine.MaximizeBitmap = (Image) ProjectResources.ResourceManager.GetObject("PanelMaximize");

            // Engine notifications for colour, font, scrolling, zoom rectangle and mouse mode
            // changes come back here so the control can update its own state.
            _chartEngine.OnChartBackColorChanged += ChartEngineOnChartBackColorChanged;
            _chartEngine.OnChartFontChanged += ChartEngine_OnChartFontChanged;


            _chartEngine.OnChartScrolled += ChartEngine_OnChartScrolled;
            _chartEngine.OnChartZoomRect += ChartEngine_OnChartZoomRect;
            _chartEngine.OnSetMouseMode += ChartEngine_OnSetMouseMode;
            _chartEngine.OnMouseModeChanged += _chartEngine_OnMouseModeChanged;

            _chartEngine.OnSetShowInfo += ChartEngine_OnSetShowInfo;
            // The panel dragging cursor is read from the chart manager each time, so a global
            // change takes effect without rebuilding the chart.
            _chartEngine.PanelDraggingCursor = () => ChartManager.Instance.PanelDraggingCursor;

            // The Pre* handlers see mouse input before the engine acts on it; ProcessMouseMove is
            // a delegate the engine calls directly.
            _chartEngine.PreMouseDown += ChartEngine_PreMouseDown;
            _chartEngine.PreMouseUp += ChartEngine_PreMouseUp;
            _chartEngine.PreMouseDoubleClick += ChartEngine_PreMouseDoubleClick;
            _chartEngine.PreMouseMove += ChartEngine_PreMouseMove;
            _chartEngine.ProcessMouseMove = ProcessMouseMove;
            _chartEngine.OnTimeBoundClicked = OnTimeBoundClicked;
            _chartEngine.OnDrawingTrading += ChartEngine_OnDrawingTrading;
            // Colour lookups by index or by type, and the reverse lookup, are answered by this
            // control's colour tables.
            _chartEngine.GetColorByIndex = GetColorByIndex;
            _chartEngine.GetColorByType = GetColorByType;
            _chartEngine.GetIndexOfColor = GetIndexOfColor;
            _chartEngine.AddPrefixToPanelCaption += ChartEngine_AddPrefixToPanelCaption;
            _chartEngine.BeforeDrawChart += ChartEngine_BeforeDrawChart;
            _chartEngine.AfterDrawChart += ChartEngine_AfterDrawChart;
            _chartEngine.OneOfColorsChanged += ChartEngine_OneOfColorsChanged;
            _chartEngine.OnColorsChanged = ChartEngine_OnColorsChanged;
            _chartEngine.OnSystemButtonDown += _chartEngine_OnSystemButtonDown;
            _chartEngine.PrimitiveWasDrawn += _chartEngine_PrimitiveWasDrawn;
            // Panel heights are worked out here, both through the event and through the
            // CalcPanelsHeights delegate.
            _chartEngine.PanelHeightCalculation += _chartEngine_PanelHeightCalculation;
            _chartEngine.CalcPanelsHeights = CalcPanelsHeights;
            _chartEngine.CalculateMaxLengthCaption = CalculateMaxLengthCaption;
            _chartEngine.GetTopPanelBounds = GetTopPanelBounds;

            // panelsDivision holds one double per panel and starts empty.
            panelsDivision = new List<double>();

            // Master series are grouped in linked lists under a sorted int key. All series are
            // sorted by string key, and indicators and subscriptions use concurrent dictionaries.
            MasterSeries = new SortedList<int, LinkedList<AdSeries>>();
            AllSeries = new SortedList<string, AdSeries>();
            ListOfIndicators = new ConcurrentDictionary<int, List<ComplexIndicator>>();
            AllIndicators = new List<ComplexIndicator>();
            Subscribtion = new ConcurrentDictionary<string, Dictionary<DataPointsEnum, List<IAcAggregatedSeries>>>();
            IsOnline = true;
            // MouseUp and MouseWheel are handled on top of the Pre* hooks set above.
            _chartEngine.MouseUp += ChartEngine_MouseUp;
            _chartEngine.MouseWheel += ChartEngine_MouseWheel;

            _chartEngine.IdeaImage = (Image)ProjectResources.ResourceManager.GetObject("idea");

            // Form-level caption buttons, visibility, selection and filter events are wired only
            // when there is a parent form. With no parent the control marks itself visible at
            // once.
            if (parent != null)
            {
                parent.OnDrawOnButton += parent_OnDrawOnButton;
                parent.VisibleExChanged += parent_VisibleExChanged;
                parent.FormCaptionButtonPressed += parent_FormCaptionButtonPressed;
                parent.OnButtonChecked += parent_OnButtonChecked;
                parent.OnSelectedChanged += parent_OnSelectedChanged;
                // Drop-down selection changes share the plain selection handler.
                parent.OnDropDownSelectedChanged += parent_OnSelectedChanged;
                parent.Height = 400;
                parent.Width = 400;
                parent.OnFormCaptionSystemButton += parent_OnFormCaptionSystemButton;
                // A filter change switches the main security only when the new filter has a
                // positive security id; a null filter or an id of 0 or less leaves the chart as it
                // is.
                parent.FilterChanged += previous => { if (parent.Filter != null && parent.Filter.SecurityID > 0) SetMainSecurity(parent.Filter.SecurityID, false); };
            }
            else
            {
                VisibleEx = true;
            }

            // The engine confirms a trading price through this control, which passes it on to the
            // order module's state.
            _chartEngine.TradingPriceConfirmed = TradingPriceConfirmed;

            // The order module's delegates are plain assignments and replace any earlier handler.
            // AllowIdeaChanged is an event, so it adds a handler instead.
            OrderModule.Owner = this;
            OrderModule.AllowOrdersChanged = AllowOrdersChanged;
            OrderModule.AllowTradesChanged = AllowTradesChanged;
            OrderModule.AllowPositionChanged = AllowPositionChanged;
            OrderModule.AllowIdeaChanged += AllowIdeaChanged;
            OrderModule.TradingStateChanged = TradingStateChanged;
            OrderModule.DoCancel = DoCancel;
            OrderModule.DoSend = DoSend;
            OrderModule.DoClose = DoClose;

            OrderModule.DoReverse = DoReverse;
            OrderModule.DoKill = DoKill;

            OrderModule.PriceChanged = PriceChanged;
            OrderModule.SellStateChanged = SellStateChanged;
            OrderModule.SlippageChanged = SlippageChanged;

            OrderModule.StopPriceChanged = StopPriceChanged;
            OrderModule.SetSelectedOrderTypeChanged = SetSelectedOrderTypeChanged;

            // Both grid pens are 1 px gray and dashed, and both grids start shown.
            FillGradient = false;

            _gridX = new Pen(Color.Gray, 1) {DashStyle = System.Drawing.Drawing2D.DashStyle.Dash};
            ShowGridX = true;

            _gridY = new Pen(Color.Gray, 1) {DashStyle = System.Drawing.Drawing2D.DashStyle.Dash};
            ShowGridY = true;

            // Text font and colour are this control's own and are set apart from the engine's
            // fonts.
            TextFont = new Font("Arial", 10);
            TextFontColor = Color.Black;
            // The engine font colour is read back from this control's colour table for the AcFont
            // type.
            _chartEngine.FontColor = GetColorByType(typeof (AcFont));
            // The engine made its fonts (the time axis's among them) while sizing, before this colour: they take it.
            _chartEngine.ChartFont.Color = _chartEngine.TimeLineFont.Color = _chartEngine.FontColor;

            // The default interval is one day with a period of 5. DaysCount asks the aggregator
            // how many days of history that period needs for the current points type.
            Interval = new IntervalDescription(IntervalType.it1Day, null);
            Period = 5;
            DaysCount = Aggregator.DaysFromBase4Period(PointsType, Period);
            // SeriesType is set twice in this constructor; the later VolumeBars assignment is the
            // one that stays.
            SeriesType = SeriesStyle.Lines;

            // Default colours for volume, quantity, open interest, rising and falling candles, and
            // lines.
            VolumeColor = Color.DarkGreen;
            QtyColor = Color.Orange;
            OIColor = Color.Blue;

            UpColor = Color.Green;
            DownColor = Color.Red;
            LineColor = Color.Black;
            // The chart's own colours (black text and lines, gray grid) are for a light background; the engine's own is black.
            _chartEngine.BackColor = Color.White;

            // Volume, quantity and open interest panels start hidden. The small area is 4 px wide
            // and the left padding is 5 px.
            ShowVolume = false;
            ShowQty = false;
            ShowOI = false;
            _chartEngine.SmallAreaWidth = 4;

            _chartEngine.LeftPadding = 5;
            SeriesType = SeriesStyle.VolumeBars;

            _chartEngine.OnPanelResized += ChartEngine_OnPanelResized;
            _chartEngine.OnDrawingChart += ChartEngine_OnDrawingChart;

            // Removals of aggregates and properties in the engine are reported here so the control
            // can update its own collections.
            _chartEngine.OnAggregateRemoving += ChartEngine_OnAggregateRemoving;
            _chartEngine.OnSomePropertyRemoving += ChartEngine_OnSomePropertyRemoving;

            Resize += ChartingControl_Resize;

            // The engine marshals calls through the main form's invoke helper.
            _chartEngine.DoInvoke = MainForm.ExecWithInvoke;

            // The default range runs from midnight a year ago to now. For example, a chart opened
            // during the day starts at midnight on the same date one year earlier.
            StartDate = DateTime.Now.Date.AddYears(-1);
            LastDate = DateTime.Now;

            // The engine maps between times and bar indexes, rounds times and fetches points
            // through these callbacks.
            _chartEngine.GetIndexOfTime = GetIndexOfTime;
            _chartEngine.GetTimeByIndex = GetTimeByIndex;
            _chartEngine.CallEditSettigs = CallEditSettigs;
            _chartEngine.GetRoundTime = GetRoundTime;

            _chartEngine.CheckIfOnline = CheckIfOnline;
            _chartEngine.CheckIfNeedPadding = CheckIfNeedPadding;

            _chartEngine.GetPointsList = GetPointsList;

            IsChanging = false;
            // The ready action is named by the aggregator's history id as text.
            ReadyAction = new BaseAction(Aggregator.HistoryId.ToString());
            // Cached points start empty, and the saved indicator, settings and template strings
            // start as empty strings.
            CachedPoints = new List<CachedPoint>();
            loadedIndicators = "";
            chartSettings = "";
            _LocalSecurityTemplates = "";
            
            // Points type is set to ticks only here, after DaysCount has already been computed.
            PointsType = DataPointsEnum.Ticks;

            // Delayed table-load notices come from the global core instance. Chart preparation
            // begin and end and axis preparation come from the engine.
            ADCore.Instance.OnTableLoadedDelayed += DataStorageShared_OnTableLoadedDelayed;
            _chartEngine.OnChartPreparedBegin += ChartEngine_OnChartPreparedBegin;
            _chartEngine.OnChartPreparedEnd += ChartEngine_OnChartPreparedEnd;
            _chartEngine.OnAxesPrepared += _chartEngine_OnAxesPrepared;
            // The engine asks this control to adjust the right border through CorrectRightBorder.
            _chartEngine.CorrectRight = CorrectRightBorder;

            // Primitive add and remove events keep this control's primitive lists in step with the
            // engine.
            _chartEngine.OnPrimitiveAdded += _chartEngine_OnPrimitiveAdded;
            _chartEngine.OnPrimitiveRemoving += _chartEngine_OnPrimitiveRemoving;
            _chartEngine.OnPrimitiveRemoved += _chartEngine_OnPrimitiveRemoved;

            // Mouse handling is allowed on the chart edges, with margins of 20 px at the top and 3
            // px on the other sides. The horizontal cursor starts off.
            _chartEngine.AllowMouseOnTheBoards = true;
            _chartEngine.TopMargin = 20;
            _chartEngine.BottomMargin = 3;
            _chartEngine.LeftMargin = 3;
            _chartEngine.RightMargin = 3;
            _chartEngine.HorizontalCursorMode = HorizontalCursorModes.hcmNo;
            _chartEngine.SetHorizontalCursorValue = SetHorizontalCursorValue;
            _chartEngine.GetHorizontalCursorValue = GetHorizontalCursorValue;
            _chartEngine.GetHorizontalCursorPen = GetHorizontalCursorPen;
            // A horizontal cursor counts as shown unless the mode is off or only shows near the
            // closing price.
            _chartEngine.IsHorizontalCursor = () => _chartEngine.HorizontalCursorMode != HorizontalCursorModes.hcmNo &&
                                                    _chartEngine.HorizontalCursorMode != HorizontalCursorModes.hcmShowNearTheClosingPrice;
            // Bars get custom drawing and unfold-animated menus without link highlighting, and the
            // skin is applied before the chart registers itself.
            customBarAndDockingController.CustomDraw += customBarAndDockingController_CustomDraw;
            customBarAndDockingController.PropertiesBar.MenuAnimationType = AnimationType.Unfold;
            customBarAndDockingController.PropertiesBar.AllowLinkLighting = false;
            ApplySkin(false); 
            // Registering with the chart manager and subscribing to the quote, order and position
            // singletons and to the aggregator give those objects references to this control for
            // as long as the handlers stay attached.
            ChartManager.Instance.RegisterChart(this);

            QuotesManager.Instance.OnQuotesUpdated += Instance_OnQuotesUpdated;
            Aggregator.OnDataAggregated += Aggregator_OnDataAggregated;
            OrdersManager.Instance.OrderUpdatedByIdFI += OrdersManager_OrderUpdatedByIdFI;
            Core.Managers.PositionManager.Instance.PositionChanged += PositionManager_PositionChanged;
            // This is a static event. The lambda ignores its argument and rebuilds the date
            // pickers once the form's custom buttons exist.
            BaseForm.CustomButtonsInited += _ => InitDatePickers();
        }
        
        /// <summary>
        /// Sends one metrics event for a chart drawing action, labelled by drawingType and always
        /// marked as success.
        /// </summary>
        private void TrackChartDrawingEvent(string drawingType)
        {
            // The current chart's timeframe, instrument, board, category and subcategory are
            // placed under keys 1 to 5. The numbers are the parameter slots the metrics call
            // expects.
            var parameters = GetChartEventParameters();
            var parameterDic = new Dictionary<int, string>()
            {
                { 1, parameters.Timeframe },
                { 2, parameters.Instrument },
                { 3, parameters.MarketBoard },
                { 4, parameters.InstrumentCategory },
                { 5, parameters.InstrumentSubcategory }
            };

            // The event category is the description text of the Drawings member of the chart
            // events enum.
            TorlafenMetricaService.Instance
                .TrackEvent(Core.Enums.MetricaEnums.ChartEventsType.Drawings.GetDescription(), "Success", drawingType, parameterDic);
        }
    }
}
