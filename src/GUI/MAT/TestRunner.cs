using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Core;
using Core.Classes;
using GUI.MAT.Helper;
using MTS;
using MTS.BatchOptimization;
using MTS.Interfaces;
using MTS.Parameters;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA;
using TA.Script;

namespace GUI.MAT
{
    /// <summary>
    /// Runs what the strategy screens ask of a strategy: a test with its report, an optimization
    /// with its report, and the start of a robot (which then appears in the robots dispatcher).
    /// It is also MTSManager's strategy downloader: a strategy the terminal does not have is
    /// taken from the site's scripts and built before it is run.
    /// </summary>
    public class TestRunner : IStrategyDownloader
    {
        private readonly BaseForm parent;
        private readonly Func<MTSItem> getSelectedStrategy;

        public TestRunner(BaseForm parent, Func<MTSItem> getSelectedStrategy)
        {
            this.parent = parent;
            this.getSelectedStrategy = getSelectedStrategy;
            MTSManager.Instance.StratDownloader = this;
            // The report windows of the tests below go through it.
            MTSManager.Instance.ReportsManager = ReportsManager.Instance;
        }

        private MTSItem GetStrategy(MTSItem item)
        {
            item = item ?? (getSelectedStrategy != null ? getSelectedStrategy() : null);
            if (item == null)
                return null;
            if (!item.IsCompiled)
            {
                MessageBox.Show(parent, string.Format("Стратегия {0} не скомпилирована.", item.Name), "Стратегия",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            // A strategy loaded from its files learns its inputs and parameters from its code.
            if (item.Inputs.Count == 0)
                ScriptCompiler.RefreshMTS(item);
            return item;
        }

        private static StrategyProperties CreateProperties()
        {
            return new StrategyProperties(new StartPositionCounter(new PositionDataAccess()));
        }

        #region test

        /// <summary>
        /// Tests the strategy (the selected one when null) with the settings of template, when
        /// given; with showDialog the user sets them first. The report window follows the test.
        /// </summary>
        public void RunTest(MTSItem item, bool showDialog, MTSWorker template)
        {
            item = GetStrategy(item);
            if (item == null)
                return;
            var tester = template != null ? new MTSWorkerTesting(template) : new MTSWorkerTesting(Guid.NewGuid(), item);
            if (showDialog)
            {
                using (var properties = CreateProperties())
                {
                    if (properties.RunTest(parent, tester, template != null) != DialogResult.OK)
                        return;
                }
            }
            MTSManager.Instance.AddWorker(tester);
            var form = ReportsManager.Instance.AddMTSReport(tester);
            var report = (form as BaseForm)?.control as IMTSReport;
            Task.Run(() =>
            {
                try
                {
                    var progress = new ProgressClass(tester) { Text = "Загрузка истории", State = ProgressState.Create };
                    MTSManager.Instance.GetHistoryForTest(tester, out var history, true, progress);
                    UseCandleFile(tester, history);
                    new MTSTestOptimize(tester, history, ReportsManager.Instance, MTSManager.Instance).RunTestTaskShowReport(report);
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("TestRunner.RunTest", ex);
                }
            });
        }

        /// <summary>
        /// Tests the strategy of a robot command (e.g. pasted from the clipboard): the strategy is
        /// prepared first (taken from the site when missing), then tested with the command's
        /// instrument, timeframe and parameters.
        /// </summary>
        public void RunTestByCommand(RobotParametersDto command, Action<string, bool, string> reportError, Action continuationStart,
            TestParameters testParameters)
        {
            if (command == null)
                return;
            PrepareStrategyAndRunAsync(command, reportError, continuationStart, testParameters,
                (item, showDialog, worker) => MainForm.ExecWithInvoke(() => RunTest(item, showDialog, worker)));
        }

        /// <summary>
        /// The data file the wizard attached to the trading input feeds the test in place of that
        /// input's history.
        /// </summary>
        private static void UseCandleFile(MTSWorkerTesting tester, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> history)
        {
            var file = tester.CandlesFromFile;
            if (file == null || !file.CandleFiles || tester.InputTrading == null)
                return;
            CandleFileParser.Parse(file.FileName, out var candles);
            history[tester.InputTrading.Name] = candles;
        }

        #endregion

        #region optimization

        /// <summary>
        /// Optimizes the strategy (the selected one when null): the user chooses the parameters to
        /// vary, the grid is tested in the background and its result opens in an optimization
        /// report.
        /// </summary>
        public void RunStrategyOptimization(MTSItem item)
        {
            item = GetStrategy(item);
            if (item == null)
                return;
            var tester = new MTSWorkerTesting(Guid.NewGuid(), item);
            List<OptimizatonParameters> parameters;
            using (var properties = CreateProperties())
            {
                if (properties.RunOptimize(parent, tester, out parameters) != DialogResult.OK || parameters == null)
                    return;
            }
            MTSManager.Instance.AddWorker(tester);
            Task.Run(() =>
            {
                try
                {
                    var progress = new ProgressClass(tester) { Text = "Оптимизация", State = ProgressState.Create };
                    MTSManager.Instance.GetHistoryForTest(tester, out var history, true, progress);
                    UseCandleFile(tester, history);
                    var result = MTSManager.Instance.DoOptimizeMTSOneItem(tester, parameters, progress, history);
                    MainForm.ExecWithInvoke(() =>
                    {
                        var form = BaseForm.BuildForm(FormType.MTSOptimizationReport, null);
                        ((IOptimizationReport)form.control).SetupSources(tester, tester, result);
                        form.FormClosed += (s, e) => MTSManager.Instance.KillWorker(tester);
                        form.Show();
                    });
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("TestRunner.RunStrategyOptimization", ex);
                }
            });
        }

        #endregion

        #region robots

        /// <summary>
        /// Starts a robot on the strategy (the selected one when null) with the settings the user
        /// gives (or those of runParams' robot, without the dialog when runParams says so).
        /// Returns the new robot's id, or -1 when none was started.
        /// </summary>
        public int ActivateMTS(MTSItem item, TestRunnerActivateMtsParams runParams)
        {
            item = GetStrategy(item);
            if (item == null)
                return -1;
            MTSWorker template = runParams != null && runParams.MTSWorker != null ? runParams.MTSWorker : new LaunchTemplate(item);
            var positionCounter = new StartPositionCounter(new PositionDataAccess());
            if (runParams == null || runParams.ShowDialog)
            {
                using (var properties = new StrategyProperties(positionCounter))
                {
                    if (properties.RunActivate(parent, template, runParams) != DialogResult.OK)
                        return -1;
                }
            }
            MTSWorker worker = ScriptLibrary.CreateMTS(template);
            if (worker == null)
                return -1;
            worker.InitParameters();
            MTSManager.Instance.AddWorker(worker);
            worker.StartWorkingThread();
            // The start position set in the wizard (or taken from a report) becomes the robot's.
            if (positionCounter.UseStartPositionChecked)
                worker.SetCurrentPosition(positionCounter.UchPrice, (int)positionCounter.CurrentPosition);
            return worker.MTSID;
        }

        /// <summary>
        /// The settings of a robot to start: unlike a tester it answers with the mode the wizard
        /// sets, from which ScriptLibrary.CreateMTS makes an adviser or a robot.
        /// </summary>
        private sealed class LaunchTemplate : MTSWorker
        {
            public LaunchTemplate(MTSItem item) : base(Guid.NewGuid(), item) { }
        }

        /// <summary>
        /// After a robot has been started (robotId not negative) the robots dispatcher is opened
        /// when none is; a robot made from a chart may skip that (a setting).
        /// </summary>
        public void CreateDispatcherIfNone(bool fromChart, int robotId)
        {
            if (robotId < 0)
                return;
            if (fromChart && AppConfig.Common.RobotDoNotCreateDispatcherOnGraph)
                return;
            if (Application.OpenForms.OfType<BaseForm>().Any(f => f.Type == FormType.Strategies))
                return;
            BaseForm.BuildForm(FormType.Strategies).Show();
        }

        #endregion

        #region IStrategyDownloader

        /// <summary>
        /// Finds the command's strategy among the loaded ones, or takes it from the site's scripts
        /// and builds it (telling reportError what happens, then continuationStart), and hands it
        /// to runAction with a tester set to the command's first input.
        /// </summary>
        public Task PrepareStrategyAndRunAsync(RobotParametersDto command, Action<string, bool, string> reportError, Action continuationStart,
            TestParameters testParameters, Action<MTSItem, bool, MTSWorker> runAction)
        {
            return Task.Run(() =>
            {
                string name = command.AlgorithmName;
                MTSItem item = ScriptLibrary.GetLoadedStrategy(name);
                if (item == null || !item.IsCompiled)
                {
                    reportError?.Invoke(string.Format("Загрузка стратегии {0}", name), false, name);
                    string error;
                    item = InstallFromSite(name, null, out error);
                    if (item == null)
                    {
                        reportError?.Invoke(error, true, name);
                        return;
                    }
                    continuationStart?.Invoke();
                }

                if (item.Inputs.Count == 0)
                    ScriptCompiler.RefreshMTS(item);
                MTSWorkerTesting tester = null;
                if (command.Inputs != null && command.Inputs.Count > 0)
                {
                    tester = MTSBatchOptimizer.GetTesterConfigured(item, command.Inputs[0].FinInstrument.Id, command.Inputs[0].TimeFrame.Id);
                    foreach (var parameter in command.GetParametersDic())
                        tester.Parameters.FirstOrDefault(p => p._Name == parameter.Key)?.SetValue(parameter.Value, false);
                }
                runAction(item, testParameters != null && testParameters.ShowDialog, tester);
            });
        }

        /// <summary>
        /// A loaded strategy whose source hash is one of hashesToUpdate is replaced by the site's
        /// version. Returns the time of this check.
        /// </summary>
        public DateTime UpdateStrategyIfNecessary(string name, TorlafenScriptEntity remoteScript, List<string> hashesToUpdate)
        {
            var item = ScriptLibrary.GetLoadedStrategy(name);
            if (item != null && !string.IsNullOrEmpty(item.Source) && remoteScript != null)
            {
                string hash = ScriptCompiler.GetHashString(item.Source);
                if (hashesToUpdate.Contains(hash) && !string.Equals(hash, remoteScript.Hash, StringComparison.OrdinalIgnoreCase))
                {
                    string error;
                    if (InstallFromSite(name, remoteScript, out error) == null)
                        LogFileManager.AddError("UpdateStrategyIfNecessary", null, string.Format("{0}: {1}", name, error));
                }
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Writes the site's source of the strategy, builds it and loads it; null with the reason
        /// when the site has no source for it or it does not build.
        /// </summary>
        private static MTSItem InstallFromSite(string name, TorlafenScriptEntity site, out string error)
        {
            site = site ?? SiteTorlafenScriptManager.Instance.GetStrategies()
                .FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.InvariantCultureIgnoreCase));
            if (site == null || string.IsNullOrWhiteSpace(site.Script))
            {
                error = string.Format("Стратегия {0} не найдена", name);
                return null;
            }
            var script = new TorlafenScriptStrategy(name, site.Script, null);
            ScriptLibrary.SaveScript(script);
            IList<CompilerError> errors = null;
            ScriptCompiler.BuildAndSave(script, null, e => errors = e);
            if (script.Assembly == null)
            {
                error = string.Format("Стратегия {0} не скомпилирована: {1}", name,
                                      errors != null ? string.Join("; ", errors.Select(e => e.ErrorText)) : string.Empty);
                return null;
            }
            // The loaded list is rebuilt too, so the lookup below finds the installed strategy.
            ScriptLibrary.GetLoadedStrategies(true);
            error = null;
            return ScriptLibrary.GetLoadedStrategy(name);
        }

        #endregion
    }
}
