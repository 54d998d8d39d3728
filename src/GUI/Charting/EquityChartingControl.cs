/*
 * Shows the equity of one trading robot (an MTSWorker) as a line chart with its own series type,
 * numbered time labels and a watermark. BuildNewChart creates the form, binds the robot and calls
 * Build4FirstTime4OneSecurity, which adds one AdSeriesEquity master, subscribes it through
 * Subscribe2 and loads the last points from the aggregator. Scrolling refetches a shifted window
 * of points for every master series and hands them to ApplyPoints. Subscription state is shared
 * with the base class through the Subscribtion dictionary, and each subscribe or unsubscribe also
 * registers or removes the chart with ChartManager's robot feed. AdSeriesEquity adds a separate
 * pen and brush for negative values to the ordinary series colours.
 */
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using Core;
using DevExpress.XtraBars;
using TA;
using MTS;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SELRABEX.Common.Helpers;
using GUI.Charting.Controls;
using GUI.Charting.Indicators;
using GUI.Controls;
using DevExpress.XtraEditors;
using GUI;

using System.Windows.Forms;
using ChartEngines;

namespace GUI.Charting
{
    public class EquityChartingControl : ChartingControl
    {
        /// <summary>
        /// Names of the settings that GetParameters2Save reports for saving; the list is static, so
        /// every equity chart shares it.
        /// </summary>
        public static List<string> Parameters = new List<string> { "Factor", "LineColorPen", "ShowLastValue"}; 


        /// <summary>
        /// Created on the first watermark draw and then reused, with only its colour updated on
        /// each draw.
        /// </summary>
        private SolidBrush _waterMarkBrush;


        /// <summary>
        /// Last watermark font; DrawWaterMark replaces it only when the name or size of the newly
        /// fitted font differs.
        /// </summary>
        private Font WaterMarkFont;
        
        public EquityChartingControl(System.Windows.Forms.Control parent, IDataAggregator aggregator, IDataVisualization dataVisualization)
            : base((BaseForm)parent, aggregator, dataVisualization)
        {
            SeriesType = SeriesStyle.ssLine;
            // The same period value is set again in BuildNewChart and passed as the timeframe
            // there, so subscription and point requests use one period.
            Period = -30001;
            PointsType = DataPointsEnum.sdEalier;
            DisplayProperties = new ChartingControlDisplayProperties("График - эквити", false, false, false, null);
            // Registers the chart with ChartManager's robot feed at once; Subscribe2 repeats this
            // call, and the unsubscribe overrides remove it again.
            ChartManager.Instance.SubscribeChartToMTS(this);
            // Routes the engine's time formatting through GetFormattedTime, so unformatted axis
            // labels can show point numbers in place of times.
            _chartEngine.CalcFormattedTime = (time, format, useFormat) => GetFormattedTime(time, format, useFormat);
        }

        /// <summary>
        /// Left empty, so items dropped on an equity chart are ignored.
        /// </summary>
        protected override void ADControl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
        }
        
        /// <summary>
        /// Сколько дней для показа
        /// </summary>
        /// <returns></returns>
        public override int GetVisibleDays() => 2;

        /// <summary>
        /// Перекладывание логической даты на номер свечи.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="format"></param>
        /// <param name="useFormat"></param>
        /// <returns></returns>
        protected override string GetFormattedTime(DateTime time, string format, bool useFormat)
        {
            // The base text is kept when there is no master series, when a format is requested, or
            // when no point has exactly this time.
            string result = base.GetFormattedTime(time, format, useFormat);
            var series = GetMaster();
            if (series != null && !useFormat)
            {
                // Loads every available point of this instrument in time order; the limits of
                // int.MaxValue ask for all of them.
                var pts4period = Aggregator.GetNLastPoints(this, GetIdFI(), Period, PointsType,
                         int.MaxValue, int.MaxValue, null, true).ToList();
                if(pts4period.Count > 0)
                {
                    var i = 0;
                    // Linear scan for the first point not earlier than the given time; it relies
                    // on the points being sorted by time.
                    for (; i < pts4period.Count && pts4period[i].DateTime < time; i++)
                    {
                    }

                    // The label is the point's 1-based position: with points at 10:00, 10:01 and
                    // 10:02 and time 10:01 the scan stops at i = 1, so the label is "2". A time
                    // between two points keeps the base text.
                    if (i < pts4period.Count && pts4period[i].DateTime == time)
                    {
                        i = i + 1;
                        result = i.ToString();
                    }
                }
            }

            return result;
        }

