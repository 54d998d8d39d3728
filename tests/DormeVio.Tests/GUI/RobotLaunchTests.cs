using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MTS;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// What a robot's start rests on: the strategy object a robot gets comes initialized, and the
    /// start-up hands the robot manager its strategy downloader.
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class RobotLaunchTests
    {
        private const string Source =
            "function Initialize()\n{\n\tStrategyName = \"Launched\";\n\tAddInput(\"Input1\", Inputs.Candle, 1);\n}\n" +
            "function OnUpdate()\n{\n}\n";

        // A robot reads its strategy's inputs and parameters from the object CreateObject gives.
        [Fact]
        public void Strategy_object_a_robot_gets_has_its_inputs_declared()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            var script = new global::GUI.TorlafenScriptStrategy("Launched", Source, null)
            {
                TemporaryPath = Path.Combine(Path.GetTempPath(), "gui-test-" + Guid.NewGuid().ToString("N") + ".tmp")
            };
            var errors = new List<CompilerError>();
            IScriptedCode built;
            try
            {
                script.Assembly = ScriptCompiler.DoBuild(script, out built, errors, false);
                Assert.True(script.Assembly != null, string.Join("\n", errors.Select(e => e.Line + ": " + e.ErrorText)));

                var strategy = Assert.IsAssignableFrom<ScriptedStrategy>(script.CreateObject(null, null));

                Assert.Contains("Input1", strategy.AllInputs.Keys);
            }
            finally
            {
                File.Delete(script.TemporaryPath);
            }
        }

        // The user's strategies (and the robots' strategy lookups) load once the layout read from
        // its file is announced; the script library then says it is ready.
        [Fact]
        public void Layout_read_from_its_file_loads_the_strategies()
        {
            var manager = global::GUI.Charting.ChartManager.Instance;
            // the first layout read of the process loads them: a layout test may have read one already
            typeof(global::GUI.Charting.ChartManager).GetField("scriptsLoading", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(manager, false);
            var ready = new System.Threading.ManualResetEventSlim();
            Action<Func<bool, List<MTSItem>>> onReady = strategies => ready.Set();
            ScriptsManager.Instance.ManagerInitilized += onReady;
            try
            {
                global::Core.ADCore.Instance.ConfigLoaded();

                Assert.True(ready.Wait(60000));
            }
            finally
            {
                ScriptsManager.Instance.ManagerInitilized -= onReady;
            }
        }

        // Batch tasks take missing strategies from the site through the downloader, with no
        // strategies window ever opened.
        [Fact]
        public void Started_chart_manager_hands_the_robot_manager_its_strategy_downloader()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;

            Assert.IsType<global::GUI.MAT.TestRunner>(MTSManager.Instance.StratDownloader);
        }

        // Создать робот on an instrument no window has asked about since the sign-in (a put on
        // SBER, lot 100): the wizard's limits are one lot of it (they stayed 1, under its lot, and
        // the first robots of a session never signalled).
        [Fact]
        public void Robot_wizard_limits_are_a_lot_of_an_instrument_not_shown_before()
        {
            const int Put = 3240;
            var unused = global::GUI.Charting.ChartManager.Instance;
            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Lots", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance);
            item.AddInput(new AdsInput("Input1", (int)SELRABEX.Common.DataStructures.DataPointsEnum.DpOhlcv, 1, Put) { IsForTrading = true });
            decimal limit = 0;
            using (new SignedInTerminal())
            using (var properties = new global::GUI.MAT.StrategyProperties(new StartPositionCounter(new PositionDataAccess())))
            {
                properties.Shown += (s, e) =>
                {
                    SignedInTerminal.WaitFor(() => global::Core.DataStorageShared.GetLotSize(Put) == 100, 5000);
                    var wizard = SignedInTerminal.Field<DevExpress.XtraWizard.WizardControl>(properties, "_wizardControl");
                    wizard.SetNextPage();
                    wizard.SetNextPage();
                    limit = SignedInTerminal.Field<StartPositionCounter>(properties, "positionCounter").MaxLongPosition;
                    properties.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                };

                properties.RunActivate(null, new MTSWorkerTesting(Guid.NewGuid(), item));
            }

            Assert.Equal(100, limit);
        }

        // Создать робот with Размер позиции «Процент от счета» 50 on an account holding 10 long at
        // 100: the wizard's start position is the 10 held (a robot not tested had a balance of 0,
        // so its limit was 0 lots and the position was cut to 0).
        [Fact]
        public void Robot_wizard_keeps_the_held_position_under_a_percent_of_balance_limit()
        {
            var counter = new StartPositionCounter(new Held());
            counter.SetBalance(new Launched());
            counter.SetNewStrategy(LimitsControl.ByPercentOfLimit);
            counter.Init(enumStrategyEditorMode.Activate);
            counter.MaxLongPosition = 50;

            counter.SetInstrument(3240, "A1", false);

            Assert.Equal(10, counter.CurrentPosition);
        }

        private sealed class Launched : MTSWorker
        {
        }

        private sealed class Held : PositionDataAccess, IPositionDataAccess
        {
            public new CurrentPosition GetPosition(int idfi, string account, bool money) => new CurrentPosition(0, 10, 100);
        }
    }
}
