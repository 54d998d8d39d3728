using System;
using System.Collections.Generic;
using System.Linq;
using MTS;
using SELRABEX.Common.DataStructures;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.MTS
{
    /// <summary>
    /// Backtests of a small strategy over four daily bars made here: it buys when a bar closes up
    /// and sells when one closes down. Market orders fill at the next bar's open, so the one trade
    /// is bought at 102 (open of bar 3) and sold at 98 (open of bar 4): P/L -4 on 1 lot.
    /// </summary>
    public class BacktestTests
    {
        private const int IdFi = 7;
        private static readonly DateTime Day0 = new DateTime(2020, 3, 2);

        /// <summary>
        /// Strategy of the test: long on an up close, flat on a down close.
        /// </summary>
        private class UpDownStrategy : ScriptedStrategy
        {
            public override void OnUpdate()
            {
                if (CurrentPosition() == 0 && Close(0) > Close(1))
                    EnterLong(1);
                else if (CurrentPosition() > 0 && Close(0) < Close(1))
                    CloseLong(1);
            }
        }

        /// <summary>
        /// Test worker running UpDownStrategy on one daily input.
        /// </summary>
        private class Worker : MTSWorkerTesting
        {
            public Worker()
            {
                Strategy = new UpDownStrategy { Name = "UpDown" };
                AddInput(new AdsInput("Input1", (int)DataPointsEnum.DpOhlcv, 1440, IdFi) { IsForTrading = true });
                TradingSecurity = new AdsSecurity { IdFI = IdFi, LotSize = 1, PriceStep = 0.01, PriceStepCost = 0.01, SymbolObject = "TST", WasInited = true };
                StartCapital = 1000;
                MaxLong = 1;
                MinShort = 0;
                HistoryStart = Day0;
                HistoryEnd = Day0.AddDays(10);
                ReportType = ReportType.Fifo;
            }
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

        private static Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> Bars()
        {
            var bars = new[] { Bar(0, 100, 100), Bar(1, 100, 101), Bar(2, 102, 99), Bar(3, 98, 98) };
            return new Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>
            {
                { "Input1", bars.ToDictionary(b => DataPoint.SecondsFromDateTime(b.DateTime), b => b) }
            };
        }

        private static Worker RunTest()
        {
            var worker = new Worker();
            new MTSTestOptimize(worker, Bars(), null, null).RunTestTaskNotShowReport();
            return worker;
        }

        [Fact]
        public void Backtest_PairsTheTradeFifoAndReportsItsLoss()
        {
            var worker = RunTest();

            var report = worker.CurrentReportFullRebuilded;
            var trade = Assert.Single(report.Trades.Values);
            Assert.Equal(102, trade.EnterPrice, 6);
            Assert.Equal(98, trade.ExitPrice, 6);
            Assert.Equal(-4, trade.ProfitLoss, 6);
            Assert.Equal(-4, report.ReportDraft.sumPL, 6);
            Assert.Equal(0, worker.CurrentPosition);
            // Yield on the start capital: -4 / 1000 = -0.4 %.
            Assert.Equal(-0.4, report.ReportDraft.yieldPercent, 6);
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
                worker.StopByRule(action);
                Assert.Equal(WorkingStates.Stopped, worker.StateOfWork);
            }
        }
    }
}