        public static BaseForm BuildNewChart(MTSWorker mts)
        {
            // The filter is keyed by the robot's id, and its SecurityID is later used as the
            // series id of the equity line.
            Filter filter = new Filter(mts.MTSID);
            BaseForm f = null;
            f = BaseForm.BuildForm(FormType.EquityChart, filter);
            f.Refresh();
            // The form built for FormType.EquityChart carries this control type, so the cast gives
            // the chart used below.
            var chart = f.control as EquityChartingControl;
            chart.MTS = mts;
            chart.Period = -30001;
            chart.Build4FirstTime4OneSecurity(filter.SecurityID, SeriesStyle.ssLine, DataPointsEnum.sdEalier, 
                -30001,
                null, false);
            // Each point takes one time step on the axis, matching the point numbering in
            // GetFormattedTime.
            chart._chartEngine.TimeStep = 1;

            // Applies the stored default equity template and redraws; an empty template leaves the
            // engine settings unchanged.
            chart.ApplyTemplate(ChartManager.Instance.DefaultEquityChartTemplate, true, false, true);
            return f;
        }

        public override List<string> GetParameters2Save() => Parameters;

        public override void Build4FirstTime4OneSecurity(int id, SeriesStyle style, DataPointsEnum type,
            int timeframe, TA.IndicatorsList[] indicators, bool request = false)
        {
            // Removes any earlier master before a single new one is added, so the chart holds one
            // equity series.
            MasterSeries.Clear();
            AdSeries s = null;
            // AddSeries creates a series only for the sdEalier kind, so callers pass that kind
            // here; s is used right after for its data kind.
            s = AddSeries(id, (PointTypes)type, style, null) as AdSeries;
            PointsType = type;
            ApplyAll(true, false, false, false, !Config.IsLoading);

            // Subscribes with stretch set to true, which makes Subscribe2 clear wasChanged.
            Subscribe2(id.ToString(), (DataPointsEnum)(sbyte)s.dataKind,
                request, true, true, s, false, false);
            UpdateFormCaption();

            // Asks for as many of the latest points as the engine is pixels wide, with day
            // rounding taken from the aggregator.
            var Pts4period = Aggregator.GetNLastPoints(this, id, timeframe, type, _chartEngine.Width,
                int.MaxValue, null, Aggregator.Round2Day);
            int firstIndex, visibleCount, lastIndex;
            int step = 1;
            // AdaptStep works out from the point count which slice is visible, and that slice is
            // then drawn by ApplyPointsForSeries.
            AdaptStep(Pts4period.Count, out firstIndex, out visibleCount, out lastIndex, step, true);
            ApplyPointsForSeries(id, type, Pts4period, -1, firstIndex, visibleCount, false);
        }


