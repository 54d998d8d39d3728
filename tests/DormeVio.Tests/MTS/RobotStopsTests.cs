/*
 * Runs a scripted strategy through the testing worker on four daily bars and checks that the stop
 * it asks for appears among the worker's signals, and that an adviser built from a worker template
 * keeps the chat notice flag. StopScript passes its Stop choice to each StopStrategy it creates.
 * CreateWorker wraps that script in an MTSItem whose trading input matches the strategy's input
 * name and daily period. MTSTestOptimize then feeds the worker the Bar series, keyed by seconds.
 * The constructor sets up the ScriptsManager singleton with a storage accessor before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using MTS;
using MTS.WorkerHelper;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.MTS
{
    /// <summary>
    /// The stops a strategy script asks for reach the signal processor as stop orders, and a robot
    /// made from the launch wizard's template keeps its settings.
    /// </summary>
    public class RobotStopsTests
    {
        /// <summary>
        /// The input and TradingSecurity share this id, so the input marked for trading refers to
        /// the traded instrument.
        /// </summary>
        private const int IdFi = 7;
        /// <summary>
        /// Bar dates and the history window are both counted from this day.
        /// </summary>
        private static readonly DateTime Day0 = new DateTime(2020, 3, 2);

        public RobotStopsTests()
        {
            ScriptsManager.Instance.Initialize(null, null, null, new AdDataStorageAccess());
        }

        /// <summary>
        /// Buys one lot on the first up close; once long, asks for the stop under test (2 points).
        /// </summary>
        private class StopStrategy : ScriptedStrategy, IScriptedStrategy
        {
            /// <summary>
            /// Copied in by StopScript.CreateObject; any value other than the two stop actions
            /// means no stop is ever asked for.
            /// </summary>
            public AvailableActions Stop;

            public AdsStrategyInput Input1 { get; set; } = new AdsStrategyInput { Name = "Input1" };

            public override void Initialize()
            {
                // The name and the 1440 period match the AdsInput that CreateWorker adds to the
                // item.
                AddInput("Input1", Inputs.Candle, 1440);
            }

            public override void OnUpdate()
            {
                // The strategy enters only when flat and the last close is above the one before
                // it. Once long, every update repeats the stop request, 2 points from the average
                // entry price. With closes 100 then 101, 101 > 100, so EnterLong(1) fires on bar
                // 1.
                if (CurrentPosition() == 0 && Close(0) > Close(1))
                    EnterLong(1);
                else if (CurrentPosition() > 0 && Stop == AvailableActions.TrailingStopLoss)
                    TrailingStopLoss(2, SignalPriceType.DeltaFromAveragePrice);
                else if (CurrentPosition() > 0 && Stop == AvailableActions.BreakingStop)
                    BreakingStop(2, 2, SignalPriceType.DeltaFromAveragePrice);
            }
        }

        private class StopScript : TorlafenScript
        {
            public AvailableActions Stop;

            public override string GetClassName() => nameof(StopStrategy);

            public override ScriptedCode CreateObject(ISoundManager soundManager, IMessagesManager messagesManager)
            {
                // Every strategy this script creates gets the script's Stop, so one script always
                // yields one kind of stop.
                var strategy = new StopStrategy { Name = "Stops", Stop = Stop };
                strategy.ProcessInitialization();
                return strategy;
            }
        }

        private static MTSWorkerTesting CreateWorker(AvailableActions stop)
        {
            var item = new MTSItem("Stops", "", new StopScript { Name = "Stops", Stop = stop }, ScriptCategory.scMyMTS, null, null, null);
            // A daily OHLCV input flagged for trading on IdFi; its name must match the key of the
            // data dictionary built in the test.
            item.AddInput(new AdsInput("Input1", (int)DataPointsEnum.DpOhlcv, 1440, IdFi) { IsForTrading = true });
            // MaxLong 1 under ByQuantity limits sets the long side at one lot, which the final
            // CurrentPosition of 1 relies on; the ten-day history spans all four bars.
            return new MTSWorkerTesting(Guid.NewGuid(), item)
            {
                TradingSecurity = new AdsSecurity { IdFI = IdFi, LotSize = 1, PriceStep = 0.01, PriceStepCost = 0.01, SymbolObject = "TST", WasInited = true },
                LimitType = LimitsControl.ByQuantity,
                MaxLong = 1,
                MinShort = 0,
                StartCapital = 1000,
                HistoryStart = Day0,
                HistoryEnd = Day0.AddDays(10),
                ReportType = ReportType.Fifo
            };
        }

        private static OhlcvDataPointEntity Bar(int day, double open, double close)
        {
            // The last constructor argument is the day index; High and Low sit one above and one
            // below the body, so Bar(1, 100, 101) gives High 102 and Low 99.
            return new OhlcvDataPointEntity(Day0.AddDays(day), close, 100, 0, 0, day)
            {
                Open = open,
                High = Math.Max(open, close) + 1,
                Low = Math.Min(open, close) - 1,
                Close = close
            };
        }

        /// <summary>
        /// Bar 1 closes up (limit buy at 101), bar 2 fills it and the strategy, now long, asks for
        /// its stop; bar 3 stays above it.
        /// </summary>
        [Theory]
        [InlineData(AvailableActions.TrailingStopLoss)]
        [InlineData(AvailableActions.BreakingStop)]
        public void StopAskedByTheScript_IsPlacedAsAStopSignal(AvailableActions stop)
        {
            // The close rises from 100 to 101 on bar 1, so the entry fires. Bar 3's Low is
            // min(103, 104) - 1 = 102, which stays above a stop placed 2 points under the entry.
            var worker = CreateWorker(stop);
            var bars = new[] { Bar(0, 100, 100), Bar(1, 100, 101), Bar(2, 102, 102), Bar(3, 103, 104) };
            // Keyed first by input name, then by the seconds that DataPoint.SecondsFromDateTime
            // gives for each bar's date.
            var data = new Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>
            {
                { "Input1", bars.ToDictionary(b => DataPoint.SecondsFromDateTime(b.DateTime), b => b) }
            };

            new MTSTestOptimize(worker, data, null, null).RunTestTaskNotShowReport();

            // Still one lot long shows that the stop was placed but never hit.
            Assert.Equal(1, worker.CurrentPosition);
            Assert.Contains(worker.GetSignals(), s => s.ActionType == stop);
        }

        [Fact]
        public void RobotMadeFromTemplate_KeepsItsChatNotice()
        {
            var template = CreateWorker(AvailableActions.TrailingStopLoss);
            template.NotifyChat = true;

            // The adviser is built from the template worker; only NotifyChat is checked for having
            // been carried over.
            var adviser = new MTSWorkerAdviser(WorkerConstructorParams.Empty, template);

            Assert.True(adviser.NotifyChat);
        }
    }
}
