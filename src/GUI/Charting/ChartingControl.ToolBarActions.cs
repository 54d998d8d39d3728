/*
 * Routes chart toolbar commands to the chart engine. ToolBarItemChecked receives each button event
 * and dispatches it to indicator creation, drawing-mode toggles, series styles, zoom, scrolling,
 * candle types, visible intervals or timeframes. Indicator buttons go through Action4Indicator,
 * which adds the indicator to a master series, recalculates it, saves the chart as the last
 * template and tracks an event. Drawing buttons go through DoSomeDrawing and its helpers, which
 * set the engine's mouse mode and the AdditionalInfo variant. Holding a back or forward button
 * starts ScrollTimer, whose ticks keep scrolling and speed up while the pointer stays on that
 * button.
 */
using System;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.Concurrent;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using GUI.Charting;
using TA;
using TA.Script;
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using Core;
using Newtonsoft.Json;
using System.Windows.Forms.Integration;
using GUI.Charting.Controls;
using System.Management;
using Core.Enums;
using Core.Services;
using Core.Enums.MetricaEnums;
using Core.Extensions;
using Core.Model.TorlafenMetrica;
using GUI.Controls;
using GUI.Services;

namespace GUI.Charting
{
    /// <summary>
    ///     Chart form that is used to provide all the data about price,
    ///     order books and depth of market
    /// </summary>
    public partial class ChartingControl : ADControl, IChart, IControlForArchiveRequest, IControlWithFilter, ITradingControl, IGroupOutsideSelection, IProcessFormMessage<SelectedRobotMessage>, IProcessFormMessage<UpdateIndicatorsMessage>, IHotkeyReceiver
    {
        #region Методы публичные

        /// <summary>
        /// Returns the created indicator, or null when nothing was added: no master, no script
        /// data, no chosen symbol, no defaults, or the add call returned null. With
        /// parametersValues null the indicator gets its default settings; otherwise
        /// AddIndicatorWithParams applies those named values. The toolbar action is cast straight
        /// to IndicatorsList, so the values of the two enums have to line up.
        /// </summary>
        public object Action4Indicator(ToolBarActionAndData action, AdSeries master, System.Collections.Generic.Dictionary<string, double> parametersValues = null)
        {
            object ret = null;
            switch (action.Action)
            {
                case ToolBarAction.IndFromUserScript:
                    // User-script indicators need a master and a TorlafenScript in action.Data;
                    // the script name and the Close stream are passed as construction arguments.
                    if (master != null && action.Data is TorlafenScript)
                    {
                        TorlafenScript script = action.Data as TorlafenScript;
                        ComplexIndicator compositeindicator = null;
                        if (parametersValues == null)
                        {
                            compositeindicator = AddIndicator(this, master, (IndicatorsList)action.Action, null, new object[] { script.Name, OhlcStreams.Close });
                            if (compositeindicator != null)
                            {
                                ret = compositeindicator;
                                // Recalculation follows the add so the new indicator has values
                                // before the chart is redrawn.
                                RecalculateIndicator(compositeindicator, false, "Action4Indicator");
                                ChartInvalidate();
                            }
                        }
                        else
                        {
                            compositeindicator = AddIndicatorWithParams(this, master, parametersValues, (IndicatorsList)action.Action, null, new object[] { script.Name, OhlcStreams.Close });
                            if (compositeindicator != null)
                            {
                                ret = compositeindicator;
                                RecalculateIndicator(compositeindicator, false, "Action4Indicator");
                                ChartInvalidate();
                            }
                        }
                    }
                    break;
                case ToolBarAction.IndComposite:
                    if (master == null)
                        break;
                    AdSeries subject = master;
                    var column = _chartEngine.Series[subject.SystemId];
                    // The composite indicator asks the user to pick one instrument; a null filter
                    // (no choice made) leaves ret null and adds nothing.
                    Filter sSymbolFilter = GUI.InstrumentsControl.SelectSingleSymbol(null);
                    if (sSymbolFilter != null)
                    {
                        // Construction arguments are 0, the chosen security id, the StartPoint
                        // method and the CurveLock style; the result is cast with as, so any other
                        // indicator type yields null.
                        var compositeindicator = parametersValues == null 
                            ? (AddIndicator(this, subject, (IndicatorsList)IndicatorsList.CompositeIndicator, null, new object[] { 0, sSymbolFilter.SecurityID, CompositeMethod.StartPoint, SeriesStyle.CurveLock }) as ciComposite) 
                            : (AddIndicatorWithParams(this, subject, parametersValues, (IndicatorsList)IndicatorsList.CompositeIndicator, null, new object[] { 0, sSymbolFilter.SecurityID, CompositeMethod.StartPoint, SeriesStyle.CurveLock }) as ciComposite);

                        // ReBuild runs whenever a symbol was chosen, even if the add returned
                        // null.
                        this.ReBuild(240);
                        if (compositeindicator != null)
                        {
                            ret = compositeindicator;
                            ChartInvalidate(true);
                        }
                    }
                    break;
                default:
                    // Every other action takes its construction arguments from IndicatorsDefaults
                    // for the master's data kind; null defaults mean nothing is added.
                    object[] defaults = master == null ? null : IndicatorsDefaults.GetDefaults(master, (IndicatorsList)action.Action, master.dataKind);
                    if (defaults != null && master != null)
                    {
                        ComplexIndicator compindicator = null;
                        if (parametersValues == null)
                        {
                            compindicator = AddIndicator(this, master, (IndicatorsList)action.Action, null, defaults);
                            if (compindicator != null)
                            {
                                ret = compindicator;
                                RecalculateIndicator(compindicator, false, "Action4Indicator");
                                ChartInvalidate();
                            }
                        }
                        else
                        {
                            compindicator = AddIndicatorWithParams(this, master, parametersValues, (IndicatorsList)action.Action, null, defaults);
                            if (compindicator != null)
                            {
                                ret = compindicator;
                                RecalculateIndicator(compindicator, false, "Action4Indicator");
                                ChartInvalidate();
                            }
                        }
                    }
                    break;
            }

