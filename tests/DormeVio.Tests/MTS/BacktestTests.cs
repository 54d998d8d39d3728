using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using MTS;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.MTS
{
    /// <summary>
    /// Backtests of a small strategy over four daily bars made here: it buys Lots when a bar closes
    /// up and sells them when one closes down. An entry is a limit order at the signal bar's close
    /// (no UseEnterMKT), filled when the next bar trades through it; an exit is a market order,
    /// filled at the next bar's open. So the one trade is bought at 101 (close of bar 2, inside bar
    /// 3's 98..103) and sold at 98 (open of bar 4): -3 a lot.
    /// </summary>
    public class BacktestTests
    {
        private const int IdFi = 7;
        private static readonly DateTime Day0 = new DateTime(2020, 3, 2);

        public BacktestTests()
        {
            // A worker copies its inputs through the scripts manager's instrument lookup, which the
            // terminal sets up when it starts.
            ScriptsManager.Instance.Initialize(null, null, null, new AdDataStorageAccess());
        }

        /// <summary>
        /// The strategy: long Lots on an up close, flat on a down close.
        /// </summary>
        private class UpDownStrategy : ScriptedStrategy, IScriptedStrategy
        {
            private int lots = 1;

            // As a compiled strategy declares its input and adds it in Initialize.
            public AdsStrategyInput Input1 { get; set; } = new AdsStrategyInput { Name = "Input1" };

            public override void Initialize()
            {
                AddInput("Input1", Inputs.Candle, 1440);
            }

            public override void SetParameter(AdsFuncParameter param, bool updateIndicators = true)
            {
                if (param.parName == "Lots")
                    lots = (int)param.parValue;
                base.SetParameter(param, updateIndicators);
            }

            public override void OnUpdate()
            {
                if (CurrentPosition() == 0 && Close(0) > Close(1))
                    EnterLong(lots);
                else if (CurrentPosition() > 0 && Close(0) < Close(1))
                    CloseLong(lots);
            }
        }

        /// <summary>
        /// Compiled form of the strategy, as a strategy item holds it.
        /// </summary>
        private class UpDownScript : TorlafenScript
        {
            public override string GetClassName() => nameof(UpDownStrategy);

            public override ScriptedCode CreateObject(ISoundManager soundManager, IMessagesManager messagesManager)
            {
                // Handed out initialized, as the compiler does with a strategy it has built.
                var strategy = new UpDownStrategy { Name = "UpDown" };
                strategy.ProcessInitialization();
                return strategy;
            }
        }

        internal static MTSWorkerTesting CreateWorker(int idFi = IdFi, int timeframe = 1440)
        {
            var item = new MTSItem("UpDown", "", new UpDownScript { Name = "UpDown" }, ScriptCategory.scMyMTS, null, null, null);
            item.AddInput(new AdsInput("Input1", (int)DataPointsEnum.DpOhlcv, timeframe, idFi) { IsForTrading = true });
            // Typed as a script's AddParameter types it.
            item.AddParameter(new AdsFuncParameter("Lots", enumAllowedTypes.Double, 1d));
            var worker = new MTSWorkerTesting(Guid.NewGuid(), item)
            {
                TradingSecurity = new AdsSecurity { IdFI = idFi, LotSize = 1, PriceStep = 0.01, PriceStepCost = 0.01, SymbolObject = "TST", WasInited = true },
                LimitType = LimitsControl.ByQuantity,
                MaxLong = 2,
                MinShort = 0,
                StartCapital = 1000,
                HistoryStart = Day0,
                HistoryEnd = Day0.AddDays(10),
                ReportType = ReportType.Fifo
            };
            return worker;
        }

        private static OhlcvDataPointEntity Bar(int day, double open, double close)
        {
            return new OhlcvDataPointEntity(Day0.AddDays(day), close, 100, 0, 0, day)
            {
                Open = open,
                High = Math.Max(open, close) + 1,
                Low = Math.Min(open, close) - 1,
                Close = close
            };
        }

        internal static Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> Bars()
        {
            var bars = new[] { Bar(0, 100, 100), Bar(1, 100, 101), Bar(2, 102, 99), Bar(3, 98, 98) };
            return new Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>
            {
                { "Input1", bars.ToDictionary(b => DataPoint.SecondsFromDateTime(b.DateTime), b => b) }
            };
        }

        private static MTSWorkerTesting RunTest()
        {
            var worker = CreateWorker();
            new MTSTestOptimize(worker, Bars(), null, null).RunTestTaskNotShowReport();
            return worker;
        }

        [Fact]
        public void Backtest_PairsTheTradeFifoAndReportsItsLoss()
        {
            var worker = RunTest();

            var report = worker.CurrentReportFullRebuilded;
            var trade = Assert.Single(report.Trades.Values);
            Assert.Equal(101, trade.EnterPrice, 6);
            Assert.Equal(98, trade.ExitPrice, 6);
            Assert.Equal(-3, trade.ProfitLoss, 6);
            Assert.Equal(-3, report.ReportDraft.sumPL, 6);
            Assert.Equal(0, worker.CurrentPosition);
            // Yield on the start capital: -3 / 1000 = -0.3 %; the drawdown is equity 997 less the
            // peak 1000.
            Assert.Equal(-0.3, report.ReportDraft.yieldPercent, 6);
            Assert.Equal(-3, report.ReportDraft.maxDD, 6);
        }

        // A price step of 0.07, whose binary fraction counts more than 15 decimals: the entry at 101
        // is rounded to the step, 1443 steps, 101.01.
        [Fact]
        public void Backtest_OnAPriceStepOf0_07_EntersAtThePriceRoundedToTheStep()
        {
            var worker = CreateWorker();
            worker.TradingSecurity.PriceStep = 0.07;
            new MTSTestOptimize(worker, Bars(), null, null).RunTestTaskNotShowReport();

            var trade = Assert.Single(worker.CurrentReportFullRebuilded.Trades.Values);
            Assert.Equal(101.01, trade.EnterPrice, 6);
        }

        // Бары N: the last N bars of the trading input before the end, however long ago they
        // traded (days the archive gave), with as many bars before them for the indicators.
        [Fact]
        public void BarsHistory_IsTheLastBarsBeforeTheEnd_NotAClockWindow()
        {
            var worker = CreateWorker();
            foreach (var bar in Bars()["Input1"].Values)
                global::Core.DataAggregation.DataAggregator.Instance.HistoryReceived(0, IdFi, 1440, worker.Inputs[0].Type, bar.DateTime, new DataPoint[] { bar }, true);
            worker.HistoryType = HistoryTypes.Bars;
            worker.CountedBars = 2;
            // As the test wizard sets it: two bar lengths before the end, days after the last bar.
            worker.HistoryStart = worker.HistoryEnd.AddDays(-2);

            MTSManager.Instance.GetHistoryForTest(worker, out var history, true, null);

            Assert.Equal(Day0.AddDays(2), worker.HistoryStart);
            Assert.Equal(4, history["Input1"].Count);
        }

        // A strategy's stored history served in place of the aggregator: the last 3 of its 4 bars
        // are its 3 newest, not all 4.
        [Fact]
        public void StoredHistory_LastThreeBars_AreTheThreeNewest()
        {
            var key = new TrustedIntervalsStorage.TrustedIntervalKey(CandleType.Archived, 1440.ToBaseTimeFrame(), IdFi);
            var history = new global::MTS.Overrides.MtsDataAggregatorDecorator(null, new Dictionary<TrustedIntervalsStorage.TrustedIntervalKey, Dictionary<long, OhlcvDataPointEntity>> { { key, Bars()["Input1"] } });

            var last = history.GetNLastPoints(null, IdFi, 1440, DataPointsEnum.DpOhlcv, 3, 0, null, false);

            Assert.Equal(new[] { Day0.AddDays(1), Day0.AddDays(2), Day0.AddDays(3) }, last.Select(p => p.DateTime));
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)]
        public void LossSequenceRule_StopsTheWorkerAfterTheLossesItNames(int losses, bool stops)
        {
            var worker = RunTest();
            worker.SetStopRules(new StopRulesList(new List<IStopRule> { new LossTradesSequenceRule(losses, false) }));

            StopRuleAction action = worker.CheckStopRules();

            Assert.Equal(stops, action != null);
            if (stops)
            {
                Assert.Equal(LossTradesSequenceRule.ShortName, action.RuleName);
                Assert.False(action.ClosePosition);
            }
        }

        [Fact]
        public void Optimization_OverTwoLotSizes_PicksTheLotThatLosesLess()
        {
            var worker = CreateWorker();
            var grid = new List<OptimizatonParameters>
            {
                new OptimizatonParameters { Name = "Lots", Minimum = 1, Maximum = 2, Step = 1, Selected = true }
            };

            // The robot manager is the history source an optimization reports its progress to.
            var results = new MTSTestOptimize(worker, Bars(), null, MTSManager.Instance).DoOptimization(grid, false);

            var best = results.OrderByDescending(r => r.Report[OptimizationResult.Kind.YieldPercent]).First();
            Assert.Equal(2, results.Count);
            Assert.Equal(1, best.Parameters[0]);
            Assert.Equal(-0.3, best.Report[OptimizationResult.Kind.YieldPercent], 6);
        }

        [Fact]
        public void Worker_SavedToLiteDbAndLoadedBack_KeepsItsParameters()
        {
            var worker = CreateWorker();
            worker.MTSID = 900000 + new Random().Next(90000);
            worker.Parameters["Lots"].Value = 2;
            worker.StrategyPseudonym = "UpDown test";
            var saver = new global::MTS.Saving.LiteDbWorkerSaver(new MTSManagerLogger());
            saver.AddWorker(worker);
            try
            {
                var loaded = new global::MTS.Saving.LiteDbWorkerSaver(new MTSManagerLogger()).GetAllWorkers().Single(w => w.MTSID == worker.MTSID);

                Assert.IsType<MTSWorkerTesting>(loaded);
                Assert.Equal(2, loaded.Parameters["Lots"].Value);
                Assert.Equal("Input1", Assert.Single(loaded.Inputs).Name);
                Assert.Equal(worker.MaxLong, loaded.MaxLong);
                Assert.Equal(worker.LimitType, loaded.LimitType);
                Assert.Equal("UpDown test", loaded.StrategyPseudonym);
            }
            finally
            {
                saver.RemoveWorker(worker);
            }
        }

        // A text parameter holding the separators ';' and '#' is saved as a robot's parameters are
        // and read back whole, and so is the parameter after it (the text was cut into more fields,
        // and the next parameter was read from its pieces).
        [Fact]
        public void TextParameterWithTheSeparators_IsReadBackWhole()
        {
            var writer = new global::MTS.Saving.MyBWriter();
            foreach (var parameter in new[] { new AdsFuncParameter("Note", "Buy; #1 at 5%", ""), new AdsFuncParameter("Lots", enumAllowedTypes.Double, 2d) })
            {
                parameter.Serialize(writer);
                writer.EndOfObject();
            }

            var back = global::MTS.Saving.LiteDbWorkerSaver.GetParameters(writer.GetResult());

            Assert.Equal(new[] { "Note", "Lots" }, back.Select(p => p.parName));
            Assert.Equal("Buy; #1 at 5%", back[0].stringValue);
            Assert.Equal(2, back[1].parValue);
        }

        // A limit of 100 % of the start capital 1000 at a last price of 10 with a slippage of 1: the
        // most the strategy may hold long is 1000 / 11 = 90 with 1 in points and 1000 / 10.1 = 99
        // with 1 percent (the point was taken as a percent, 99, and the percent applied twice, 98).
        [Theory]
        [InlineData(SlippageTypes.Rubles, 90)]
        [InlineData(SlippageTypes.Percents, 99)]
        public void MaxLongAllowed_ByPercentOfBalance_TakesTheSlippageOnce(SlippageTypes slippageType, int expected)
        {
            var worker = CreateWorker();
            worker.LimitType = LimitsControl.PercentOfBalance;
            worker.MaxLong = 100;
            worker.SlippageType = slippageType;
            worker.OrderSlippage = 1;
            worker.InitParameters();
            worker.LastPrices[IdFi] = 10;

            Assert.Equal(expected, worker.GetMaxLongAllowed(worker.Strategy, DateTime.Now));
        }
    }

    /// <summary>
    /// Tests on the front end stand-in's archive, whose market trades every second: nothing
    /// subscribes to the tested instrument (a put on SBER that no window of the other tests shows).
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class TodaysHistoryTests : IClassFixture<global::DormeVio.Tests.Core.SignedInTerminal>
    {
        private const int IdFi = 3240;

        public TodaysHistoryTests()
        {
            ScriptsManager.Instance.Initialize(null, null, null, new AdDataStorageAccess());
            // the archive zone is authorized a moment after the trading one that the sign-in waits for
            Assert.True(global::DormeVio.Tests.Core.SignedInTerminal.WaitFor(() => ConnectionManager.Instance.GetAuthorizedFrontEnd(global::SELRABEX.Common.Helpers.FrontEndType.Arch) != null), "no archive zone");
        }

        // Бары 5 in minutes up to the start of the test.
        private static OhlcvDataPointEntity LastBarOfATest()
        {
            var worker = BacktestTests.CreateWorker(IdFi, 1);
            worker.HistoryType = HistoryTypes.Bars;
            worker.CountedBars = 5;
            worker.HistoryEnd = DateTime.Now;
            worker.HistoryStart = worker.HistoryEnd.AddMinutes(-5);
            MTSManager.Instance.GetHistoryForTest(worker, out var history, true, null);
            return history["Input1"].Values.OrderBy(b => b.DateTime).Last();
        }

        // A later test of the session ends at the last bar before it, with the trades made since
        // the first test (today stayed as the first test had loaded it).
        [Fact]
        public void Later_test_has_the_trades_made_since_the_first()
        {
            var first = LastBarOfATest();
            System.Threading.Thread.Sleep(1500);

            var later = LastBarOfATest();

            Assert.True(later.DateTime > first.DateTime || later.Volume > first.Volume, $"{first.DateTime:T} {first.Volume} then {later.DateTime:T} {later.Volume}");
        }

        // A robot made a few trades after a test of its instrument subscribes to its input: its
        // first read (OldSchoolDataGetter's) has the trades made since the test.
        [Fact]
        public void Subscriber_after_a_test_reads_the_trades_made_since()
        {
            var first = LastBarOfATest();
            var (time, volume) = (first.DateTime, first.Volume);
            System.Threading.Thread.Sleep(1500);

            global::Core.DataAggregation.DataAggregator.Instance.SubscribeToAggregate(IdFi, 1, DataPointsEnum.DpOhlcv);
            try
            {
                var robot = new global::MTS.WorkerHelper.UpdateDataGetters.OldSchoolDataGetter(null);
                robot.GetNLastPointsAsync(IdFi, 1, DataPointsEnum.DpOhlcv, 5);
                var later = (OhlcvDataPointEntity)robot.GetNLastPoints(IdFi, 1, DataPointsEnum.DpOhlcv, 5).Last.Value;
                Assert.True(later.DateTime > time || later.Volume > volume, $"{time:T} {volume} then {later.DateTime:T} {later.Volume}");
            }
            finally
            {
                global::Core.DataAggregation.DataAggregator.Instance.UnsubscribeFromAggregate(IdFi, 1, DataPointsEnum.DpOhlcv);
            }
        }
    }
}
