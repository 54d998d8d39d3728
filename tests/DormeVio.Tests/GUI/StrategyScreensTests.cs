/*
 * Drives the strategy screens in process and checks what they show or produce. Each test builds a
 * screen or dialog and reaches its private fields and methods by reflection. It acts from a Shown
 * handler or a timer tick while the modal loop runs, then closes the screen and asserts on values
 * captured inside that handler. Scripts come either from GenerateMTS or from the Momentum
 * constant, and any temporary script or binary file is deleted in a finally block. The collection
 * attribute puts the class in an xUnit collection whose tests run one after another, not in
 * parallel.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MTS;
using TA;
using TA.Script;
using Xunit;
using BaseForm = global::GUI.BaseForm;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The strategy library and the script editor open (Роботы > Библиотека стратегий, Создать МТС);
    /// the library's Алгоритм column shows the algorithm type chosen in the editor.
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class StrategyScreensTests
    {
        // The library opens before its context menu was ever shown, and lists the strategies.
        [Fact]
        public void Strategies_library_opens_and_lists_the_strategies()
        {
            // Reading Instance makes sure the chart manager exists before any screen is built; the
            // variable itself is never used, and the same line opens the other tests for the same
            // reason.
            var unused = global::GUI.Charting.ChartManager.Instance;
            // GenerateMTS supplies template source (its out value is ignored), wrapped as a
            // strategy named Listed; that name is what a grid row must carry.
            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Listed", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance);

            var library = new global::GUI.MAT.StrategiesLibrary(new BaseForm());
            library.UpdateData(new[] { item });

            // UpdateData binds the grid to a DataTable, so at least one of its rows must hold the
            // passed strategy name in StrategyID.
            Assert.Contains(((DataTable)library.GridControl.DataSource).Rows.Cast<DataRow>(), r => r["StrategyID"].Equals("Listed"));
        }

        // The editor opens on a new strategy from the template, with the template's parameter.
        [Fact]
        public void Script_editor_opens_on_a_new_strategy()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                // Run shows the editor modally and blocks; closing it from Shown ends the loop as
                // soon as the form appears, with no user input.
                editor.Shown += (s, e) => editor.Close();

                // A null item with true starts a new strategy, and Cancel is expected because the
                // form was closed, not confirmed.
                Assert.Equal(DialogResult.Cancel, editor.Run(null, null, true));
                // ActiveItem keeps the template source after closing, and that source must declare
                // the P1 parameter.
                Assert.Contains("AddParameter(\"P1\"", editor.ActiveItem.Source);
            }
        }

        // A strategy edited as a script, with Тип алгоритма set on the description page.
        [Fact]
        public void Algorithm_type_chosen_in_the_editor_is_the_strategys_group()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var strategy = new MTSItem(new global::GUI.TorlafenScriptStrategy("Edited", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance);
            string source = null;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                editor.Shown += (s, e) =>
                {
                    // cbxGroup and CurrentSource are private, so both are reached through
                    // reflection with instance and non-public flags.
                    var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((DevExpress.XtraEditors.ComboBoxEdit)typeof(global::GUI.MAT.StrategyEditor).GetField("cbxGroup", flags).GetValue(editor)).Text = "Тренд";
                    // CurrentSource builds the script text from the editor's controls, so it is
                    // read after the group is set and before Close.
                    source = (string)typeof(global::GUI.MAT.StrategyEditor).GetMethod("CurrentSource", flags).Invoke(editor, null);
                    editor.Close();
                };
                // With an existing item and false, the editor opens that strategy for editing
                // instead of a new one.
                editor.Run(null, strategy, false);
            }

            // A fresh item built from the captured source must report the group, which shows the
            // choice was written into the script text itself.
            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Typed", source, null), null, null, ScriptsManager.Instance);
            Assert.Equal("Тренд", item.Group);
        }

        // Momentum as the site gives it (BacktestTests' bars are not needed: the copy's source is the point).
        private const string Momentum =
            "/**\nОписание: Моментум\n**/\nfunction Initialize()\n{\n\tStrategyName = \"Momentum\";\n\tAddInput(\"Input1\", Inputs.Candle, 1);\n" +
            "\tAddParameter(\"Period\", 10, 1);\n\tUseClosedBar = true;\n}\nfunction OnUpdate()\n{\n\tif (CurrentPosition() == 0 && Close(0) > Close((int)Period))\n\t\tEnterLong(1);\n}\n";

        /// <summary>
        /// Returns a private instance field of the editor, cast to T; a misspelled name makes
        /// GetField return null and the call fail with a NullReferenceException.
        /// </summary>
        private static T Field<T>(global::GUI.MAT.StrategyEditor editor, string name)
        {
            return (T)typeof(global::GUI.MAT.StrategyEditor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
        }

        /// <summary>
        /// Calls the editor's private CurrentSource, which returns the script text the editor would
        /// save.
        /// </summary>
        private static string CurrentSource(global::GUI.MAT.StrategyEditor editor)
        {
            return (string)typeof(global::GUI.MAT.StrategyEditor).GetMethod("CurrentSource", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);
        }

        // Новая стратегия > Использовать существующую стратегию (its file), Next: the copy keeps the source's logic.
        [Fact]
        public void Copy_of_an_existing_strategy_keeps_its_source()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            // A GUID in the name keeps repeated runs from reusing or overwriting each other's
            // file.
            var file = Path.Combine(Path.GetTempPath(), "copied-" + Guid.NewGuid().ToString("N") + ".ads");
            File.WriteAllText(file, Momentum);
            string source = null;
            try
            {
                using (var editor = new global::GUI.MAT.StrategyEditor())
                {
                    editor.Shown += (s, e) =>
                    {
                        // Checking the box switches the wizard's first page to copying an existing
                        // strategy.
                        Field<DevExpress.XtraEditors.CheckEdit>(editor, "_useExistingStrategyCheck").Checked = true;
                        // the file the ellipsis picks (the list offers the loaded strategies)
                        var existing = Field<DevExpress.XtraEditors.ComboBoxEdit>(editor, "_existingStrategyPath");
                        // The path is put into the list and then selected, leaving the box as
                        // picking the file through the ellipsis would.
                        existing.Properties.Items.Add(file);
                        existing.SelectedItem = file;
                        // Moving to the next page is the step that takes over the chosen file, so
                        // CurrentSource is read only after this call.
                        Field<DevExpress.XtraWizard.WizardControl>(editor, "strategyWizardControl").SetNextPage();
                        source = CurrentSource(editor);
                        editor.Close();
                    };
                    editor.Run(null, null, true);
                }
            }
            finally
            {
                // The temporary file is removed even when the editor throws.
                File.Delete(file);
            }

            // Both fragments come from Momentum's OnUpdate, not from the template, so their
            // presence shows the copy kept that logic.
            Assert.Contains("Close(0) > Close((int)Period)", source);
            Assert.Contains("EnterLong(1);", source);
        }

        // A strategy edited in source mode: Описание typed, UseClosedBar changed in the code.
        [Fact]
        public void Source_mode_keeps_the_typed_description_and_the_scripts_UseClosedBar()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            // The item's script name must match StrategyName in the source.
            var strategy = new MTSItem(new global::GUI.TorlafenScriptStrategy("Momentum", Momentum, null), null, null, ScriptsManager.Instance);
            // ParseFromString fills the item's description, parameters and UseClosedBar from the
            // script, so the editor opens on those values.
            strategy.ParseFromString(Momentum);
            string source = null;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                editor.Shown += (s, e) =>
                {
                    // The description is typed on its page while the code is changed in the script
                    // editor; CurrentSource has to combine both.
                    Field<DevExpress.XtraEditors.MemoEdit>(editor, "memDescription").Text = "Пробой";
                    var script = Field<LordaRex.AdScriptEditor>(editor, "tecScript");
                    // The replacement relies on the exact text "UseClosedBar = true;" from
                    // Momentum; if it is absent nothing changes and the last assertion fails.
                    script.Text = script.Text.Replace("UseClosedBar = true;", "UseClosedBar = false;");
                    source = CurrentSource(editor);
                    editor.Close();
                };
                editor.Run(null, strategy, false);
            }

            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Momentum", source, null), null, null, ScriptsManager.Instance);
            // Parsing the result back must give the typed description and UseClosedBar false.
            item.ParseFromString(source);
            Assert.Equal("Пробой", item.Description);
            Assert.False(item.UseClosedBar);
        }

        // A rule whose action has no braces ("if (...) EnterLong(1);") opens with that action.
        [Fact]
        public void Rule_with_an_action_without_braces_opens_with_its_action()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var strategy = new MTSItem(new global::GUI.TorlafenScriptStrategy("Momentum", Momentum, null), null, null, ScriptsManager.Instance);
            strategy.ParseFromString(Momentum);
            AdsAction action = null;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                editor.Shown += (s, e) =>
                {
                    // rules is the editor's private list of parsed if/then rules; rule 0 is
                    // Momentum's only if statement, and GetAction(0) is its first action.
                    action = Field<System.Collections.Generic.List<AdsIfThenAction>>(editor, "rules")[0].GetAction(0);
                    editor.Close();
                };
                editor.Run(null, strategy, false);
            }

            Assert.NotNull(action);
            // EnterLong(1) written without braces must still be parsed into an EnterLong action.
            Assert.Equal(AvailableActions.EnterLong, action.Action);
        }

        // A right click on a rule's conditions offers the rule menu with Сохранить and Загрузить.
        [Fact]
        public void Rule_grids_menu_offers_saving_and_loading_the_rule()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            DevExpress.XtraBars.PopupMenu shown = null;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                editor.Shown += (s, e) =>
                {
                    // Both menus get a handler, so the test records whichever one the conditions
                    // grid asks for.
                    foreach (var name in new[] { "pmConditions", "ppmTemplates" })
                    {
                        var menu = Field<DevExpress.XtraBars.PopupMenu>(editor, name);
                        // Cancelling in BeforePopup keeps the menu off screen while still
                        // recording which menu was asked for.
                        menu.BeforePopup += (m, a) => { shown = menu; a.Cancel = true; };
                    }
                    var view = Field<DevExpress.XtraGrid.Views.Grid.GridView>(editor, "gvLookFor");
                    // ShowMenu is a non-public method of the view; calling it at 5,5 does what a
                    // right click inside the grid would.
                    view.GetType().GetMethod("ShowMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { new System.Drawing.Point(5, 5) });
                    editor.Close();
                };
                editor.Run(null, null, true);
            }

            Assert.NotNull(shown);
            // The recorded menu must hold items captioned Сохранить and Загрузить.
            Assert.Contains(shown.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>(), l => l.Item.Caption == "Сохранить");
            Assert.Contains(shown.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>(), l => l.Item.Caption == "Загрузить");
        }

        // The blank tab right of ПРАВИЛО 1 adds ПРАВИЛО 2 and selects it (ПРАВИЛО 1 stayed selected, so the
        // next condition and action went into rule 1).
        [Fact]
        public void Blank_rule_tab_adds_a_second_rule_and_selects_it()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            string selected = null;
            using (var editor = new global::GUI.MAT.StrategyEditor())
            {
                editor.Shown += (s, e) =>
                {
                    var tabs = Field<DevExpress.XtraTab.XtraTabControl>(editor, "tcConditions");
                    // Reading Handle forces the tab control's window to exist, so selecting a tab
                    // runs its events as on a shown form.
                    var handle = tabs.Handle;
                    // tpNew is the blank tab; selecting it is the action under test.
                    tabs.SelectedTabPage = Field<DevExpress.XtraTab.XtraTabPage>(editor, "tpNew");
                    // DoEvents lets queued messages run, so the selection can move on to the added
                    // rule before its text is read.
                    Application.DoEvents();
                    selected = tabs.SelectedTabPage.Text;
                    editor.Close();
                };
                editor.Run(null, null, true);
            }

            // The selected page must be the added rule, numbered after the first.
            Assert.Equal("ПРАВИЛО 2", selected);
        }

        // The report's summary and trades grids (a Source set): a row added to the table each made
        // shows in its grid.
        [Fact]
        public void Report_grids_show_the_rows_added_to_their_tables()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            using (var summary = new global::GUI.MAT.ReportGridSummary())
            using (var trades = new global::GUI.MAT.ReportGridTrades())
            {
                // AddRow is private; it is given a caption, a value and two colours, which fill
                // one summary row.
                typeof(global::GUI.MAT.ReportGridSummary).GetMethod("AddRow", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(summary, new object[] { "Прибыль", "1", System.Drawing.Color.Black, System.Drawing.Color.Wheat });
                // Assigning Source, here null, is the step after which rows added to dataTable
                // must show in the trades grid.
                trades.Source = null;
                trades.dataTable.Rows.Add(trades.dataTable.NewRow());

                // DataRowCount of the main view counts the rows the grid shows, so 1 means each
                // added row reached its grid.
                Assert.Equal(1, ((DevExpress.XtraGrid.Views.Base.ColumnView)summary.GridControl.MainView).DataRowCount);
                Assert.Equal(1, ((DevExpress.XtraGrid.Views.Base.ColumnView)trades.GridControl.MainView).DataRowCount);
            }
        }

        // Оптимизировать's report: a right click on its chart asks for the window menu, whose Настройки shows the report's pages.
        [Fact]
        public void Optimization_report_opens_the_window_menu_on_its_chart()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            // made as BuildForm makes it, not shown (a test runner's window focus would end the run)
            using (var form = new BaseForm(global::GUI.FormType.MTSOptimizationReport, new global::GUI.Filter(), false, false))
            {
                var asked = false;
                // Cancelling the popup records that the menu was asked for without showing it.
                form.control.BeforePopup += (s, e) => { asked = true; e.Cancel = true; };
                // Single fails unless the report control holds exactly one optimization chart.
                var chart = form.control.Controls.OfType<global::GUI.MAT.OptimizationChart.OptimizationChart>().Single();
                // _canvas is the chart's private drawing control that receives the mouse.
                var canvas = (Control)chart.GetType().GetField("_canvas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);
                // OnMouseUp is protected on Control, so reflection raises a right-button release
                // at 20,20 without a real mouse.
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 20, 20, 0) });

                Assert.True(asked);
                // its Настройки
                using (var dialog = new global::GUI.GridFormPreferences(form.control))
                    Assert.True(dialog.HasPages);
            }
        }

        // Оптимизировать's report, Настройки: a measure's section opened, then Тепловая карта again and
        // its colour changed: the report takes the new colour.
        [Fact]
        public void Optimization_report_takes_the_heat_map_colour_edited_after_a_measure()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            using (var form = new BaseForm(global::GUI.FormType.MTSOptimizationReport, new global::GUI.Filter(), false, false))
            using (var dialog = new global::GUI.GridFormPreferences(form.control))
            {
                // MarketDataJobsTests.All gathers the dialog's chart preference modules; Single
                // requires exactly one.
                var module = MarketDataJobsTests.All<global::GUI.MAT.OptimizationChart.OptimizationChartPreferencesModule>(dialog).Single();
                var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                var items = ((global::GUI.TorlafenList)module.GetType().GetField("_itemsList", flags).GetValue(module)).Items;
                // Expanding items[1] and then items[0] follows the scenario order: a measure's
                // section first, then the heat map's section again.
                items[1].Expanded = true;
                items[0].Expanded = true;
                ((global::GUI.ExtendedColorEdit)module.GetType().GetField("_colorUpperZero", flags).GetValue(module)).Color = System.Drawing.Color.Red;
                // StoreSettings writes the module's values to the form, and the new colour must
                // reach the report control.
                module.StoreSettings(form);

                // Colours are compared by ToArgb because Color equality also compares names, so
                // Red and an equal ARGB value would not be equal.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), ((global::GUI.MAT.MtsOptimizationReportControl)form.control).ColorUpperZero.ToArgb());
            }
        }

        // Рейтинг роботов > Тестировать on the GAZP row, after a test of the strategy on SBER: the wizard shows GAZP.
        [Fact]
        public void Ready_robots_test_wizard_keeps_the_robots_instrument()
        {
            // Two instrument ids for the inputs below: the earlier test uses Sber and the robot
            // uses Gazp.
            const int Sber = 1, Gazp = 2;
            var unused = global::GUI.Charting.ChartManager.Instance;
            var script = new global::GUI.TorlafenScriptStrategy("ReadyKept", Momentum.Replace("\"Momentum\"", "\"ReadyKept\""), null)
            {
                // The build gets a unique temporary path, deleted after the run.
                TemporaryPath = Path.Combine(Path.GetTempPath(), "ready-" + Guid.NewGuid().ToString("N") + ".tmp")
            };
            // DoBuild compiles the script, and its assembly is attached to the script; the out
            // code and the error list are not checked.
            script.Assembly = ScriptCompiler.DoBuild(script, out IScriptedCode built, new System.Collections.Generic.List<System.CodeDom.Compiler.CompilerError>(), false);
            var item = new MTSItem(script, null, null, ScriptsManager.Instance);
            // RefreshMTS updates the item from the compiled assembly before workers are made from
            // it.
            ScriptCompiler.RefreshMTS(item);
            var earlier = new MTSWorkerTesting(Guid.NewGuid(), item);
            earlier.AddInput(new AdsInput("Input1", (int)SELRABEX.Common.DataStructures.DataPointsEnum.DpOhlcv, 1, Sber) { IsForTrading = true });
            // Adding the SBER tester to the templates plays the earlier test of the strategy,
            // whose instrument must not carry over to the next wizard.
            MTSManager.Instance.AddToTemplates(earlier);
            var robot = new MTSWorkerTesting(Guid.NewGuid(), item);
            robot.AddInput(new AdsInput("Input1", (int)SELRABEX.Common.DataStructures.DataPointsEnum.DpOhlcv, 1, Gazp) { IsForTrading = true });
            int shown = 0;
            // RunTest shows the wizard modally on this thread, and a WinForms timer ticks inside
            // that modal loop, so the tick handler is where the wizard is read and dismissed.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    var wizard = Application.OpenForms.OfType<global::GUI.MAT.StrategyProperties>().FirstOrDefault();
                    // Until the wizard is open, each tick returns and polling goes on every 100
                    // ms.
                    if (wizard == null)
                        return;
                    timer.Stop();
                    // _mts is the worker the wizard edits; Single requires exactly one input, and
                    // its IdFI is the instrument shown.
                    shown = ((MTSWorker)typeof(global::GUI.MAT.StrategyProperties).GetField("_mts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard)).Inputs.Single().IdFI;
                    // Setting DialogResult closes the modal wizard and cancels the run, so RunTest
                    // returns.
                    wizard.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                try
                {
                    // Passing the robot asks the runner to test that worker; the wizard opens
                    // inside this call.
                    new global::GUI.MAT.TestRunner(null, null).RunTest(item, true, robot);
                }
                finally
                {
                    // The build's temporary file is removed even when the run throws.
                    File.Delete(script.TemporaryPath);
                }
            }

            // Gazp shows that the robot's own input was kept and not the earlier SBER one.
            Assert.Equal(Gazp, shown);
        }

        // Оптимизировать, its wizard ended: once the optimization's report is closed its tester is gone
        // from Диспетчер роботов (it stayed there "(тест) Работает" until a restart).
        [Fact]
        public void Optimization_tester_leaves_the_robots_once_its_report_is_closed()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            // Core setup and one preloaded MainForm are shared in the process; the Instance check
            // avoids building a second form when another test already did.
            global::DormeVio.Tests.Core.CoreSetup.Prepare();
            if (global::GUI.MainForm.Instance == null)
                new global::GUI.MainForm(null).PreLoad();
            var script = new global::GUI.TorlafenScriptStrategy("OptimaGone", Momentum.Replace("\"Momentum\"", "\"OptimaGone\""), null)
            {
                TemporaryPath = Path.Combine(Path.GetTempPath(), "optima-" + Guid.NewGuid().ToString("N") + ".tmp")
            };
            script.Assembly = ScriptCompiler.DoBuild(script, out IScriptedCode built, new System.Collections.Generic.List<System.CodeDom.Compiler.CompilerError>(), false);
            var item = new MTSItem(script, null, null, ScriptsManager.Instance);
            ScriptCompiler.RefreshMTS(item);
            MTSWorker tester = null;
            // The handler keeps the last worker the manager adds during the run, which is the
            // optimization's tester.
            OnWorkerAddedDelegate added = w => tester = w;
            MTSManager.Instance.OnWorkerAdded += added;
            // the report comes to this thread, as it comes to the terminal's
            global::GUI.MainForm.Instance.Show();
            using (var timer = new Timer { Interval = 100 })
            {
                // Every tick confirms any open wizard with OK, so the optimization starts without
                // input.
                timer.Tick += (s, e) => Application.OpenForms.OfType<global::GUI.MAT.StrategyProperties>().ToList().ForEach(w => w.DialogResult = DialogResult.OK);
                timer.Start();
                try
                {
                    new global::GUI.MAT.TestRunner(null, null).RunStrategyOptimization(item);
                    // The timer is stopped once the call returns, so later forms are not
                    // confirmed.
                    timer.Stop();
                    Form report = null;
                    // WaitFor polls until an optimization report form is open, and the assertion
                    // fails with "no report" otherwise; closing that report is the event under
                    // test.
                    Assert.True(global::DormeVio.Tests.GUI.SignedInTerminal.WaitFor(() => (report = Application.OpenForms.OfType<BaseForm>()
                        .FirstOrDefault(f => f.Type == global::GUI.FormType.MTSOptimizationReport)) != null), "no report");
                    report.Close();
                }
                finally
                {
                    // Unsubscribing keeps later tests' workers out of tester.
                    MTSManager.Instance.OnWorkerAdded -= added;
                    global::GUI.MainForm.Instance.Hide();
                    // the start bar's window goes with this test's thread (UpdateCheckTests does the same)
                    typeof(Control).GetMethod("DestroyHandle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(global::GUI.MainForm.Instance, null);
                    // The build's temporary file is removed whatever happened above.
                    File.Delete(script.TemporaryPath);
                }
            }

            // The manager must no longer know the tester's id; if no worker was ever added, tester
            // is null and this line throws.
            Assert.Null(MTSManager.Instance.GetMTS(tester.MTSID));
        }

        // Библиотека стратегий > Компилировать on a strategy saved and not compiled builds it as the editor does.
        [Fact]
        public void Library_compile_builds_a_strategy_that_is_not_compiled()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var script = new global::GUI.TorlafenScriptStrategy("LibBuilt", Momentum.Replace("\"Momentum\"", "\"LibBuilt\""), null);
            var item = new MTSItem(script, null, null, ScriptsManager.Instance);
            // The binary folder is created beforehand so the build can write there.
            Directory.CreateDirectory(ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy));
            var library = new global::GUI.MAT.StrategiesLibrary(new BaseForm());
            library.UpdateData(new[] { item });
            ((DevExpress.XtraGrid.Views.Grid.GridView)library.GridControl.MainView).SelectRow(0);
            using (var timer = new Timer { Interval = 500 })
            {
                // closes the warning of a click that does not compile
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Text == "Стратегия").ToList().ForEach(f => f.Close());
                timer.Start();
                try
                {
                    // The private click handler is called directly with a null sender; it acts on
                    // the selected row.
                    typeof(global::GUI.MAT.StrategiesLibrary).GetMethod("_testStrategyButton_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(library, new object[] { null, EventArgs.Empty });
                }
                finally
                {
                    // The produced binary is removed even when the click throws.
                    File.Delete(script.BinaryPath);
                }
            }

            // IsCompiled must now be true for the item that was not compiled before.
            Assert.True(item.IsCompiled);
        }

        // Параметры of two robots in one session: each shows the report type under Метод расчета (the stand-in
        // tree numbered its nodes across all trees, so a later one hung the designer's rows of node 2 at its root).
        [Fact]
        public void Second_robots_parameters_show_each_section_under_its_heading()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var robot = new MTSWorkerTesting(Guid.NewGuid(), new MTSItem(new global::GUI.TorlafenScriptStrategy("Sections", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance));
            // Two passes in the same process, because the second window is the case being checked.
            for (int i = 0; i < 2; i++)
                using (var parameters = new global::GUI.MAT.MTSParameters())
                {
                    parameters.SetMTS(robot, robot, true);
                    // The search goes through all child controls, and Single requires exactly one
                    // tree with that name.
                    var tree = parameters.Controls.Find("tlParameters", true).Cast<DevExpress.XtraTreeList.TreeList>().Single();
                    // The section is found by its first-column text; Single fails if it is absent
                    // or repeated.
                    var section = tree.Nodes.Single(n => Equals(n.GetValue(0), "Метод расчета"));
                    // Its first child must be the report type row; with no child, FirstNode is
                    // null and the comparison fails.
                    Assert.Equal("Метод расчета отчета и учетной цены", section.FirstNode?.GetValue(0));
                }
        }

        // The list a look-up box opens: the context menu its first message goes to.
        private sealed class OpenedMenu : IMessageFilter
        {
            /// <summary>
            /// Holds the first ContextMenuStrip that a message is sent to while the filter is
            /// installed.
            /// </summary>
            public ContextMenuStrip Menu;
            /// <summary>
            /// The ?? keeps the first match, and returning false passes every message on to its
            /// window.
            /// </summary>
            public bool PreFilterMessage(ref Message m) { Menu = Menu ?? Control.FromHandle(m.HWnd) as ContextMenuStrip; return false; }
        }

        // A robot's Форма расчета учетной цены: its box reads По умолчанию, and FIFO picked from its list is the new type.
        [Fact]
        public void Report_type_picked_from_the_box_is_the_robots_new_report_type()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var robot = new MTSWorkerTesting(Guid.NewGuid(), new MTSItem(new global::GUI.TorlafenScriptStrategy("Reported", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance));
            var opened = new OpenedMenu();
            using (var form = new Form())
            using (var edit = new global::GUI.MAT.StrategyReportTypeEdit())
            {
                // The edit is placed on a shown form so its look-up box has a window to open its
                // list from.
                form.Controls.Add(edit);
                form.Show();
                edit.InitPositions(robot, robot);
                var box = (DevExpress.XtraEditors.LookUpEdit)typeof(global::GUI.MAT.StrategyReportTypeEdit).GetField("lueReportType", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(edit);
                // The filter is active only around ShowPopup and DoEvents, so it catches the
                // opened list's first messages.
                Application.AddMessageFilter(opened);
                box.ShowPopup();
                Application.DoEvents();
                Application.RemoveMessageFilter(opened);

                Assert.Equal("По умолчанию", box.Text);
                // Clicking FIFO in the opened list must set NewReportType; if no list opened, Menu
                // is null and this line throws.
                opened.Menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "FIFO").PerformClick();
                Assert.Equal(ReportType.Fifo, edit.NewReportType);
            }
        }

        // Сигналы grouped По стратегии: the strategy picked last in the grouping menu leaves only
        // its own signals in the window.
        [Fact]
        public void Signals_of_the_strategy_picked_in_the_grouping_menu_are_the_only_rows()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Signalled", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance);
            // Each signal gets its own tester whose MTSID is the given id, and that id is the
            // StrategyID checked below.
            Func<int, SignalPoint> signal = id => new SignalPoint(1, new MTSWorkerTesting(Guid.NewGuid(), item) { MTSID = id, TradingSecurity = new AdsSecurity { SymbolObject = "TST" } },
                enumOrderType.Buy, AvailableActions.EnterLong, 100, 1, 0, "test");
            using (var signals = new global::GUI.MAT.SignalsControl(new BaseForm()))
            {
                signals.UpdateData(new[] { signal(1), signal(2) });
                signals.Grouping = global::GUI.MAT.enumSignalsGrouping.ByStrategy;
                // Picks strategy 2 as the grouping menu would, after the grouping is set to
                // ByStrategy.
                signals.GroupingValueChanging(global::GUI.MAT.enumSignalsGrouping.ByStrategy, 2, true);

                var view = (DevExpress.XtraGrid.Views.Base.ColumnView)signals.GridControl.MainView;
                // Reads the Signal cell of every row the view shows, so the result must be exactly
                // one row, from strategy 2.
                Assert.Equal(new[] { 2 }, Enumerable.Range(0, view.DataRowCount).Select(h => ((SignalPoint)view.GetRowCellValue(h, "Signal")).StrategyID));
            }
        }
    }
}
