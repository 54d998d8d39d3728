/*
 * Drives one backtest pass of a single-instrument strategy over a list of bar times. For each time
 * it takes the bar at that second from every input's history and stores its close in LastPrices.
 * It then advances LastClosedPoint, feeds the bar to ProcessNextBar and calls ExecuteFromTest with
 * the next bar's time. The loop stops early when the worker leaves WorkingStates.None, or throws
 * on cancellation. With ClosePositionLastBar set, a close-and-cancel signal is sent one
 * millisecond after the last bar.
 */
using SELRABEX.Common.DataStructures;
using Core;
using System;
using System.Collections.Generic;
using System.Threading;
using TA.Script;

namespace MTS.ManagerHelper
{
    /// <summary>
    /// "Обычная" стратегия по одному инструменту.
    /// </summary>
    public class MTSTestStrategyOneInput : IMTSTestStrategy
    {
        /// <summary>
        /// Выполнить итерацию тестирования
        /// </summary>
        /// <param name="mts"></param>
        /// <param name="times"></param>
        /// <param name="data">Коллекция данных для теста, ключом является Id инструмента</param>
        /// <param name="inputs"></param>
        /// <param name="currentIndex"></param>
        /// <param name="cancellation"></param>
        public void DoOneTestIteration(MTSWorkerTesting mts, List<DateTime> times, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, Dictionary<string, AdsInput> inputs, int currentIndex, CancellationTokenSource cancellation, bool resetMinMax = false)
        {
            // Counting starts from currentIndex, so iteration numbers passed to ExecuteFromTest
            // continue from earlier calls.
            int testIterationsDone = currentIndex;
            ((ScriptedCode)mts.Strategy).CurrentIndex = currentIndex;

            OhlcvDataPointEntity currentData = null;
            // Only the trading input is flagged as having data on each bar.
            var allInputsData = new Dictionary<string, bool> { { mts.InputTrading.Name, true } };

            for (int i = 0; i < times.Count; i++)
            {
                DateTime barTime = times[i];
                // The final bar uses its own time as the next bar time.
                DateTime nextBarTime = (i < times.Count - 1) ? times[i + 1] : barTime;
                long barTimeSec = SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(barTime);

                foreach (var dataItem in data)
                {
                    // Every key in data must exist in inputs, or this lookup throws.
                    AdsInput input = inputs[dataItem.Key];
                    OhlcvDataPointEntity barData;
                    // Inputs with a null entry or no bar at this second are skipped; when several
                    // inputs have a bar, currentData ends as the last one met.
                    if (input != null && dataItem.Value.TryGetValue(barTimeSec, out barData))
                    {
                        currentData = barData;
                        mts.LastPrices[input.IdFI] = currentData.Close;
                    }
                }

                var lastClosedPoint = mts.LastClosedPoint;
                mts.LastClosedPoint = barTime;

                var dateNow = DateTime.Now;

                // With no bar found at this time, currentData still holds the last bar found, so
                // ProcessNextBar gets those prices again; only bars before the first found bar are
                // skipped.
                if (currentData != null)
                {
                    mts.ProcessNextBar(lastClosedPoint, barTime, currentData.High, currentData.Low, currentData.Close, currentData.Close, currentData.Close, currentData.Open, allInputsData);
                }

                // The second argument is false for bars earlier than StartTime.
                DateTime lastBarExecute = mts.ExecuteFromTest(nextBarTime, barTime >= mts.StartTime, false, testIterationsDone);
                if (mts.StateOfWork != WorkingStates.None)
                {
                    break;
                }

                testIterationsDone++;

                // Cancellation is checked after each bar and throws OperationCanceledException out
                // of the method.
                cancellation.Token.ThrowIfCancellationRequested();

                if (resetMinMax)
                {
                    // Example: with currentIndex 10, the first bar raises testIterationsDone to
                    // 11, so 1 is passed.
                    mts.ResetMinMaxValues(0, times.Count, testIterationsDone - currentIndex);
                }
            }

            // Skipped when the loop ended because the worker's state changed.
            if (mts.ClosePositionLastBar && mts.StateOfWork == WorkingStates.None)
            {
                if (currentData != null)
                {
                    mts.ProcessSignal(mts.LastClosedPoint.AddMilliseconds(1), currentData.Close, AvailableActions.ClosePositionAndCancelOrders, 0);
                    if (mts.FillMarketType == FillMarketType.OnOpen)
                    {
                        // For OnOpen fills, one more bar stamped one millisecond later is
                        // processed, using Close as its open price and no input flags.
                        mts.ProcessNextBar(mts.LastClosedPoint, mts.LastClosedPoint.AddMilliseconds(1), currentData.High, currentData.Low, currentData.Close, currentData.Close, currentData.Close, currentData.Close, null);
                    }
                }
                else
                {
                    // Reached when no bar was found for any time, for example with an empty times
                    // list.
                    throw new Exception("Не удалось получить историю по инструменту");
                }
            }
        }
    }
}