            // The template is saved on every call, including calls that added nothing.
            ChartManager.Instance.SetLastTemplate(this);

            // Only ComplexIndicator results are reported, so a null ret skips tracking.
            if (ret is ComplexIndicator indicator)
            {
                TrackIndicatorEvent(ChartEventsType.AddIndicator, indicator.NameOfIndicator, indicator.IndicatorType);
            }

            return ret;
        }

        /// <summary>
        /// Builds a numbered-slot dictionary and sends it with the event's description and
        /// "Success". Slots 1–5 carry the chart's timeframe, instrument, market board, category and
        /// subcategory. Slot 6 marks script-based versus built-in indicators.
        /// </summary>
        private void TrackIndicatorEvent(ChartEventsType eventType, string indicatorName, TA.IndicatorsList indicatorType)
        {
            var chartEventParameters = GetChartEventParameters();
            Dictionary<int, string> dictionary = new Dictionary<int, string>
            {
                { 1, chartEventParameters.Timeframe },
                { 2, chartEventParameters.Instrument },
                { 3, chartEventParameters.MarketBoard },
                { 4, chartEventParameters.InstrumentCategory },
                { 5, chartEventParameters.InstrumentSubcategory },
                { 6, indicatorType == IndicatorsList.FromUserScript ? "indicator_custom" : "indicator_basic" }
            };


            var name = indicatorName;
            TorlafenMetricaService.Instance.TrackEvent(eventType.GetDescription(), "Success", name, dictionary);
        }

        /// <summary>
        /// Maps a DrawAs action to a series style by subtracting 1000 from its enum value, so an
        /// action valued 1000 + n selects SeriesStyle n; the two enums must stay aligned that way.
        /// A null master is ignored.
        /// </summary>
        public void ActionDrawAs(ToolBarActionAndData action, AdSeries master)
        {
            SeriesStyle style = (SeriesStyle) ((int) action.Action - 1000);
            if (master != null)
            {
                // Cluster style is refused while more than one master is on the chart; the current
                // style stays unchanged.
                if (action.Action == ToolBarAction.DrawAsCluster && this.GetMasters().Count > 1)
                {
                    return;
                }

                master.Style = style;
                ChartInvalidate();
            }
        }

