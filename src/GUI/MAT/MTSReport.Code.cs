/*
 * Shows one robot's report across tabs. SetupSources stores the report, parameters, driver and an
 * optional progress, clears the summary and only marks the window stale. The figures are loaded
 * later by TryToRefresh or an explicit UpdateData, which reads them under the report's
 * UpdateLocker into the bound lists, the one-row summary table and complexGrid. While a progress
 * is set, a half-second UI timer copies its values to the progress tab. When the test stops, the
 * timer hides that tab and reloads everything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;

using SELRABEX.Common.Helpers;
using MTS;

namespace GUI.MAT
{
    /// <summary>
    /// Отчёт робота (FormType.MTSReport), the code part of the designer file: the summary (report
    /// figures, equity chart and the table of all / profitable / losing trades), the trades, the
    /// signals, the parameters, the source code and the global variables of one robot, read from
    /// its IWorkerReport when ReportsManager marks the report for refresh. While the robot is
    /// tested, the progress page shows the test's progress.
    /// </summary>
    public partial class MTSReport
    {
        /// <summary>
        /// Used only to export this window through SaveReport.
        /// </summary>
        private readonly IReportsManager reportsManager;
        /// <summary>
        /// Bound to TradesGrid and SignalsGrid in the constructor. UpdateData fills them, and
        /// empties them first only when clearTrades is set.
        /// </summary>
        private readonly TradeBindingList trades = new TradeBindingList();
        private readonly SignalBindingList signals = new SignalBindingList();
        /// <summary>
        /// Its columns are copied from gridViewTradesSummary's FieldNames in the constructor, and
        /// ShowSummary writes into its single row by name.
        /// </summary>
        private readonly DataTable tradesSummary = new DataTable("TradesSummary");
        private IWorkerReport workerReport;
        private IParametersOfMTS mtsParams;
        private IMTSDriver driver;
        private IProgress progress;
        /// <summary>
        /// Marked volatile, so a MarkForRefresh on one thread is seen by TryToRefresh on another
        /// without a lock.
        /// </summary>
        private volatile bool needRefresh;
        /// <summary>
        /// A Windows Forms timer, so ShowProgress runs on the UI thread every 500 ms while the
        /// timer is started.
        /// </summary>
        private readonly Timer progressTimer = new Timer { Interval = 500 };

        public MTSReport(BaseForm parent, IReportsManager reportsManager)
            : base(parent)
        {
            this.reportsManager = reportsManager;
            InitializeComponent();
            // The grid that the inherited CopyToClipboard works on. CopyGrid swaps it briefly for
            // SignalsGrid.
            GridControl = TradesGrid;
            Type = FormType.MTSReport;
            TradesGrid.DataSource = trades;
            SignalsGrid.DataSource = signals;
            foreach (DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn column in gridViewTradesSummary.Columns)
                tradesSummary.Columns.Add(column.FieldName, typeof(string));
            // The table's only row, added here. ShowSummary and ClearSummary both index Rows[0].
            tradesSummary.Rows.Add(tradesSummary.NewRow());
            GridTradesSummary.DataSource = tradesSummary;
            // ShowSummary adds its equity points under this series name.
            complexGrid.AddSeries("Equity");
            // The progress page stays hidden until SetupSources receives a progress object.
            MainTabs.TabPages.Remove(_progressTabPage);
            progressTimer.Tick += (s, e) => ShowProgress();
            Disposed += (s, e) => progressTimer.Dispose();
            // Редактировать...: a working robot's settings, from the report's menu.
            bbiRobotEdit.ItemClick += (s, e) => EditRobot();
            // The menu item's visibility is decided again on every popup. It is shown only when
            // GetWorkingRobot finds a live robot.
            BeforePopup += (s, e) => bbiRobotEdit.Visibility = GetWorkingRobot() != null ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
        }

        private MTSWorker GetWorkingRobot()
        {
            var worker = workerReport as MTSWorker;
            // Test runs and reports that aren't an MTSWorker give null. Otherwise the robot is
            // looked up again by MTSID, so the result can be a different object from workerReport.
            return worker == null || worker.IsTest ? null : MTSManager.Instance.GetMTS(worker.MTSID);
        }

        /// <summary>
        /// The robot's settings in the robot wizard; the changes are saved and shown.
        /// </summary>
        private void EditRobot()
        {
            var worker = GetWorkingRobot();
            if (worker == null || BaseForm == null)
                return;
            // The wizard is disposed when the using block ends, before anything is saved. A result
            // other than OK returns without saving.
            using (var properties = new StrategyProperties(new StartPositionCounter(new PositionDataAccess())))
            {
                if (properties.RunChange(BaseForm, worker) != DialogResult.OK)
                    return;
            }
            // Saving runs only after OK. The window then shows the stored mtsParams again, the
            // caption and lists rebuilt with clearTrades set, so no stale rows stay.
            var saver = MtsObjectsFactory.Instance.GetWorkerSaver();
            saver.UpdateWorker(worker);
            saver.UpdateWorkerLimitParameters(worker);
            saver.UpdateWorkerReportType(worker);
            ParametersWindow.SetMTS(mtsParams, workerReport, true);
            UpdateCaption();
            UpdateData(true);
        }

        #region IMTSReport

        /// <summary>
        /// Stays -1 until SetupSources runs. ProcessFormMessage compares against it to decide
        /// whether a chosen robot is new.
        /// </summary>
        public int MTSID { get; set; } = -1;

        /// <summary>
        /// With checkTheSame set, the call is skipped only when both the ID and the very same
        /// report object match. Any other call replaces all stored sources. No data is read here;
        /// MarkForRefresh only flags the window for the next TryToRefresh.
        /// </summary>
        public void SetupSources(int mtsID, IWorkerReport workerReport, IParametersOfMTS mtsParams, IMTSDriver driver, IProgress progress, bool checkTheSame = false)
        {
            // The same robot again leaves the window as it is.
            if (checkTheSame && mtsID == MTSID && ReferenceEquals(workerReport, this.workerReport))
                return;
            MTSID = mtsID;
            this.workerReport = workerReport;
            this.mtsParams = mtsParams;
            this.driver = driver;
            this.progress = progress;
            ParametersWindow.BaseForm = BaseForm;
            // A null mtsParams leaves whatever ParametersWindow showed before.
            if (mtsParams != null)
                ParametersWindow.SetMTS(mtsParams, workerReport, true);
            ClearSummary();
            // The tab is added and the timer started only when the tab isn't already shown. The
            // tab is put first and selected, so the test's progress is what the user sees.
            if (progress != null && !MainTabs.TabPages.Contains(_progressTabPage))
            {
                MainTabs.TabPages.Insert(0, _progressTabPage);
                MainTabs.SelectedTabPage = _progressTabPage;
                progressTimer.Start();
            }
            UpdateCaption();
            MarkForRefresh();
        }

        public IWorkerReport GetWorkerReport()
        {
            return workerReport;
        }

        public void MarkForRefresh()
        {
            needRefresh = true;
        }

        public void TryToRefresh()
        {
            if (needRefresh)
                DoActualRefresh();
        }

        public void DoActualRefresh()
        {
            // The flag is cleared before the update, so a mark set while UpdateData runs causes
            // another refresh on the next TryToRefresh.
            needRefresh = false;
            UpdateData(false);
        }

        public void UpdateCaption()
        {
            // Nothing changes without a host form and a report. The pseudonym is used instead of
            // the strategy name when it isn't empty, and a missing security leaves the last part
            // empty.
            if (BaseForm != null && workerReport != null)
                BaseForm.Text = string.Format("{0}: {1} {2}", ProjectResources.MTSReportCaption,
                                              string.IsNullOrEmpty(workerReport.StrategyPseudonym) ? workerReport.StrategyName : workerReport.StrategyPseudonym,
                                              workerReport.TradingSecurity == null ? "" : workerReport.TradingSecurity.SymbolObject);
        }

        /// <summary>
        /// Reads the robot's trades, signals and report figures again. With clearTrades the lists
        /// are built anew; with stopProgress the progress page goes away.
        /// </summary>
        public bool UpdateData(bool clearTrades, bool stopProgress = false)
        {
            // Done before the null check, so the progress page goes away even when there is no
            // report.
            if (stopProgress)
                HideProgress();
            if (workerReport == null)
                return false;
            try
            {
                // Trades, signals and the summary are all read while holding the report's
                // UpdateLocker, so they come from one state for any code that takes the same lock.
                lock (workerReport.UpdateLocker)
                {
                    if (clearTrades)
                    {
                        trades.Clear();
                        signals.Clear();
                    }
                    // Trades go in by ascending ID, the same order ShowSummary uses for the period
                    // and the equity curve.
                    foreach (var trade in workerReport.GetTrades().Values.OrderBy(t => t.ID))
                        trades.Append(trade);
                    var signalPoints = new List<SignalPoint>();
                    workerReport.GetSignals(signalPoints, DateTime.MinValue);
                    foreach (var signal in signalPoints)
                        signals.Append(signal);
                    var worker = workerReport as MTSWorker;
                    // Source code, global variables and the summary are filled only for MTSWorker
                    // reports. Other reports get trades and signals only.
                    if (worker != null)
                    {
                        meSource.Text = worker.GetSourceCode();
                        // Global variables are shown as name and value text pairs, rebuilt on each
                        // update.
                        gridControlGlobalVars.DataSource = worker.GetGlobalVars().Select(v => new KeyValuePair<string, string>(v.Name, v.ValueStr)).ToList();
                        ShowSummary(worker.CurrentReport);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as false. The lists may already hold part of
                // the new data by then.
                LogFileManager.AddError("MTSReport.UpdateData", ex, "error");
                return false;
            }
        }

        public void ClearSummary(bool clearSourceCode = true)
        {
            complexGrid.ClearFields();
            complexGrid.ClearSeries();
            // Columns whose name starts with Label hold captions and keep them; every value column
            // is blanked.
            foreach (DataColumn column in tradesSummary.Columns)
                if (!column.ColumnName.StartsWith("Label"))
                    tradesSummary.Rows[0][column] = "";
            if (clearSourceCode)
                meSource.Text = "";
        }

        public void CloseForm()
        {
            BaseForm?.Close();
        }

        public Form OwnerForm
        {
            get { return BaseForm; }
        }

        #endregion

        /// <summary>
        /// The report figures, the equity curve and the table of all, profitable and losing trades.
        /// </summary>
        private void ShowSummary(BuildReportResult report)
        {
            // A missing report or draft leaves the previous figures in place.
            var draft = report?.ReportDraft;
            if (draft == null)
                return;
            // Every figure uses N2 with Signal4Report.Culture, so its separators follow that
            // culture, not the user's.
            complexGrid.SetField("ProfitLoss", draft.sumPL.ToString("N2", Signal4Report.Culture));
            complexGrid.SetField("ProfitLossPercent", draft.yieldPercent.ToString("N2", Signal4Report.Culture) + " %");
            complexGrid.SetField("DrawDown", draft.maxDD.ToString("N2", Signal4Report.Culture));
            complexGrid.SetField("DrawDownPercent", draft.maxDDpercent.ToString("N2", Signal4Report.Culture) + " %");
            complexGrid.SetField("Maximum", draft.maxEquity.ToString("N2", Signal4Report.Culture));
            complexGrid.SetField("Minimum", draft.minEquity.ToString("N2", Signal4Report.Culture));
            complexGrid.SetField("ProfitFactor", draft.profitFactor.ToString("N2", Signal4Report.Culture));
            complexGrid.SetField("RecoveryFactor", draft.recoveryFactor.ToString("N2", Signal4Report.Culture));
            complexGrid.SetField("Profitness", draft.profitness.ToString("N2", Signal4Report.Culture));
            // ID order decides the period: PeriodFrom is the first trade's entry and PeriodTo the
            // last trade's exit, not the earliest and latest times.
            var tradeList = report.Trades.Values.OrderBy(t => t.ID).ToList();
            if (tradeList.Count > 0)
            {
                complexGrid.SetField("PeriodFrom", tradeList[0].enterTime.ToString("dd.MM.yyyy"));
                complexGrid.SetField("PeriodTo", tradeList[tradeList.Count - 1].exitTime.ToString("dd.MM.yyyy"));
                // Counts whole days, cut down: an exit 9 days and 20 hours after the entry gives
                // 9.
                complexGrid.SetField("DaysCount", ((int)(tradeList[tradeList.Count - 1].exitTime - tradeList[0].enterTime).TotalDays).ToString());
            }
            complexGrid.SetField("RecoveryTime", draft.maxEquityDays.ToString());
            complexGrid.ClearSeries();
            foreach (var trade in tradeList)
                complexGrid.AddPoint("Equity", trade.ID, trade.Equity);
            complexGrid.SetReportIndexes(report.OptimizationResults);
            complexGrid.Refresh();

            var row = tradesSummary.Rows[0];
            // Each pass fills the All, Profit or Loss cells of the single summary row. Each key is
            // the part name plus a suffix, such as ProfitQty.
            foreach (var part in new[] { "All", "Profit", "Loss" })
            {
                var direction = part == "All" ? ReportTradesDirections.All : part == "Profit" ? ReportTradesDirections.Profit : ReportTradesDirections.Loss;
                int count = draft.getTradesCount(direction);
                row[part + "SPL"] = draft.getSPL(direction).ToString("N2", Signal4Report.Culture);
                row[part + "Qty"] = count.ToString();
                // Gives the share of all trades: 3 of 12 gives 25.00. With no trades it is 0, with
                // no division by zero.
                row[part + "Percent"] = (tradeList.Count == 0 ? 0 : 100.0 * count / tradeList.Count).ToString("N2", Signal4Report.Culture);
                // The averages divide by this part's count and give 0 when the count is 0.
                row[part + "Average"] = (count == 0 ? 0 : draft.getSPL(direction) / count).ToString("N2", Signal4Report.Culture);
                row[part + "AveragePercent"] = (count == 0 ? 0 : draft.getPercentSPL(direction) / count).ToString("N2", Signal4Report.Culture);
                row[part + "Maximum"] = draft.getMaxSPL(direction).ToString("N2", Signal4Report.Culture);
                row[part + "MaximumPercent"] = draft.getPercentMaxSPL(direction).ToString("N2", Signal4Report.Culture);
                row[part + "MaxSequence"] = draft.getMaxSequence(direction).ToString();
                // Bars a trade of this kind stays open, on the robot's timeframe.
                var kind = tradeList.Where(t => direction == ReportTradesDirections.All || (direction == ReportTradesDirections.Profit) == (t.ProfitLoss > 0)).ToList();
                // Loss takes trades with a ProfitLoss of 0 or below, since a trade counts as
                // Profit only above 0. The floor of 1 avoids dividing by 0. A trade open 3600
                // seconds with a WorkingTimeframe of 300 gives 3600 / 300 = 12.0.
                int timeframe = Math.Max(1, workerReport.WorkingTimeframe);
                row[part + "AverageSequence"] = (kind.Count == 0 ? 0 : kind.Average(t => (t.exitTime - t.enterTime).TotalSeconds / timeframe)).ToString("N1", Signal4Report.Culture);
            }
            // Label columns are filled last with their grid captions, so the row carries its own
            // headings.
            foreach (DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn column in gridViewTradesSummary.Columns)
                if (column.FieldName.StartsWith("Label"))
                    row[column.FieldName] = column.Caption;
        }

        #region Progress

        private void ShowProgress()
        {
            if (progress == null)
                return;
            _progressBar.Properties.Minimum = progress.MinValue;
            // The bar always gets a range of at least 1: a min of 0 and a max of 0 become 0 to 1.
            _progressBar.Properties.Maximum = Math.Max(progress.MinValue + 1, progress.MaxValue);
            _progressBar.Position = progress.Value;
            // When the test stops, the page closes and the lists are rebuilt from scratch.
            if (progress.State == ProgressState.Stop)
            {
                HideProgress();
                UpdateData(true);
            }
        }

        private void HideProgress()
        {
            progressTimer.Stop();
            // Clearing progress makes ShowProgress return at once and stops
            // _progressBar_CustomDisplayText from setting the text.
            progress = null;
            if (MainTabs.TabPages.Contains(_progressTabPage))
                MainTabs.TabPages.Remove(_progressTabPage);
            // The summary tab is selected even when the progress tab was already gone.
            MainTabs.SelectedTabPage = PageSummary;
        }

        private void _progressBar_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (progress != null)
                e.DisplayText = progress.ProgressText;
        }

        private void _cancelProgressButton_Click(object sender, EventArgs e)
        {
            // Cancelling doesn't reload anything; the lists keep what the last refresh read.
            if (driver != null)
                driver.CancelTesting();
            HideProgress();
        }

        #endregion

        #region Grids

        private void gridViewInner_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            // Results are drawn in the profit or loss colour of their sign.
            if (e.Column == ProfitLoss || e.Column == ProfitLossPercent)
            {
                var trade = gridViewInner.GetRow(e.RowHandle) as Signal4Report;
                // A zero result keeps the grid's default colour, and rows that aren't a
                // Signal4Report are skipped.
                if (trade != null && trade.ProfitLoss != 0)
                    e.Appearance.ForeColor = trade.ProfitLoss > 0 ? MainProfitColor : MainLossColor;
            }
        }

        private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (e.Column == OperationResult)
            {
                var signal = gridView.GetRow(e.RowHandle) as SignalPoint;
                double result;
                // The cell text is parsed with the current culture. A value that doesn't parse, or
                // a 0, keeps the default colour.
                if (signal != null && double.TryParse(Convert.ToString(e.CellValue), out result) && result != 0)
                    e.Appearance.ForeColor = result > 0 ? MainProfitColor : MainLossColor;
            }
        }

        /// <summary>
        /// Signals sort by the signal's time, not by the text of the time column.
        /// </summary>
        private void gridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Row indexes point into signals, the grid's data source. An index out of range, or
            // any other column, falls back to the grid's own sort.
            if (e.Column != SignalTime || e.ListSourceRowIndex1 >= signals.Count || e.ListSourceRowIndex2 >= signals.Count)
                return;
            e.Result = signals[e.ListSourceRowIndex1].DateTime.CompareTo(signals[e.ListSourceRowIndex2].DateTime);
            e.Handled = true;
        }

        private void TradesGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
                CopyGrid(TradesGrid);
        }

        private void SignalsGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
                CopyGrid(SignalsGrid);
        }

        private void CopyGrid(ADGridControl grid)
        {
            // CopyToClipboard works on GridControl, so GridControl is pointed at the grid to copy
            // and set back to TradesGrid afterwards.
            GridControl = grid;
            CopyToClipboard();
            GridControl = TradesGrid;
        }

        private void barButtonItemExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Nothing is exported until a report has been set.
            if (workerReport != null)
                reportsManager.SaveReport(this);
        }

        #endregion

        public void ProcessFormMessage(SelectedRobotMessage message)
        {
            // A robot chosen in a linked window opens in this report.
            if (message.MTSWorker != null && message.MTSWorker.MTSID != MTSID)
            {
                // The same MTSWorker serves as report, parameters and driver, with no progress.
                // UpdateData(true) loads it at once. The flag SetupSources left also makes the
                // next TryToRefresh read it again with clearTrades off.
                SetupSources(message.MTSWorker.MTSID, message.MTSWorker, message.MTSWorker, message.MTSWorker, null);
                UpdateData(true);
            }
        }

        /// <summary>
        /// These are the window's controls. The draw and sort handlers refer to ProfitLoss,
        /// ProfitLossPercent, OperationResult and SignalTime by field. The progress code uses
        /// _progressTabPage, PageSummary and MainTabs.
        /// </summary>
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ActionID;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand BandAllTrades;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand BandTrades;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand BandWithLoss;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand BandWithProfit;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn CurrentPosition;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EnterAction;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EnterComission;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EnterPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EnterTime;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EnterTradeID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExitAction;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExitComission;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExitPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExitTime;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExitTradeID;
        private GUI.ADGridControl GridTradesSummary;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn MTS;
        private DevExpress.XtraTab.XtraTabControl MainTabs;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn NameMarketBoard;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OperationExecuted;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OperationPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OperationResult;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OperationSize;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OrderPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OrderTypeName;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn PSID;
        private DevExpress.XtraTab.XtraTabPage PageParameters;
        private DevExpress.XtraTab.XtraTabPage PageSignals;
        private DevExpress.XtraTab.XtraTabPage PageSummary;
        private DevExpress.XtraTab.XtraTabPage PageTrades;
        private GUI.MAT.MTSParameters ParametersWindow;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Portfolio;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ProfitLoss;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ProfitLossPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn RepoCommission;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Signal;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SignalID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SignalPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SignalTime;
        private GUI.ADGridControl SignalsGrid;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn StrategyID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn StrategyName;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SymbolObject;
        private GUI.ADGridControl TradesGrid;
        private DevExpress.XtraEditors.SimpleButton _cancelProgressButton;
        private DevExpress.XtraEditors.ProgressBarControl _progressBar;
        private DevExpress.XtraTab.XtraTabPage _progressTabPage;
        /// <summary>
        /// These are the summary grid's columns, and their FieldNames become the tradesSummary
        /// columns. ShowSummary writes keys like AllSPL or LossMaxSequence, so a FieldName that
        /// doesn't match makes that write throw. FieldNames starting with Label get the column
        /// caption instead.
        /// </summary>
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allAverage;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allAveragePercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allAverageSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allMaxSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allMaximum;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allMaximumPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allQty;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn allSPL;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand bandTradeID;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn bandedGridColumn3;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private GUI.MAT.ComplexGrid complexGrid;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbAction;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbComission;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbDate;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbEnterPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbExitDate;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbOrder;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbParameters;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbProfitLoss;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbProfitLossP;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbQuantity;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbRepo;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbResult;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbSignal;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbSignalID;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbSize;
        private DevExpress.XtraGrid.Columns.GridColumn gcGlobalVarName;
        private DevExpress.XtraGrid.Columns.GridColumn gcGlobalVarVal;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand2;
        private DevExpress.XtraGrid.GridControl gridControlGlobalVars;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewGlobalVars;
        private GUI.ADGridView gridViewInner;
        private GUI.ADGridView gridViewTradesSummary;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelAverage;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelAveragePercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelAverageSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelMaxSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelMaximum;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelMaximumPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelQty;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn labelSPL;
        private DevExpress.XtraEditors.LabelControl labelTesting;
        private DevExpress.XtraEditors.LabelControl labelWaitForTesting;
        private System.Windows.Forms.TableLayoutPanel layoutOfProgessPage;
        private System.Windows.Forms.TableLayoutPanel layoutOfProgress;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossAverage;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossAveragePercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossAverageSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossMaxSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossMaximum;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossMaximumPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossQty;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn lossSPL;
        private DevExpress.XtraEditors.MemoEdit meSource;
        private DevExpress.XtraTab.XtraTabPage pageCode;
        private DevExpress.XtraTab.XtraTabPage pageGlobalVars;
        private DevExpress.XtraEditors.PanelControl panelSummary;
        private DevExpress.XtraBars.PopupMenu popupMenuExport;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitAverage;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitAveragePercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitAverageSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitMaxSequence;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitMaximum;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitMaximumPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitQty;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn profitSPL;
        private DevExpress.XtraEditors.Repository.RepositoryItemRichTextEdit repositoryItemRichTextEdit3;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn signalsActionName;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn signalsOperationSize;
        private DevExpress.XtraTab.XtraTabPage tpResults;
        private DevExpress.XtraTab.XtraTabPage tpTrades;
    }
}
