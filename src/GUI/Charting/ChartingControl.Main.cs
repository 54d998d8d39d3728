/*
 * Holds the chart window's engine, menus and state, and feeds its master series (one per
 * instrument shown) from the data aggregator. A master is created by AddSeries, placed on the
 * first panel by AddSeriesToMasters, subscribed through Subscribe2 and filled by LoadMaster, which
 * takes the aggregator's last points or, when there are none, asks the archive instead. The
 * visibleOffset field, shared by LoadMaster, ShiftChart and ScrollToLast, drops bars from the end
 * so the chart appears scrolled back. Every reload clears the series, adds the points again and
 * recomputes that series' indicators. Subscribtion counts series per instrument and points type,
 * so an aggregate is subscribed once and released with its last series.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using ChartEngines;
using ChartEngines.Interfaces;
using Core;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using GUI.Charting.Controls;
using GUI.Controls;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace GUI.Charting
{
    /// <summary>
    /// The chart window's own part: its chart engine and menus, its state (instrument series,
    /// period, points type, indicators), the interfaces it serves to BaseForm, the archive and the
    /// trading labels, and the loading of an instrument's bars from the aggregator into the chart.
    /// </summary>
    public partial class ChartingControl
    {
        #region controls

        /// <summary>
        /// The engine that fills the control; BarWidth, SpacingWidth, Series, Panels, Min and Max
        /// all read through to it, so it must exist before any of them is used.
        /// </summary>
        public TorlafenChart _chartEngine;
        protected ProgressBar progressBar;
        public ExtraBarManager extraBarManager;
        public AdContextMenuStrip IndicatorsStrip;
        public AdContextMenuStrip SeriesStylesStrip;
        public AdContextMenuStrip CursorModesStrip;
        public AdContextMenuStrip StandardIndicatorsStrip;
        public AdContextMenuStrip UserIndicatorsStrip;
        public AdContextMenuStrip ObjectsStrip;
        public AdContextMenuStrip PrimitivesStrip;
        public AdContextMenuStrip StandardPrimitivesStrip;
        public AdContextMenuStrip PeriodsStrip;
        private ObjectPropertiesPopup objectsList;
        protected Control DrawingBar;
        protected PrintDocument printDocument;
        protected ComboBoxEdit Portfolio;
        public ChartOrderModule OrderModule;

        /// <summary>
        /// The fill-docked engine is added first: WinForms lays out docked children starting from
        /// the last one added, so the progress bar, order module and drawing bar take their edges
        /// and the engine gets the space that is left.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            _chartEngine = new TorlafenChart { Dock = DockStyle.Fill };
            progressBar = new ProgressBar { Dock = DockStyle.Bottom, Height = 6 };
            extraBarManager = new ExtraBarManager();
            IndicatorsStrip = new AdContextMenuStrip(new Size(16, 16));
            SeriesStylesStrip = new AdContextMenuStrip(new Size(16, 16));
            CursorModesStrip = new AdContextMenuStrip(new Size(16, 16));
            StandardIndicatorsStrip = new AdContextMenuStrip(new Size(16, 16));
            UserIndicatorsStrip = new AdContextMenuStrip(new Size(16, 16));
            ObjectsStrip = new AdContextMenuStrip(new Size(16, 16));
            PrimitivesStrip = new AdContextMenuStrip(new Size(16, 16));
            StandardPrimitivesStrip = new AdContextMenuStrip(new Size(16, 16));
            PeriodsStrip = new AdContextMenuStrip(new Size(16, 16));
            DrawingBar = new Panel { Dock = DockStyle.Left, Width = 140, Visible = false };
            OrderModule = new ChartOrderModule { Dock = DockStyle.Right, Visible = false };
            Controls.Add(_chartEngine);
            Controls.Add(DrawingBar);
            Controls.Add(OrderModule);
            Controls.Add(progressBar);
            Name = "ChartingControl";
            Size = new Size(400, 400);
            ResumeLayout(false);
        }

        #endregion

        #region state

        private readonly ChartingMessageProcessor messageProcessor;
        private readonly DataTable _infoTabel = new DataTable();
        private Dictionary<Type, string> LoadedPrimitives;
        /// <summary>
        /// Orders drawn on the chart, by order number; ReplaceMaster removes those of the
        /// instrument being left.
        /// </summary>
        public IndexedListManager<long, ChartTradingOrder> ActiveOrders { get; private set; }

        /// <summary>The label of the chart's instrument's position (the order panel's).</summary>
        public ChartTradingPosition ActivePosition { get; private set; }
        public ChartInformator ChartInformator { get; set; }
        public AcTimeLine TimeLine { get; private set; }
        public TradingArea TradingAreaColors { get; private set; }
        public ChartingControlDisplayProperties DisplayProperties { get; set; }
        public AdImagePanel[] TopPanels { get; private set; }
        public Cursor InvisibleCursor { get; set; }
        public System.Windows.Forms.Timer ScrollTimer { get; private set; }
        protected int ScrollTimerTicks;
        public List<CandleColors> MasterColorsTable { get; private set; }
        public List<Color> IndicatorColorsTable { get; private set; }
        public Dictionary<string, PrimitiveColors> PrimitiveColorsTable { get; private set; }
        protected List<double> panelsDivision;
        /// <summary>
        /// Masters keyed by instrument id; several masters of the same id share one list. Its Count
        /// is the number of distinct ids, which GetNextColors4Master uses to pick colours.
        /// </summary>
        public SortedList<int, LinkedList<AdSeries>> MasterSeries { get; private set; }
        /// <summary>
        /// Keyed by caption plus "." plus the engine's series id, so two series with the same
        /// caption get separate entries.
        /// </summary>
        public SortedList<string, AdSeries> AllSeries { get; private set; }
        /// <summary>
        /// Indicators per series id; DoAddIndicator creates a list on first use and locks it while
        /// adding.
        /// </summary>
        public ConcurrentDictionary<int, List<ComplexIndicator>> ListOfIndicators { get; set; }
        public List<ComplexIndicator> AllIndicators { get; set; }
        /// <summary>
        /// Instrument id (as text), then points type, then the series using that aggregate. An
        /// aggregate is subscribed when its first series arrives and released when its last one
        /// leaves.
        /// </summary>
        public ConcurrentDictionary<string, Dictionary<DataPointsEnum, List<IAcAggregatedSeries>>> Subscribtion { get; private set; }
        public bool IsOnline { get; set; }
        public bool IsChanging { get; set; }
        public BaseAction ReadyAction { get; private set; }
        public List<CachedPoint> CachedPoints;
        protected string loadedIndicators;
        protected string chartSettings;
        protected string informatorParameters = "";
        protected string _LocalSecurityTemplates;
        protected Pen _gridX;
        protected Pen _gridY;
        public bool ShowGridX { get; set; }
        public bool ShowGridY { get; set; }
        public bool FillGradient { get; set; }
        public Font TextFont { get; set; }
        public Color TextFontColor { get; set; }
        public IntervalDescription Interval { get; set; }
        public int DaysCount { get; set; }
        protected int daysCount;
        public SeriesStyle SeriesType { get; set; }
        public Color VolumeColor { get; set; }
        public Color QtyColor { get; set; }
        public Color OIColor { get; set; }
        public Color UpColor { get; set; }
        public Color DownColor { get; set; }
        public Color LineColor { get; set; }
        public bool ShowVolume { get; set; }
        public bool ShowQty { get; set; }
        public bool ShowOI { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime LastDate { get; set; }
        public bool Changed { get; set; }
        public DateTime Updated { get; set; }
        public DateTime ScrollingStarted { get; set; }
        public bool ScrollingFinished { get; set; }
        protected bool wasChanged;
        /// <summary>
        /// MaxValue means no rebuild is pending; ReBuild puts it back to MaxValue.
        /// </summary>
        protected DateTime _WhenToRebuild = DateTime.MaxValue;
        protected DateTime _nextRestartCheck = DateTime.MinValue;
        protected object _SelectedObject;
        protected ChartCursorType _cursorType;
        protected bool _volumeProfile;
        public Point LastInfoWindowPosition { get; set; }
        public bool ShowDrawingPanel
        {
            get { return showDrawingPanel; }
            // The flag and the panel's visibility are always set together.
            set { showDrawingPanel = DrawingBar.Visible = value; }
        }
        private bool showDrawingPanel;
        public bool VisibleEx { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Defaults to 1; passed on to archive requests by LoadMaster.
        /// </summary>
        public int CandleStep { get; set; } = 1;
        public int periodType { get; set; }
        private int period;

        /// <summary>
        /// Timeframe of the chart (the aggregator's period code).
        /// </summary>
        public int Period
        {
            get { return period; }
            // ActiveTimeframe is kept equal to Period on every set.
            set { period = value; ActiveTimeframe = value; }
        }

        public DateTime Min
        {
            // The engine gives seconds; a result of 0 or less means it has no visible start, so
            // StartDate is used instead.
            get { long t = _chartEngine.GetVisibleStart(); return t > 0 ? DataPoint.DateTimeFromSeconds(t) : StartDate; }
        }

        public DateTime Max
        {
            // Same rule as Min: LastDate is used when the engine reports no visible end.
            get { long t = _chartEngine.GetVisibleEnd(); return t > 0 ? DataPoint.DateTimeFromSeconds(t) : LastDate; }
        }
        public ChartTradingDragObject ObjectToDrag { get; set; }
        public IAcFont MainChartFont { get { return _chartEngine.TimeLineFont; } }

        public const int MinCandlesOnChart = 5;
        public const int StandardBarWidth = 5;
        public const int StandardSpacingWidth = 2;
        public const int MinBarWidth = 1;
        public const int MinSpacingWidth = 1;
        /// <summary>
        /// Standard pixels per bar: 5 for the bar plus 2 for the gap, so 7.
        /// </summary>
        protected int _standardStep = StandardBarWidth + StandardSpacingWidth;

        public int BarWidth
        {
            get { return _chartEngine.BarWidth; }
            set { _chartEngine.BarWidth = value; }
        }

        public int SpacingWidth
        {
            get { return _chartEngine.SpacingWidth; }
            set { _chartEngine.SpacingWidth = value; }
        }

        public TorlafenChart ChartEngine
        {
            get { return _chartEngine; }
        }

        public event TradingOrderDroppedHandler OrderDropped;
        public event TradingOrderMovedHandler OrderMoved;
        public event TradingClosePositionHandler PositionClosed;

        #endregion

        #region IChart

        /// <summary>
        /// Set privately; LoadMaster, Subscribe2, GetVisibleDays and Dispose all dereference it.
        /// </summary>
        public IDataAggregator Aggregator { get; private set; }
        public IDataVisualization DataVisualization { get; set; }
        public int HistoryCount { get; set; }
        public Color UpIndicatorColor { get; set; }
        public Color DownIndicatorColor { get; set; }
        public Color ProfileColor { get; set; } = Color.FromArgb(80, Color.SteelBlue);
        public int ActiveTimeframe { get; set; }
        private DataPointsEnum pointsType;

        public DataPointsEnum PointsType
        {
            get { return pointsType; }
            set { pointsType = value; }
        }

        public SortedList<int, IAcPanel> Panels
        {
            get
            {
                // Builds a new list on each call, so adding to or removing from the result does
                // not change the engine's panels.
                var result = new SortedList<int, IAcPanel>();
                foreach (var panel in _chartEngine.ChartPanels)
                    result.Add(panel.Key, panel.Value);
                return result;
            }
        }

        public ConcurrentDictionary<int, IAcSeries> Series
        {
            get { return _chartEngine.Series; }
        }

        public Pen PenLine
        {
            get { return _gridX; }
        }

        public string ActiveSubAccount
        {
            // An empty string, not null, when no sub-account is selected.
            get { return OrderModule.SelectedSubAccount ?? string.Empty; }
        }

        public string ActiveSubAccountOrigin
        {
            get { return ActiveSubAccount; }
        }

        /// <summary>
        /// Adds an engine panel. A height above 0 is applied as the panel's Scale, and only when
        /// the returned key is present; 0 keeps the engine's own size.
        /// </summary>
        public int AddChartPanel(int index, double height)
        {
            int panel = _chartEngine.AddPanel(index, _chartEngine.BackColor, PenLine, Config.IsLoading);
            if (height > 0 && _chartEngine.ChartPanels.ContainsKey(panel))
                _chartEngine.ChartPanels[panel].Scale = height;
            return panel;
        }

        public int AddSeries(IAcSeries parentSeries, string name, SeriesStyle style, PointTypes type, int panel, int axis, int decimals, IAcAggregatedSeries aggregate, Color? color,
            bool showInDataWindow)
        {
            return _chartEngine.AddSeries(parentSeries, name, style, type, panel, axis, decimals, aggregate, color, showInDataWindow);
        }

        public int AddSeries(string name, string parameters, IAcAggregatedSeries aggregate)
        {
            return _chartEngine.AddSeries(name, parameters, aggregate);
        }

        /// <summary>
        /// A master series of the instrument id: drawn in the first panel (made when there is
        /// none) with the next master colours, registered among the masters.
        /// </summary>
        public virtual AdSeriesBase AddSeries(int IdFi, PointTypes Kind, SeriesStyle Style, AdSeriesBase Parent)
        {
            AdSeries series = null;
            _chartEngine.LockChart(LockingMode.lmWriteLock, "AddSeries");
            try
            {
                var cols = GetNextColors4Master();
                series = new AdSeries(this, IdFi.ToString(), Kind, cols[1], cols[2], cols[0], Style, Parent, IdFi);
                series.dataKind = (PointTypes)PointsType;
                series.OnFactorChanged += OnFactorChanged;
                series.SeriesStyleChanged += SeriesStyleChanged;
                series.SecurityChanged += SecurityChanged;
                // Registration puts the series into the engine and into MasterSeries/AllSeries.
                AddSeriesToMasters(series);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("AddSeries exception while adding master - ", ex, "error");
            }
            _chartEngine.UnlockChart(LockingMode.lmWriteLock, "AddSeries");
            return series;
        }

        /// <summary>
        /// Puts the master into the chart (its chart series on the first panel's right axis) and
        /// into MasterSeries/AllSeries.
        /// </summary>
        protected void AddSeriesToMasters(AdSeries series)
        {
            // A chart with no panel yet gets one, so the master always has a panel to go on.
            if (_chartEngine.ChartPanels.Count == 0)
                AddChartPanel(-1, 0);
            // The master always goes on the panel under the first key.
            int panel = _chartEngine.ChartPanels.Keys.First();
            // The engine id is stored back on the master; AllSeries, ClearOneSeries and
            // AddDataPoint all find the chart series by it.
            series.SystemId = _chartEngine.AddSeries(null, series.GetCaption(false, false), series.Style, series.Kind, panel, 1,
                DecimalsOf(series.GetPriceStep()), series, series.LineColorPen.PenColor, true);
            IAcSeries s;
            if (_chartEngine.Series.TryGetValue(series.SystemId, out s))
            {
                s.UpBrush = new SolidBrush(series.UpColor);
                s.DownBrush = new SolidBrush(series.DownColor);
                // The price step comes from DataVisualization when it is set, otherwise from the
                // series itself.
                s.StepPrice = DataVisualization != null ? DataVisualization.GetPriceStep(series.IdFI) : series.GetPriceStep();
                // The axis rounds a level drawn by hand to the step's digits (the series' step was not known when it was added).
                s.Decimals = DecimalsOf(s.StepPrice);
            }
            LinkedList<AdSeries> list;
            // The first master of an id creates that id's list.
            if (!MasterSeries.TryGetValue(series.IdFI, out list))
                MasterSeries.Add(series.IdFI, list = new LinkedList<AdSeries>());
            list.AddLast(series);
            AllSeries[series.GetCaption(false, false) + "." + series.SystemId] = series;
        }

        /// <summary>
        /// Digits after the point a price step needs (0.01: 2; 0.5: 1; 1: 0).
        /// </summary>
        private static int DecimalsOf(double step)
        {
            int decimals = 0;
            while (decimals < 8 && Math.Abs(step * Math.Pow(10, decimals) - Math.Round(step * Math.Pow(10, decimals))) > 1e-9)
                decimals++;
            return decimals;
        }

        /// <summary>
        /// Moves the series to another panel, marks the chart changed and repaints.
        /// </summary>
        public void MoveSeries(IAcSeries series, IAcPanel to, int axisIndex)
        {
            series.Panel = to;
            series.PanelIndex = to.PanelIndex;
            Changed = true;
            ChartInvalidate();
        }

        /// <summary>
        /// Returns false and leaves the indicator untouched when the target has no AdSeries behind
        /// it. Otherwise it sets the new master and computes the indicator again.
        /// </summary>
        public bool ReassignIndicator(ComplexIndicator indicator, SeriesToSelect to)
        {
            AdSeries toParent;
            IAcAggregatedSeries aggregate;
            ReassignIndicatorSub(indicator, to, out toParent, out aggregate);
            if (toParent == null)
                return false;
            indicator.Master = to;
            RecalculateIndicator(indicator, true, "ReassignIndicator");
            return true;
        }

        /// <summary>
        /// The target is either a master itself, or a derived aggregate whose parent is the master.
        /// In the second case the aggregate is also returned.
        /// </summary>
        protected virtual void ReassignIndicatorSub(ComplexIndicator indicator, SeriesToSelect to, out AdSeries toParent, out IAcAggregatedSeries aggregate)
        {
            if (to.aggreagate is AdSeries)
            {
                toParent = (AdSeries)to.aggreagate;
                aggregate = null;
            }
            else
            {
                toParent = to.aggreagate != null ? to.aggreagate.GetParent() as AdSeries : null;
                aggregate = to.aggreagate;
            }
        }

        /// <summary>
        /// Computes the indicator over the points of its master's chart series.
        /// </summary>
        public void RecalculateIndicator(ComplexIndicator indicator, bool safe, string where)
        {
            var master = indicator.ParentSeries as AdSeries;
            if (master == null)
                return;
            // The master's own points: after a reload (Экран назад) none of them may have been drawn in the last frame.
            var points = Enumerable.Range(0, _chartEngine.PointsCount).Select(i => _chartEngine.GetDrawOnePoint4Series(master.SystemId, _chartEngine.GetPointTimeByIndex(i)))
                .Where(v => v != null).Select(v => v.Value as DataPoint).ToList();
            // With no points the indicator keeps its previous values, but the chart is still
            // marked changed and repainted.
            if (points.Count > 0)
                indicator.Calculate(points, PointsType);
            Changed = true;
            ChartInvalidate();
        }

        protected void RecalculateIndicatorsForSeries(AdSeries series, bool safe)
        {
            // Iterates a snapshot taken at the start, so indicators added during the loop are not
            // visited.
            foreach (var indicator in AllIndicators.Where(i => i.ParentSeries == series).ToList())
                RecalculateIndicator(indicator, safe, "RecalculateIndicatorsForSeries");
        }

        public int AddPoint(DateTime realTime, int seriesId, object value, long iTime, bool inLimits, int removeExcess, double factor = 1)
        {
            return _chartEngine.AddPoint(realTime, seriesId, value, iTime, inLimits, removeExcess, null, factor);
        }

        public int AddPointSafe(DateTime realTime, int seriesId, object value, long iTime, double factor = 1)
        {
            return _chartEngine.AddPointSafe(realTime, seriesId, value, iTime, factor);
        }

        public void ClearOneSeries(int seriesId, string where)
        {
            _chartEngine.ClearOneSeries(seriesId);
            Changed = true;
        }

        public void ClearOneSeriesSafe(int seriesId)
        {
            ClearOneSeries(seriesId, "ClearOneSeriesSafe");
        }

        /// <summary>
        /// Moves every indicator whose master aggregate is from's onto to. The |= means every
        /// indicator is tried, and the result is true if at least one moved.
        /// </summary>
        public bool ChangeSlaveInDifference(SeriesToSelect from, SeriesToSelect to)
        {
            bool changed = false;
            foreach (var indicator in AllIndicators.Where(i => i.Master != null && i.Master.aggreagate == from.aggreagate).ToList())
                changed |= ReassignIndicator(indicator, to);
            return changed;
        }

        /// <summary>
        /// Copies all of the series' drawing points on each call and returns the one whose key
        /// (time in seconds) matches, or null.
        /// </summary>
        public object GetRealPointByKey(long Key, int SeriesId)
        {
            var points = new SortedList<long, DataPoint>();
            DataPoint point;
            _chartEngine.GetDrawingPoints(SeriesId, points);
            return points.TryGetValue(Key, out point) ? point : null;
        }

        public int GetDrawingPoints(int idSeries, SortedList<long, DataPoint> result)
        {
            return _chartEngine.GetDrawingPoints(idSeries, result);
        }

        /// <summary>
        /// A new points type: the masters are loaded again in it.
        /// </summary>
        public bool ChangePointsType(DataPointsEnum pointsType)
        {
            if (PointsType == pointsType)
                return false;
            PointsType = pointsType;
            foreach (var master in GetMasters())
                master.dataKind = (PointTypes)pointsType;
            ReBuild(1, true);
            return true;
        }

        /// <summary>
        /// Returns false only when the engine reports no points and the list it filled is empty;
        /// otherwise it returns the points in key order.
        /// </summary>
        public bool TryGetDrawPoints4Series(int seriesId, out List<DataPoint> points, bool ask = true)
        {
            var sorted = new SortedList<long, DataPoint>();
            points = null;
            if (_chartEngine.GetDrawingPoints(seriesId, sorted) <= 0 && sorted.Count == 0)
                return false;
            points = sorted.Values.ToList();
            return true;
        }

        /// <summary>
        /// Walks back from the series' last value through Previous until the time in seconds
        /// matches. The cost grows with the distance from the end; null when the time is not found.
        /// </summary>
        public IAcValue GetDrawOnePoint4Series(int seriesId, long time)
        {
            IAcValue left, right;
            if (_chartEngine.TryGetFirstAndLastPoints4Series(seriesId, out left, out right))
                for (var value = right; value != null; value = value.Previous)
                    if (value.TimeInSeconds == time)
                        return value;
            return null;
        }

        /// <summary>
        /// The order of steps matters: the master leaves the old id's list (and the id is dropped
        /// when its list empties) and the old aggregate is released while the master still has its
        /// points type. Then it switches instrument, joins the new id's list, is cleared,
        /// subscribed and loaded.
        /// </summary>
        public void ReplaceMaster(int oldIdFI, int newIdFI, AdSeries master, bool safe)
        {
            LinkedList<AdSeries> list;
            if (MasterSeries.TryGetValue(oldIdFI, out list))
            {
                list.Remove(master);
                if (list.Count == 0)
                    MasterSeries.Remove(oldIdFI);
            }
            // The kind goes through sbyte to become the aggregator's points type, the same
            // conversion Subscribe2 and LoadMaster use.
            UnSubscribe2(oldIdFI.ToString(), (DataPointsEnum)(sbyte)master.dataKind, master, false);
            master.ChangeSecurity(newIdFI);
            if (!MasterSeries.TryGetValue(newIdFI, out list))
                MasterSeries.Add(newIdFI, list = new LinkedList<AdSeries>());
            list.AddLast(master);
            ClearOneSeries(master.SystemId, "ReplaceMaster");
            Subscribe2(newIdFI.ToString(), (DataPointsEnum)(sbyte)master.dataKind, true, false, true, master, false, safe);
            LoadMaster(master);
            // The chart's orders follow its instrument: the old one's leave, the new one's working ones come.
            foreach (var order in ActiveOrders.Values.Where(o => o.IdFI == oldIdFI).ToList())
                ActiveOrders.Remove(order);
            // The old instrument's position label is dropped before working orders are taken
            // again.
            ActivePosition = null;
            TakeWorkingOrders();
        }

        /// <summary>
        /// Colours cycle by how many indicators exist: with 3 indicators and a table of 5 colours,
        /// index 3 is used. An empty table gives red for the Red category and LineColor for the
        /// others.
        /// </summary>
        public Color GetNextColor4Indicator(TorlafenColorsCategory category)
        {
            if (IndicatorColorsTable.Count == 0)
                return category == TorlafenColorsCategory.Red ? Color.Red : LineColor;
            return IndicatorColorsTable[AllIndicators.Count % IndicatorColorsTable.Count];
        }

        /// <summary>
        /// The index is the number of instrument ids already registered, read before the new master
        /// is added. The first master gets entry 0, and a master of a second id gets entry 1.
        /// Returns line, up, down; the chart's own colours are used when the table is empty.
        /// </summary>
        public Color[] GetNextColors4Master()
        {
            if (MasterColorsTable.Count > 0)
            {
                var c = MasterColorsTable[MasterSeries.Count % MasterColorsTable.Count];
                return new[] { c.Line, c.Up, c.Down };
            }
            return new[] { LineColor, UpColor, DownColor };
        }

        /// <summary>
        /// Names of the series properties kept when the chart's settings are saved.
        /// </summary>
        public virtual List<string> GetParameters2Save()
        {
            return new List<string> { "Factor", "LineColorPen", "ShowLastValue", "UpColor", "DownColor", "DrawOutline" };
        }

        /// <summary>
        /// Remembers the series clicked as the selected object.
        /// </summary>
        public void MouseDownOnSeries(IAcAggregatedSeries series, IAcValue value, MouseEventArgs e)
        {
            _SelectedObject = series;
        }

        public void MouseUpOnSeries(IAcAggregatedSeries series, MouseEventArgs e)
        {
        }

        public void MouseOverOnSeries(IAcAggregatedSeries series, IAcValue value, MouseEventArgs e)
        {
        }

        /// <summary>
        /// The masters' points from..to are loaded again; recalc: their indicators too.
        /// </summary>
        public void RefreshData(DateTime from, DateTime to, bool recalc = false)
        {
            foreach (var master in GetMasters())
            {
                LoadMaster(master);
                if (recalc)
                    RecalculateIndicatorsForSeries(master, false);
            }
        }

        public void DoAddIndicator(int series, ComplexIndicator indicator)
        {
            // GetOrAdd creates the series' list on first use.
            List<ComplexIndicator> list = ListOfIndicators.GetOrAdd(series, _ => new List<ComplexIndicator>());
            lock (list)
                list.Add(indicator);
            AllIndicators.Add(indicator);
        }

        #endregion

        #region masters and data

        /// <summary>
        /// A new flat list each call: ids in MasterSeries' key order, and masters of one id in the
        /// order they were added.
        /// </summary>
        public List<AdSeries> GetMasters()
        {
            return MasterSeries.Values.SelectMany(l => l).ToList();
        }

        /// <summary>
        /// A chart of one instrument: one master in the given style, subscribed and loaded, with
        /// the indicators given.
        /// </summary>
        public virtual void Build4FirstTime4OneSecurity(int id, SeriesStyle style, DataPointsEnum type,
            int timeframe, TA.IndicatorsList[] indicators, bool request = false)
        {
            PointsType = type;
            Period = timeframe;
            var s = AddSeries(id, PointTypes.OHLCV, style, null) as AdSeries;
            if (s == null)
                return;
            Subscribe2(id.ToString(), type, request, true, true, s, false, false);
            LoadMaster(s);
            if (indicators != null)
                foreach (var indicator in indicators)
                    Action4Indicator(new ToolBarActionAndData((ToolBarAction)indicator, null, AdSubMenus.asmUnused), s, null);
            UpdateFormCaption();
        }

        /// <summary>
        /// The last points of the master's instrument from the aggregator into its chart series
        /// (history missing here is asked for through RequestMoreData).
        /// </summary>
        protected void LoadMaster(AdSeries master)
        {
            // Asks for at least 300 points, or as many as the control is wide in pixels.
            int count = Math.Max(_chartEngine.Width, 300);
            var points = Aggregator.GetNLastPoints(this, master.IdFI, Period, (DataPointsEnum)(sbyte)master.dataKind, count, DaysCount, null, Aggregator.Round2Day);
            if (points == null || points.Count == 0)
            {
                // With nothing from the aggregator, the archive is asked and the chart series is
                // left as it was until the answer arrives.
                RequestMoreData(master.IdFI, Period, (DataPointsEnum)(sbyte)master.dataKind, points, count, DaysCount, count, false, CandleStep, master, false);
                return;
            }
            // Drops the visibleOffset newest points but always keeps at least one. With 500 points
            // and an offset of 120, the first 380 are drawn; with an offset of 600, only the first
            // point is.
            ApplyPointsForSeries(master, points.Take(Math.Max(1, points.Count - visibleOffset)));
        }

        /// <summary>
        /// Bars between the last one and the right edge of the chart (scrolled back).
        /// </summary>
        private int visibleOffset;

        /// <summary>
        /// A full replace: the series is cleared, every point is added without the safe path, its
        /// indicators are recomputed and the engine is refreshed.
        /// </summary>
        protected void ApplyPointsForSeries(AdSeries master, IEnumerable<DataPoint> points)
        {
            ClearOneSeries(master.SystemId, "ApplyPointsForSeries");
            foreach (var point in points)
                AddDataPoint(master, point, false);
            RecalculateIndicatorsForSeries(master, false);
            _chartEngine.RefreshChart(true);
            Changed = true;
            ChartInvalidate();
        }

        /// <summary>
        /// Applies the list to every master of the instrument, skipping the first firstIndex
        /// points; a negative index counts as 0.
        /// </summary>
        protected void ApplyPointsForSeries(int id, DataPointsEnum type, LinkedList<DataPoint> points, int from, int firstIndex, int visibleCount, bool safe)
        {
            foreach (var master in GetMasters().Where(m => m.IdFI == id))
                ApplyPointsForSeries(master, points.Skip(Math.Max(0, firstIndex)));
        }

        protected void AddDataPoint(AdSeries series, DataPoint point, bool safe)
        {
            // Points are keyed by their time in seconds. The series' factor is applied only while
            // it is allowed, otherwise 1.
            long key = DataPoint.SecondsFromDateTime(point.DateTime);
            if (safe)
                AddPointSafe(point.DateTime, series.SystemId, point, key, series.Factor.Allowed ? series.Factor.Value : 1);
            else
                AddPoint(point.DateTime, series.SystemId, point, key, false, 0, series.Factor.Allowed ? series.Factor.Value : 1);
        }

        /// <summary>
        /// Capacity is the plot area divided by the pixels per bar. With 700 px and 5+2 px per bar
        /// it is 100; with a step of 2, 200 bars are visible. For 500 points with toEnd set, the
        /// result is first 300 and last 499; for 150 points it is first 0 and last 149.
        /// </summary>
        protected void AdaptStep(int count, out int firstIndex, out int visibleCount, out int lastIndex, int step, bool toEnd)
        {
            int capacity = Math.Max(1, _chartEngine.CorrectedChartingPlotArea / Math.Max(1, BarWidth + SpacingWidth));
            visibleCount = Math.Min(count, capacity * Math.Max(1, step));
            firstIndex = toEnd ? Math.Max(0, count - visibleCount) : 0;
            lastIndex = firstIndex + visibleCount - 1;
        }

        /// <summary>
        /// Asks the archive for history of the instrument; the answer comes through ChartManager.
        /// </summary>
        public virtual ArchiveRequest RequestMoreData(int idFi, int period, DataPointsEnum pointType,
            LinkedList<DataPoint> list, int count, int daysLimit, int pointsCount, bool stretch, int candleStep,
            IAcAggregatedSeries series, bool profile)
        {
            return ChartManager.Instance.RequestArchive(idFi, period, pointType, DateTime.Now, daysLimit, 0, true, this, 0,
                _chartEngine.ConstantCount, pointsCount, DateTime.MaxValue, daysLimit, stretch, candleStep, series as AdSeries, profile);
        }

        /// <summary>
        /// Subscription of a series to the instrument's aggregate (first series of the id also
        /// to the form's filter).
        /// </summary>
        public virtual bool Subscribe2(string id, DataPointsEnum tp, bool request, bool stretch, bool load, IAcAggregatedSeries series,
            bool profile, bool safe, System.Diagnostics.Stopwatch sw = null)
        {
            // Recorded before anything else: a subscription without stretch marks the chart as
            // changed.
            wasChanged = !stretch;
            Dictionary<DataPointsEnum, List<IAcAggregatedSeries>> lt;
            if (!Subscribtion.TryGetValue(id, out lt))
            {
                lt = new Dictionary<DataPointsEnum, List<IAcAggregatedSeries>>();
                Subscribtion.TryAdd(id, lt);
                if (BaseForm != null && BaseForm.Filter != null)
                    BaseForm.Filter.Subscribe(int.Parse(id));
            }
            if (!lt.ContainsKey(tp))
            {
                lt.Add(tp, new List<IAcAggregatedSeries> { series });
                Aggregator.SubscribeToAggregate(id, Period, tp, "ChartingControl.Subscribe2");
            }
            else if (!lt[tp].Contains(series))
                lt[tp].Add(series);
            return true;
        }

        /// <summary>
        /// Releases every id and type with the current Period, iterating snapshots because the map
        /// is cleared afterwards, then runs the DoUnsubscribe hook.
        /// </summary>
        public virtual bool UnSubscribe2()
        {
            foreach (var item in Subscribtion.ToList())
                foreach (var tp in item.Value.Keys.ToList())
                    Aggregator.UnsubscribeFromAggregate(item.Key, Period, tp);
            Subscribtion.Clear();
            DoUnsubscribe();
            return true;
        }

        /// <summary>
        /// Returns false when the id or type is not subscribed. Removing the last series of a type
        /// releases that aggregate, and removing the last type removes the id.
        /// </summary>
        public virtual bool UnSubscribe2(string id, DataPointsEnum tp, IAcAggregatedSeries series, bool profile)
        {
            Dictionary<DataPointsEnum, List<IAcAggregatedSeries>> lt;
            if (!Subscribtion.TryGetValue(id, out lt) || !lt.ContainsKey(tp))
                return false;
            lt[tp].Remove(series);
            if (lt[tp].Count == 0)
            {
                lt.Remove(tp);
                Aggregator.UnsubscribeFromAggregate(id, Period, tp);
            }
            if (lt.Count == 0)
                Subscribtion.TryRemove(id, out lt);
            return true;
        }

        protected virtual void DoUnsubscribe()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // A closed chart lets its instruments' data and the process-wide events go.
            if (disposing)
            {
                // Releasing uses the current Period, the same one the aggregates were subscribed
                // with.
                UnSubscribe2();
                ADCore.Instance.OnTableLoadedDelayed -= DataStorageShared_OnTableLoadedDelayed;
                QuotesManager.Instance.OnQuotesUpdated -= Instance_OnQuotesUpdated;
                Aggregator.OnDataAggregated -= Aggregator_OnDataAggregated;
                OrdersManager.Instance.OrderUpdatedByIdFI -= OrdersManager_OrderUpdatedByIdFI;
                Core.Managers.PositionManager.Instance.PositionChanged -= PositionManager_PositionChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The factor is applied when points are added (see AddDataPoint), so a change needs the
        /// master loaded again.
        /// </summary>
        public virtual void OnFactorChanged(AdSeriesBase series)
        {
            var master = series as AdSeries;
            if (master != null)
                LoadMaster(master);
        }

        public virtual void SeriesStyleChanged(AdSeriesBase sender)
        {
            Changed = true;
            ChartInvalidate();
        }

        public virtual void SecurityChanged(AdSeriesBase sender)
        {
            // The series' legend and axis take the new instrument's name.
            var series = (sender as AdSeries)?.ChartSeries as AcSeries;
            // Only an engine series of type AcSeries gets the new name; the form caption is
            // updated in every case.
            if (series != null)
                series.SeriesName = ((AdSeries)sender).GetCaption(false, false);
            UpdateFormCaption();
        }

        public virtual void DoLoadSecurityTemplate(int idfi, ChartingControl chart, AdSeries series, bool global)
        {
        }

        public virtual void DoSaveSecurityTemplate(int idfi, ChartingControl chart, AdSeries series, bool global)
        {
        }

        public virtual int GetVisibleDays()
        {
            // Never less than 1 day.
            return Math.Max(1, Aggregator.DaysFromBase4Period(PointsType, Period));
        }

        protected virtual string GetFormattedTime(DateTime time, string format, bool useFormat)
        {
            return useFormat ? time.ToString(format) : time.ToString();
        }

        /// <summary>
        /// Moves the visible part of the chart by delta (a share of the visible points).
        /// </summary>
        protected virtual bool ScrollChart(double delta, int src, bool setScrolling = true, int reentries = 10)
        {
            if (setScrolling)
                ScrollingStarted = DateTime.Now;
            int points = (int)Math.Round(delta * _chartEngine.CountOfVisiblePoints);
            if (points == 0)
                points = Math.Sign(delta);
            return ShiftChart(points, reentries);
        }

        /// <summary>
        /// A positive count moves toward the newest bar by lowering visibleOffset, which never goes
        /// below 0; a negative count scrolls back. Every master is then reloaded. Returns false for
        /// 0.
        /// </summary>
        protected bool ShiftChart(int points, int reentries)
        {
            if (points == 0)
                return false;
            visibleOffset = Math.Max(0, visibleOffset - points);
            foreach (var master in GetMasters())
                LoadMaster(master);
            Changed = true;
            ChartInvalidate();
            return true;
        }

        /// <summary>
        /// Does nothing when already at the end; otherwise it clears the offset and reloads every
        /// master.
        /// </summary>
        public void ScrollToLast()
        {
            if (visibleOffset == 0)
                return;
            visibleOffset = 0;
            foreach (var master in GetMasters())
                LoadMaster(master);
        }

        /// <summary>
        /// Only marks the engine for repainting; drawing happens on its next paint.
        /// </summary>
        public void ChartInvalidate(bool all = true)
        {
            if (_chartEngine != null)
                _chartEngine.Invalidate();
        }

        /// <summary>
        /// Clears any pending rebuild time, then reloads every master.
        /// </summary>
        public void ReBuild(int where, bool all = true)
        {
            _WhenToRebuild = DateTime.MaxValue;
            foreach (var master in GetMasters())
                LoadMaster(master);
        }

        /// <summary>
        /// The form shows the first master's caption, or a fixed chart title when there is no
        /// master; without a form nothing is set.
        /// </summary>
        public void UpdateFormCaption()
        {
            if (BaseForm == null)
                return;
            var master = GetMaster();
            BaseForm.Text = master != null ? master.GetCaption(false, true) : "График";
        }

        #endregion
            #region archive, filter, trading, groups, messages

        /// <summary>
        /// Reloads every master of the instrument; the days are not looked at.
        /// </summary>
        public void ProcessUncheckedDays(int idfi, List<DateTime> days)
        {
            foreach (var master in GetMasters().Where(m => m.IdFI == idfi))
                LoadMaster(master);
        }

        public void CheckActiveRequests()
        {
            // Hides the progress bar.
            progressBar.Visible = false;
        }

        public Filter GetFilter()
        {
            // The form's filter when the control has a form, otherwise the control's own.
            return BaseForm != null ? BaseForm.Filter : Filter;
        }

        /// <summary>
        /// With no master, a chart is built with the current style, points type and period.
        /// Otherwise the master is replaced only when the id differs or force is set.
        /// </summary>
        public void SetMainSecurity(int value, bool force)
        {
            var master = GetMaster();
            if (master == null)
                Build4FirstTime4OneSecurity(value, SeriesType, PointsType, Period, null);
            else if (force || master.IdFI != value)
                ReplaceMaster(master.IdFI, value, master, false);
        }

        public int GetMainSecurity()
        {
            var master = GetMaster();
            // -1 when the chart has no master.
            return master != null ? master.IdFI : -1;
        }

        public int GetIdFI()
        {
            return GetMainSecurity();
        }

        public bool TradeInLots { get; set; }

        public string GetSelectedAccount()
        {
            return OrderModule.SelectedSubAccount;
        }

        public void SetSelectedAccount(int idSubAccount)
        {
            // The order module keeps the sub-account id as text.
            OrderModule.SelectedSubAccount = idSubAccount.ToString();
        }

        /// <summary>
        /// The chart's caption toolbar; the drawing tools show pressed while their mode is on.
        /// </summary>
        public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            // Trend, trend ray, level and vertical line show as pressed while
            // DrawingButtonIsChecked is true.
            var actions = ChartManager.Instance.GetAllowedActions(this);
            foreach (var action in actions.Where(a => a.Action == ToolBarAction.Trend || a.Action == ToolBarAction.TrendRay || a.Action == ToolBarAction.Level || a.Action == ToolBarAction.DrawVertical))
                action.ButtonIsChecked = DrawingButtonIsChecked;
            return actions;
        }

        /// <summary>
        /// A linked window's instrument becomes the chart's (through the form's filter, as the
        /// chart's own picker does).
        /// </summary>
        public int GroupInstrument
        {
            get { return GetMainSecurity(); }
            // With a form, the new filter carries the instrument; without one, the main security
            // is set directly and is not forced.
            set
            {
                if (BaseForm != null)
                    BaseForm.Filter = new Filter(value);
                else
                    SetMainSecurity(value, false);
            }
        }
        public int GroupObject { get; set; }
        public int GroupSubAccount { get; set; }
        public long GroupNumEDocument { get; set; }

        public void ProcessFormMessage(SelectedRobotMessage message)
        {
            Changed = true;
            ChartInvalidate();
        }

        /// <summary>
        /// Recomputes every indicator over a snapshot of the list.
        /// </summary>
        public void ProcessFormMessage(UpdateIndicatorsMessage message)
        {
            foreach (var indicator in AllIndicators.ToList())
                RecalculateIndicator(indicator, true, "UpdateIndicatorsMessage");
        }

        protected virtual void ChartEngine_BeforeDrawChart(IChartEngine chart, AcDrawingMode mode)
        {
        }

        #endregion
    }

    /// <summary>
    /// Key of chart orders by instrument and sub-account.
    /// </summary>
    public struct IdFiSubAccountKey
    {
        /// <summary>
        /// A plain value pair; the default key has both ids at 0.
        /// </summary>
        public IdFiSubAccountKey(int idFI, int idSubAccount)
        {
            IdFI = idFI;
            IdSubAccount = idSubAccount;
        }

        public int IdFI { get; private set; }
        public int IdSubAccount { get; private set; }
    }
}
