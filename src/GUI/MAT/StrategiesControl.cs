/*
 * Keeps a DataTable keyed by MTSID in step with MTSManager's robot list and shows it in a
 * read-only grid. UpdateData is the single refresh path: the constructor, a one-second timer and
 * the manager's added and killed events all call it, the events through ScreenGrid.OnUi. The
 * grid's CustomRowFilter decides row visibility from HiddenStates, which the filter panel's flags
 * change through SetFilter and read through GetFilter. Grid commands look up the focused row's
 * MTSID in MTSManager to show a report, edit a robot or remove it. Disposed undoes the timer and
 * every outside subscription.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using SELRABEX.Common.Helpers;
using Core.Extensions;
using Core.Helpers;
using GUI.Controls;
using MTS;
using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// Диспетчер роботов: the robots MTSManager holds, one row each, with their state, position and
    /// result. A panel of state flags (StrategyFilteredByState) hides robots by state; the values
    /// are read again every second, and rows follow robots added and removed.
    /// </summary>
    public class StrategiesControl : ADControl
    {
        /// <summary>
        /// Keyed by MTSID, so UpdateData can find each robot's row with Rows.Find and update it in
        /// place rather than rebuilding the table.
        /// </summary>
        private readonly DataTable dataTable;
        /// <summary>
        /// A Windows Forms timer, so its ticks arrive on the UI thread; the Disposed handler stops
        /// and disposes it.
        /// </summary>
        private readonly Timer refreshTimer;
        private FilterPanel filterPanel;
        internal ADGridControl gridControl;
        /// <summary>
        /// Declared new, so it hides the base member of the same name; code typed as the base class
        /// reads the base member, not this view.
        /// </summary>
        internal new ADGridView gridView;

        /// <summary>
        /// States whose robots are hidden, by name.
        /// </summary>
        [SaveInConfig]
        public List<string> HiddenStates { get; set; } = new List<string>();

        /// <summary>
        /// Order matters: InitializeComponent creates the grid and the filter panel before columns
        /// and flags are added, and the first UpdateData runs only after the table is bound and the
        /// row filter hooked, so the first rows are already filtered.
        /// </summary>
        public StrategiesControl(BaseForm parent)
            : base(parent)
        {
            InitializeComponent();
            GridControl = gridControl;
            Type = FormType.Strategies;

            dataTable = new DataTable("Strategies");
            dataTable.Columns.Add("MTSID", typeof(int));
            dataTable.Columns.Add("StrategyName", typeof(string));
            dataTable.Columns.Add("Account", typeof(string));
            dataTable.Columns.Add("SymbolObject", typeof(string));
            dataTable.Columns.Add("TimeFrame", typeof(string));
            // StateOfWork holds the enum as an int for the row filter; State holds its description
            // text for display and plays no part in filtering.
            dataTable.Columns.Add("StateOfWork", typeof(int));
            dataTable.Columns.Add("State", typeof(string));
            dataTable.Columns.Add("CurrentPosition", typeof(int));
            dataTable.Columns.Add("ProfitLoss", typeof(double));
            dataTable.Columns.Add("VirtualProfitLoss", typeof(double));
            dataTable.Columns.Add("LastSignal", typeof(string));
            dataTable.Columns.Add("StartTime", typeof(DateTime));
            // The primary key lets Rows.Find work and allows only one row per robot.
            dataTable.PrimaryKey = new[] { dataTable.Columns["MTSID"] };
            // MTSID and StateOfWork get no visible column; they serve only lookup and filtering.
            gridView.Columns.AddVisible("StrategyName", "Робот");
            gridView.Columns.AddVisible("Account", "Счёт");
            gridView.Columns.AddVisible("SymbolObject", "Инструмент");
            gridView.Columns.AddVisible("TimeFrame", "Таймфрейм");
            gridView.Columns.AddVisible("State", "Состояние");
            gridView.Columns.AddVisible("CurrentPosition", "Позиция");
            gridView.Columns.AddVisible("ProfitLoss", "Результат");
            gridView.Columns.AddVisible("VirtualProfitLoss", "Тек. результат");
            gridView.Columns.AddVisible("LastSignal", "Последний сигнал");
            gridView.Columns.AddVisible("StartTime", "Запущен");
            gridControl.DataSource = dataTable;
            // With e.Handled set in the handler, the handler's e.Visible decides each row's
            // visibility.
            gridView.CustomRowFilter += gridView_CustomRowFilter;
            gridView.DoubleClick += (s, e) => ShowReport();

            // One flag a state: the enum's other names of a state are left out.
            foreach (WorkingStates state in Enum.GetValues(typeof(WorkingStates)).Cast<WorkingStates>().Distinct())
                filterPanel.AddFlag(new StrategyFilteredByState(this, state, dataTable), true);

            bbiRobotEdit.ItemClick += (s, e) => EditRobot();
            bbiRobotRemove.ItemClick += (s, e) => RemoveRobot();
            // When parent is null, the caption buttons (best fit and position check) are never
            // wired.
            if (parent != null)
                parent.FormCaptionButtonPressed += parent_FormCaptionButtonPressed;

            // One handler serves both events, because any change in the set of robots triggers a
            // full UpdateData.
            MTSManager.Instance.OnWorkerAdded += Instance_OnWorkersChanged;
            MTSManager.Instance.OnWorkerKilled += Instance_OnWorkersChanged;
            // Without this, the manager's events would keep reaching the control after it is
            // disposed.
            Disposed += StrategiesControl_Disposed;

            // Polling every 1000 ms picks up state, position and result changes; the manager
            // events used here report only added and killed robots.
            refreshTimer = new Timer { Interval = 1000 };
            refreshTimer.Tick += (s, e) => UpdateData();
            refreshTimer.Start();
            // Fills the table at once rather than leaving it empty until the first tick.
            UpdateData();
        }

        #region Filter (StrategyFilteredByState)

        /// <summary>
        /// Removing before the conditional Add keeps at most one entry per state. For example,
        /// unchecking a state that is already hidden still leaves a single entry, and checking
        /// removes it. The grid then re-runs the row filter, and the panel refreshes its flags.
        /// </summary>
        public void SetFilter(WorkingStates state, bool check)
        {
            HiddenStates.Remove(state.ToString());
            if (!check)
                HiddenStates.Add(state.ToString());
            gridControl.RefreshDataSource();
            filterPanel.RefreshFilter();
        }

        /// <summary>
        /// True means the state is shown. States are compared by enum name, so an unknown name in a
        /// saved list hides nothing.
        /// </summary>
        public bool GetFilter(WorkingStates state)
        {
            return !HiddenStates.Contains(state.ToString());
        }

        public override void RefreshControlAfterConfig()
        {
            // HiddenStates may have come from the layout: filter the rows and flags again.
            base.RefreshControlAfterConfig();
            gridControl.RefreshDataSource();
            filterPanel.RefreshFilter();
        }

        private void gridView_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // The table is the grid's data source, so ListSourceRow indexes it directly; the int
            // stored by UpdateData is cast back to WorkingStates.
            var row = dataTable.Rows[e.ListSourceRow];
            e.Visible = GetFilter((WorkingStates)(int)row["StateOfWork"]);
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// Brings the table in line with MTSManager's robots: rows of robots gone are removed, the
        /// others updated or added.
        /// </summary>
        public void UpdateData()
        {
            // ids holds the MTSIDs of the current robots, so rows of robots no longer listed can
            // be found in one pass.
            List<MTSWorker> workers = MTSManager.Instance.GetMTSList(null);
            var ids = new HashSet<int>(workers.Select(w => w.MTSID));
            // BeginLoadData suspends notifications, index upkeep and constraints while rows
            // change; the finally block restores them even if a robot throws halfway through.
            dataTable.BeginLoadData();
            try
            {
                // ToList copies the stale rows first, because removing rows from Rows while
                // enumerating it would throw.
                foreach (var row in dataTable.Rows.Cast<DataRow>().Where(r => !ids.Contains((int)r["MTSID"])).ToList())
                    dataTable.Rows.Remove(row);
                foreach (var worker in workers)
                {
                    DataRow row = dataTable.Rows.Find(worker.MTSID);
                    // A new row is filled in completely before Rows.Add, so it enters the table
                    // whole.
                    bool added = row == null;
                    if (added)
                        row = dataTable.NewRow();
                    // A robot restored before the dictionaries came learns its sub-account code and
                    // its instrument once they are there.
                    if (string.IsNullOrEmpty(worker.Account) && worker.IdSubAccount != 0)
                        worker.Account = DataStorageSharedHelper.GetCodeBySubAccountId(worker.IdSubAccount);
                    worker.TradingSecurity?.InitIfNeed();
                    row["MTSID"] = worker.MTSID;
                    // The robot's pseudonym, when set, is shown instead of the strategy item's
                    // name.
                    row["StrategyName"] = string.IsNullOrEmpty(worker.StrategyPseudonym) ? worker.ItemName : worker.StrategyPseudonym;
                    row["Account"] = worker.AccountWithMode;
                    row["SymbolObject"] = worker.SymbolObject;
                    row["TimeFrame"] = worker.GetTimeFrameName();
                    row["StateOfWork"] = (int)worker.StateOfWork;
                    // Display text comes from the enum member's description attribute.
                    row["State"] = worker.StateOfWork.GetDescriptionAttribute().Description;
                    row["CurrentPosition"] = worker.CurrentPosition;
                    // Rounded to two decimals: for example, 1234.5678 is stored as 1234.57.
                    row["ProfitLoss"] = Math.Round(worker.ProfitLoss, 2);
                    row["VirtualProfitLoss"] = Math.Round(worker.VirtualProfitLoss, 2);
                    row["LastSignal"] = worker.LastSignal;
                    // A robot that never started gets DBNull, so its cell is empty rather than
                    // showing a default DateTime.
                    row["StartTime"] = worker.HasNeverStarted ? (object)DBNull.Value : worker.StartTime;
                    if (added)
                        dataTable.Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                // An exception ends this pass, so robots after the failing one keep their old
                // values until the next tick; the error is only logged.
                LogFileManager.AddError("StrategiesControl.UpdateData", ex, "error");
            }
            finally
            {
                dataTable.EndLoadData();
            }
            filterPanel.RefreshFilter();
        }

        /// <summary>
        /// Returns null when no row is focused; otherwise the robot comes from MTSManager by the
        /// row's MTSID, not from the table.
        /// </summary>
        private MTSWorker GetSelectedWorker()
        {
            var row = gridView.GetFocusedDataRow();
            return row == null ? null : MTSManager.Instance.GetMTS((int)row["MTSID"]);
        }

        private void ShowReport()
        {
            var worker = GetSelectedWorker();
            // Showing a report needs the manager's ReportsManager; without one, the double click
            // does nothing.
            if (worker != null && MTSManager.Instance.ReportsManager != null)
                MTSManager.Instance.ReportsManager.AddMTSReport(worker);
        }

        /// <summary>
        /// Редактировать робота: the robot's settings in the robot wizard; the changes are saved.
        /// </summary>
        private void EditRobot()
        {
            var worker = GetSelectedWorker();
            // Test robots are never edited, and neither is anything while the control has no form.
            if (worker == null || worker.IsTest || BaseForm == null)
                return;
            // The properties dialog is disposed after use, and only OK leads to saving.
            using (var properties = new StrategyProperties(new StartPositionCounter(new PositionDataAccess())))
            {
                if (properties.RunChange(BaseForm, worker) == DialogResult.OK)
                {
                    // Three separate writes: the robot itself, its limit parameters and its report
                    // type.
                    var saver = MtsObjectsFactory.Instance.GetWorkerSaver();
                    saver.UpdateWorker(worker);
                    saver.UpdateWorkerLimitParameters(worker);
                    saver.UpdateWorkerReportType(worker);
                }
            }
        }

        private void RemoveRobot()
        {
            var worker = GetSelectedWorker();
            if (worker == null)
                return;
            // The second button (Cancel) is the default, so pressing Enter doesn't delete the
            // robot.
            if (XtraMessageBox.Show(this, string.Format("Вы уверены, что хотите удалить робота {0}?", worker.ItemName), "Внимание",
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                return;
            // The table isn't touched here; the row goes when the next UpdateData no longer finds
            // the robot in the manager's list.
            MTSManager.Instance.KillWorker(worker);
        }

        /// <summary>
        /// Only these two caption actions are offered, and parent_FormCaptionButtonPressed handles
        /// both.
        /// </summary>
        public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            return new List<ToolBarActionAndData> { new ToolBarActionAndData(ToolBarAction.BestFitColumns, null, AdSubMenus.asmUnused), new ToolBarActionAndData(ToolBarAction.CheckIt, null, AdSubMenus.asmUnused) };
        }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new FocusedRowModule(), new MainGridLinesModule(), new MainBackgroundModule(true), new MainFontModule(true, true)), PreferencesItem.Columns };
        }

        private void parent_FormCaptionButtonPressed(ADCaptionButton button)
        {
            if (button.Action.Action == ToolBarAction.BestFitColumns)
                gridView.BestFitColumns();
            // Сверить позиции: the real robots' positions against their sub-accounts'.
            else if (button.Action.Action == ToolBarAction.CheckIt)
                new CheckControls.PositionCheckerForm(new PositionChecker()).Show(BaseForm);
        }

        /// <summary>
        /// OnUi runs UpdateData on the UI thread whichever thread raised the event. The worker
        /// argument is unused because the whole list is read again.
        /// </summary>
        private void Instance_OnWorkersChanged(MTSWorker worker)
        {
            ScreenGrid.OnUi(this, UpdateData);
        }

        /// <summary>
        /// Undoes everything the constructor hooked onto objects outside this control.
        /// </summary>
        private void StrategiesControl_Disposed(object sender, EventArgs e)
        {
            refreshTimer.Stop();
            refreshTimer.Dispose();
            MTSManager.Instance.OnWorkerAdded -= Instance_OnWorkersChanged;
            MTSManager.Instance.OnWorkerKilled -= Instance_OnWorkersChanged;
            if (BaseForm != null)
                BaseForm.FormCaptionButtonPressed -= parent_FormCaptionButtonPressed;
        }

        /// <summary>
        /// The grid is added before the filter panel. Docking handles the last-added control first,
        /// so the panel takes the top 30 pixels and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            gridControl = new ADGridControl();
            gridView = new ADGridView();
            filterPanel = new FilterPanel();
            gridControl.MainView = gridView;
            gridControl.ViewCollection.AddRange(new BaseView[] { gridView });
            gridView.GridControl = gridControl;
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            gridView.OptionsView.ColumnAutoWidth = true;
            gridView.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            gridControl.Dock = DockStyle.Fill;
            filterPanel.Dock = DockStyle.Top;
            filterPanel.Height = 30;
            Controls.Add(gridControl);
            Controls.Add(filterPanel);
            Name = "StrategiesControl";
            Size = new System.Drawing.Size(760, 300);
        }
    }
}
