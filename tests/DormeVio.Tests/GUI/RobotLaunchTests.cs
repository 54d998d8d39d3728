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
            var unused = global::GUI.Charting.ChartManager.Instance;
            // The start-up runs once a process: another test's layout load may have run it already.
            typeof(global::GUI.Charting.ChartManager).GetField("scriptsLoading", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(unused, false);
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
    }
}