        /// <summary>
        /// Подписка на данные, для получения их по истории или подписке
        /// </summary>
        public override bool Subscribe2(string id, DataPointsEnum tp, bool request, bool stretch, bool load, IAcAggregatedSeries series, 
            bool profile, bool safe, System.Diagnostics.Stopwatch sw = null)
        {
            // A subscription without stretching marks the chart as changed.
            wasChanged = !stretch;
            Dictionary<DataPointsEnum, List<IAcAggregatedSeries>> lt = null;
            // Subscribtion maps an id to a dictionary keyed by point kind, and each kind holds the
            // series fed by it. The first time an id is seen, the form filter is subscribed to
            // that id; id must parse as an int, or int.Parse throws.
            if (!Subscribtion.TryGetValue(id, out lt))
            {
                lt = new Dictionary<DataPointsEnum, List<IAcAggregatedSeries>>();
                Subscribtion.TryAdd(id, lt);
                BaseForm.Filter.Subscribe(int.Parse(id));
            }
            // The aggregator subscription is opened once per id and point kind; later series of
            // the same kind only join the list, and a series already in the list is not added
            // twice.
            if (!lt.ContainsKey(tp))
            {
                lt.Add(tp, new List<IAcAggregatedSeries>() { series });
                Aggregator.SubscribeToAggregate(id, Period, tp, "");
            }
            else
            {
                if (!lt[tp].Contains(series))
                    lt[tp].Add(series);
            }
            // Calling this more than once is expected, as the constructor also registers the
            // chart.
            ChartManager.Instance.SubscribeChartToMTS(this);
            return true;
        }
        public override bool UnSubscribe2()
        {
            return base.UnSubscribe2();
        }

        public override bool UnSubscribe2(string id, DataPointsEnum tp, IAcAggregatedSeries series, bool profile)
        {
            // The base class removes the subscription entries first; the chart then leaves the
            // robot feed even while other series may still be listed.
            var result = base.UnSubscribe2(id, tp, series, profile);
            ChartManager.Instance.UnsubscribeChartFromMTS(this);
            return result;
        }
        protected override void DoUnsubscribe()
        {
                // Only the robot feed link is dropped here; the base class implementation is not
                // called.
                ChartManager.Instance.UnsubscribeChartFromMTS(this);
        }

        /// <summary>
        /// The series event handlers wired in AddSeries are left empty, so factor, style and
        /// instrument changes on an equity series trigger no extra work.
        /// </summary>
        public override void OnFactorChanged(AdSeriesBase series)
        {
        }

        public override void SeriesStyleChanged(AdSeriesBase sender)
        {
        }
        public override void SecurityChanged(AdSeriesBase sender)
        {
        }

