using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MTS;
using MTS.Saving;
using MTS.Saving.Reports;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.MTS
{
    /// <summary>
    /// A compiled strategy script with a parameter: it is tested, its report saved and loaded
    /// back, and a saved robot comes back with its strategy compiled.
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class StrategyJobsTests : IDisposable
    {
        private const int IdFi = 7;
        private static readonly DateTime Day0 = new DateTime(2020, 3, 2);
        private readonly List<string> files = new List<string>();

        // Long Lots on an up close, flat on a down close (BacktestTests' strategy as a script).
        private const string Source =
            "function Initialize()\n{\n\tStrategyName = \"JobsUpDown\";\n\tAddInput(\"Input1\", Inputs.Candle, 1440);\n" +
            "\tAddParameter(\"Lots\", 1, 1);\n\tLongLimit = 2;\n\tShortLimit = 0;\n}\n" +
            "function OnUpdate()\n{\n\tif (CurrentPosition() == 0 && Close(0) > Close(1))\n\t\tEnterLong((int)Lots);\n" +
            "\telse if (CurrentPosition() > 0 && Close(0) < Close(1))\n\t\tCloseLong((int)Lots);\n}\n";

        public StrategyJobsTests()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            ScriptsManager.Instance.Initialize(null, null, null, new AdDataStorageAccess());
            Directory.CreateDirectory(ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy));
        }

        public void Dispose()
        {
            foreach (var file in files)
                File.Delete(file);
        }

        private string TempFile(string extension)
        {
            var file = Path.Combine(Path.GetTempPath(), "mts-test-" + Guid.NewGuid().ToString("N") + extension);
            files.Add(file);
            return file;
        }

        private MTSItem Compile(string source)
        {
            var script = new global::GUI.TorlafenScriptStrategy("JobsUpDown", source, null) { TemporaryPath = TempFile(".tmp") };
            var errors = new List<CompilerError>();
            script.Assembly = ScriptCompiler.DoBuild(script, out IScriptedCode unused, errors, false);
            Assert.True(script.Assembly != null, string.Join("\n", errors.Select(e => e.Line + ": " + e.ErrorText)));
            return new MTSItem(script, null, null, ScriptsManager.Instance);
        }

        internal MTSWorkerTesting RunTest(Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> bars = null, Action<MTSWorkerTesting> beforeRun = null)
        {
            var worker = NewWorker(Source, 2);
            // By default BacktestTests' four daily bars: one trade, bought at 101 and sold at 98.
            beforeRun?.Invoke(worker);
            new MTSTestOptimize(worker, bars ?? BacktestTests.Bars(), null, null).RunTestTaskNotShowReport();
            return worker;
        }

        private MTSWorkerTesting NewWorker(string source, int maxLong, int timeframe = 1440, int idFi = IdFi)
        {
            var item = Compile(source);
            item.AddInput(new AdsInput("Input1", (int)DataPointsEnum.DpOhlcv, timeframe, idFi) { IsForTrading = true });
            item.AddParameter(new AdsFuncParameter("Lots", enumAllowedTypes.Double, 1d));
            return new MTSWorkerTesting(Guid.NewGuid(), item)
            {
                TradingSecurity = new AdsSecurity { IdFI = idFi, LotSize = 1, PriceStep = 0.01, PriceStepCost = 0.01, SymbolObject = "TST", WasInited = true },
                LimitType = LimitsControl.ByQuantity,
                MaxLong = maxLong,
                StartCapital = 1000,
                HistoryStart = Day0,
                HistoryEnd = Day0.AddDays(10),
                ReportType = ReportType.Fifo
            };
        }

        private static Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> Bars(double[] closes)
        {
            var bars = closes.Select((c, i) => new OhlcvDataPointEntity(Day0.AddDays(i), c, 100, 0, 0, i) { Open = c, High = c + 1, Low = c - 1, Close = c });
            return new Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> { { "Input1", bars.ToDictionary(b => DataPoint.SecondsFromDateTime(b.DateTime), b => b) } };
        }

        // The default template's parameter (and every script parameter) reaches the strategy.
        [Fact]
        public void Script_parameter_compiles_and_is_read_by_the_strategy()
        {
            var item = Compile(Source);

            var strategy = (ScriptedStrategy)item.Binary.CreateObject(null, null);
            Assert.Equal(new[] { "Lots" }, strategy.GetParameters().Select(p => p.parName));
        }

        // An optimization's pooled runs each read their own value: one trade of -3 a lot on 1000.
        [Fact]
        public void Optimization_of_a_script_gives_each_value_its_own_result()
        {
            var worker = NewWorker(Source.Replace("LongLimit = 2", "LongLimit = 3"), 3);
            var grid = new List<OptimizatonParameters>
            {
                new OptimizatonParameters { Name = "Lots", Minimum = 1, Maximum = 3, Step = 1, Selected = true }
            };

            var results = new MTSTestOptimize(worker, BacktestTests.Bars(), null, MTSManager.Instance).DoOptimization(grid, false);

            Assert.Equal(new[] { -0.3, -0.6, -0.9 }, results.OrderBy(r => r.Parameters[0])
                .Select(r => Math.Round(r.Report[OptimizationResult.Kind.YieldPercent], 6)));
        }

        // The rule editor's "Открыть длинную позицию" and "Закрыть длинную позицию" print EnterLong()
        // and CloseLong() with no quantity: the test trades (the null quantity threw at the signal).
        [Fact]
        public void Script_entry_and_exit_with_no_quantity_are_tested_with_their_trade()
        {
            var worker = NewWorker(Source.Replace("EnterLong((int)Lots)", "EnterLong()").Replace("CloseLong((int)Lots)", "CloseLong()"), 2);

            new MTSTestOptimize(worker, BacktestTests.Bars(), null, null).RunTestTaskNotShowReport();

            Assert.Equal(98, Assert.Single(worker.CurrentReportFullRebuilded.Trades.Values).ExitPrice, 6);
        }

        // A robot kept in the file store is saved with no signal and no trade left open or closed:
        // the files read back empty.
        [Fact]
        public void File_store_saves_a_robot_with_no_trades_and_reads_them_back_empty()
        {
            var worker = NewWorker(Source, 2);
            var saver = new FileTradeSignalSaver(worker);
            foreach (var name in new[] { "signals.db", "opens.db", "closes.db" })
                files.Add(Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.Signals, worker.StrategyName, name));

            saver.AddSignalPoints(new List<SignalPoint>());
            saver.AddOpenTrades(new List<PseudoTrade>());
            saver.AddCloseTrades(new List<PseudoTrade>());

            Assert.Empty(saver.GetAllSignalPoints());
            Assert.Empty(saver.GetAllOpenTrades(new SortedDictionary<int, SignalPoint>()));
            Assert.Empty(saver.GetAllCloseTrades(new SortedDictionary<int, SignalPoint>()));
        }

        // A tested strategy's report, saved to a file, loads back with its trade.
        [Fact]
        public void Saved_report_loads_back_with_its_trades()
        {
            var tested = RunTest();
            Assert.Equal(-3, tested.CurrentReportFullRebuilded.ReportDraft.sumPL, 6);
            var file = TempFile(".xml");
            new ReportSignalsSaver(tested).SaveToFile(file);

            var loaded = new ReportSignalsSaver(file).Mts;

            var trade = Assert.Single(loaded.CurrentReportFullRebuilded.Trades.Values);
            Assert.Equal(101, trade.EnterPrice, 6);
            Assert.Equal(98, trade.ExitPrice, 6);
        }

        // A real robot's order goes to the server marked with the robot: the robot knows the
        // server's changes of its orders by that mark (an unmarked order stayed unconfirmed).
        [Fact]
        public void Real_robot_order_is_marked_with_the_robot()
        {
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, new OrderMaker(), RunTest()) { MTSID = 42, IdSubAccount = 11 };

            var pair = (SignalOrderPairWorking)robot.GetSignalOrderPair(new SignalPoint { OrderPrice = 100, OperationSize = 1 }, OrderDirection.Buy, OrderType.LMT, LifeTime.DAY);

            Assert.Equal(42, pair.ClientOrder.ClientNumStrategy);
            Assert.Equal(42, pair.Order.ClientNumStrategy);
        }

        // Сверить позиции shows a real robot's sub-account and instrument (its columns read a field
        // of a field: SubAccount.Name, Ticker.Name).
        [Fact]
        public void Position_check_shows_the_robots_subaccount_and_ticker()
        {
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, new OrderMaker(), RunTest()) { MTSID = 43, IdSubAccount = 11 };
            using (var form = new global::GUI.MAT.CheckControls.PositionCheckerForm(new PositionChecker(null, new Robots(robot))))
            {
                form.Show();
                var view = (DevExpress.XtraGrid.Views.Grid.GridView)form.Controls.Find("gridControl1", true).Cast<DevExpress.XtraGrid.GridControl>().Single().MainView;

                Assert.Equal("TST", view.GetRowCellValue(0, "Ticker.Name"));
                Assert.Equal(robot.AccountWithMode, view.GetRowCellValue(0, "SubAccount.Name"));
            }
        }

        // An adviser made from a template keeps a virtual position: a quote that reaches its buy
        // limit fills it (the bar's High/Low must be readable on the default input).
        [Fact]
        public void Adviser_buy_is_filled_by_a_quote()
        {
            var robot = new MTSWorkerAdviser(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, RunTest()) { MTSID = 44 };
            robot.StateOfWork = WorkingStates.RobotStarted;
            robot.ProcessSignal(Day0, 100, AvailableActions.BuyLong, 1);

            Assert.True(robot.QuotesUpdated(new FinInfoEntity { IdFI = IdFi, Bid = 99.99, Ask = 100.01, Last = 100 }));
            Assert.Equal(1, robot.CurrentPosition);
        }

        // The trade status a robot reads: an open instrument takes its exchange's status while the
        // exchange is closed, and stays open while the exchange is open.
        [Fact]
        public void Trade_status_of_an_open_instrument_is_its_exchanges_while_that_is_closed()
        {
            Assert.Equal(TradePeriodType.Closed, global::Core.Helpers.DataStorageSharedHelper.GetIdTradePeriodStatus(TradePeriodType.Closed, TradePeriodType.Opened));
            Assert.Equal(TradePeriodType.Opened, global::Core.Helpers.DataStorageSharedHelper.GetIdTradePeriodStatus(TradePeriodType.FirstHalf, TradePeriodType.Opened));
        }

        // A robot's fill moves its position: the robot restored from the saved robots holds it.
        [Fact]
        public void Robot_position_after_a_fill_is_back_after_a_restart()
        {
            var saver = MtsObjectsFactory.Instance.GetWorkerSaver();
            var robot = new MTSWorkerAdviser(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, RunTest()) { MTSID = new Random().Next(1000, 1000000) };
            robot.AddSecurity(robot.TradingSecurity);
            robot.StateOfWork = WorkingStates.RobotStarted;
            saver.AddWorker(robot);
            robot.ProcessSignal(Day0, 100, AvailableActions.BuyLong, 1);
            saver.WaitSaver(200).Wait();

            Assert.True(robot.QuotesUpdated(new FinInfoEntity { IdFI = IdFi, Bid = 99.99, Ask = 100.01, Last = 100 }));

            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(
                () => saver.GetAllWorkers().Single(w => w.MTSID == robot.MTSID).CurrentPosition == 1));
        }

        // A stopped robot comes back stopped from the saved robots (its state was not saved: it came
        // back working and traded again).
        [Fact]
        public void Stopped_robot_is_back_stopped_after_a_restart()
        {
            var saver = MtsObjectsFactory.Instance.GetWorkerSaver();
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, new OrderMaker(), RunTest()) { MTSID = new Random().Next(1000, 1000000) };
            saver.AddWorker(robot);

            robot.Stop();

            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(
                () => saver.GetAllWorkers().Single(w => w.MTSID == robot.MTSID).StateOfWork == WorkingStates.Stopped));
        }

        // Параметры > Редактировать of a robot's report type: the saved robot holds the type chosen.
        [Fact]
        public void Report_type_chosen_in_a_robots_parameters_is_saved()
        {
            var saver = MtsObjectsFactory.Instance.GetWorkerSaver();
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, new OrderMaker(), RunTest()) { MTSID = new Random().Next(1000, 1000000), ReportType = ReportType.NotSpecified };
            saver.AddWorker(robot);

            robot.ChangeReportTypeAndRecalc(ReportType.Fifo);

            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(
                () => saver.GetAllWorkers().Single(w => w.MTSID == robot.MTSID).ReportType == ReportType.Fifo));
        }

        // The report window opened before the test shows the summary figures its trades give
        // (a win of 3 and a loss of 1: profit factor 3, period from the first entry).
        [Fact]
        public void Report_summary_shows_the_figures_of_the_trades()
        {
            using (var form = new System.Windows.Forms.Form())
            using (var report = new global::GUI.MAT.MTSReport(null, null) { Dock = System.Windows.Forms.DockStyle.Fill })
            {
                form.Controls.Add(report);
                var shown = new Dictionary<string, string>();
                var grid = report.Controls.Find("vGridControl1", true).Cast<DevExpress.XtraVerticalGrid.VGridControl>().Single();
                grid.CustomDrawRowValueCell += (s, e) => shown[e.Properties.FieldName] = e.DisplayText;
                form.Show();
                RunTest(Bars(new[] { 100d, 101, 99, 100, 102, 101, 103, 106, 108, 104, 100 }), worker =>
                {
                    report.SetupSources(worker.MTSID, worker, worker, worker, null);
                    report.UpdateData(true);
                    System.Windows.Forms.Application.DoEvents();
                });

                report.UpdateData(false);
                System.Windows.Forms.Application.DoEvents();

                Assert.Equal("3,00", shown["ProfitFactor"]);
                Assert.Equal("03.03.2020", shown["PeriodFrom"]);
            }
        }

        // The report's Параметры page shows each value beside its name (the working mode).
        [Fact]
        public void Report_parameters_show_their_values()
        {
            var worker = RunTest();
            using (var form = new System.Windows.Forms.Form())
            using (var parameters = new global::GUI.MAT.MTSParameters { Dock = System.Windows.Forms.DockStyle.Fill })
            {
                form.Controls.Add(parameters);
                var shown = new List<string>();
                var tree = parameters.Controls.Find("tlParameters", true).Cast<DevExpress.XtraTreeList.TreeList>().Single();
                tree.CustomDrawNodeCell += (s, e) => { if (e.Column.Name == "tlcolValue") shown.Add(e.CellText); };
                form.Show();
                parameters.SetMTS(worker, worker, true);
                tree.Refresh();
                System.Windows.Forms.Application.DoEvents();

                Assert.Contains("Тестирование", shown);
            }
        }

        // A robot made during a session (Создать робот: the wizard's template, then ActivateMTS)
        // runs its strategy with the wizard's parameter values on the bars that close after it is
        // made: Lots 2 buys 2 (it ran with the script's default until a restart; an adviser's
        // script ran only at its start).
        [Fact]
        public void Robot_made_during_a_session_signals_with_its_parameter_values()
        {
            // each robot test that trades has its own instrument (the aggregator keeps the bars of the
            // tests before) and stamps its trades from the clock: live bars for its robot at any hour
            var tester = NewWorker(Source, 2, 1, IdFi + 1);
            var template = new Template(tester.Item) { WorkingMode = WorkingModes.Adviser, TradingSecurity = tester.TradingSecurity, LimitType = LimitsControl.ByQuantity, MaxLong = 2 };
            template.SetParameters(new List<double> { 2 });

            var robot = MTSManager.Instance.GetMTS(new global::GUI.MAT.TestRunner(null, null).ActivateMTS(template.Item, new global::GUI.MAT.Helper.TestRunnerActivateMtsParams(false, template, null)));
            for (int i = 0; i < 3; i++)
                global::Core.DataAggregation.DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = IdFi + 1, TradeTime = DateTime.Now.AddMinutes(i), Price = 100 + i, Qty = 1, TradeNo = i + 1, BuySell = OrderDirection.Buy });

            try
            {
                // the market's quotes run the adviser on its bars and fill its buy
                var quote = new FinInfoEntity { IdFI = IdFi + 1, Bid = 100.99, Ask = 101, Last = 101 };
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => robot.QuotesUpdated(quote) && robot.CurrentPosition != 0), "no signal");
                Assert.Equal(2, robot.CurrentPosition);
            }
            finally
            {
                MTSManager.Instance.KillWorker(robot);
            }
        }

        // Two robots of one strategy made during a session signal on the same bars: each robot
        // restored from the saved robots has its own signals back (both number theirs from 1 and
        // kept them in one stored list, where one's signal was refused or overwritten by the other's).
        [Fact]
        public void Two_robots_of_one_strategy_are_back_with_their_own_signals()
        {
            var tester = NewWorker(Source, 2, 1, IdFi + 2);
            var template = new Template(tester.Item) { WorkingMode = WorkingModes.Adviser, TradingSecurity = tester.TradingSecurity, LimitType = LimitsControl.ByQuantity, MaxLong = 2 };
            var runner = new global::GUI.MAT.TestRunner(null, null);
            var robots = Enumerable.Range(0, 2).Select(i => MTSManager.Instance.GetMTS(runner.ActivateMTS(template.Item, new global::GUI.MAT.Helper.TestRunnerActivateMtsParams(false, template, null)))).ToList();
            // each keeps its own bars: with the template's, the two robots' bar threads changed one
            // dictionary while a strategy read it, and that strategy stopped
            Assert.NotSame(robots[0].Points, robots[1].Points);
            for (int i = 0; i < 3; i++)
                global::Core.DataAggregation.DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = IdFi + 2, TradeTime = DateTime.Now.AddMinutes(i), Price = 100 + i, Qty = 1, TradeNo = i + 11, BuySell = OrderDirection.Buy });

            try
            {
                var quote = new FinInfoEntity { IdFI = IdFi + 2, Bid = 100.99, Ask = 101, Last = 101 };
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => robots.All(r => r.QuotesUpdated(quote) && r.CurrentPosition != 0)), "no signal");
                var saver = MtsObjectsFactory.Instance.GetWorkerSaver();
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => robots.All(r =>
                    saver.GetAllWorkers().Single(w => w.MTSID == r.MTSID).GetSignals().Select(s => s.ActionType).SequenceEqual(r.GetSignals().Select(s => s.ActionType)))));
            }
            finally
            {
                robots.ForEach(MTSManager.Instance.KillWorker);
            }
        }

        // Диспетчер роботов as the menu opens it: a double-click on a robot's row opens one report of
        // that robot, captioned with it; a second double-click brings back the same window.
        [Fact]
        public void Robot_report_opens_once_from_the_manager()
        {
            var tester = NewWorker(Source, 2, 1);
            var template = new Template(tester.Item) { WorkingMode = WorkingModes.Real, TradingSecurity = tester.TradingSecurity, LimitType = LimitsControl.ByQuantity, MaxLong = 2 };
            var robot = MTSManager.Instance.GetMTS(new global::GUI.MAT.TestRunner(null, null).ActivateMTS(template.Item, new global::GUI.MAT.Helper.TestRunnerActivateMtsParams(false, template, null)));
            global::DormeVio.Tests.Core.CoreSetup.Prepare();
            if (global::GUI.MainForm.Instance == null)
                new global::GUI.MainForm(null).PreLoad();
            var manager = global::GUI.BaseForm.BuildForm(global::GUI.FormType.Strategies);
            try
            {
                manager.Show();
                var grid = manager.GridControl;
                var view = (DevExpress.XtraGrid.Views.Grid.GridView)grid.MainView;
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => view.LocateByValue("MTSID", robot.MTSID) >= 0), "no row");
                view.FocusedRowHandle = view.LocateByValue("MTSID", robot.MTSID);
                var rows = grid.Controls.OfType<System.Windows.Forms.DataGridView>().Single();
                Func<List<System.Windows.Forms.Form>> reports = () => System.Windows.Forms.Application.OpenForms.OfType<global::GUI.BaseForm>().Where(f => f.Type == global::GUI.FormType.MTSReport).Cast<System.Windows.Forms.Form>().ToList();
                for (int i = 0; i < 2; i++)
                {
                    typeof(System.Windows.Forms.Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(rows, new object[] { EventArgs.Empty });
                    System.Windows.Forms.Application.DoEvents();
                }

                var report = Assert.Single(reports());
                Assert.EndsWith(": JobsUpDown TST", report.Text);
                report.Close();
            }
            finally
            {
                manager.Close();
                MTSManager.Instance.KillWorker(robot);
            }
        }

        // A robot's signal with its report open (a double-click in Диспетчер роботов): the robot's
        // thread, which holds its UpdateLocker, does not wait for the main thread, where a refresh of
        // the report waits for that lock (the terminal froze at the robot's next signal).
        [Fact]
        public void Robot_signal_with_its_report_open_does_not_wait_for_the_main_thread()
        {
            var tester = NewWorker(Source, 2, 1);
            var template = new Template(tester.Item) { WorkingMode = WorkingModes.Adviser, TradingSecurity = tester.TradingSecurity, LimitType = LimitsControl.ByQuantity, MaxLong = 2 };
            var robot = MTSManager.Instance.GetMTS(new global::GUI.MAT.TestRunner(null, null).ActivateMTS(template.Item, new global::GUI.MAT.Helper.TestRunnerActivateMtsParams(false, template, null)));
            global::DormeVio.Tests.Core.CoreSetup.Prepare();
            if (global::GUI.MainForm.Instance == null)
                new global::GUI.MainForm(null).PreLoad();
            var report = global::GUI.MAT.ReportsManager.Instance.AddMTSReport(robot);
            var bar = new System.Threading.Thread(() => { lock (robot.UpdateLocker) robot.ProcessSignal(DateTime.Now, 100, AvailableActions.EnterLong, 1); }) { IsBackground = true };
            global::GUI.MainForm.Instance.Show();
            try
            {
                bar.Start();
                Assert.True(bar.Join(5000), "the robot's thread waits for the main thread");
                System.Windows.Forms.Application.DoEvents();
                Assert.Equal(1, robot.GetSignalsCount());
            }
            finally
            {
                global::GUI.MainForm.Instance.Hide();
                // the start bar's window goes with this test's thread (UpdateCheckTests does the same)
                typeof(System.Windows.Forms.Control).GetMethod("DestroyHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(global::GUI.MainForm.Instance, null);
                report.Close();
                if (!bar.IsAlive)
                    MTSManager.Instance.KillWorker(robot);
            }
        }

        // A real robot's limit entry goes to the server as a limit order at the script's price (the
        // entry had no position kind, and the robot stopped on it at once).
        [Fact]
        public void Real_robot_sends_a_limit_entry_at_its_price()
        {
            var orders = new OrderMaker();
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, RunTest()) { MTSID = 45, IdSubAccount = 11 };

            robot.ProcessSignal(DateTime.Now, 99, AvailableActions.EnterLongLimit, 1);

            var buy = Assert.Single(orders.Sent);
            Assert.Equal(OrderType.Limit, buy.IdOrderType);
            Assert.Equal(OrderDirection.Buy, buy.BuySell);
            Assert.Equal(99, buy.LimitPrice, 6);
        }

        // A real robot's entry of 10 shares on a lot of 10 goes to the server as 1 lot, and its fill
        // of 10 shares brings 10 (it sent 10 lots, 100 shares).
        [Fact]
        public void Real_robot_order_for_a_signal_in_shares_goes_out_in_lots()
        {
            var orders = new OrderMaker();
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, RunTest()) { MTSID = new Random().Next(1000, 1000000), IdSubAccount = 11, MaxLong = 10 };
            robot.TradingSecurity.LotSize = 10;
            robot.InitFromDeserialize(0, 0, 0, 1, -1, 11);

            robot.ProcessSignal(DateTime.Now, 99, AvailableActions.EnterLongLimit, 10);

            Assert.Equal(1, Assert.Single(orders.Sent).Quantity);
            Fill(robot, orders.Sent[0], 10);
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => robot.CurrentPosition == 10), "position " + robot.CurrentPosition);
        }

        // A stop rule with the close (Закрыть открытую) on a robot holding 1: its close, once filled,
        // leaves it flat and Остановлено (it stayed Закрытие). Signed in, with the server time known
        // (its first heartbeat reply comes soon after), as the close is dated by it.
        [Fact]
        public void Stop_rule_with_the_close_stops_the_robot_after_the_fill()
        {
            using var terminal = new global::DormeVio.Tests.GUI.SignedInTerminal();
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => global::Core.ConnectionManager.Instance.GetServerTime() != default(DateTime)), "no server time");
            var orders = new OrderMaker();
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, RunTest()) { MTSID = new Random().Next(1000, 1000000), IdSubAccount = 11 };
            robot.InitFromDeserialize(0, 0, 0, 1, -1, 11);
            robot.ProcessSignal(DateTime.Now, 99, AvailableActions.EnterLongLimit, 1);
            Fill(robot, orders.Sent[0], 1);
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => robot.CurrentPosition == 1), "no entry");

            robot.StopByRule(new StopRuleAction("По просадке", true, "просадка"));
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => orders.Sent.Count == 2), "no close");
            Fill(robot, orders.Sent[1], 1);

            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => robot.CurrentPosition == 0 && robot.StateOfWork == WorkingStates.Stopped), "state " + robot.StateOfWork);
        }

        // A working real robot of Source (one lot long at most) on its own instrument, run once on
        // falling bars, so it holds nothing: trade(minute, price) is a market trade of it, quote()
        // sends its quote through the connection, as the terminal gets it.
        private MTSWorkerReal StartLiveRobot(OrderMaker orders, int idFi, out Action<int, double> trade, out Func<bool> quote)
        {
            var tester = NewWorker(Source, 1, 1, idFi);
            var template = new Template(tester.Item) { TradingSecurity = tester.TradingSecurity, LimitType = LimitsControl.ByQuantity, MaxLong = 1 };
            var onQuote = (Action<FinInfoEntity, DateTime>)typeof(global::Core.ConnectionManager).GetField("OnQuote", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(global::Core.ConnectionManager.Instance);
            Func<bool> sendQuote = () => { onQuote(new FinInfoEntity { IdFI = idFi, Bid = 100.99, Ask = 101, Last = 101 }, DateTime.Now); return true; };
            Action<int, double> addTrade = (minute, price) => global::Core.DataAggregation.DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = idFi,
                TradeTime = DateTime.Now.AddMinutes(minute), Price = price, Qty = 1, TradeNo = idFi * 100L + minute, BuySell = OrderDirection.Buy });
            trade = addTrade;
            quote = sendQuote;
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, template) { MTSID = new Random().Next(1000, 1000000), IdSubAccount = 11 };
            robot.InitFromDeserialize(0, 0, 0, 1, -1, 11);
            robot.InitParameters();
            MTSManager.Instance.AddWorker(robot, false);
            try
            {
                addTrade(0, 102);
                addTrade(1, 101);
                addTrade(2, 100);
                robot.StartWorkingThread();
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => sendQuote() && robot.LastActivity != default(DateTime)), "no run");
                return robot;
            }
            catch
            {
                MTSManager.Instance.KillWorker(robot);
                throw;
            }
        }

        // A stopped robot's strategy sends nothing on a new bar that closes up (it went on trading).
        [Fact]
        public void Stopped_robot_sends_nothing_on_a_new_bar()
        {
            var orders = new OrderMaker();
            var robot = StartLiveRobot(orders, IdFi + 4, out Action<int, double> trade, out Func<bool> quote);
            try
            {
                robot.Stop();
                var ran = robot.LastActivity;

                trade(3, 110);
                trade(4, 111);
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => quote() && robot.LastActivity != ran), "no new bar");
                // the bar's run is over
                lock (robot.UpdateLocker) { }
                Assert.Empty(orders.Sent);
            }
            finally
            {
                MTSManager.Instance.KillWorker(robot);
            }
        }

        // A working robot whose Редактировать робота wizard ends (Сохранить or Отмена) still gets its
        // instrument's quotes and enters at its next up bar (the wizard's end took it off its quotes,
        // and it never traded again).
        [Theory]
        [InlineData(System.Windows.Forms.DialogResult.OK, IdFi + 5)]
        [InlineData(System.Windows.Forms.DialogResult.Cancel, IdFi + 6)]
        public void Edited_robot_gets_its_quotes_and_enters_at_its_next_signal(System.Windows.Forms.DialogResult end, int idFi)
        {
            var orders = new OrderMaker();
            var robot = StartLiveRobot(orders, idFi, out Action<int, double> trade, out Func<bool> quote);
            try
            {
                using (var properties = new global::GUI.MAT.StrategyProperties(new StartPositionCounter(new PositionDataAccess())))
                {
                    properties.Shown += (s, e) => properties.DialogResult = end;
                    Assert.Equal(end, properties.RunChange(null, robot));
                }

                trade(3, 110);
                trade(4, 111);
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => quote() && orders.Sent.Count == 1), "no entry");
                Assert.Equal(OrderDirection.Buy, orders.Sent[0].BuySell);
            }
            finally
            {
                MTSManager.Instance.KillWorker(robot);
            }
        }

        // Two real robots of one strategy each send a limit buy; restored from their records as a
        // restart restores them, each has its own order back, and its fill while the terminal was
        // closed (the sign-in's order and trade) moves its position, though its strategy signalled
        // again before the sign-in (before, the orders went to one file of the strategy, each save
        // dropping the other robot's, and none was loaded back; the new signal's kill dropped the
        // order before the server's orders were known).
        [Fact]
        public void Restored_real_robots_get_their_pending_orders_back()
        {
            var orders = new OrderMaker();
            var template = RunTest();
            var first = new Random().Next(1000, 1000000);
            var records = new List<WorkerSaveObject>();
            for (int i = 0; i < 2; i++)
            {
                var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, template) { MTSID = first + i, IdSubAccount = 11 };
                robot.InitFromDeserialize(0, 0, 0, 1, -1, 11);
                robot.ProcessSignal(DateTime.Now, 99 - i, AvailableActions.BuyLong, 1);
                records.Add(LiteDbWorkerSaver.GetObjectForSave(robot));
            }
            Assert.Equal(2, orders.Sent.Count);

            for (int i = 0; i < 2; i++)
            {
                var own = orders.Sent[i].ClientNumEDocument;
                MTSWorker restored = null;
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() =>
                    (restored = LiteDbWorkerSaver.GetWorker(records[i]).Worker).GetActiveOrders(false).Any(o => o.ClientNumEDocument == own)), "no order " + own);
                Assert.Single(restored.GetActiveOrders(false));
                // its strategy signals again at start, before the sign-in: the server's orders are not known yet
                restored.ProcessSignal(DateTime.Now, 98 - i, AvailableActions.BuyLong, 1);

                restored.UpdateOrders(new[] { new OrderEntityEx { ClientNumEDocument = own, NumEDocument = first + i, ClientNumStrategy = restored.MTSID, IdOrderType = OrderType.Limit,
                    BuySell = OrderDirection.Buy, Quantity = 1, Rest = 0, IdOrderStatus = OrderStatus.Filled } });
                restored.ProcessOperations(new List<OperationEntityClient> { new OperationEntityClient { NumEDocument = first + i, ExtOperNo = first + i, IdOperation = 1,
                    Quantity = 1, Price = 99 - i, BuySell = OrderDirection.Buy, TimeOperation = DateTime.Now } });
                var robotRestored = restored;
                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => robotRestored.CurrentPosition == 1), "fill not counted");
            }
        }

        // A restored real robot whose limit buy filled while the terminal was closed runs its
        // strategy once the sign-in's orders and trade are in: it holds its limit of 1 and sends
        // no second entry (it ran at once on its saved position 0 and bought again).
        [Fact]
        public void Restored_real_robot_runs_after_the_sign_in_tells_it_of_its_fill()
        {
            var orders = new OrderMaker();
            var tester = NewWorker(Source, 1, 1, IdFi + 3);
            var template = new Template(tester.Item) { TradingSecurity = tester.TradingSecurity, LimitType = LimitsControl.ByQuantity, MaxLong = 1 };
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, template) { MTSID = new Random().Next(1000, 1000000), IdSubAccount = 11 };
            robot.InitFromDeserialize(0, 0, 0, 1, -1, 11);
            robot.ProcessSignal(DateTime.Now, 99, AvailableActions.EnterLongLimit, 1);
            var own = orders.Sent.Single().ClientNumEDocument;
            MTSWorker restored = null;
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() =>
            {
                restored = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, template) { MTSID = robot.MTSID };
                restored.InitFromDeserialize(0, 0, 0, robot.SignalID + 1, robot.LastSignalId, 11);
                restored.InitParameters();
                return restored.GetActiveOrders(false).Any();
            }), "no order back");
            var quote = new FinInfoEntity { IdFI = IdFi + 3, Bid = 100.99, Ask = 101, Last = 101 };

            // as the robots saved by the last session are taken in, before the sign-in
            MTSManager.Instance.AddWorker(restored, false);
            try
            {
                for (int i = 0; i < 3; i++)
                    global::Core.DataAggregation.DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = IdFi + 3, TradeTime = DateTime.Now.AddMinutes(i), Price = 100 + i, Qty = 1, TradeNo = i + 21, BuySell = OrderDirection.Buy });
                restored.StartWorkingThread();
                for (int i = 0; i < 20; i++, System.Threading.Thread.Sleep(100))
                    restored.QuotesUpdated(quote);
                orders.OrdersLoaded = true;
                restored.UpdateOrders(new[] { new OrderEntityEx { ClientNumEDocument = own, NumEDocument = robot.MTSID, ClientNumStrategy = robot.MTSID, IdOrderType = OrderType.Limit,
                    BuySell = OrderDirection.Buy, Quantity = 1, Rest = 0, IdOrderStatus = OrderStatus.Filled } });
                restored.ProcessOperations(new List<OperationEntityClient> { new OperationEntityClient { NumEDocument = robot.MTSID, ExtOperNo = robot.MTSID, IdOperation = 1,
                    Quantity = 1, Price = 99, BuySell = OrderDirection.Buy, TimeOperation = DateTime.Now } });

                Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => restored.QuotesUpdated(quote) && restored.LastActivity != default(DateTime) && restored.CurrentPosition == 1), "no run");
                Assert.Single(orders.Sent);
            }
            finally
            {
                MTSManager.Instance.KillWorker(restored);
            }
        }

        // A restored real robot's signal just after the sign-in, before the server's first heartbeat
        // reply sets the trading connection's clock, is listed in its report with its time (it was
        // dated 0001-01-01, and the report left it out).
        [Fact]
        public void Restored_real_robot_signal_before_the_server_clock_is_set_is_listed_in_its_report()
        {
            var restored = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, new OrderMaker(), RunTest()) { MTSID = new Random().Next(1000, 1000000), IdSubAccount = 11 };
            restored.InitFromDeserialize(0, 0, 0, 1, -1, 11);
            // the trading zone's connection (made as a sign-in makes it), its clock unset as before that reply
            var zone = global::Core.ConnectionManager.Instance.FrontEnds[global::SELRABEX.Common.Helpers.FrontEndType.Server]
                ?? global::Core.ConnectionManager.Instance.InitNewConnection(global::SELRABEX.Common.Helpers.FrontEndType.Server);
            var clock = global::DormeVio.Tests.GUI.SignedInTerminal.Field<System.Diagnostics.Stopwatch>(zone, "_elapsedServerTime");
            var set = clock.IsRunning;
            var before = DateTime.Now;
            clock.Stop();
            try
            {
                restored.ProcessSignal(before, 99, AvailableActions.EnterLongLimit, 1);
            }
            finally
            {
                if (set)
                    clock.Start();
            }

            var listed = new List<SignalPoint>();
            restored.GetSignals(listed, DateTime.MinValue);
            Assert.InRange(Assert.Single(listed).DateTime, before, DateTime.Now);
        }

        // A real robot's limit buy that its next signal kills and the server then cancels ends: only
        // the new order is saved and comes back after a restart (the cancelled one stayed pending and
        // came back at each restart).
        [Fact]
        public void Killed_and_cancelled_limit_order_does_not_come_back_after_a_restart()
        {
            var orders = new OrderMaker();
            var robot = new MTSWorkerReal(global::MTS.WorkerHelper.WorkerConstructorParams.Empty, orders, RunTest()) { MTSID = new Random().Next(1000, 1000000), IdSubAccount = 11 };
            robot.InitFromDeserialize(0, 0, 0, 1, -1, 11);
            robot.ProcessSignal(DateTime.Now, 99, AvailableActions.EnterLongLimit, 1);
            var killed = new OrderEntityEx { ClientNumEDocument = orders.Sent[0].ClientNumEDocument, NumEDocument = robot.MTSID, ClientNumStrategy = robot.MTSID, IdOrderType = OrderType.Limit,
                BuySell = OrderDirection.Buy, Quantity = 1, Rest = 1, IdOrderStatus = OrderStatus.Accepted };
            robot.UpdateOrders(new[] { killed });
            Func<IEnumerable<string>> back = () => LiteDbWorkerSaver.GetWorker(LiteDbWorkerSaver.GetObjectForSave(robot)).Worker.GetActiveOrders(false).Select(o => o.ClientNumEDocument);
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => back().Contains(killed.ClientNumEDocument)), "no order back");

            robot.ProcessSignal(DateTime.Now.AddMinutes(1), 98, AvailableActions.EnterLongLimit, 1);
            killed.IdOrderStatus = OrderStatus.Cancelled;
            robot.UpdateOrders(new[] { killed });

            var resting = orders.Sent[1].ClientNumEDocument;
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => back().SequenceEqual(new[] { resting })), "the cancelled order is back");
        }

        private sealed class Template : MTSWorker
        {
            public Template(MTSItem item) : base(Guid.NewGuid(), item) { }
        }

        private sealed class Robots : IMTSManager
        {
            private readonly MTSWorker robot;
            public Robots(MTSWorker robot) { this.robot = robot; }
            public List<MTSWorker> GetMTSList(List<WorkingStates> states) { return new List<MTSWorker> { robot }; }
            public MTSWorker GetMTS(int id) { return robot; }
            public void AddToTemplates(MTSWorker mts, List<OptimizatonParameters> parameters = null) { }
            public void SetParamsAddToTemplates(MTSWorker mts, Dictionary<string, double> paramValues = null, List<AdsInput> input = null) { }
            public void RemoveTemplateByName(string templateName) { }
            public void CancelOptimization(IMTSDriver driver) { }
        }

        private static int fills = 2000000;

        // The server's fill of a sent order: its update (in lots) and its trade (in shares).
        private static void Fill(MTSWorker robot, ClientOrderEntity sent, int shares)
        {
            var number = System.Threading.Interlocked.Increment(ref fills);
            robot.UpdateOrders(new[] { new OrderEntityEx { ClientNumEDocument = sent.ClientNumEDocument, NumEDocument = number, ClientNumStrategy = robot.MTSID, IdOrderType = sent.IdOrderType,
                BuySell = sent.BuySell, Quantity = sent.Quantity, Rest = 0, IdOrderStatus = OrderStatus.Filled } });
            robot.ProcessOperations(new List<OperationEntityClient> { new OperationEntityClient { NumEDocument = number, ExtOperNo = number, IdOperation = 1,
                Quantity = shares, Price = 99, BuySell = sent.BuySell, TimeOperation = DateTime.Now } });
        }

        private sealed class OrderMaker : IOrderManager
        {
            public ClientOrderEntity TryCreateOrder(OrderType idOrderType, OrderDirection idDirection, int idfi, int idSubAccount, long qty, double[] prices, bool useLot = true, LifeTime idLifeTime = (LifeTime)5)
            {
                return new ClientOrderEntity { IdOrderType = idOrderType, BuySell = idDirection, Quantity = (int)qty, LimitPrice = prices[0], IdSubAccount = idSubAccount };
            }
            public bool SetOrderLifeTime(LifeTime idLifeTime, ClientOrderEntity editOrder, DateTime? withdrawTime = null) { return true; }
            public readonly List<ClientOrderEntity> Sent = new List<ClientOrderEntity>();
            public string SendOrder(ClientOrderEntity newOrderEntity, bool userCommand)
            {
                Sent.Add(newOrderEntity);
                return newOrderEntity.ClientNumEDocument = "T" + Guid.NewGuid().ToString("N");
            }
            public List<OperationEntityClient> GetOperationsManually(ISignalOrderPair activeOrder) { return null; }
            public Tuple<double, double, double> GetCurrentStopPriceAndStopPrice(long numEDocument) { return null; }
            public List<long> KillOrderByClientNumStrategy(int strategyNum, long exceptNumEDocument = -1) { return new List<long>(); }
            public bool IsOrderExists(global::TA.SignalOrderPairInfo activeOrder) { return false; }
            public OrderZeroNumEDocument GetOrderZeroNumEDocument(string clientNumEDocument, long numEDocument, int mtsId) { return null; }
            public bool AreServersConnected() { return true; }
            public bool IsKeyLoaded() { return true; }
            public bool OrdersLoaded;
            public bool AreOrdersLoaded() { return OrdersLoaded; }
        }

        // A robot's message reaches the robots' page of the Сообщения window.
        [Fact]
        public void Robot_message_reaches_the_robots_messages()
        {
            var text = "signal " + Guid.NewGuid().ToString("N");

            MTSManager.Instance.LogIt(text, RobotMessageCategory.System, RobotMessageInitiator.Robot, 42);

            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(
                () => global::Core.RobotsNotifications.Instance.GetAllMessages().Any(m => m.Text == text && m.MTSID == 42)));
        }

        // A saved robot comes back with its own source compiled, so it has a strategy to run; a
        // source that no longer compiles leaves it on the library's strategy.
        [Fact]
        public void Saved_robot_comes_back_with_its_strategy_compiled()
        {
            var record = LiteDbWorkerSaver.GetObjectForSave(RunTest());
            record.WorkingMode = (int)WorkingModes.Auto;
            record.StateOfWork = (int)WorkingStates.Working;

            var robot = LiteDbWorkerSaver.GetWorker(record).Worker;

            Assert.IsType<MTSWorkerAdviser>(robot);
            Assert.NotNull(robot.Strategy);
            Assert.True(robot.Item.Binary.HasAssebmly);
            Assert.True(robot.IsWorking);

            record.Src = Source.Replace("EnterLong", "EnterLung");
            var broken = LiteDbWorkerSaver.GetWorker(record).Worker;
            Assert.NotNull(broken);
            Assert.Same(record, broken.WorkerSaveObject);
        }

        // A working robot's signal is saved: the robot restored from its record has it back.
        [Fact]
        public void Robot_signal_is_back_after_a_restart()
        {
            var record = LiteDbWorkerSaver.GetObjectForSave(RunTest());
            record.WorkingMode = (int)WorkingModes.Auto;
            record.MTSID = new Random().Next(1000, 1000000);
            var robot = LiteDbWorkerSaver.GetWorker(record).Worker;
            robot.TradingSecurity = new AdsSecurity { IdFI = IdFi, LotSize = 1, PriceStep = 0.01, PriceStepCost = 0.01, SymbolObject = "TST", WasInited = true };

            robot.ProcessSignal(Day0, 100, AvailableActions.BuyLong, 1);

            Assert.Equal(1, robot.GetSignalsCount());
            Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(
                () => LiteDbWorkerSaver.GetWorker(record).Worker.GetSignalsCount() == 1));
        }
    }
}