        /// <summary>
        /// Auto-repeat for held navigation buttons. The timer is stopped first. It restarts only if
        /// the pointer is still on a toolbar button whose action matches the direction stored in
        /// Tag (-1 back, +1 forward), so leaving the button ends the repeat.
        /// </summary>
        private void ScrollTimer_Tick(object sender, EventArgs e)
        {
            AdImageButton abtn = null;
            bool found = MouseOnAnyToolbar(out abtn);
            ScrollTimer.Stop();
            bool needrestart = false;
            // ScrollTimerTicks counts the ticks since the press and drives the acceleration below.
            ScrollTimerTicks++;

            if (abtn != null)
            {
                if ((int) ScrollTimer.Tag < 0)
                {
                    if (abtn.Action.Action == ToolBarAction.NavigationBack)
                    {
                        // Each step scrolls by 1/CountOfVisiblePoints (0.005 with 200 visible
                        // points); the guard avoids dividing by zero.
                        if (_chartEngine.CountOfVisiblePoints > 0)
                        {
                            ScrollChart(-1.0 / _chartEngine.CountOfVisiblePoints, 301, false, 10);
                        }

                        needrestart = true;
                    }
                }

                if ((int) ScrollTimer.Tag > 0)
                {
                    if (abtn.Action.Action == ToolBarAction.NavigationForward)
                    {
                        if (_chartEngine.CountOfVisiblePoints > 0)
                        {
                            ScrollChart(1.0 / _chartEngine.CountOfVisiblePoints, 302, false, 10);
                        }

                        needrestart = true;
                    }
                }

                if (needrestart)
                {
                    // Every fifth tick shortens the interval by 20 ms while it is above 30.
                    // Starting from 500 it falls through 480, 460, … 40 to 20, and stays at 20
                    // from the 120th tick on.
                    if (ScrollTimer.Interval > 30 && ScrollTimerTicks > 0 && ScrollTimerTicks % 5 == 0)
                    {
                        ScrollTimer.Interval -= 20;
                    }

                    ScrollTimer.Start();
                }
            }
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Saved in config. The setter acts only on a real change. Default hides the info display.
        /// Target and TargetWithInfo show it, set whether the info window appears, close the
        /// drawing panel and reset LastInfoWindowPosition to (-1, -1).
        /// </summary>
        [SaveInConfig]
        public ChartCursorType CursorType
        {
            get
            {
                return _cursorType;
            }
            set
            {
                if (_cursorType != value)
                {
                    _cursorType = value;
                    switch (value)
                    {
                        case ChartCursorType.Default:
                            _chartEngine.ShowInfo = false;
                            break;

                        case ChartCursorType.Target:
                            _chartEngine.ShowInfo = true;
                            _chartEngine.ShowInfoWindow = false;
                            // Target cursors and the drawing panel are kept apart; the
                            // EnableDrawing button does the reverse, hiding the info display when
                            // the panel opens.
                            if (ShowDrawingPanel)
                            {
                                ShowDrawingPanel = false;
                            }
                            LastInfoWindowPosition = new System.Drawing.Point(-1, -1);
                            ChartInvalidate();
                            break;

                        case ChartCursorType.TargetWithInfo:
                            _chartEngine.ShowInfo = true;
                            _chartEngine.ShowInfoWindow = true;
                            if (ShowDrawingPanel)
                            {
                                ShowDrawingPanel = false;
                            }
                            LastInfoWindowPosition = new System.Drawing.Point(-1, -1);
                            ChartInvalidate();
                            break;
                    }
                }
            }
        }

        #endregion
       
        #region Методы обработчики событий кнопок панелей инструментов

        /// <summary>
        /// Обработчик нажатия в кнопке на панели инструментов
        /// </summary>
        /// <param name="action">Действие кнопки на панели инструментов</param>
        /// <returns>объект, которому соответствует кнопка на панели инструментов</returns>
        public override object ToolBarItemChecked(ToolBarActionAndData action, bool IsChecked, bool Up)
        {
            object ret = null;
            // Any button event stops auto-scroll, so releasing a held navigation button ends the
            // repeat started in the Up == false branch.
            ScrollTimer.Stop();
            // Up true dispatches the full action set; Up false only handles pressing back or
            // forward, which scroll one step and arm the timer.
            if (Up)
            {
                ADCaptionButton btnActive = this.BaseForm.GetButtonByAction(action.Action);

                switch (action.Action)
                {
                    // These selector buttons do nothing here beyond the common refresh at the end.
                    case ToolBarAction.ChartIntervalSelector:
                    case ToolBarAction.ChartMenuTimeframes:
                        break;

                    case ToolBarAction.RemoveAll:
                        DeleteAllPrimitives();
                        break;

                    case ToolBarAction.CursorDefault:
                        this.CursorType = ChartCursorType.Default;
                        break;

                    case ToolBarAction.CursorTarget:
                        this.CursorType = ChartCursorType.Target;
                        break;
                    case ToolBarAction.CursorTargetWithInfo:
                        this.CursorType = ChartCursorType.TargetWithInfo;
                        break;
                    case ToolBarAction.EnableDrawing:
                        // Toggles the drawing panel. Showing it hides the info display; hiding it
                        // restores both info flags from the current CursorType.
                        ShowDrawingPanel = !ShowDrawingPanel;
                        if (this.ShowDrawingPanel)
                        {
                            _chartEngine.ShowInfo = false;
                            _chartEngine.ShowInfoWindow = false;
                        }
                        else
                        {
                            _chartEngine.ShowInfo = CursorType == ChartCursorType.Target || CursorType == ChartCursorType.TargetWithInfo;
                            _chartEngine.ShowInfoWindow = CursorType == ChartCursorType.TargetWithInfo;
                        }
                        this.BaseForm.RedrawButtonsPublic();
                        break;

                    case ToolBarAction.Level:
                    case ToolBarAction.TrendRay:
                    case ToolBarAction.TrendRange:
                    case ToolBarAction.Trend:
                    case ToolBarAction.DrawText:
                    case ToolBarAction.ArrowUp:
                    case ToolBarAction.ArrowDown:
                    case ToolBarAction.ArrowLeft:
                    case ToolBarAction.ArrowRight:
                    case ToolBarAction.DrawRectangle:
                    case ToolBarAction.DrawEllipse:
                    case ToolBarAction.DrawLinearRegressionChannel:
                    case ToolBarAction.DrawEqualChannel:
                    case ToolBarAction.DrawAndrewsPitchfork:
                    case ToolBarAction.DrawVertical:
                    case ToolBarAction.DrawFibonacciRetracements:
                    case ToolBarAction.DrawFibonacciFan:
                    case ToolBarAction.DrawSuperLabel:
                        DoSomeDrawing(action.Action);
                        break;

                    case ToolBarAction.IndSMA:
                    case ToolBarAction.IndEMA:
                    case ToolBarAction.IndMACD:
                    case ToolBarAction.IndBB:
                    case ToolBarAction.IndStoch:
                    case ToolBarAction.IndRSI:
                    case ToolBarAction.IndVolume:
                    case ToolBarAction.IndMFI:
                    case ToolBarAction.IndOpenInterest:
                    case ToolBarAction.IndEnvelopes:
                    case ToolBarAction.IndCCI:
                    case ToolBarAction.IndAwesomeOscillator:
                    case ToolBarAction.IndADX:
                    case ToolBarAction.IndMomentum:
                    case ToolBarAction.IndATR:
                    case ToolBarAction.IndROC:
                    case ToolBarAction.IndBidAskVolume:
                    case ToolBarAction.IndFiBidAsk:
                    case ToolBarAction.IndFiNumBidNumAsk:
                    case ToolBarAction.IndFiSumBidSumAsk:
                    case ToolBarAction.IndFromUserScript:
                    case ToolBarAction.IndParabolicSAR:
                    case ToolBarAction.IndComposite:
                    case ToolBarAction.IndSignals:
                    case ToolBarAction.IndDrawDown:
                    case ToolBarAction.IndProfitLoss:
                    case ToolBarAction.IndWMA:
                        // Indicators attach to the first master returned by GetMaster. On success
                        // the indicator becomes the selected object and its settings editor opens
                        // at the cursor position.
                        if (MasterSeries.Count > 0)//Если на графике есть Мастер
                        {
                            AdSeries master = GetMaster();//Выбирается первый Мастер на графике
                            ret = Action4Indicator(action, master);//Добавление индикатора в Мастер
                            if (ret != null)
                            {
                                _SelectedObject = ret;//В _SelectedObject кладется индикатор
                                CallEditSettigs(ret, Cursor.Position);//На добавленный индикатор наносится настройка
                            }
                        }
                        break;

                    case ToolBarAction.IndVolumeProfile:
                        if (this.MasterSeries.Count > 0)
                        {
                            // Volume profile uses the first IntraDayAggregates master. Each press
                            // toggles that master's BuildProfile and opens the settings of its
                            // VolumeProfile.
                            AdSeries master = GetMaster((PointTypes)SELRABEX.Common.DataStructures.DataPointsEnum.IntraDayAggregates);
                            if (master == null)
                            {
                                break;
                            }
                            master.BuildProfile = !master.BuildProfile;
                            ret = master.VolumeProfile;
                            _SelectedObject = ret;
                            CallEditSettigs(ret, Cursor.Position);
                        }
                        break;

                    // First and double-back both call ScrollChart(-1, 402); double-forward calls
                    // ScrollChart(1, 401).
                    case ToolBarAction.NavigationFirst:         
                    case ToolBarAction.NavigationDoubleBack:
                        ScrollChart(-1, 402);
                        break;

                    case ToolBarAction.NavigationDoubleForward:
                        ScrollChart(1, 401);
                        break;

                    case ToolBarAction.NavigationLast:
                            ScrollToLast();
                        break;

                    case ToolBarAction.ZoomIn:
                        int candleStep = CandleStep;
                        // ZoomIn by 1.25 reports the new candle step through candleStep. Zoom and
                        // a redraw follow only when the engine says it actually zoomed.
                        bool bZooming = _chartEngine.ZoomIn(1.25, out candleStep);
                        if (bZooming)
                        {
                            Zoom(1.0, 0, IsOnline, true, candleStep, true);
                            ChartInvalidate();
                        }
                        break;

                    case ToolBarAction.ZoomRect:
                        // Zoom-rectangle mode is a toggle; turning it on hides the info display,
                        // turning it off leaves that display as it is.
                        _chartEngine.ZoomRectMode = !_chartEngine.ZoomRectMode;
                        if (_chartEngine.ZoomRectMode)
                        {
                            _chartEngine.ShowInfo = false;
                        }
                        break;

                    case ToolBarAction.ZoomOut:
                        int candleStep1 = CandleStep;
                        bool isZoom = _chartEngine.ZoomOut(1.25, out candleStep1);
                        if (isZoom)
                        {
                            Zoom(1.0, 0, IsOnline, false, candleStep1, false);
                            ChartInvalidate();
                        }
                        break;

                    case ToolBarAction.ZoomRestore:
                        // Restore calls Zoom with the current CandleStep without first asking the
                        // engine for a zoom step.
                        Zoom(1.0, 0, IsOnline, false, CandleStep, false);
                        ChartInvalidate();
                        break;

                    case ToolBarAction.ShowProfile:
                        AdSeries master1 = null;
                        if (MasterSeries.Count > 0)
                        {
                            // Each master's BuildProfile is flipped separately, so masters in
                            // different states each invert their own state.
                            foreach (var serie in MasterSeries)
                            {
                                foreach (AdSeries master in serie.Value)
                                {
                                    master1 = master;
                                    master1.BuildProfile = !master1.BuildProfile;
                                }
                            }
                        }
                        ChartInvalidate();
                        break;

                    case ToolBarAction.DrawAsCandle:
                    case ToolBarAction.DrawAsBar:
                    case ToolBarAction.DrawAsLineOpen:
                    case ToolBarAction.DrawAsLineHigh:
                    case ToolBarAction.DrawAsLineLow:
                    case ToolBarAction.DrawAsLineClose:
                    case ToolBarAction.DrawAsHLC:
                    case ToolBarAction.DrawAsCluster:
                        // Draw-as styles apply to the first DailyAggregates master; ActionDrawAs
                        // ignores a null one.
                        AdSeries master3 = GetMaster((PointTypes)SELRABEX.Common.DataStructures.DataPointsEnum.DailyAggregates);
                        ActionDrawAs(action, master3);
                        break;

                    // Switching the candle type changes the points, then recomputes the engine
                    // TimeStep from the period type and the new PointsType before the caption
                    // update and redraw.
                    case ToolBarAction.CandleTypeOHLCV:
                        ChangePointsType((SELRABEX.Common.DataStructures.DataPointsEnum)SELRABEX.Common.DataStructures.DataPointsEnum.IntraDayAggregates);
                        _chartEngine.TimeStep = GetTimeStep(this.periodType, this.PointsType);
                        UpdateFormCaption();
                        ChartInvalidate();
                        break;

                    case ToolBarAction.CandleTypeMPV:
                        ChangePointsType(SELRABEX.Common.DataStructures.DataPointsEnum.IntraDayAggregatesByCrossRate);
                        _chartEngine.TimeStep = GetTimeStep(this.periodType, this.PointsType);
                        UpdateFormCaption();
                        ChartInvalidate();
                        break;

                    case ToolBarAction.CandleTypeFI:
                        ChangePointsType(SELRABEX.Common.DataStructures.DataPointsEnum.Trades);
                        // Trade-based points set Period to -1 instead of recomputing TimeStep.
                        Period = -1;
                        UpdateFormCaption();
                        ChartInvalidate();
                        break;

                    case ToolBarAction.ChartIntervalOptimal:
                        // Fits as many candles of standard width and spacing as the area holds,
                        // rounds the count down to a multiple of 10 (137 becomes 130), then
                        // applies that count.
                        int candlescount = 0;
                        _chartEngine.CalculateCount4BarAndSpaceWidth(StandardBarWidth, StandardSpacingWidth, ref candlescount);
                        candlescount = 10 * (candlescount / 10);
                        _chartEngine.BarWidth = StandardBarWidth;
                        _chartEngine.SpacingWidth = StandardSpacingWidth;
                        ResetProfiles();
                        this.SetCandlesCount(candlescount, false, true, true);
                        break;

                    case ToolBarAction.ChartIntervalMaximum:
                        int maxcandlescount = 0;
                        _chartEngine.CalculateCount4BarAndSpaceWidth(1, 0, ref maxcandlescount);
                        // Fits candles of width 1 with no spacing. Counts below 300 round down to
                        // tens (287 becomes 280); larger ones round down to hundreds (1234 becomes
                        // 1200).
                        maxcandlescount = (maxcandlescount < 300) ? 10 * (maxcandlescount / 10) : 100 * (maxcandlescount / 100);
                        _chartEngine.BarWidth = MinBarWidth;
                        _chartEngine.SpacingWidth = MinSpacingWidth;
                        ResetProfiles();
                        this.SetCandlesCount(maxcandlescount, false, true, false);
                        break;

                    case ToolBarAction.ChartInterval100:
                    case ToolBarAction.ChartInterval500:
                        // Fixed-count intervals read their candle count from the ChartIntervalData
                        // in action.Data.
                        ChartIntervalData data = action.Data as ChartIntervalData;
                        int candlesCount = data.Candles;
                        ResetProfiles();
                        this.SetCandlesCount(candlesCount, true, true, true);
                        break;

                    case ToolBarAction.ChartIntervalDay:
                        // Every interval change clears profile building first via ResetProfiles.
                        // Day and week use SetVisibleAreaDays with 1 and 6 days; the longer
                        // intervals use SetVisibleAreaMonths.
                        ResetProfiles();
                        this.SetVisibleAreaDays(1, Period);
                        break;

                    case ToolBarAction.ChartIntervalWeek:
                        ResetProfiles();
                        this.SetVisibleAreaDays(6, Period);
                        break;

                    case ToolBarAction.ChartIntervalMonth:
                        ResetProfiles();
                        this.SetVisibleAreaMonths(1, Period);
                        break;

                    case ToolBarAction.ChartIntervalQuarter:
                        ResetProfiles();
                        this.SetVisibleAreaMonths(3, Period);
                        break;

                    case ToolBarAction.ChartIntervalHalfYear:
                        ResetProfiles();
                        this.SetVisibleAreaMonths(6, Period);
                        break;

                    case ToolBarAction.ChartIntervalYear:
                        ResetProfiles();
                        this.SetVisibleAreaMonths(12, Period);
                        break;

                    case ToolBarAction.ChartInterval2Year:
                        ResetProfiles();
                        this.SetVisibleAreaMonths(24, Period);
                        break;

                    case ToolBarAction.ChartInterval3Year:
                        ResetProfiles();
                        this.SetVisibleAreaMonths(36, Period);
                        break;

                    default:
                        // Enum values below 1000 are passed directly to ChangeTimeframe as the
                        // timeframe. Values from 1001 to 1004 reset profiles and switch on the
                        // four fixed timeframe actions. Other values only refresh the caption and
                        // the chart.
                        if ((int) action.Action < 1000)
                        {
                            ResetProfiles();
                            this.ChangeTimeframe((int) action.Action, true, true);
                        }
                        else
                        {
                            if ((int) action.Action < 1005 && (int) action.Action > 1000)
                            {
                                ResetProfiles();
                                switch (action.Action)
                                {
                                    case ToolBarAction.Chart1day:
                                        this.ChangeTimeframe(1440);
                                        break;

                                    case ToolBarAction.ChartWeek:
                                        this.ChangeTimeframe(10080);
                                        break;

                                    case ToolBarAction.ChartMonth:
                                        this.ChangeTimeframe(43200);
                                        break;

                                    case ToolBarAction.ChartYear:
                                        this.ChangeTimeframe(525600);
                                        break;
                                }
                            }
                        }
                        UpdateFormCaption();
                        ChartInvalidate();
                        break;
                }
            }
            else
            {
                switch (action.Action)
                {
                    case ToolBarAction.NavigationBack:
                        if (_chartEngine.CountOfVisiblePoints > 0)
                        {
                            // Pressing back or forward scrolls one step at once, stores the
                            // direction in Tag, zeroes the tick count and starts the timer at 500
                            // ms. Nothing happens when no points are visible.
                            ScrollChart(-1.0 / _chartEngine.CountOfVisiblePoints, 501, false);
                            ScrollTimer.Tag = -1;
                            ScrollTimerTicks = 0;
                            ScrollTimer.Interval = 500;
                            ScrollTimer.Start();
                        }
                        break;

                    case ToolBarAction.NavigationForward:
                        if (_chartEngine.CountOfVisiblePoints > 0)
                        {
                            ScrollChart(1.0 / _chartEngine.CountOfVisiblePoints, 501, false);
                            ScrollTimer.Tag = 1;
                            ScrollTimerTicks = 0;
                            ScrollTimer.Interval = 500;
                            ScrollTimer.Start();
                        }
                        break;
                }
            }
            // After every event the drawing bar is repainted, the form's minimum size is
            // recomputed and the buttons are redrawn. The engine's AllowedWidth then follows the
            // new minimum width.
            DrawingBar.Invalidate();
            this.BaseForm.RecalcMinimumSize();
            this.BaseForm.RedrawButtonsPublic();
            _chartEngine.AllowedWidth = this.BaseForm.MinimumSize.Width;
            return ret;
        }

        /// <summary>
        /// Deletes only primitives with no Owner and leaves owned ones. The matches are copied with
        /// ToList first, so the engine's collection is not enumerated while DeleteObject changes
        /// it.
        /// </summary>
        private void DeleteAllPrimitives()
        {
            var lstObject = _chartEngine.AllPrimitives.Where(pr => pr.Owner == null).ToList();
            foreach (var itdel in lstObject)
            {
                _chartEngine.DeleteObject(itdel);
            }
        }

        /// <summary> Метод проверки включен или выключен режим </summary>
        /// <param name="action">Действие кнопки на панели инструментов</param>
        /// <returns>Включен или выключен</returns>
        public bool CheckMode(ToolBarAction action)
        {
            // Reports whether the engine is in the mode that ToolBarActionMappings associates with
            // the action.
            return ToolBarActionMappings.HasMode(_chartEngine, action);
        }

         #endregion

        #region Методы Drawing
        /// <summary>
        /// Clears the selected object, then switches the mouse mode for the tool; most tools
        /// toggle, so pressing the same tool twice leaves drawing. The drawing event is tracked for
        /// every action passed in, including ones no case handles.
        /// </summary>
        public void DoSomeDrawing(ToolBarAction action)
        {
            _chartEngine.SelectedObject = null;
            switch (action)
            {
                case ToolBarAction.Level:
                    _chartEngine.ToggleMode(MouseModes.DrawingHorizLevel);
                    ChartInvalidate();
                    break;

                case ToolBarAction.Trend:
                case ToolBarAction.TrendRange:
                case ToolBarAction.TrendRay:
                    DoTrendDrawing(action);
                    break;

                case ToolBarAction.DrawText:
                    _chartEngine.ToggleMode(MouseModes.DrawingText);
                    ChartInvalidate();
                    break;

                case ToolBarAction.ArrowUp:
                case ToolBarAction.ArrowDown:
                case ToolBarAction.ArrowLeft:
                case ToolBarAction.ArrowRight:
                    DoArrowsDrawing(action);
                    break;

                case ToolBarAction.DrawRectangle:
                case ToolBarAction.DrawEllipse:
                    DoShapeDrawing(action);
                    break;

                case ToolBarAction.DrawLinearRegressionChannel:
                case ToolBarAction.DrawEqualChannel:
                    DoChannelDrawing(action);
                    break;

                // Pitchfork and channel tools change the mode without calling ChartInvalidate.
                case ToolBarAction.DrawAndrewsPitchfork:
                    _chartEngine.ToggleMode(MouseModes.DrawingAndrewPitchfork);
                    break;

                case ToolBarAction.DrawVertical:
                    _chartEngine.ToggleMode(MouseModes.DrawingVerticalLine);
                    ChartInvalidate();
                    break;

                case ToolBarAction.DrawFibonacciRetracements:
                case ToolBarAction.DrawFibonacciFan:
                    DoFibonacciDrawing(action);
                    break;
                case ToolBarAction.DrawSuperLabel:
                    _chartEngine.ToggleMode(MouseModes.DrawingSuperLabel);
                    ChartInvalidate();
                    break;
            }

            TrackChartDrawingEvent(action.ToString());
            DrawingBar.Invalidate();
        }


        /// <summary>
        /// Switches to Fibonacci drawing and stores the variant in AdditionalInfo: FibonacciView 1
        /// for the fan, 0 for retracements.
        /// </summary>
        private void DoFibonacciDrawing(ToolBarAction action)
        {
            _chartEngine.ToggleMode(MouseModes.DrawingFibo);
            if (action == ToolBarAction.DrawFibonacciFan)
            {
                _chartEngine.AdditionalInfo = (FibonacciView) 1;
            }

            if (action == ToolBarAction.DrawFibonacciRetracements)
            {
                _chartEngine.AdditionalInfo = (FibonacciView) 0;
            }
            ChartInvalidate();
        }

        /// <summary>
        /// Channel variant: ChannelView 0 for an equal channel, 1 for linear regression; no redraw
        /// is requested.
        /// </summary>
        private void DoChannelDrawing(ToolBarAction action)
        {
            _chartEngine.ToggleMode(MouseModes.DrawingChannel);
            if (action == ToolBarAction.DrawEqualChannel)
            {
                _chartEngine.AdditionalInfo = (ChannelView) 0;
            }

            if (action == ToolBarAction.DrawLinearRegressionChannel)
            {
                _chartEngine.AdditionalInfo = (ChannelView) 1;
            }
        }

        /// <summary>
        /// Shape variant: ShapeView 1 for an ellipse, 0 for a rectangle, followed by a redraw.
        /// </summary>
        private void DoShapeDrawing(ToolBarAction action)
        {
            _chartEngine.ToggleMode(MouseModes.DrawingShape);
            if (action == ToolBarAction.DrawEllipse)
            {
                _chartEngine.AdditionalInfo = (ShapeView) 1;
            }

            if (action == ToolBarAction.DrawRectangle)
            {
                _chartEngine.AdditionalInfo = (ShapeView) 0;
            }
            ChartInvalidate();
        }

        /// <summary>
        /// Picking a trend kind different from the current one forces trend mode on, so switching
        /// kinds keeps drawing. Picking the same kind again toggles the mode. The TrendsMapping
        /// indexer throws for an action it lacks.
        /// </summary>
        private void DoTrendDrawing(ToolBarAction action)
        {
            TrendType old = _chartEngine.MakeTrendRay;
            _chartEngine.MakeTrendRay = ToolBarActionMappings.TrendsMapping[action];
            if (_chartEngine.MakeTrendRay != old)
            {
                _chartEngine.SetMode(MouseModes.DrawingTrend, true);
            }
            else
            {
                _chartEngine.ToggleMode(MouseModes.DrawingTrend);
            }

            ChartInvalidate();
        }

        /// <summary>
        /// Passes the negation of the current symbol mode, so a press turns symbol drawing on when
        /// it is off and off when it is on, using the arrow kind from ArrowsMapping.
        /// </summary>
        private void DoArrowsDrawing(ToolBarAction action)
        {
            _chartEngine.SetSymbolMode(!_chartEngine.IsInMode(MouseModes.DrawingSymbolOnChart), ToolBarActionMappings.ArrowsMapping[action]);
            ChartInvalidate();
        }
        #endregion

        #region Методы

        #region Методы ResetProfiles
        /// <summary>
        /// Метод сброса состояния построения профиля Мастера
        /// </summary>
        public void ResetProfiles()
        {
            // Clears BuildProfile on every master of every instrument; it runs before each
            // interval and timeframe change.
            foreach (var masterSeries in this.MasterSeries.SelectMany(x => x.Value))
            {
                masterSeries.BuildProfile = false;
            }
        }
        #endregion

        #region Методы SetVisibleArea

        /// <summary> Метод, устанавливающий видимую границу в днях</summary>
        /// <param name="idays">Количество дней</param>
        /// <param name="period">Периодичность свечей</param>
        public void SetVisibleAreaDays(int idays, int period)
        {
            // Leaves drawing mode, resets the left bound, turns off constant count and restores
            // standard bar and spacing widths before reading the visible range.
            _chartEngine.ResetDrawingMode("SetVisibleAreaDays");
            _chartEngine.LeftBound = 0;
            _chartEngine.ConstantCount = false;
            this.BarWidth = _chartEngine.StandardBarWidth;
            this.SpacingWidth = _chartEngine.StandardSpacingWidth;
            int step = 0;
            int countreal = 0;
            long FrmFrom = -1;
            long FrmTo = -1;
            // FrmTo comes back in seconds and is converted with DateTimeFromSeconds below;
            // idxcenter is the plot-area value later passed to ZoomRect.
            bool IsVisible = _chartEngine.GetVisibleInterval(ref FrmFrom, ref FrmTo, ref countreal, ref step);
            int idxcenter = _chartEngine.ChartingPlotArea;
            if (this.IsOnline)
            {
                // Online charts drop the right edge to -1, so the zoom anchors at
                // DateTime.MaxValue, the latest data, instead of at the current view end.
                FrmTo = -1;
            }

            int candlsInDay = 525;
            foreach (var item in Subscribtion)
            {
                // Subscription keys are parsed as market ids; a non-numeric key throws
                // FormatException.
                int marketid = Int32.Parse(item.Key);
                MarketEntity mkt = Core.DataStorageShared.GetMarket(marketid);

				if (mkt == null || mkt.CodeMarket == "MICEX")
				{
					candlsInDay = 20;
				}
				else
				{
					candlsInDay =  28;
				}
            }

            int candlesToZoom = _chartEngine.CorrectedChartingPlotArea / _standardStep;
            int period1;
			if (idays * candlsInDay < candlesToZoom)
			{
				period1 = 1;
			}
			else
			{
				period1 = 60;
			}
            period1 = period;
            // If the requested period differs from the current one, the timeframe is changed
            // first, and the zoom runs only when ChangeTimeFrameAndNoMore reports success. With
            // the same period the zoom runs at once.
            if (this.Period != period1)
            {
				bool needtoreload;
				if (ChangeTimeFrameAndNoMore(period1, out needtoreload, false, _standardStep))
				{
					_chartEngine.TimeStep = GetTimeStep(this.periodType, this.PointsType);
					DateTime to = FrmTo < 0 ? DateTime.MaxValue : SELRABEX.Common.DataStructures.DataPoint.DateTimeFromSeconds(FrmTo);
					ZoomRect(to, idays, true, idxcenter, 0, true, idays);// прибиваем к правому краю независимо от константного шага для будущего
				}
			}
            else
            {
                // to is DateTime.MaxValue for a negative FrmTo; otherwise it is the visible end
                // converted from seconds.
                DateTime to = FrmTo < 0 ? DateTime.MaxValue : SELRABEX.Common.DataStructures.DataPoint.DateTimeFromSeconds(FrmTo);
                ZoomRect(to, idays, true, idxcenter, 0, true, idays);// прибиваем к правому краю независимо от константного шага для будущего
            }

            this.BaseForm.RedrawButtonsPublic();
            this.Invalidate();
        }

        /// <summary> Метод, устанавливающий видимую границу в месяцах</summary> 
        /// <param name="imonths">Количество месяцев</param>
        /// <param name="period">Периодичность свечей</param>
        public void SetVisibleAreaMonths(int imonths, int period)
        {
            _chartEngine.ResetDrawingMode("SetVisibleAreaMonths");
            _chartEngine.LeftBound = 0;
            _chartEngine.ConstantCount = false;
            this.BarWidth = _chartEngine.StandardBarWidth;
            this.SpacingWidth = _chartEngine.StandardSpacingWidth;
            int step = 0;
            int countreal = 0;
            long FrmFrom = -1;
            long FrmTo = -1;
            bool IsVisible = _chartEngine.GetVisibleInterval(ref FrmFrom, ref FrmTo, ref countreal, ref step);
            if (this.IsOnline)
            {
                FrmTo = -1;
            }
            int numberOfPoints = step;

            int candlsInDay = 32400;
            foreach (var item in Subscribtion)
            {
                int marketid = Int32.Parse(item.Key);
                MarketEntity mkt = Core.DataStorageShared.GetMarket(marketid);

				if (mkt == null || mkt.CodeMarket == "MICEX")
				{
					candlsInDay = Math.Max(candlsInDay, 32400);
				}
				else
				{
					candlsInDay = Math.Max(candlsInDay, 50400);
				}
            }

            int  period1 = 60;
            period1 = period;

            // TimeStep is refreshed before zooming, since this method does not change the period.
            _chartEngine.TimeStep = GetTimeStep(this.periodType, this.PointsType); 


			// With a known visible end, to is the last second of that day (next midnight minus one
			// second) and from is midnight imonths months earlier. An end at 15:30 on day D gives
			// a to of 23:59:59 on D and a from of 00:00 on D shifted back imonths months.
			if (FrmTo > 0)
			{
				DateTime tfrom2 = SELRABEX.Common.DataStructures.DataPoint.DateTimeFromSeconds(FrmTo);
				tfrom2 = tfrom2.AddDays(1);
				tfrom2 = tfrom2.Date;
				DateTime to = tfrom2.AddSeconds(-1);
				DateTime c = to.AddMonths(-1 * imonths);
				DateTime from = c.Date;
				ZoomRect(from, to, true, step, 0, true, true); // прибиваем к правому краю независимо от константного шага для будущего
			}
			else
			{
			    // Without a positive end (online, or no visible interval) it zooms from this.Max
			    // with 2 * imonths * 25 as the count, for example 150 for three months.
			    ZoomRect(this.Max, 2 * imonths * 25, true, _chartEngine.ChartingPlotArea, 0, true, 0, imonths, 0);
			}
			this.BaseForm.RedrawButtonsPublic();
			this.Invalidate();
        }
        #endregion

        #region Методы GetMaster
        /// <summary>
        /// Метод получения Мастера по ID Ценной бумаги
        /// </summary>
        /// <param name="idFI">ID Ценной бумаги</param>
        /// <returns>Мастер</returns>
        public AdSeries GetMasterByIdFI(int idFI)
        {
            // Uses the chart's current PointsType as the master type.
            return GetMasterByIdFIAndType(idFI, (PointTypes) this.PointsType);
        }

        /// <summary>
        /// Метод получения Мастера по ID Ценной бумаги, и его типу
        /// </summary>
        /// <param name="idFI">ID ценной бумаги Мастера</param>
        /// <param name="tp">Тип Мастера</param>
        /// <returns>Мастер с заданным ID ценной бумаги и типом</returns>
        public AdSeries GetMasterByIdFIAndType(int idFI, PointTypes tp)
        {
            // Returns the first series in the instrument's list with the given data kind; returns
            // null when the id is not in MasterSeries or no kind matches.
            LinkedList<AdSeries> list;
            if (MasterSeries.TryGetValue(idFI, out list))
            {
                return list.FirstOrDefault(ser => ser.dataKind == tp);
            }
            return null;
        }

        /// <summary>
        /// These overloads ask the engine for a series by index and point type, returning null when
        /// the result is not an AdSeries. Without an index they take 0; without a type they use the
        /// current PointsType.
        /// </summary>
        public AdSeries GetMaster(PointTypes tp)
        {
            return _chartEngine.GetSeries(0, tp) as AdSeries;
        }

        public AdSeries GetMaster(int index)
        {
            return _chartEngine.GetSeries(index, (PointTypes)this.PointsType) as AdSeries;
        }

        public AdSeries GetMaster()
        {
            return _chartEngine.GetSeries(0, (PointTypes)this.PointsType) as AdSeries;
        }

        public AdSeries GetMaster4Panel(IAcPanel pnl, PointTypes tp, bool all)
        {
            if (pnl != null)
            {
                // Returns the AdSeries aggregate of the first panel series that is visible (or of
                // any series when all is true) and has either intraday aggregate point type.
                // Returns null for a null panel or no match.
                return pnl.Series.Where(ser => (ser.Visible || all) && (ser.PointType == PointTypes.IntraDayAggregates || ser.PointType == PointTypes.IntraDayAggregatesByCrossRate))
                          .Select(ser => ser.Aggregate as AdSeries).FirstOrDefault();
            }
            return null;
        }

        public AdSeries GetMaster4Axis(IAcValueAxis axis, PointTypes tp, bool all)
        {
            if (axis != null)
            {
                // Same lookup for an axis, but the point type must equal tp exactly.
                return axis.SeriesList.Where(ser => (ser.Visible || all) && ser.PointType == tp)
                           .Select(ser => ser.Aggregate as AdSeries).FirstOrDefault();
            }
            return null;
        }
        #endregion

        #endregion
    }
}
