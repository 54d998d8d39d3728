using System;
using System.Collections.Generic;
using System.Threading;
using SELRABEX.Common.DataStructures;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// Rules of the GUI services the screens rest on: popup steps run only for open popups,
    /// the order ticket's fee, and the script library wiring ChartManager does at start.
    /// </summary>
    public class GuiServicesTests
    {
        private static int nextHandle = 0x7100000;

        // A popup message expires (and fades) by steps posted for its window; a step of a
        // window that was closed before it was due never runs.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Popup_step_runs_only_while_its_window_is_registered(bool keepRegistered)
        {
            var manager = global::GUI.PopupCompletitionManager.Instance;
            int handle = Interlocked.Increment(ref nextHandle);
            var ran = new ManualResetEventSlim(false);
            manager.RegisterPopup(handle);
            manager.Post(new global::GUI.PopupCompletitionManager.PopupInfo(100,
                new KeyValuePair<int, Action<global::GUI.PopupMessage>>(handle, popup => ran.Set())));
            if (!keepRegistered)
                manager.UnRegisterPopup(handle);

            Assert.Equal(keepRegistered, ran.Wait(keepRegistered ? 5000 : 600));
            manager.UnRegisterPopup(handle);
        }

        // Each message of a popup is matched to its expiry step by its stamp, so stamps never repeat.
        [Fact]
        public void Popup_time_stamps_never_repeat()
        {
            long last = global::GUI.PopupCompletitionManager.TimeStamp;
            for (int i = 0; i < 1000; i++)
            {
                long stamp = global::GUI.PopupCompletitionManager.TimeStamp;
                Assert.True(stamp > last);
                last = stamp;
            }
        }

        // The new-order ticket shows the fee: the order's value at the account's rate (percent)
        // of the instrument's market; markets without a rate give no fee.
        [Theory]
        [InlineData(Gate.MICEX, 3.0)]
        [InlineData(Gate.SELT, 5.0)]
        [InlineData(Gate.SPBEX, 7.0)]
        [InlineData(Gate.OTC, 11.0)]
        [InlineData(Gate.FORTS, 0.0)]
        public void Order_fee_uses_the_rate_of_the_instruments_market(Gate gate, double expected)
        {
            var account = new ClientAccountEntity { MICEX_FeeRate = 0.03, SELT_FeeRate = 0.05, SPBEX_FeeRate = 0.07, OTC_FeeRate = 0.11 };
            var info = new FinInfoExtEntity { IdGate = gate };

            decimal fee = new global::GUI.CommisionService().GetCommission(100, 100, info, account, OrderDirection.Buy);

            Assert.Equal((decimal)expected, fee);
        }
    }

    /// <summary>
    /// ChartManager re-initializes the process-wide ScriptsManager, so this runs apart from the
    /// script tests of the other classes.
    /// </summary>
    [CollectionDefinition("ScriptsManager wiring", DisableParallelization = true)]
    public class ScriptsManagerWiringCollection
    {
    }

    [Collection("ScriptsManager wiring")]
    public class ChartManagerWiringTests
    {
        // A robot built from a template (trend-line robot) asks the script library for a new
        // strategy by name and source; ChartManager's start-up lets the library make one.
        [Fact]
        public void Started_chart_manager_lets_the_script_library_make_strategies()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            const string source = "function Initialize()\n{\n\tStrategyName = \"Wired\";\n}\nfunction OnUpdate()\n{\n}\n";

            MTSItem item = ScriptsManager.Instance.ObtainNewStrategy("Wired", source, null);

            Assert.NotNull(item);
            var script = Assert.IsType<global::GUI.TorlafenScriptStrategy>(item.Binary);
            Assert.Equal("Wired", script.Name);
            Assert.Equal(ScriptCompiler.GetUserStrategyQualifiedName("Wired"), script.GetClassName());
        }
    }
}
