/*
 * Keeps a read-only grid of ready robots in step with ReadyRobotManager. UpdateData runs once on
 * creation, every three seconds from a timer and whenever the manager reports a full robot. Each
 * time it removes vanished rows, updates existing ones in place and adds new ones. Each row
 * carries its RobotParametersDto in a column the grid does not show; double-click and the popup
 * menu use it to start a test or to copy the robot as JSON. Disposal stops the timer and detaches
 * from the manager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;

using Core;
using Core.Classes;
using MTS.Parameters;

namespace GUI.MAT
{
    /// <summary>
    /// Рейтинг роботов: the ready robots the server offers (ReadyRobotManager), best yield first,
    /// with their instrument, drawdown and deals. A robot can be tested here or copied to the
    /// clipboard as the command the strategy library pastes.
    /// </summary>
    public class ReadyRobotsLibrary : ADControl
    {
        /// <summary>
        /// One row per robot, keyed by Id. The Robot column holds the dto but has no grid column,
        /// so it stays hidden; Id is hidden the same way.
        /// </summary>
        private readonly DataTable dataTable;
        private readonly TestRunner testRunner;
        private readonly Timer refreshTimer;
        internal ADGridControl gridControl;
        internal new ADGridView gridView;

        public ReadyRobotsLibrary(BaseForm parent)
            : base(parent)
        {
            InitializeComponent();
            GridControl = gridControl;
            Type = FormType.ReadyRobotsLibrary;
            testRunner = new TestRunner(parent, () => null);

            dataTable = new DataTable("ReadyRobots");
            dataTable.Columns.Add("Id", typeof(int));
            dataTable.Columns.Add("AlgorithmName", typeof(string));
            dataTable.Columns.Add("TradingInput", typeof(string));
            dataTable.Columns.Add("MarketBoardName", typeof(string));
            dataTable.Columns.Add("Profit", typeof(double));
            dataTable.Columns.Add("MaxDrawDown", typeof(double));
            dataTable.Columns.Add("TorlafenSigma", typeof(double));
            dataTable.Columns.Add("DealsCount", typeof(int));
            dataTable.Columns.Add("Robot", typeof(RobotParametersDto));
            // The primary key is what lets UpdateData find an existing row with Rows.Find.
            dataTable.PrimaryKey = new[] { dataTable.Columns["Id"] };
            gridView.Columns.AddVisible("AlgorithmName", "Робот");
            gridView.Columns.AddVisible("TradingInput", "Инструмент");
            gridView.Columns.AddVisible("MarketBoardName", "Рынок");
            gridView.Columns.AddVisible("Profit", "Доходность, %");
            gridView.Columns.AddVisible("MaxDrawDown", "Макс. просадка");
            gridView.Columns.AddVisible("TorlafenSigma", "Доходность/Риск");
            gridView.Columns.AddVisible("DealsCount", "Сделок");
            gridControl.DataSource = dataTable;
            gridView.DoubleClick += (s, e) => TestRobot();

            ReadyRobotManager.Instance.FullReadyRobotReceived += Instance_FullReadyRobotReceived;
            // The timer refreshes the table every three seconds even when the manager raises no
            // event.
            refreshTimer = new Timer { Interval = 3000 };
            refreshTimer.Tick += (s, e) => UpdateData();
            refreshTimer.Start();
            Disposed += ReadyRobotsLibrary_Disposed;
            UpdateData();
        }

        /// <summary>
        /// Brings the table in line with the manager's robots.
        /// </summary>
        public void UpdateData()
        {
            // Robots marked with the Delete operation count as gone, so their rows are removed
            // like missing ones.
            var robots = ReadyRobotManager.Instance.GetReadyRobots().Where(r => r.Operation != SELRABEX.Common.Helpers.Operation.Delete).ToList();
            var ids = new HashSet<int>(robots.Select(r => r.Id));
            dataTable.BeginLoadData();
            // ToList snapshots the rows so that none are removed from the collection being
            // enumerated. Example: with rows 1, 2, 3 and robots 2, 3, 4, row 1 is removed, rows 2
            // and 3 are updated and row 4 is added.
            foreach (var row in dataTable.Rows.Cast<DataRow>().Where(r => !ids.Contains((int)r["Id"])).ToList())
                dataTable.Rows.Remove(row);
            // The descending yield order only decides where new rows are appended; existing rows
            // keep their position.
            foreach (var robot in robots.OrderByDescending(r => r.YieldPercent))
            {
                var dto = new RobotParametersDto(robot);
                DataRow row = dataTable.Rows.Find(robot.Id);
                bool added = row == null;
                if (added)
                    row = dataTable.NewRow();
                row["Id"] = robot.Id;
                row["AlgorithmName"] = dto.AlgorithmName;
                row["TradingInput"] = dto.TradingInputStr;
                row["MarketBoardName"] = dto.MarketBoardName;
                // Figures are rounded to two decimals for display, so 12.3456 shows as 12.35.
                row["Profit"] = Math.Round(robot.YieldPercent, 2);
                row["MaxDrawDown"] = Math.Round(robot.MaxDrawDown, 2);
                row["TorlafenSigma"] = Math.Round(robot.TorlafenSigma, 2);
                row["DealsCount"] = robot.DealsCount;
                row["Robot"] = dto;
                // A new row is fully filled before it is added, so the table never holds a
                // half-filled row.
                if (added)
                    dataTable.Rows.Add(row);
            }
            dataTable.EndLoadData();
        }

        protected override void InitPopupMenu()
        {
            // The robot's own items come first, before the standard ones.
            var bbTest = new BarButtonItem { Caption = "Тестировать", Visibility = BarItemVisibility.Always };
            bbTest.ItemClick += (s, e) => TestRobot();
            AddPopupMenuItem(bbTest);
            var bbCopy = new BarButtonItem { Caption = "Копировать команду робота", Visibility = BarItemVisibility.Always };
            bbCopy.ItemClick += (s, e) => CopyRobot();
            AddPopupMenuItem(bbCopy);
            base.InitPopupMenu();
        }

        private RobotParametersDto GetSelectedRobot()
        {
            // Returns null when no data row is focused or the cell does not hold a dto; test and
            // copy then do nothing.
            var row = gridView.GetFocusedDataRow();
            return row == null ? null : row["Robot"] as RobotParametersDto;
        }

        private void TestRobot()
        {
            var robot = GetSelectedRobot();
            // Robots without an algorithm name are not tested. Only errors from the run are shown,
            // in a warning box; other messages and the completion callback are ignored.
            if (robot == null || string.IsNullOrWhiteSpace(robot.AlgorithmName))
                return;
            testRunner.RunTestByCommand(robot, (text, error, algorithmName) => { if (error) XtraMessageBoxShow(text); }, () => { },
                                        new TestParameters(true, true, true));
        }

        private void CopyRobot()
        {
            var robot = GetSelectedRobot();
            // The clipboard gets the robot serialized as JSON.
            if (robot != null)
                Clipboard.SetText(robot.SerializeJson());
        }

        private void XtraMessageBoxShow(string text)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(this, text, ProjectResources.ReadyRobotsLibraryFormCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void Instance_FullReadyRobotReceived(SELRABEX.Common.DataStructures.ReadyRobotEntity robot)
        {
            // The received robot itself is not used; the whole table is rebuilt from the manager
            // through ScreenGrid.OnUi.
            ScreenGrid.OnUi(this, UpdateData);
        }

        private void ReadyRobotsLibrary_Disposed(object sender, EventArgs e)
        {
            // The timer is stopped and the singleton handler removed, so that neither keeps
            // calling UpdateData on a disposed grid.
            refreshTimer.Stop();
            refreshTimer.Dispose();
            ReadyRobotManager.Instance.FullReadyRobotReceived -= Instance_FullReadyRobotReceived;
        }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new FocusedRowModule(), new MainGridLinesModule(), new MainBackgroundModule(true), new MainFontModule(true, true)), PreferencesItem.Columns };
        }

        /// <summary>
        /// The grid is read-only and fills the control; its columns, data source and double-click
        /// handler are set up in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            gridControl = new ADGridControl();
            gridView = new ADGridView();
            gridControl.MainView = gridView;
            gridControl.ViewCollection.AddRange(new BaseView[] { gridView });
            gridView.GridControl = gridControl;
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            gridView.OptionsView.ColumnAutoWidth = true;
            gridControl.Dock = DockStyle.Fill;
            Controls.Add(gridControl);
            Name = "ReadyRobotsLibrary";
            Size = new System.Drawing.Size(700, 360);
        }
    }
}
