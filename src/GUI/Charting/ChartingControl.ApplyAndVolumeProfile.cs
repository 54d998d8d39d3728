/*
 * Maps between bar times and bar offsets on a value axis, refreshes or rebuilds the chart, applies
 * settings and reloads series data, and computes and draws volume profiles behind price series.
 * Most methods first resolve an instrument key from `MasterSeries`, a map from that key to its
 * master `AdSeries` list, and then ask `Aggregator` for points or bar positions using the
 * control's `Period`, `PointsType` and `DaysCount`. `_chartEngine` holds the drawn series, keyed
 * by each `AdSeries.SystemId`, and its panels. During a draw, the engine's axes-prepared event
 * builds each profile and widens the axis to fit it, and the chart-prepared-end event paints it.
 * `DoTotalInitialization` calls `ApplyChanges2Chart` and the build steps in a fixed order before
 * `ReBuild`.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading.Tasks;

using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;
using ChartEngines;
using ChartEngines.Interfaces;
using Core;
using GUI.Controls;
using GUI.Helpers;

namespace GUI.Charting
{
    public partial class ChartingControl : ADControl, GUI.Charting.Controls.IChart, IControlForArchiveRequest, IControlWithFilter, GUI.Controls.ITradingControl, IGroupOutsideSelection, IProcessFormMessage<SelectedRobotMessage>, IProcessFormMessage<UpdateIndicatorsMessage>, GUI.Services.IHotkeyReceiver
    {
        /// <summary>
        /// Finds the instrument key for the axis in two passes. The first pass looks for a master
        /// series drawn on the axis. The second, used only if the first fails, takes series on the
        /// axis whose `Aggregate` parent is a master `AdSeries`. A negative index steps backward
        /// from `from` by its absolute value, and zero or more steps forward. For example, -3 calls
        /// `LocateDependentBarBackward(idFI, from, 3, ...)`.
        /// </summary>
        public long GetTimeByIndex(IAcValueAxis axis, long from, int index)
        {
            // Stays -1 when no key is found or the lookup throws; the exception is logged, not
            // rethrown.
            long ret = -1;
            int idFI = -1;
            try
            {
                foreach (var ss in MasterSeries)
                {
                    foreach (var aseries in ss.Value)
                    {
                        IAcSeries series = _chartEngine.Series[aseries.SystemId];
                        if (series.Axis == axis)
                        {
                            // `break` leaves only the inner loop, so the check below is what stops
                            // the outer walk.
                            idFI = ss.Key;
                            break;
                        }
                    }
                    if (idFI > -1)
                        break;
                }
                if (idFI < 0)
                {
                    foreach (var s in axis.SeriesList)
                    {
                        if (s.Aggregate != null)
                        {
                            // The direct cast throws if the parent is not an `AdSeries`; that
                            // lands in the catch and the method returns -1.
                            var series = (AdSeries)s.Aggregate.GetParent();
                            if (series != null)
                            {
                                foreach (var ss in MasterSeries)
                                {
                                    if (ss.Value.Contains(series))
                                    {
                                        // This `break` ends only the `MasterSeries` loop, so if
                                        // several series on the axis resolve to masters, the last
                                        // one found sets `idFI`.
                                        idFI = ss.Key; break;
                                    }
                                }
                            }
                        }

                    }
                }

                if (idFI > -1)
                {
                    if (index < 0)
                        ret = Aggregator.LocateDependentBarBackward(idFI, from, Math.Abs(index), Period, PointsType);
                    else
                        ret = Aggregator.LocateDependentBarForward(idFI, from, Math.Abs(index), Period, PointsType);
                }
            }
            catch (Exception e)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("GetTimeByIndex exception", e);
            }
            return ret;
        }

        public long GetRoundTime(long time)
        {
            // Snaps a time to the start of its bar for the current `Period`.
            return Aggregator.GetBarTime(time, Period);
        }

        /// <summary>
        /// Writes a signed bar offset into `index` and returns whether one was found. If `from` is
        /// `long.MaxValue`, the offset is counted back from the end of the loaded bars. Otherwise
        /// `Aggregator.GetIndexOfTime` counts the bars between `from` and `time`.
        /// </summary>
        public bool GetIndexOfTime(IAcValueAxis axis, long from, long time, ref int index)
        {
            int ret = -1;
            int idFI = -1;
            bool hasValue = false;
            int slaveId = -1;
            try
            {
                // Every master series that has an engine id; their `IdFI` values form the
                // instrument list for the second mode.
                List<AdSeries> allSeries = MasterSeries.SelectMany(c => c.Value)
                    .Where(s => s.SystemId != SELRABEX.Common.Helpers.ADUtils.SystemIDNone)
                    .Select(s => s).ToList();

                foreach (var ss in MasterSeries)
                {
                    foreach (var aseries in ss.Value)
                    {
                        IAcSeries series = _chartEngine.Series[aseries.SystemId];
                        if (series.Axis == axis)
                        {
                            idFI = ss.Key;
                            break;
                        }

                        // Slave series count as well, so an axis that holds only a slave of a
                        // master still resolves to that master's key.
                        foreach (var s in aseries.Slaves)
                        {
                            slaveId = s;
                            series = _chartEngine.Series[slaveId];
                            if (series.Axis == axis)
                            {
                                idFI = ss.Key;
                                break;
                            }
                        }
                    }
                    if (idFI > -1)
                        break;
                }

                if (idFI < 0)
                {
                    foreach (var s in axis.SeriesList)
                    {
                        if (s.Aggregate != null)
                        {
                            var series = (AdSeries)s.Aggregate.GetParent();
                            if (series != null)
                            {
                                foreach (var ss in MasterSeries)
                                {
                                    if (ss.Value.Contains(series))
                                    {
                                        idFI = ss.Key; break;
                                    }
                                }
                            }
                        }

                    }
                }

                if (idFI > -1)
                {
                    if (from == long.MaxValue)
                    {
                        // The point count comes from the engine's right padding in bars,
                        // `DaysCount` and day rounding.
                        LinkedList<DataPoint> points = Aggregator.GetNLastPoints(this, idFI, Period, PointsType, _chartEngine.BarsInRightPadding,
                            DaysCount, null, Aggregator.Round2Day);
                        if (points != null && points.Count > 0)
                        {
                            LinkedListNode<DataPoint> firstBar = points.First;
                            // `i` starts at -1 and grows after each bar not later than `time`. If
                            // the first later bar is at zero-based position p, the result is count
                            // - (p - 1). With 5 bars and the first later bar at position 2, ret =
                            // 5 - 1 = 4, so index = -4. If no bar is later than `time`, ret stays
                            // 0, and `index` becomes 0 with a true result.
                            int i = -1;
                            ret = 0;
                            int count = points.Count;
                            while (firstBar != null)
                            {
                                if (SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(firstBar.Value.DateTime) > time)
                                {
                                    ret = count - i;
                                    break;
                                }
                                firstBar = firstBar.Next;
                                i++;
                            }
                            if (ret > -1)
                            {
                                index = -1 * ret;
                                hasValue = true;
                            }
                        }
                    }
                    else
                    {
                        // The Aggregator count is made negative when `time` lies before `from`.
                        ret = Aggregator.GetIndexOfTime(allSeries.Select(s => s.IdFI).ToList(), PointsType, Period, from, time);
                        if (from > time)
                            ret *= -1;
                        index = ret;
                        // A zero count is treated as not found unless `from` equals `time`.
                        hasValue = ret != 0 || from == time;
                    }
                }
            }
            catch (Exception e)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("GetIndexOfTime exception", e);
            }
            return hasValue;
        }

        public void Refresh(bool all)
        {
            // A passed `_WhenToRebuild` deadline triggers one full rebuild. Resetting it to
            // `MaxValue` first means no further rebuild is pending.
            if (DateTime.Now > _WhenToRebuild)
            {
                _WhenToRebuild = DateTime.MaxValue;
                ClearRequests();
                ReBuild(6831, true);
            }
            else
            {
                if (progressBar.Visible)
                {
                    // Schedules a retry only while loading is shown, no rebuild is pending and the
                    // chart has no points. It does so only if the history loader connection
                    // reports `NeedReconnect`. The rebuild then fires on the first `Refresh` after
                    // the 3 seconds pass.
                    if (_WhenToRebuild == DateTime.MaxValue &&
                        _chartEngine.PointsCount == 0)
                    {
                        FrontEndConnection cnt;
                        if (Core.ConnectionManager.Instance.FrontEnds.TryGetValue(FrontEndType.HistoryLoader, out cnt))
                        {
                            if (cnt.Status == ConnectionStatus.NeedReconnect)
                            {
                                _WhenToRebuild = DateTime.Now.AddSeconds(3);
                            }
                        }
                    }
                }

                try
                {
                    // Button redraw and engine refresh run on the UI thread. Nothing is done if
                    // the control is no longer attached to a form.
                    MainForm.ExecWithInvoke(() =>
                    {
                        if (BaseForm == null) return;

                        BaseForm.RedrawButtonsPublic();

                        _chartEngine.RefreshChart(all);

                        Changed = false;
                    });
                    if (all)
                    {
                        long firstTime = 0, lastTime = 0;
                        int i1 = 0, i2 = 0;
                        long center = 0;
                        // Invalidates only when the engine reports a non-negative first visible
                        // time, which means it has a visible range.
                        _chartEngine.GetVisibleInterval(ref firstTime, ref lastTime, ref i1, ref i2);
                        center = _chartEngine.GetVisibleCenter();
                        if (firstTime >= 0)
                            ChartInvalidate(false);
                    }
                }
                catch (Exception e)
                {
                    SELRABEX.Common.Helpers.LogFileManager.AddError("Refresh exception", e);
                }
                // `Updated` is stamped even when the redraw threw.
                Updated = DateTime.Now;
            }
        }

        /// <summary>
        /// Runs at most once every 3 seconds, tracked in UTC by `_nextRestartCheck`. If the engine
        /// holds no points, it scrolls to the last bar on the UI thread after a 10 ms delay. The
        /// task is not awaited, so the trace is written before the scroll happens.
        /// </summary>
        public void RestartIfNeeded()
        {
            if (_nextRestartCheck > DateTime.UtcNow) return;
            _nextRestartCheck = DateTime.UtcNow.AddSeconds(3);
            if (_chartEngine.PointsCount == 0)
            {
                Task.Delay(10).ContinueWith(_ =>
                {
                    MainForm.InvokeAction(() =>
                    {
                        ScrollToLast();
                    });
                });
                LogFileManager.AddTrace(string.Format("IdFi={0} Period={1} Restarted", GetIdFI(), Period), "ChartingControl.trace");
            }
        }

        /// <summary>
        /// The steps run in this order: engine and informator settings, panels, masters,
        /// indicators, drawing primitives, caption and layout, then the rebuild and template steps.
        /// The order-type combo uses `masterIDFI` when it is positive and the main security
        /// otherwise.
        /// </summary>
        public void DoTotalInitialization(int where, int masterIDFI = -1)
        {
            ApplyChanges2Chart();

            BuildPanels();
            BuildMasters(masterIDFI);
            this.BuildIndicators();
            BuildAllPrimitives();

            UpdateFormCaption();
            AdjustAll();

            AllowAction();

            ReBuild(where, true);

            BuildTemplateMenu();
            ApplyLoadedLocalSecurityTemplates();

            InvalidateTimeframeButton();

            OrderModule.FillOrderTypeCombo(DataStorageShared.OrderTypesByIdFI(masterIDFI <= 0 ? GetMainSecurity() : masterIDFI));
        }

        /// <summary>
        /// Keys of `LoadedPrimitives` with a non-empty value are types. Each one closes the private
        /// generic `BuildPrimitives` method through reflection, because the type argument is known
        /// only at run time.
        /// </summary>
        private void BuildAllPrimitives()
        {
            var all = LoadedPrimitives.Where(p => !string.IsNullOrEmpty(p.Value)).Select(p => p.Key);
            foreach (var t in all)
            {
                var BuildPrimitives = GetType().GetMethod("BuildPrimitives", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(t);
                BuildPrimitives.Invoke(this, null);
            }
        }

        /// <summary>
        /// Empty settings strings leave the engine and informator as they are. Non-empty informator
        /// parameters create a new informator and hook its change events. Otherwise the existing
        /// informator is restyled from the engine's grid pen and background colours, using the main
        /// font at one point smaller. The time step is set last from `periodType` and `PointsType`.
        /// </summary>
        public void ApplyChanges2Chart()
        {
            if (chartSettings != "")
            {
                _chartEngine.SetParameresFromString(chartSettings);
            }
            if (informatorParameters != "")
            {
                // The informator is replaced here, so its four change handlers must be attached
                // again to the new instance.
                ChartInformator = GUI.Charting.ChartInformator.CreateFromString(this, informatorParameters);
                ChartInformator.BackColorChanged += new EventHandler(ChartInformator_BackColorChanged);
                ChartInformator.BorderChanged += new EventHandler(ChartInformator_BorderChanged);
                ChartInformator.ValuesFontChanged += new EventHandler(ChartInformator_ValuesFontChanged);
                ChartInformator.NamesFontChanged += new EventHandler(ChartInformator_NamesFontChanged);
            }
            else
            {
                ChartInformator.NamesFont = new AcFont(new System.Drawing.Font(MainFont, (float)(MainFontSize - 1)), _chartEngine.PenGridX.Pen.PenColor);
                ChartInformator.ValuesFont = new AcFont(new System.Drawing.Font(MainFont, (float)(MainFontSize - 1)), _chartEngine.PenGridX.Pen.PenColor);
                ChartInformator.Background = _chartEngine.BackColor;
                ChartInformator.Border = _chartEngine.PenGridX.Pen.PenColor;
            }

            _chartEngine.TimeStep = GetTimeStep(periodType, PointsType);
        }

        //Если dispose==true, то надо обязательно установить chart_src!=null и считать chart, sеries и формат
        public void ApplyAll(bool dispose, bool appearance, bool interval, bool period, bool equalAreas)
        {
            // `IsChanging` stays true and the chart stays locked for the whole rebuild. The lock
            // is released in `finally` even if a step throws, and zooming and the final flags run
            // only after the unlock.
            IsChanging = true;
            Changed = false;
            LockChart(LockingMode.Custom, "ApplyAll");
            try
            {
                if (dispose)
                {
                    ReCreateChartEngine(true);
                }
                _chartEngine.OhlcSeriesStyle = SeriesType;
                _chartEngine.PenGridX = new AcGridPen(_gridX, ShowGridX);
                _chartEngine.ShowTimeGrid = ShowGridX;
                _chartEngine.PenTimeGrid = new AcGridPen(_gridY, ShowGridX);

                _chartEngine.ShowGridY = ShowGridY;

                // Without `appearance`, each master series gets a new panel and a new engine
                // series and is filled with points. With `appearance`, the existing engine series
                // are cleared, refilled and recoloured.
                if (!appearance)
                {
                    foreach (var v in MasterSeries)
                    {
                        // Up to 300 points are fetched once per instrument key and shared by all
                        // master series under that key.
                        LinkedList<DataPoint> points = Aggregator.GetPoints4Period(this, v.Key, Period, PointsType, 300, DaysCount, true, "ApplyAll.1");

                        foreach (var aseries in v.Value)
                        {
                            int num = AddChartPanel(-1, 0);
                            string name = aseries.IdSeries;
                            // The three colours are used in order for line, up and down.
                            Color[] colors = GetNextColors4Master();
                            var showLastValue = aseries.ShowLastValue;

                            // `SystemId` is replaced with the new engine id, and every later
                            // lookup in `_chartEngine.Series` depends on it.
                            aseries.SystemId = _chartEngine.AddSeries(null, name, aseries.ShowType, aseries.dataKind, num, 1, 0, aseries, colors[0]);
                            aseries.LineColor = colors[0]; aseries.UpColor = colors[1]; aseries.DownColor = colors[2];
                            IAcSeries s = null;
                            // If the engine has no series under the new id, step price, decimals
                            // and style are not set, and the series is not added to `AllSeries`.
                            if (_chartEngine.Series.TryGetValue(aseries.SystemId, out s))
                            {
                                s.StepPrice = DataVisualization.GetPriceStep(v.Key);
                                s.Decimals = SELRABEX.Common.Helpers.ADUtils.GetDecimals(s.StepPrice);
                                s.ShowLastValue = showLastValue;
                                AllSeries.Add(name, aseries);
                                s.Style = SeriesType;
                            }
                            if (period)
                            {
                                // Only a period change resets `lastTime` to a far-past date here;
                                // the `appearance` branch always resets it.
                                aseries.lastTime = new DateTime(1900, 1, 1);
                            }

                            if (points != null)
                            {
                                foreach (var point in points)
                                {
                                    AddDataPoint(aseries, point, false);
                                }
                                RecalculateIndicatorsForSeries(aseries, false);
                                _chartEngine.UsePaddingIfNeeded(s);
                            }
                        }
                    }
                    if (equalAreas)
                    {
                        // Each panel gets an equal share of the height; with 4 panels each scale
                        // is 0.25. The shares are stored in `panelsDivision` so that the loop
                        // after the branches sets the same values again.
                        double part = 1 / ((double)_chartEngine.ChartPanels.Count);
                        panelsDivision = new List<double>();
                        foreach (var aPanel in _chartEngine.ChartPanels)
                        {
                            aPanel.Value.Scale = part;
                            panelsDivision.Add(part);
                        }
                    }
                }
                else
                {
                    try
                    {
                        _chartEngine.ClearAllSeries();
                        if (period)
                        {
                            // On a period change, pending history requests for this chart are
                            // dropped before reloading.
                            ChartManager.Instance.KillHistoryRequests4Chart(this);
                        }                       

                        foreach (var v in MasterSeries)
                        {
                            LinkedList<DataPoint> points = Aggregator.GetPoints4Period(this, v.Key, Period, PointsType, 300, DaysCount, true, "ApplyAll.2");
                            foreach (var aseries in v.Value)
                            {
                                aseries.lastTime = new DateTime(1900, 1, 1);

                                if (points != null)
                                {
                                    foreach (var point in points)
                                    {
                                        AddDataPoint(aseries, point, false);
                                    }
                                    RecalculateIndicatorsForSeries(aseries, false);
                                    _chartEngine.UsePaddingIfNeeded(_chartEngine.Series[aseries.SystemId]);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SELRABEX.Common.Helpers.LogFileManager.AddError("ApplyAll exception - 1", e);
                    }

                    // Series whose `IdSeries` has no dot take the control's master colours and
                    // style. Names containing ".Volume", ".qty" or ".OpenInterest" get their own
                    // line colour. Any other dotted name keeps its colours.
                    foreach (var ss in AllSeries)
                    {
                        if (!ss.Value.IdSeries.Contains("."))
                        {
                            _chartEngine.Series[ss.Value.SystemId].LineColor = LineColor;
                            _chartEngine.Series[ss.Value.SystemId].UpColor = UpColor;
                            _chartEngine.Series[ss.Value.SystemId].DownColor = DownColor;
                            _chartEngine.Series[ss.Value.SystemId].Style = SeriesType;
                        }
                        if (ss.Value.IdSeries.Contains(".Volume")) { _chartEngine.Series[ss.Value.SystemId].LineColor = VolumeColor; }
                        if (ss.Value.IdSeries.Contains(".qty")) { _chartEngine.Series[ss.Value.SystemId].LineColor = QtyColor; }
                        if (ss.Value.IdSeries.Contains(".OpenInterest")) { _chartEngine.Series[ss.Value.SystemId].LineColor = OIColor; }
                    }
                }

                // Panel i takes scale `panelsDivision[i]`. This runs after both branches, so a
                // stored layout survives the rebuild.
                for (var i = 0; i < panelsDivision.Count; i++)
                {
                    var scale = _chartEngine.ChartPanels[i].Scale;
                    _chartEngine.ChartPanels[i].Scale = panelsDivision[i];
                    scale = _chartEngine.ChartPanels[i].Scale;
                }
            }
            catch (Exception e)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("ApplyAll exception", e);
            }
            finally
            {
                UnlockChart(LockingMode.Custom, "ApplyAll");
            }

            // `Changed` becomes true only after `IsChanging` is cleared, and `Updated` is set to a
            // fixed past date rather than to now.
            Zoom(1, 0, IsOnline, false, CandleStep, false);
            IsChanging = false;
            Changed = true;
            Updated = new DateTime(2010, 1, 1);
        }

        /// <summary>
        /// `_volumeProfile` is one flag for the whole control, so a call whose value matches the
        /// last one does nothing, whatever series or instrument it names. When the profile is
        /// turned off while the chart itself shows `VolumeProfile` points, the subscription is kept
        /// because the chart's own data uses it.
        /// </summary>
        public void BuildProfileOn(AdSeriesBase series, int IdFi, bool value, VolumeProfileDefinition volumeProfile)
        {
            if (value != _volumeProfile)
            {
                _volumeProfile = value;
                if (value)
                {
                    Subscribe2(IdFi.ToString(), DataPointsEnum.VolumeProfile, true, false, true, series as IAcAggregatedSeries, true, false, null);
                }
                else
                {
                    //если мы не в режиме графика профыля объёма, то убираем нагрузку, но погрешность здесь может быть
                    if (PointsType != DataPointsEnum.VolumeProfile)
                    {
                        UnSubscribe2(IdFi.ToString(), DataPointsEnum.VolumeProfile, series as IAcAggregatedSeries, true);
                    }
                }
            }
        }

        /// <summary>
        /// Holds no state of its own: every call with true sends a history request and subscribes
        /// again. Turning it off keeps the subscription when the chart itself shows
        /// `BidAskClosePrice` points.
        /// </summary>
        public void NeedBidAsk(AdSeriesBase series, int IdFi, bool value)
        {
            if (value)
            {
                ChartManager.Instance.HistoryRequestByDays(IdFi, DataPointsEnum.BidAskClosePrice, this, Max, DaysCount, 0, 800, _chartEngine.ConstantCount);
                Subscribe2(IdFi.ToString(), DataPointsEnum.BidAskClosePrice, true, false, true, series as IAcAggregatedSeries, false, false, null);
            }
            else
            {
                //если мы не в режиме график бида/аска, то убираем нагрузку, но погрешность здесь может быть
                if (PointsType != DataPointsEnum.BidAskClosePrice)
                {
                    UnSubscribe2(IdFi.ToString(), DataPointsEnum.BidAskClosePrice, series as IAcAggregatedSeries, false);
                }
            }
        }

        protected virtual void DrawWaterMark(IGraphics canvas)
        {
        }

        /// <summary>
        /// Copies the global `DrawLines` setting into the engine before every draw, then
        /// recalculates composite slave series.
        /// </summary>
        protected virtual void ChartEngine_OnChartPreparedBegin(IGraphics canvas, long from, long to, ref bool crc)
        {
            try
            {
                _chartEngine.DrawLines = ChartManager.Instance.DrawLines;

                if (PointsType != DataPointsEnum.VolumeProfile)
                {
                    // Composite slaves are collected first and recalculated after the walk over
                    // MasterSeries ends. The walk is skipped in volume profile mode.
                    var SlaveRecalculations = new List<ciComposite>();
                    foreach (var v in MasterSeries)
                    {
                        foreach (var aseries in v.Value)
                        {
                            foreach (var slave in aseries.ListOfSlaveSeries)
                            {
                                if (slave is ciComposite)
                                    SlaveRecalculations.Add((ciComposite)slave);
                            }
                        }
                    }
                    // A composite listed under several masters is recalculated once for each
                    // listing.
                    foreach (var ser in SlaveRecalculations)
                    {
                        ser.Recalculate();
                    }
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ChartEngine_OnChartPreparedBegin exception", e);
            }
        }

        private void _chartEngine_OnAxesPrepared(IGraphics canvas, long from, long to, ref bool crc)
        {
            // Runs after the axes are prepared, so the profile can still widen the axis range
            // before drawing; `crc` is passed on so the profile code can clear it.
            PrepareDrawProfileVolume(canvas, from, to, ref crc);
        }

        private void ChartEngine_OnChartPreparedEnd(IGraphics canvas, long from, long to, ref bool crc)
        {
            try
            {
                // Painting is kept apart from `PrepareDrawProfileVolume`, which has already filled
                // `ProfileValue`.
                DrawProfileVolume(canvas, from, to);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ChartEngine_OnChartPreparedEnd exception", e);
            }
        }

        public void PrepareDrawProfileVolume(IGraphics canvas, long from, long to, ref bool crc)
        {
            // выберем все графики, заказавшие профиль объема
            if (PointsType != DataPointsEnum.VolumeProfile)
            {
                // The dictionary keeps each series once; a series listed under several keys keeps
                // the first key.
                Dictionary<AdSeries, int> advertisePV = new Dictionary<AdSeries, int>();
                foreach (var v in MasterSeries)
                {
                    foreach (var aseries in v.Value)
                        if (aseries.BuildProfile && !advertisePV.ContainsKey(aseries))
                            advertisePV.Add(aseries, v.Key);
                }
                foreach (KeyValuePair<AdSeries, int> pair in advertisePV)
                {
                    IAcSeries series;
                    if (_chartEngine.Series.TryGetValue(pair.Key.SystemId, out series))
                    {
                        // A profile is rebuilt only when `crc` is set or none exists yet. Once one
                        // is rebuilt, `crc` is cleared, so later series in the same pass rebuild
                        // only if they have no profile.
                        if (crc || series.ProfileValue == null)
                        {
                            //legacy: перестраиваем профили только один раз, потом будем просто масштабировать
                            bool loadData = false;
                            int count = -1;
                            var t = Aggregator.GetPoints4Interval(pair.Value, Period, DataPointsEnum.VolumeProfile, from, to, true, ref loadData, HistoryCount, "PrepareDrawProfileVolume", out count, true);
                            // A null list or a single point clears the profile and leaves the axis
                            // unchanged.
                            if (t != null && t.Count > 1)
                            {
                                int grouping = pair.Key.VolumeProfile.Grouping;
                                // Grouping is recalculated from the current axis range unless
                                // `GroupingWasEdited` is set, and the result is stored back on the
                                // definition.
                                if (!pair.Key.VolumeProfile.GroupingWasEdited)
                                    CalculateGrouping(t, series.Axis, series.StepPrice, 11, ref grouping, pair.Key.Factor.AsDouble);
                                pair.Key.VolumeProfile.Grouping = grouping;
                                double step = series.StepPrice;
                                series.ProfileValue = null;
                                foreach (var point in t)
                                {
                                    // Points outside [from, to] are skipped, and the `break`
                                    // relies on the list being in ascending time order. The
                                    // profile entity starts at the first in-range point's time.
                                    if (point.DateTime < DataPoint.DateTimeFromSeconds(from))
                                        continue;
                                    if (point.DateTime > DataPoint.DateTimeFromSeconds(to))
                                        break;
                                    if (series.ProfileValue == null)
                                        series.ProfileValue = new MpvDataPointEntity(point.DateTime);
                                    series.ProfileValue.AddDataPoint(point, 1, grouping, step, pair.Key.Factor.AsDouble);
                                }
                            }
                            else
                                series.ProfileValue = null;
                            crc = false;
                        }
                        if (series.ProfileValue != null)
                        {
                            // The profile's high and low are added to the axis so the whole
                            // profile fits the visible range.
                            series.Axis.AddPoint(series.ProfileValue.HighPrice, false, series, 1);
                            series.Axis.AddPoint(series.ProfileValue.LowPrice, false, series, 1);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// `ppcell` is the number of profile cells that fit in the panel height. Grouping is the
        /// number of price steps per cell, with a minimum of 1. For example, a 10.0 price range,
        /// 220 px height, barWidth 11 and step 0.01 give ppcell 20 and grouping round(10 / (20 ×
        /// 0.01)) = 50.
        /// </summary>
        private bool CalculateGrouping(LinkedList<SELRABEX.Common.DataStructures.DataPoint> list, IAcValueAxis axis, double step, int barWidth, ref int grouping, double factor)
        {
            double fMin = axis.FMin;
            double fMax = axis.FMax;
            double ppcell = (double)axis.Panel.Area.Height / barWidth;

            grouping = (int)Math.Round((fMax - fMin) / (ppcell * step));
            if (grouping < 1)
                grouping = 1;
            return true;
        }

        /// <summary>
        /// Draws only after scrolling has finished, and only series whose profile has volumes. When
        /// a panel is maximized, only series on that panel are drawn. `BarWidth` is a percentage,
        /// so 30 becomes 0.3 of the width.
        /// </summary>
        public void DrawProfileVolume(IGraphics canvas, long from, long to)
        {
            // выберем все графики, заказавшие профиль объема
            if (PointsType != DataPointsEnum.VolumeProfile)
            {
                Dictionary<AdSeries, int> advertisePV = new Dictionary<AdSeries, int>();
                foreach (var v in MasterSeries)
                {
                    foreach (var aseries in v.Value)
                        if (aseries.BuildProfile && !advertisePV.ContainsKey(aseries))
                            advertisePV.Add(aseries, v.Key);
                }
                if (ScrollingFinished)
                {
                    foreach (KeyValuePair<AdSeries, int> pair in advertisePV)
                    {
                        IAcSeries series = null;
                        if (_chartEngine.Series.TryGetValue(pair.Key.SystemId, out series))
                        {
                            if (series.ProfileValue != null && series.ProfileValue.AllVolumes.Count > 0)
                            {
                                if (_chartEngine.MaximizedPanel == null || _chartEngine.MaximizedPanel == series.Panel)
                                    _chartEngine.DrawProfileInBackground(canvas, series, pair.Key.VolumeProfile.BarWidth.Value / 100.0, pair.Key.VolumeProfile.ShowPriceForMaxVolume);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Reloads data only when the day count shrinks; otherwise it just stores the new count.
        /// `IsOnline` is held false while points are gathered and restored at the end.
        /// </summary>
        public void SetDaysCount(int count, bool request, bool apply, bool stretch, bool load)
        {
            bool reduce = DaysCount > count;

            daysCount = count;
            if (reduce)
            {
                var wasOnline = IsOnline;
                int len = 0;
                int index2 = 0;
                long xAxisStart = -1;
                long xAxisEnd = -1;
                // The fourth argument receives `len`, which sizes the point request below.
                _chartEngine.GetVisibleInterval(ref xAxisStart, ref xAxisEnd, ref index2, ref len);

                DateTime firstBarInRealTime = DateTime.MaxValue;
                // When the chart was not online, history requests are anchored at the right edge
                // of the visible range instead of `DateTime.MaxValue`.
                if (xAxisEnd > -1 && !wasOnline)
                    firstBarInRealTime = SELRABEX.Common.DataStructures.DataPoint.DateTimeFromSeconds(xAxisEnd);

                IsOnline = false;
                var dicOfPoints = new Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>>();
                foreach (var v in MasterSeries)
                {
                    foreach (var series in v.Value)
                    {
                        // Each series asks for points of its own data kind, twice (len +
                        // HistoryCount); with len 100 and HistoryCount 50 that is 300.
                        LinkedList<DataPoint> all = Aggregator.GetPoints4Period(this, v.Key, Period, (DataPointsEnum)(sbyte)series.dataKind, (len + HistoryCount) * 2, DaysCount, true, "SetDaysCount");

                        Dictionary<DataPointsEnum, LinkedList<DataPoint>> dic = null;
                        series.lastTime = new DateTime(1900, 1, 1);
                        if (all != null && all.Count > 0)
                        {
                            // `count` is reused for the number of days back from the first loaded
                            // point. If both the point count and the day span fall short, history
                            // is requested, when `request` allows, instead of applying the points.
                            count = Aggregator.CountDaysFromLast(v.Key, Period, PointsType, all.First.Value.DateTime, 1);
                            if (all.Count < (len + HistoryCount) * 2 && count < DaysCount)
                            {
                                if (request)
                                {
                                    ChartManager.Instance.HistoryRequestByDays(v.Key, this, firstBarInRealTime, Aggregator.DaysFromBase4Period(PointsType, Period), 0, _chartEngine.ConstantCount, 0, true, -1, series, false);
                                }
                            }
                            else
                            {
                                // Points are grouped by instrument key and data kind. A later
                                // series with the same key and kind replaces the earlier list.
                                if (!dicOfPoints.TryGetValue(v.Key, out dic))
                                {
                                    dic = new Dictionary<DataPointsEnum, LinkedList<DataPoint>>();
                                    dicOfPoints.Add(v.Key, dic);
                                }
                                if (!dic.ContainsKey((DataPointsEnum)(sbyte)series.dataKind))
                                {
                                    dic.Add((DataPointsEnum)(sbyte)series.dataKind, all);
                                }
                                else
                                {
                                    dic[(DataPointsEnum)(sbyte)series.dataKind] = all;
                                }
                            }
                        }
                        else if (request)
                        {
                            ChartManager.Instance.HistoryRequestByDays(v.Key, this, firstBarInRealTime, Aggregator.DaysFromBase4Period(PointsType, Period), 0, _chartEngine.ConstantCount, 0, stretch, -1, series, false);
                        }
                    }
                }

                // When the chart was not online, cached points are dropped by swapping in a new
                // list while holding the lock on the old one.
                if (!wasOnline) //что то загружаем
                {
                    lock (CachedPoints)
                    {
                        CachedPoints = new List<CachedPoint>();
                    }
                }

                // Points are applied only when at least one set was complete and both `apply` and
                // `load` are set; `&` evaluates all three operands.
                if (dicOfPoints.Count > 0 & apply & load)
                {
                    ApplyPoints(dicOfPoints, false, true, false, -1, "a600", CandleStep);
                }
                IsOnline = wasOnline;
            }
        }

        /// <summary>
        /// Only `ChartDaysCount` is handled, and other actions return the text unchanged. A valid
        /// number is applied with request, apply, stretch and load all on. Text that does not parse
        /// returns the current day count so the toolbar shows it again.
        /// </summary>
        public override string ToolBarItemEdited(ToolBarActionAndData action, string Value)
        {
            var ret = Value;
            switch (action.Action)
            {
                case ToolBarAction.ChartDaysCount:
                    {
                        int c = -1;
                        if (int.TryParse(Value, out c))
                        {
                            SetDaysCount(c, true, true, true, true);
                        }
                        else
                        {
                            ret = DaysCount.ToString();
                        }
                        break;
                    }
            }
            return ret;
        }
    }
}
