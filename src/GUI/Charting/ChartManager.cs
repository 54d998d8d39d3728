using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Core;
using Core.DataAggregation;
using DevExpress.XtraEditors;
using GUI.Charting.Controls;
using GUI.Controls;
using GUI.MAT;
using MTS;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA;
using TA.Script;

namespace GUI.Charting
{
    /// <summary>
    /// Shared services of the chart windows: the data source and visualization of securities,
    /// chart-wide settings and menus, the history requests the charts make, per-security
    /// templates, the equity charts that follow the robots, and the strategy and script editors.
    /// Its start-up also wires the script library: ScriptsManager's callbacks and the drawing
    /// factory of ScriptCompiler; once the user layout is loaded it loads the user scripts.
    /// </summary>
    public class ChartManager
    {
        private static readonly object instanceLocker = new object();
        private static ChartManager instance;

        public static ChartManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLocker)
                    {
                        if (instance == null)
                            instance = new ChartManager();
                    }
                }
                return instance;
            }
        }

        private readonly object locker = new object();
        private readonly List<ChartingControl> charts = new List<ChartingControl>();
        private readonly List<EquityChartingControl> mtsCharts = new List<EquityChartingControl>();
        private readonly Dictionary<int, HistoryRequest> historyRequests = new Dictionary<int, HistoryRequest>();
        private readonly Dictionary<int, string> securityTemplates = new Dictionary<int, string>();
        private StrategyEditor strategyEditor;
        private OrderMoveConfirm orderMoveConfirmation;
        private SecuritiesListSelector valueEditorSelector;
        private bool scriptsLoading;

        private ChartManager()
        {
            DataVisualization = new SecuritiesDataVisualization(Aggregator);
            Aggregator.OnArchiveDataAggregated += Aggregator_OnArchiveDataAggregated;
            ScriptEditor = new ScriptEditor();
            // Before the robot manager's first use: the saved robots it loads read instruments through the script library.
            InitScripts();
            MTSManager.Instance.OnWorkerKilled += MTSManager_OnWorkerKilled;
            // The robot manager's strategy downloader (its batch tasks run without a strategies window).
            MTSManager.Instance.StratDownloader = new TestRunner(null, null);
            // A user layout read from its file is announced by the core (a missing one calls UserConfigLoaded itself).
            ADCore.Instance.UserConfigLoaded += (sender, e) => UserConfigLoaded();
        }

        /// <summary>
        /// Hands the script library what it asks the terminal for: value editors, the data
        /// storage, the loaded strategies and indicators, timeframe names, and the factory of the
        /// points scripts draw.
        /// </summary>
        private void InitScripts()
        {
            var scripts = ScriptsManager.Instance;
            scripts.Initialize(GetValueEditor, GetValueEditorValue, GetEditor, MtsObjectsFactory.Instance.GetDataStorageAccess());
            scripts.GetLoadedStrategy = ScriptLibrary.GetLoadedStrategy;
            scripts.GetLoadedStrategies = force => ScriptLibrary.GetLoadedStrategies(force);
            scripts.CreateCustomStrategy = (name, src, asm) =>
                new MTSItem(new TorlafenScriptStrategy(name, src, asm), GetValueEditor, GetValueEditorValue, scripts);
            scripts.GetCustomIndicatorByName = ScriptLibrary.GetIndicatorByName;
            scripts.GetCustomIndicators = () => ScriptLibrary.GetIndicatorsList().ToList();
            scripts.GetTimeFrameName = GetTimeFrameName;
            ScriptCompiler.SetDrawingFactory(new DrawingPointAlgorithmFactory(), ScriptLibrary.GetIndicatorByName);
        }

        #region data and settings

        public IDataAggregator Aggregator
        {
            get { return DataAggregator.Instance; }
        }

        public IDataVisualization DataVisualization { get; private set; }

        /// <summary>
        /// Chart-wide setting handed to each chart engine when it draws.
        /// </summary>
        public bool DrawLines { get; set; }

        public bool SuspendIndicatrosWhileScroll { get; set; } = true;

        public Cursor PanelDraggingCursor
        {
            get { return Cursors.HSplit; }
        }

        /// <summary>
        /// The standard indicators the charts' indicator menu offers.
        /// </summary>
        public List<ToolBarActionAndData> UsualIndicators { get; } = new[]
        {
            ToolBarAction.IndSMA, ToolBarAction.IndEMA, ToolBarAction.IndWMA, ToolBarAction.IndMACD, ToolBarAction.IndBB,
            ToolBarAction.IndParabolicSAR, ToolBarAction.IndStoch, ToolBarAction.IndRSI, ToolBarAction.IndVolume,
            ToolBarAction.IndMFI, ToolBarAction.IndOpenInterest, ToolBarAction.IndEnvelopes, ToolBarAction.IndCCI,
            ToolBarAction.IndAwesomeOscillator, ToolBarAction.IndADX, ToolBarAction.IndMomentum, ToolBarAction.IndATR,
            ToolBarAction.IndROC
        }.Select(a => new ToolBarActionAndData(a)).ToList();

        /// <summary>
        /// The drawing tools the charts' primitives menu offers; lines, shapes, channels,
        /// Fibonacci tools and labels each start a group.
        /// </summary>
        public List<ToolBarActionAndData> UsualPrimitives { get; } = new List<ToolBarActionAndData>
        {
            new ToolBarActionAndData(ToolBarAction.Trend),
            new ToolBarActionAndData(ToolBarAction.TrendRay),
            new ToolBarActionAndData(ToolBarAction.Level),
            new ToolBarActionAndData(ToolBarAction.DrawVertical),
            new ToolBarActionAndData(ToolBarAction.DrawRectangle) { LeftIndent = 10 },
            new ToolBarActionAndData(ToolBarAction.DrawEllipse),
            new ToolBarActionAndData(ToolBarAction.DrawLinearRegressionChannel) { LeftIndent = 10 },
            new ToolBarActionAndData(ToolBarAction.DrawEqualChannel),
            new ToolBarActionAndData(ToolBarAction.DrawAndrewsPitchfork),
            new ToolBarActionAndData(ToolBarAction.DrawFibonacciRetracements) { LeftIndent = 10 },
            new ToolBarActionAndData(ToolBarAction.DrawFibonacciFan),
            new ToolBarActionAndData(ToolBarAction.DrawText) { LeftIndent = 10 },
            new ToolBarActionAndData(ToolBarAction.DrawSuperLabel),
            new ToolBarActionAndData(ToolBarAction.ArrowUp),
            new ToolBarActionAndData(ToolBarAction.ArrowDown),
            new ToolBarActionAndData(ToolBarAction.ArrowLeft),
            new ToolBarActionAndData(ToolBarAction.ArrowRight),
        };

        /// <summary>
        /// The toolbar of a chart: symbol choice (not on an equity chart, whose instrument is a
        /// robot), timeframes, indicators, drawing tools, navigation, and trading and deals on
        /// security charts.
        /// </summary>
        public List<ToolBarActionAndData> GetAllowedActions(ChartingControl chart)
        {
            bool equity = chart is EquityChartingControl;
            var actions = new List<ToolBarAction>();
            if (!equity)
            {
                actions.AddRange(new[] { ToolBarAction.SymbolForChart, ToolBarAction.SymbolObjectForChart, ToolBarAction.SymbolMarketForChart,
                                         ToolBarAction.TimeframeAndSymbolDelimiter });
            }
            actions.AddRange(new[] { ToolBarAction.ChartMenuTimeframes, ToolBarAction.Indicators });
            actions.AddRange(new[] { ToolBarAction.EnableDrawing, ToolBarAction.Trend, ToolBarAction.TrendRay, ToolBarAction.Level,
                                     ToolBarAction.DrawVertical, ToolBarAction.Drawing, ToolBarAction.ListOfObjects });
            actions.AddRange(new[] { ToolBarAction.NavigationBack, ToolBarAction.NavigationDoubleBack, ToolBarAction.NavigationForward,
                                     ToolBarAction.NavigationDoubleForward, ToolBarAction.NavigationLast, ToolBarAction.ZoomRect });
            if (!equity)
                actions.AddRange(new[] { ToolBarAction.EnableTrade, ToolBarAction.ShowDeals });
            return actions.Select(a => new ToolBarActionAndData(a, null, SubMenuOf(a))).ToList();
        }

        private static AdSubMenus SubMenuOf(ToolBarAction action)
        {
            var attribute = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(action);
            return attribute != null ? attribute.SubMenu : AdSubMenus.asmUnused;
        }

        /// <summary>
        /// Name of a timeframe as the chart menus show it: values are minutes, negative values
        /// seconds (-250 and -500 milliseconds).
        /// </summary>
        public string GetTimeFrameName(int timeframe)
        {
            if (Enum.IsDefined(typeof(ToolBarAction), timeframe))
            {
                var attribute = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>((ToolBarAction)timeframe);
                if (attribute != null && !string.IsNullOrEmpty(attribute.FullName))
                    return attribute.FullName;
            }
            if (timeframe < 0)
                return string.Format("{0} сек", -timeframe);
            if (timeframe % 1440 == 0)
                return string.Format("{0} дн", timeframe / 1440);
            if (timeframe % 60 == 0)
                return string.Format("{0} ч", timeframe / 60);
            return string.Format("{0} мин", timeframe);
        }

        #endregion

        #region charts

        /// <summary>
        /// A chart is known from its set-up until it is disposed; then its history requests are
        /// dropped.
        /// </summary>
        public void RegisterChart(ChartingControl chart)
        {
            lock (locker)
            {
                if (charts.Contains(chart))
                    return;
                charts.Add(chart);
            }
            chart.Disposed += (s, e) =>
            {
                KillHistoryRequests4Chart(chart);
                lock (locker)
                    charts.Remove(chart);
            };
        }

        /// <summary>
        /// The chart's settings (indicators, styles) become the template new charts open with,
        /// as the chart's properties dialog does when it applies changes.
        /// </summary>
        public void SetLastTemplate(ChartingControl chart)
        {
            if (chart.BaseForm != null && !Config.IsLoading)
                Config.Instance.Templates.SaveTemplate(chart.BaseForm);
        }

        /// <summary>
        /// Opens the standard indicators menu of the chart at the point; a chosen item adds its
        /// indicator. shown is false when there is no chart.
        /// </summary>
        public void ShowIndicatorsDialog(ChartingControl chart, out bool shown, Point point, HorizontalAlignment alignment)
        {
            shown = false;
            if (chart == null)
                return;
            var strip = chart.StandardIndicatorsStrip;
            if (alignment == HorizontalAlignment.Right)
                point.X -= strip.Width;
            else if (alignment == HorizontalAlignment.Center)
                point.X -= strip.Width / 2;
            strip.Show(point);
            shown = true;
        }

        /// <summary>
        /// Moves of chart orders are confirmed in this one popup.
        /// </summary>
        public OrderMoveConfirm OrderMoveConfirmation
        {
            get { return orderMoveConfirmation ?? (orderMoveConfirmation = new OrderMoveConfirm()); }
        }

        #endregion

        #region history requests

        private class HistoryRequest
        {
            public ArchiveRequest Request;
            public string Source;
            public AdSeries Series;
            public bool Profile;
        }

        /// <summary>
        /// Keeps a history request a chart made until its data arrives or the chart drops it.
        /// </summary>
        public void AddHistoryRequest(int requestId, ArchiveRequest request, string source, AdSeries series, bool profile = false)
        {
            if (request == null)
                return;
            request.IdRequest = requestId;
            lock (locker)
                historyRequests[requestId] = new HistoryRequest { Request = request, Source = source, Series = series, Profile = profile };
        }

        /// <summary>
        /// Asks the chart's data source for the history of the instrument: backward days from
        /// the request point (the earlier of start and center) and keeps the request.
        /// </summary>
        public ArchiveRequest RequestArchive(int idFi, int period, DataPointsEnum pointType, DateTime start, int backward, int forward,
            bool inDays, IControlForArchiveRequest control, int hash, bool constantCount, int pointsCount, DateTime center,
            int days2load, bool stretch, int candleStep, AdSeries series, bool profile)
        {
            DateTime point = start < center ? start : center;
            var aggregator = AggregatorOf(control);
            int requestId = aggregator.HistoryId;
            var request = new ArchiveRequest(idFi, period, pointType, point, backward, forward, inDays, control, hash, constantCount,
                                             default(RequestProtocol), pointsCount, stretch, candleStep)
            {
                IdRequest = requestId,
                ConstantDays = days2load
            };
            AddHistoryRequest(requestId, request, "RequestArchive", series, profile);
            aggregator.ChartRequestByDays(CandleTypeOf(pointType), requestId, idFi, point, period, backward, true, "RequestArchive", days2load);
            return request;
        }

        /// <summary>
        /// History of the given kind for the chart's period, days back from center.
        /// </summary>
        public ArchiveRequest HistoryRequestByDays(int idFi, DataPointsEnum pointType, ChartingControl chart, DateTime center, int days,
            int forward, int pointsCount, bool constantCount)
        {
            return RequestArchive(idFi, chart.Period, pointType, center, days, forward, true, chart, 0, constantCount, pointsCount,
                                  center, days, false, -1, null, false);
        }

        /// <summary>
        /// History of the series' own kind for the chart's period, days back from center.
        /// </summary>
        public ArchiveRequest HistoryRequestByDays(int idFi, ChartingControl chart, DateTime center, int days, int forward,
            bool constantCount, int pointsCount, bool stretch, int candleStep, AdSeries series, bool profile)
        {
            var pointType = profile ? DataPointsEnum.PriceVolume : (DataPointsEnum)(sbyte)series.dataKind;
            return RequestArchive(idFi, chart.Period, pointType, center, days, forward, true, chart, 0, constantCount, pointsCount,
                                  center, days, stretch, candleStep, series, profile);
        }

        /// <summary>
        /// Drops the chart's pending history requests (e.g. when its period changes).
        /// </summary>
        public void KillHistoryRequests4Chart(ChartingControl chart)
        {
            List<KeyValuePair<int, HistoryRequest>> killed;
            lock (locker)
            {
                killed = historyRequests.Where(r => r.Value.Request.Control == chart).ToList();
                foreach (var r in killed)
                    historyRequests.Remove(r.Key);
            }
            foreach (var r in killed)
            {
                AggregatorOf(chart).UnsubscribeRequest(r.Key);
                r.Value.Request.Erased = true;
            }
        }

        /// <summary>
        /// The last answer to a request (Final) fulfils it; the chart then checks its requests.
        /// </summary>
        private void Aggregator_OnArchiveDataAggregated(int requestId, int idFi, int period, DataPointsEnum pointType, DateTime begin, DateTime end, int count, bool final)
        {
            HistoryRequest request;
            lock (locker)
            {
                if (!final || !historyRequests.TryGetValue(requestId, out request))
                    return;
                historyRequests.Remove(requestId);
            }
            request.Request.Fulfilled = true;
            var chart = request.Request.Control as ChartingControl;
            if (chart != null)
                chart.ApplyHistory(requestId, idFi, count > 0);
        }

        private IDataAggregator AggregatorOf(IControlForArchiveRequest control)
        {
            var chart = control as ChartingControl;
            return chart != null && chart.Aggregator != null ? chart.Aggregator : Aggregator;
        }

        private static CandleType CandleTypeOf(DataPointsEnum pointType)
        {
            return pointType == DataPointsEnum.BidAskClosePrice ? CandleType.VolumeBidAsk : CandleType.Standard;
        }

        #endregion

        #region security templates

        /// <summary>
        /// Templates saved per security, by instrument id (each a chart template text).
        /// </summary>
        public void LoadSecurityTemplatesFromConfig(XmlNode node)
        {
            lock (locker)
            {
                securityTemplates.Clear();
                foreach (XmlNode child in node.ChildNodes)
                {
                    var el = child as XmlElement;
                    int idfi;
                    if (el != null && int.TryParse(el.GetAttribute("IdFI"), out idfi))
                        securityTemplates[idfi] = el.InnerText;
                }
            }
        }

        public void SaveSecurityTemplatesToConfig(XmlDocument document, XmlElement node)
        {
            lock (locker)
            {
                foreach (var template in securityTemplates)
                {
                    XmlElement el = document.CreateElement("Template");
                    el.SetAttribute("IdFI", template.Key.ToString());
                    el.InnerText = template.Value;
                    node.AppendChild(el);
                }
            }
        }

        /// <summary>
        /// Called when the user layout has been loaded (or replaced by a new one). The first call
        /// finishes the start-up: the user's indicators and strategies are loaded (and built when
        /// their binaries are older than their sources) in the background, then the script
        /// library announces that it is ready.
        /// </summary>
        public void UserConfigLoaded()
        {
            lock (locker)
            {
                if (scriptsLoading)
                    return;
                scriptsLoading = true;
            }
            Task.Run(() =>
            {
                try
                {
                    ScriptLibrary.LoadAllIndicators();
                    ScriptLibrary.LoadAllStrategies(true);
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("ChartManager.UserConfigLoaded", ex);
                }
                ScriptsManager.Instance.OnManagerInitilized();
            });
        }

        #endregion

        #region robots

        /// <summary>
        /// Equity chart template applied to every new equity chart; null keeps the chart's own
        /// settings.
        /// </summary>
        public string DefaultEquityChartTemplate { get; set; }

        /// <summary>
        /// Equity charts follow their robot until it is killed; then the chart is closed.
        /// </summary>
        public void SubscribeChartToMTS(EquityChartingControl chart)
        {
            lock (locker)
            {
                if (!mtsCharts.Contains(chart))
                    mtsCharts.Add(chart);
            }
        }

        public void UnsubscribeChartFromMTS(EquityChartingControl chart)
        {
            lock (locker)
                mtsCharts.Remove(chart);
        }

        private void MTSManager_OnWorkerKilled(MTSWorker worker)
        {
            List<EquityChartingControl> list;
            lock (locker)
                list = mtsCharts.Where(c => c.MTS == worker).ToList();
            foreach (var chart in list)
            {
                UnsubscribeChartFromMTS(chart);
                var form = chart.BaseForm;
                if (form != null && !form.IsDisposed)
                    MainForm.ExecWithInvoke(() => form.Close());
            }
        }

        /// <summary>
        /// The robot an equity chart is to show: by its caption or strategy name, or, without a
        /// name, the one the user picks from the list of robots. Null when there is none.
        /// </summary>
        public object SelectMTS(object chart, string name)
        {
            List<MTSWorker> workers = MTSManager.Instance.GetMTSList();
            MTSWorker mts = null;
            if (name != null)
            {
                mts = workers.FirstOrDefault(w => w.GetCaption() == name) ?? workers.FirstOrDefault(w => w.StrategyName == name);
            }
            else if (workers.Count > 0)
            {
                using (var form = new XtraForm { Text = "Выбор робота", StartPosition = FormStartPosition.CenterParent, Size = new Size(300, 400) })
                {
                    var list = new ListBoxControl { Dock = DockStyle.Fill };
                    list.Items.AddRange(workers.Select(w => (object)w.GetCaption()).ToArray());
                    list.DoubleClick += (s, e) => form.DialogResult = DialogResult.OK;
                    form.Controls.Add(list);
                    if (form.ShowDialog(chart as IWin32Window) == DialogResult.OK && list.SelectedIndex >= 0)
                        mts = workers[list.SelectedIndex];
                }
            }
            return mts == null ? null : MTSManager.Instance.DataVisualization.GetInstrumentDescription(mts.MTSID, true);
        }

        #endregion

        #region editors

        /// <summary>
        /// The strategy editor dialog, created on first use.
        /// </summary>
        public StrategyEditor StrategyEditor
        {
            get { return strategyEditor ?? (strategyEditor = new StrategyEditor()); }
        }

        public ScriptEditor ScriptEditor { get; private set; }

        /// <summary>
        /// Value editor of script parameters: a form with the securities list, whose choice
        /// GetValueEditorValue gives.
        /// </summary>
        public Form GetValueEditor()
        {
            valueEditorSelector = new SecuritiesListSelector { Dock = DockStyle.Fill };
            var form = new XtraForm { Text = "Выбор инструмента", StartPosition = FormStartPosition.CenterParent, Size = new Size(300, 400) };
            form.Controls.Add(valueEditorSelector);
            valueEditorSelector.ReadyToClose += (s, e) => form.DialogResult = DialogResult.OK;
            return form;
        }

        public object GetValueEditorValue()
        {
            return valueEditorSelector != null ? valueEditorSelector.GetSelectedValue() : null;
        }

        /// <summary>
        /// Editors of script properties by editor name; none for other names, so the standard
        /// editor is used.
        /// </summary>
        private IEditorForm GetEditor(string typeName)
        {
            switch (typeName)
            {
                case nameof(FrameSelector):
                    return new FrameSelector();
                case nameof(SecuritiesListSelector):
                    return new SecuritiesListSelector();
                default:
                    return null;
            }
        }

        #endregion

        /// <summary>
        /// The points user scripts draw (ScriptedCode.CustomDrawPoint): what to draw, at which
        /// bar, with the script's arguments (colours, styles, widths, the series it belongs to).
        /// </summary>
        private class DrawingPointAlgorithmFactory : IDrawingPointAlgorithmFactory
        {
            public IDrawingPointAlgorithm GetPoint(DrawPointAs drawAs, long pointID, params object[] parameters)
            {
                var point = new DrawingPointAlgorithm { DrawAs = drawAs };
                point.Init(pointID, parameters);
                return point;
            }
        }

        private class DrawingPointAlgorithm : IDrawingPointAlgorithm
        {
            public string LinkedSeriesName { get; set; }
            public DrawPointAs DrawAs { get; set; }
            public long PointID { get; set; }
            public object[] Parameters { get; private set; }

            /// <summary>
            /// The series a figure is linked to is its string argument, when it has one.
            /// </summary>
            public void Init(long pointID, params object[] parameters)
            {
                PointID = pointID;
                Parameters = parameters ?? new object[0];
                LinkedSeriesName = Parameters.OfType<string>().FirstOrDefault() ?? string.Empty;
            }
        }

        /// <summary>
        /// Data visualization of security charts: captions, price steps and descriptions of
        /// instruments from the terminal's directories.
        /// </summary>
        private class SecuritiesDataVisualization : IDataVisualization
        {
            public SecuritiesDataVisualization(IDataAggregator aggregator)
            {
                Aggregator = aggregator;
            }

            public IDataAggregator Aggregator { get; private set; }

            public double GetPriceStep(int id)
            {
                return DataStorageShared.GetPriceStep(id);
            }

            public string GetCaption(string id, bool brackets, bool include)
            {
                int idfi;
                return int.TryParse(id, out idfi) ? DataStorageShared.GetSecurityCode(idfi, brackets, include) : id;
            }

            public IInstrumentDescription GetInstrumentDescription(int id, bool check = false)
            {
                if (check && !DataStorageShared.FinInstruments.ContainsKey(id))
                    return null;
                return new AcSecurityDescription(id, DataPointsEnum.EndBar, Aggregator, this);
            }

            public IInstrumentDescription GetInstrumentDescription(IInstrumentDescription desc)
            {
                return new AcSecurityDescription(desc);
            }

            /// <summary>
            /// Securities charts add through the instrument choice, not from a list.
            /// </summary>
            public List<IInstrumentDescription> GetInstruments(System.Collections.ICollection collection)
            {
                return new List<IInstrumentDescription>();
            }

            /// <summary>
            /// The security named (its code), or null.
            /// </summary>
            public object SelectInstrument(object chart, string name = null)
            {
                if (string.IsNullOrEmpty(name))
                    return null;
                int idfi = DataStorageShared.GetIdFI(name);
                return idfi > 0 ? GetInstrumentDescription(idfi, true) : null;
            }
        }
    }
}
