using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MTS;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.MTS
{
    /// <summary>
    /// An optimization of a compiled strategy script: each run reads its own parameter value.
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class OptimizationTests
    {
        // Long Lots on an up close, flat on a down close, over BacktestTests' four bars: one
        // trade bought at 101 and sold at 98, -3 a lot.
        private const string Source =
            "function Initialize()\n{\n\tStrategyName = \"OptimUpDown\";\n\tAddInput(\"Input1\", Inputs.Candle, 1440);\n" +
            "\tAddParameter(\"Lots\", 1, 1);\n\tLongLimit = 3;\n\tShortLimit = 0;\n}\n" +
            "function OnUpdate()\n{\n\tif (CurrentPosition() == 0 && Close(0) > Close(1))\n\t\tEnterLong((int)Lots);\n" +
            "\telse if (CurrentPosition() > 0 && Close(0) < Close(1))\n\t\tCloseLong((int)Lots);\n}\n";

        public OptimizationTests()
        {
            var unused = global::GUI.Charting.ChartManager.Instance;
            ScriptsManager.Instance.Initialize(null, null, null, new AdDataStorageAccess());
            Directory.CreateDirectory(ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy));
        }

        [Fact]
        public void Optimization_of_a_script_gives_each_value_its_own_result()
        {
            var temp = Path.Combine(Path.GetTempPath(), "mts-test-" + Guid.NewGuid().ToString("N") + ".tmp");
            var script = new global::GUI.TorlafenScriptStrategy("OptimUpDown", Source, null) { TemporaryPath = temp };
            script.Assembly = ScriptCompiler.DoBuild(script, out IScriptedCode unused, new List<CompilerError>(), false);
            File.Delete(temp);
            var item = new MTSItem(script, null, null, ScriptsManager.Instance);
            item.AddInput(new AdsInput("Input1", (int)DataPointsEnum.DpOhlcv, 1440, 7) { IsForTrading = true });
            item.AddParameter(new AdsFuncParameter("Lots", enumAllowedTypes.Double, 1d));
            var worker = new MTSWorkerTesting(Guid.NewGuid(), item)
            {
                TradingSecurity = new AdsSecurity { IdFI = 7, LotSize = 1, PriceStep = 0.01, PriceStepCost = 0.01, SymbolObject = "TST", WasInited = true },
                LimitType = LimitsControl.ByQuantity,
                MaxLong = 3,
                StartCapital = 1000,
                HistoryStart = new DateTime(2020, 3, 2),
                HistoryEnd = new DateTime(2020, 3, 12),
                ReportType = ReportType.Fifo
            };
            var grid = new List<OptimizatonParameters>
            {
                new OptimizatonParameters { Name = "Lots", Minimum = 1, Maximum = 3, Step = 1, Selected = true }
            };

            var results = new MTSTestOptimize(worker, BacktestTests.Bars(), null, MTSManager.Instance).DoOptimization(grid, false);

            // -3 a lot on 1000: -0.3 % for each lot.
            Assert.Equal(new[] { -0.3, -0.6, -0.9 }, results.OrderBy(r => r.Parameters[0])
                .Select(r => Math.Round(r.Report[OptimizationResult.Kind.YieldPercent], 6)));
        }
    }
}