        /// <summary>
        /// Moves the visible window by delta times the visible point count: negative values move
        /// back in time, positive values move forward. Returns true only when points were fetched
        /// and applied.
        /// </summary>
        protected override bool ScrollChart(double delta, int src, bool setScrolling, int reentries = 10)
        {

            wasChanged = true;
            var scrolled = false;
            int PointsCount = 0;
            int offsetFromStart = 0;
            long result1 = -1L; long result2 = -1L;
            bool profCalc;
            DateTime gmin = DateTime.MaxValue;
            DateTime gmax = DateTime.MinValue;
            Dictionary<int, Dictionary<DataPointsEnum, System.Collections.Generic.LinkedList<DataPoint>>> pointsLoaded
                = new Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>>();

            // nonstop starts as the current online state and is overwritten by each fetch, so the
            // last master decides the new IsOnline.
            var nonstop = IsOnline;
            int state = -1;
            var from = _chartEngine.GetTimePointFromStart(0);
            var to = _chartEngine.GetTimePointFromStart(int.MaxValue);
            if(setScrolling)
            {
                ScrollingStarted = DateTime.Now;
            }

            try
            {
                // Copies the master series under the lock, so the fetches below run without
                // holding it.
                LockMasterSeries("ScrollChart");
                var Masters = (from o in MasterSeries.SelectMany(x => x.Value) select o).ToList();

                UnlockMasterSeries("ScrollChart");


                // Fills result1 and result2 with the first and last visible times, plus the offset
                // and count of visible points; a negative time means nothing is visible, and then
                // no scrolling happens.
                profCalc = _chartEngine.GetVisibleInterval(ref result1, ref result2, 
                    ref offsetFromStart, ref PointsCount);

                var ffrom = result1;
                if (result1 >= 0 && result2 >= 0)
                {
                    LinkedList<DataPoint> lst2Add = null;
                    bool stretching = false;
                    if (delta < 0)
                    {
                        // At least one point is moved. Example: 100 visible points and delta -0.1
                        // give delt = -10, so 110 points ending at the last visible time are
                        // requested.
                        var delt = (int)(PointsCount * delta);
                        if (delt > -1) delt = -1;
                        foreach (var s in Masters)
                        {
                            var idSec = Int32.Parse(s.IdSeries);
                            lst2Add = Aggregator.GetPoints4Period(this, idSec, Period,
                                -1L,/* fromTime */ result2,
                                0,  /* skip */
                                PointsCount - delt, /* count */
                                out nonstop, HistoryCount,
                                ref stretching, DaysCount, (DataPointsEnum)(int)(sbyte)s.dataKind,
                                false, out state);

                            // Drops points from the end while the list is longer than the visible
                            // count, at most -delt of them; in the example 10 are removed, so the
                            // window ends 10 points earlier.
                            for (var i = 0; lst2Add.Count > PointsCount && i > delt; delt++)
                            {
                                lst2Add.RemoveLast();
                            }

                            // Keeps one list per instrument id and data kind; a second master with
                            // the same key replaces the earlier list.
                            if (!pointsLoaded.ContainsKey(idSec))
                                pointsLoaded.Add(idSec, new Dictionary<DataPointsEnum, LinkedList<DataPoint>>());
                            if (!pointsLoaded[idSec].ContainsKey((DataPointsEnum)(int)(sbyte)s.dataKind))
                                pointsLoaded[idSec].Add((DataPointsEnum)(int)(sbyte)s.dataKind, lst2Add);
                            else
                                pointsLoaded[idSec][(DataPointsEnum)(int)(sbyte)s.dataKind] = lst2Add;
                        }
                    }
                    else
                    {
                        // At least one point is moved and at most the engine's point count minus
                        // one, so the index below is still within the loaded points.
                        var delt = (int)(PointsCount * delta);
                        if (delt < 1) delt = 1;
                        delt = Math.Min(delt, ChartEngine.PointsCount - 1);
                        if(delt<ChartEngine.PointsCount)
                        {
                            // The new start time is the time of the point delt positions in, and a
                            // full visible count is fetched forward from it.
                            result1 = ChartEngine.GetPointTimeByIndex(delt);
                            foreach (var s in Masters)
                            {
                                var idSec = Int32.Parse(s.IdSeries);
                                lst2Add = Aggregator.GetPoints4Period(this, idSec, Period, result1, -1L, 
                                    0/* skip */, PointsCount, /* count */
                                    out nonstop, 0,
                                    ref stretching, DaysCount, (DataPointsEnum)(int)(sbyte)s.dataKind, 
                                    false, out state);

                                // Trims at most delt points from the front while the list is
                                // longer than the visible count.
                                for (var i = 0; lst2Add.Count > PointsCount && i < delt; delt--)
                                {
                                    lst2Add.RemoveFirst();
                                }

                                if (!pointsLoaded.ContainsKey(idSec))
                                    pointsLoaded.Add(idSec, new Dictionary<DataPointsEnum, LinkedList<DataPoint>>());
                                if (!pointsLoaded[idSec].ContainsKey((DataPointsEnum)(int)(sbyte)s.dataKind))
                                    pointsLoaded[idSec].Add((DataPointsEnum)(int)(sbyte)s.dataKind, lst2Add);
                                else
                                    pointsLoaded[idSec][(DataPointsEnum)(int)(sbyte)s.dataKind] = lst2Add;
                            }
                        }
                    }
                    if (pointsLoaded.Count > 0)
                    {
                        // The stretch flag returned by the fetches picks the mode value passed on:
                        // 1 when stretching happened, otherwise -1.
                        ApplyPoints(pointsLoaded, false, true, false,
                            stretching ? 1 : -1,
                            "a700", CandleStep);
                        scrolled = true;
                        IsOnline = nonstop;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure is logged and the method returns false, leaving the chart as it was.
                SELRABEX.Common.Helpers.LogFileManager.AddError("ScrollChart - ", ex, "charting");
            }
            return scrolled;
        }

        /// <summary>
        /// Запрос истории.
        /// </summary>
        /// <returns></returns>
        public override ArchiveRequest RequestMoreData(int idFi, int period, DataPointsEnum pointType,
            LinkedList<DataPoint> list, int count, int daysLimit, int pointsCount, bool stretch, int candleStep,
            IAcAggregatedSeries series, bool profile)
        {
            // Returns null, so this chart never issues archive requests for more history.
            return null;
        }

        protected override void ChartEngine_BeforeDrawChart(IChartEngine chart, AcDrawingMode mode)
        {
            base.ChartEngine_BeforeDrawChart(chart, mode);
        }

        protected override void ReassignIndicatorSub(ComplexIndicator indicator, SeriesToSelect to, out AdSeries toParent, out IAcAggregatedSeries aggregate)
        {
            // An AdSeries target feeds the indicator directly with its PL stream; any other
            // aggregate feeds it with the Bars stream, and the aggregate's parent becomes the
            // owning series.
            if (to.aggreagate is AdSeries)
            {
                toParent = (AdSeries)to.aggreagate;
                indicator.Stream = OhlcStreams.PL;
                aggregate = null;
            }
            else
            {
                toParent = (AdSeries)to.aggreagate.GetParent();
                indicator.Stream = OhlcStreams.Bars;
                aggregate = to.aggreagate;
            }
        }

        public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            // Takes the action set from ChartManager and attaches check-state callbacks, so the
            // drawing toggle follows ShowDrawingPanel and the trend, ray, level and vertical tools
            // follow DrawingButtonIsChecked.
            var allowedActions = ChartManager.Instance.GetAllowedActions(this);

            ToolBarActionAndData toolbarItemShowDrawing = allowedActions.FirstOrDefault(p => p.Action == ToolBarAction.EnableDrawing);

            if (toolbarItemShowDrawing != null)
            {
                toolbarItemShowDrawing.ButtonIsChecked = action => ShowDrawingPanel;
            }

            List<ToolBarActionAndData> drawingItems = allowedActions.Where(p => p.Action == ToolBarAction.Trend ||
                                                                                p.Action == ToolBarAction.TrendRay ||
                                                                                p.Action == ToolBarAction.Level || p.Action == ToolBarAction.DrawVertical).ToList();

            if (drawingItems != null)
                foreach (var drawingItem in drawingItems)
                {
                    drawingItem.ButtonIsChecked = DrawingButtonIsChecked;
                }

            // The same list is kept in AllowedActions and returned.
            AllowedActions = allowedActions;

            return allowedActions;
        }

        /// <summary>
        /// Starts at size 100 and shrinks until the text fits in half the width and a third of the
        /// height. Example: with height 300 and text 150 high, the limit is 100 and the size
        /// becomes 100 × 100 / 150 ≈ 66.7. Height is corrected before width, and the text is
        /// measured again after each change.
        /// </summary>
        protected Font GetAdjustedFont(int width, int height, string text)
        {
            float emSize = 100f;
            Font WaterMarkFont2 = new Font("Verdana", emSize);

            var NameSize = System.Windows.Forms.TextRenderer.MeasureText(text, WaterMarkFont2);

            while (NameSize.Width > width / 2 || NameSize.Height > height / 3)
            {
                if (NameSize.Height > height / 3)
                    emSize *= height / 3f / NameSize.Height;
                else
                    emSize *= width / 2f / NameSize.Width;
                // Fonts made in the loop use the main chart font's family, so only the first
                // measurement uses Verdana.
                WaterMarkFont2 = new Font(MainChartFont.Font.FontFamily, emSize);
                NameSize = System.Windows.Forms.TextRenderer.MeasureText(text, WaterMarkFont2);
            }
            return WaterMarkFont2;
        }

        protected override void DrawWaterMark(IGraphics canvas)
        {
            var mainPanel = _chartEngine.ChartPanels.First().Value;
            // Alpha 20 of 255 makes the watermark a faint copy of the main font colour.
            var color = Color.FromArgb(20, MainChartFont.Color);

            if (_waterMarkBrush == null)
            {
                _waterMarkBrush = new SolidBrush(color);
            }
            _waterMarkBrush.Color = color;

            // Fits the font to the whole control width and the height of the first chart panel.
            var WaterMarkFont2 = GetAdjustedFont(this.Width, mainPanel.Height, "График капитала");

            if (WaterMarkFont == null || WaterMarkFont.Name != WaterMarkFont2.Name || WaterMarkFont.Size != WaterMarkFont2.Size)
            {
                WaterMarkFont = WaterMarkFont2;
            }

            SizeF measureSize = canvas.MeasureString("График капитала", WaterMarkFont);

            // Centres the text horizontally in the control and vertically in the first panel.
            PointF p = new PointF((float)((Width - measureSize.Width) / 2), (float)((mainPanel.Height - measureSize.Height) / 2));

            canvas.DrawString("График капитала", WaterMarkFont, _waterMarkBrush, p);
        }
        
        protected override void ChartEngine_OnChartPreparedBegin(IGraphics canvas, long from, long to, ref bool crc)
        {
            base.ChartEngine_OnChartPreparedBegin(canvas, from, to, ref crc);
        }

        public override AdSeriesBase AddSeries(int id, PointTypes Kind, SeriesStyle Style, AdSeriesBase Parent)
        {
            AdSeries series = null;
            try
            {
                // Only the sdEalier kind creates a series; any other kind returns null.
                if ((Kind != PointTypes.prsYieldData) && (Kind == PointTypes.sdEalier))
                {
                    string sKey = id.ToString();
                    // Locks the chart in no-wait mode while the series is built; the unlock runs
                    // after the inner try, so an error while building still releases the lock.
                    LockChart(LockingMode.smNoWait, "AddSeries");
                    try
                    {
                        // The three next master colours become line (cols[0]), up (cols[1]) and
                        // down (cols[2]).
                        var cols = GetNextColors4Master();
                        series = new AdSeriesEquity(this, sKey, Kind, 
                            cols[1], cols[2], cols[0], 
                            Style, Parent, id);
                        // The latest equity value is shown on the series by default.
                        series.ShowLastValue = true;
                        series.OnFactorChanged += OnFactorChanged;
                        series.SeriesStyleChanged += SeriesStyleChanged;
                        series.SecurityChanged += SecurityChanged;
                        AddSeriesToMasters(series);
                    }
                    catch (Exception ex)
                    {
                        SELRABEX.Common.Helpers.LogFileManager.AddError("AddSeries exception while adding master - ", ex, "error");
                    }
                    UnlockChart(LockingMode.smNoWait, "AddSeries");
                }
            }
            catch (Exception ex)
            {
                // An error outside the inner block also gives null.
                series = null;
                SELRABEX.Common.Helpers.LogFileManager.AddError("AddSeries exception", ex, "error");
            }
            return series;
        }

        /// <summary>
        /// Template loading and saving for a single instrument are left empty for equity charts.
        /// </summary>
        public override void DoLoadSecurityTemplate(int idfi, ChartingControl chart, AdSeries series, bool global)
        {
        }

        public override void DoSaveSecurityTemplate(int idfi, ChartingControl chart, AdSeries series, bool global)
        {
        }

        protected override void InitPopupMenu()
        {
            // Menu entries appear in the order they are added: settings, add indicator, drawing
            // toggle, move, templates, print, copy and close.
            BarItem item = AddPopupMenuItem(new BarButtonItem { Caption = "Настроить", Visibility = BarItemVisibility.Always });
            item.ItemClick += (sender, args) =>
            {
                DoCallSettings();
            };

            BarSubItem subItem = AddPopupMenuItem(new BarSubItem { Caption = "Добавить", Visibility = BarItemVisibility.Always }) as BarSubItem;

            BarItemLink addItem1 = subItem.AddItem(new BarButtonItem { Caption = "Индикатор", Visibility = BarItemVisibility.Always });
            addItem1.Item.ItemClick += (sender, args) =>
            {
                // The new indicator is placed at the current screen position of the mouse.
                AddNewIndicator(Cursor.Position);
            };

            item = AddPopupMenuItem(new BarCheckItem { Caption = "Рисовать", Visibility = BarItemVisibility.Always });
            item.ItemClick += (sender, args) =>
            {
                // Uses the same toolbar action as the drawing button, so the menu and toolbar
                // share one toggle.
                ToolBarItemChecked(new ToolBarActionAndData(ToolBarAction.EnableDrawing, null, AdSubMenus.asmUnused),
                    ShowDrawingPanel, true);
            };

            subItem = AddPopupMenuItem(barSubItemMove) as BarSubItem;

            item = (AddPopupMenuItem(new BarSubItem { Caption = "Шаблоны", Visibility = BarItemVisibility.Always }) as BarSubItem);
            // Saving stores this chart's settings as the default used by BuildNewChart for new
            // equity charts.
            var addItem = (item as BarSubItem).AddItem(new BarButtonItem { Caption = "Сохранить по умолчанию", Visibility = BarItemVisibility.Always });
            addItem.Item.ItemClick += (sender, args) =>
            {
                SaveTemplate(true);
            };
            var item1 = AddPopupMenuItem(new BarButtonItem { Caption = "Печатать", Visibility = BarItemVisibility.Always });
            item1.ItemClick += (sender, args) =>
            {
                PrintControl();
            };
            item1 = AddPopupMenuItem(new BarButtonItem { Caption = "Копировать в буфер", Visibility = BarItemVisibility.Always });
            item1.ItemClick += (sender, args) =>
            {
                CopyToClipboard();
            };
            item = AddPopupMenuItem(new BarButtonItem { Caption = "Закрыть", Visibility = BarItemVisibility.Always });
            item.ItemClick += (sender, args) =>
            {
                // Closes the whole form that hosts the chart.
                BaseForm.Close();
            };
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>The robot whose equity the chart shows.</summary>
        public MTSWorker MTS { get; set; }

        /// <summary>Applies a chart template (the engine's settings string) and draws the chart again.</summary>
        public void ApplyTemplate(string template, bool appearance, bool indicators, bool redraw)
        {
            // A null or empty template keeps the current settings; otherwise the string is kept in
            // chartSettings, so SaveTemplate can later store it as the default.
            if (!string.IsNullOrEmpty(template))
            {
                chartSettings = template;
                _chartEngine.SetParameresFromString(template);
            }
            if (redraw)
                ChartInvalidate();
        }

        /// <summary>Keeps the chart's template as the default of new equity charts.</summary>
        protected void SaveTemplate(bool asDefault)
        {
            // Only the default template is stored; passing false does nothing.
            if (asDefault)
                ChartManager.Instance.DefaultEquityChartTemplate = chartSettings;
        }

    }

    /// <summary>
    /// A chart series whose negative values can be drawn with their own colour, pen and brush, plus
    /// dimmed versions of both for invisible drawing.
    /// </summary>
    public class AdSeriesEquity : AdSeries, IPositiveNegativeIndicator
    {
        /// <summary>
        /// Both accessors go through the private helpers, so a read gives a new AcColorChecked each
        /// time and a write updates the pen and brushes.
        /// </summary>
        protected AcColorChecked _negativeColor
        {
            get => getNegativeColor();
            set => setNegativeColor(value);
        }

        public AdSeriesEquity(IChart owner, string Id, PointTypes Kind, Color Up, Color Down, Color Line,
            SeriesStyle Type, AdSeriesBase Parent, int IdFI) : base(owner, Id, Kind, Up, Down, Line, Type, Parent, IdFI) 
        {
            // The negative colour starts equal to the line colour, so negative values look the
            // same until another colour is set.
            SetNegativeColor(Line);
        }
        /// <summary>
        /// Строка конфигурации для серии данных
        /// </summary>
        /// <returns></returns>
        public override string ToConfigString()
        {
            // The negative colour is added after an "@" separator at the end of the base
            // configuration string.
            return base.ToConfigString() + "@" + NegativeColor.ToString();
        }

        #region parameters

        /// <summary>
        /// Shown in the series editor; the numbers are layout values passed to the attribute.
        /// </summary>
        [EditableProperty("Отриц. значения", "Отриц. значения", null, 29, 120, 23, false, "")]
        public AcColorChecked NegativeColor
        {
            get => _negativeColor; set => setNegativeColor(value);
        }

        private void setNegativeColor(AcColorChecked value)
        {
            // A null value is ignored. Otherwise the colour rebuilds the pens and brushes, and the
            // checked flag turns use of the negative colour on or off.
            if (value != null)
            {
                SetNegativeColor(value.Color);
                __useNegativeColor = value.Checked;
            }
        }

        private AcColorChecked getNegativeColor()
        {
            // With no colour set, the result is unchecked and shows the normal pen colour.
            if (__negativeColor == Color.Empty) return new AcColorChecked(false, GetPen(null).Color);
            else return new AcColorChecked(__useNegativeColor, __negativeColor);
        }

        private bool __useNegativeColor = false;
        #endregion

        #region implement IPositiveNegativeIndicator

        Color __negativeColor = Color.Empty;

        /// <summary>
        /// Copies width and style from the given pen but keeps the negative colour; without a
        /// negative pen yet, the given pen's colour is used.
        /// </summary>
        public void UpdateNegativeAndDownWidth(Pen pen)
        {
            if (NegativePen == null) SetNegativeColor(pen.Color);
            var color = NegativePen.Color;
            NegativePen = (Pen)pen.Clone();
            NegativePen.Color = color;
        }

        protected Pen NegativePen { get; set; }
        protected System.Drawing.Brush NegativeBrush { get; set; }
        protected Pen NegativePenInvisible { get; set; }
        protected System.Drawing.Brush NegativeBrushInvisible { get; set; }

        public virtual void SetNegativeColor(Color color)
        {
            // The existing pen is recoloured in place, while the brush and the dimmed pen and
            // brush are made anew from the new colour.
            if (NegativePen == null)
                NegativePen = new Pen(color);
            else
                NegativePen.Color = color;
            NegativeBrush = new SolidBrush(color);
            // The dimmed versions use the chart's DimRate and are returned when drawing is not
            // visible.
            NegativePenInvisible = NegativePen.DimPen(TorlafenChart.DimRate);
            NegativeBrushInvisible = NegativeBrush.DimBrush(TorlafenChart.DimRate) as SolidBrush;
            __negativeColor = color;
        }

        public virtual void SetNegativeColor(AcColorChecked value)
        {
            // Goes through the property setter, so a null value leaves the colour unchanged.
            _negativeColor = value;
        }

        public virtual Color GetNegativeColor()
        {
            return __negativeColor;
        }

        public Pen GetNegativePen(int series, bool visible)
        {
            // The series index is not used; only the visibility flag picks the normal or dimmed
            // pen.
            if (!visible) return NegativePenInvisible;
            return NegativePen;
        }

        public System.Drawing.Brush GetNegativeBrush(int series, bool visible)
        {
            if (!visible) return NegativeBrushInvisible;
            return NegativeBrush;
        }

        public Pen GetDownPen(int series, bool visible)
        {
            // An equity series has no down pen or brush, so both return null.
            return null;
        }

        public System.Drawing.Brush GetDownBrush(int series, bool visible)
        {
            return null;
        }
        /// <summary>
        /// Defaults to red with the check off.
        /// </summary>
        AcColorChecked _downColor = new AcColorChecked(false, Color.Red);

        public AcColorChecked DownColor {
            get
            {
                return _downColor;
            }
            set
            {
            }
        }

        public void InitParams(Dictionary<string, string> allParams)
        {
            AcColorChecked negativeColor;
            // Only the "NegativeColor" key is read; a missing key or text that fails to parse
            // leaves the current colour.
            if (allParams.ContainsKey("NegativeColor") && AcColorChecked.TryParse(allParams["NegativeColor"], out negativeColor)) this.setNegativeColor(negativeColor);
        }

        #endregion
        }

}
