/*
 * Steps a multi-input strategy through a backtest, one step per pair of consecutive timestamps.
 * The nested MultiIndex keeps a cursor per input over that input's bars. At each timestamp it
 * moves every cursor forward to the newest bar counted as closed. The cursor of the traded
 * instrument's input with the smallest Timeframe value supplies the bar fed to ProcessNextBar.
 * Each step advances the cursors, records last closed times, refreshes LastPrices by instrument
 * id, processes a new trade bar once and then calls ExecuteFromTest; the loop ends early when the
 * worker leaves the Started state or cancellation is requested.
 */
using SELRABEX.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TA.Script;
using Core;
using static Core.Config;
using MTS.Saving;
using TA.Script.MultiInput;

namespace MTS.ManagerHelper
{
    public class MTSTestStrategyMultiInput : IMTSTestStrategy
    {
        /// <summary>
        /// Holds one forward-only cursor per input name, so each step only walks the bars added
        /// since the last timestamp instead of searching the whole series.
        /// </summary>
        private class MultiIndex
        {
            private Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data;
            private string processBarInputName;
            private List<string> names;
            /// <summary>
            /// Lists are built from each input's dictionary values in enumeration order. The
            /// advance loop stops at the first bar that is too late, so it relies on that order
            /// being ascending by DateTime.
            /// </summary>
            private Dictionary<string, LinkedList<OhlcvDataPointEntity>> linked = new Dictionary<string, LinkedList<OhlcvDataPointEntity>>();
            private Dictionary<string, LinkedListNode<OhlcvDataPointEntity>> linkedEnum = new Dictionary<string, LinkedListNode<OhlcvDataPointEntity>>();
            private Dictionary<string, int> inputTimeframes;

            public MultiIndex(Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, string processBarInputName, Dictionary<string, int> inputTimeframes)
            {
                this.data = data;
                this.processBarInputName = processBarInputName;
                this.inputTimeframes = inputTimeframes;
                names = data.Keys.ToList();
                foreach (var name in names)
                {
                    linked.Add(name, new LinkedList<OhlcvDataPointEntity>(data[name].Values));
                    // Every cursor starts on the first bar and is only moved forward by
                    // MoveIndexTo.
                    linkedEnum.Add(name, linked[name].First);
                }
            }

            /// <summary>
            /// Returns, per input name, whether that input's cursor moved at this timestamp; the
            /// map is passed on to ProcessNextBar.
            /// </summary>
            public Dictionary<string, bool> MoveIndexTo(DateTime t)
            {
                Dictionary<string, bool> isUpdate = new Dictionary<string, bool>();
                foreach (var name in names)
                {
                    isUpdate.Add(name, false);

                    int timeframeInTicks = inputTimeframes[name];
                    // A positive timeframe is in minutes; otherwise its negation is subtracted as
                    // seconds. Example: timeframe 5, t = 10:05 gives 10:00, so the bar starting at
                    // 10:00 counts as closed.
                    DateTime dt = timeframeInTicks > 0 ? t.AddMinutes(-timeframeInTicks) : t.AddSeconds(timeframeInTicks);

                    // Moves to the next bar while that bar starts no later than the cutoff, and
                    // never past the last bar. Example: 5-minute bars at 09:55, 10:00 and 10:05,
                    // cursor on 09:55, t = 10:07 gives a cutoff of 10:02; it moves to 10:00, stops
                    // before 10:05, and the input is flagged as updated.
                    while (linkedEnum[name].Next != null && linkedEnum[name].Next.Value.DateTime <= dt)
                    {
                        linkedEnum[name] = linkedEnum[name].Next;
                        isUpdate[name] = true;
                    }
                }
                return isUpdate;
            }

            /// <summary>
            /// Current bar of the trade input; the same entity is returned on every step until that
            /// cursor moves.
            /// </summary>
            public OhlcvDataPointEntity TradePoint()
            {
                return linkedEnum[processBarInputName].Value;
            }

            /// <summary>
            /// Copies each cursor's bar time into lastClosedPoints, which the loop later uses to
            /// look up prices and passes to ExecuteFromTest.
            /// </summary>
            public void UpdateLastClosePoints(LastClosePoints lastClosedPoints)
            {
                foreach (var name in names)
                    lastClosedPoints.CorrectInput(name, linkedEnum[name].Value.DateTime);
            }
        }

        public void DoOneTestIteration(MTSWorkerTesting mts, List<DateTime> times, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, Dictionary<string, AdsInput> inputs, int currentIndex, CancellationTokenSource cancellation, bool resetMinMax = false)
        {
            int iCurrent = currentIndex;
            (mts.Strategy as ScriptedCode).CurrentIndex = currentIndex;

            OhlcvDataPointEntity secPoint = null;

            // Enumerable.First throws when no input has the trading instrument's IdFI, so at least
            // one such input is required.
            AdsInput processBarInput = mts.Inputs.Where(i => i.IdFI == mts.InputTrading.IdFI).OrderBy(i => i.Timeframe).First();
            string processBarInputName = processBarInput.Name;

            LastClosePoints lastClosedPoints = new LastClosePoints();
            MultiIndex multiIndex = new MultiIndex(data, processBarInputName, mts.Inputs.ToDictionary(k => k.Name, v => v.Timeframe));
            // Several inputs may share one IdFI. The price loop below then writes the same
            // LastPrices slot once per input, and the last name enumerated wins.
            Dictionary<string, int> securitiesID = mts.Inputs.ToDictionary(k => k.Name, v => v.IdFI);

            // The trade cursor can stay on one bar across several timestamps, so this set makes
            // ProcessNextBar run once per bar.
            HashSet<OhlcvDataPointEntity> alreadyProcessed = new HashSet<OhlcvDataPointEntity>();

            // Starts at 1 so each step has a previous time dt and a current time newDateTime;
            // fewer than two times runs no step and leaves secPoint null.
            for (int i = 1; i < times.Count; i++)
            {
                DateTime dt = times[i - 1];
                DateTime newDateTime = times[i];

                var isInputUpdate = multiIndex.MoveIndexTo(newDateTime);
                secPoint = multiIndex.TradePoint();
                multiIndex.UpdateLastClosePoints(lastClosedPoints);

                // обновляем цены тиков LastPrices
                foreach (string secName in securitiesID.Keys)
                {
                    DateTime lastClosedPointName = lastClosedPoints.GetLastClosedPoint(secName);
                    // DateTime.MinValue means the input has no closed point yet. Such instruments,
                    // and those whose bar key is missing, keep their earlier price.
                    if (lastClosedPointName != DateTime.MinValue)
                    {
                        OhlcvDataPointEntity lastPrice = null;
                        if ((data.ContainsKey(secName)) && (data[secName].TryGetValue(DataPoint.SecondsFromDateTime(lastClosedPointName), out lastPrice)))
                        {
                            mts.LastPrices[securitiesID[secName]] = lastPrice.Close;
                        }
                    }
                }

                // The old value is read before LastClosedPoint is overwritten with dt, so
                // ProcessNextBar receives both the previous and the current bar time.
                DateTime previousBarDateTimeInTrade = mts.LastClosedPoint;
                mts.LastClosedPoint = dt;

                if (secPoint != null && !alreadyProcessed.Contains(secPoint))
                {
                    mts.ProcessNextBar(previousBarDateTimeInTrade, dt, secPoint.High, secPoint.Low, secPoint.Close, secPoint.Close, secPoint.Close, secPoint.Open, isInputUpdate);
                    alreadyProcessed.Add(secPoint);
                }

                // The second argument is true only once the step's earlier time has reached
                // StartTime.
                mts.ExecuteFromTest(newDateTime, dt >= mts.StartTime, false, iCurrent, lastClosedPoints);

                if (mts.StateOfWork != WorkingStates.Started) break;

                iCurrent++;
                // Throws OperationCanceledException after the counter has already advanced for
                // this step.
                cancellation.Token.ThrowIfCancellationRequested();

                if (resetMinMax)
                {
                    // The third argument is the number of steps completed in this call.
                    mts.ResetMinMaxValues(0, times.Count, iCurrent - currentIndex, -1);
                }
            }

            // The closing signal is placed 1 ms after the last closed point, at the close of the
            // last trade bar. With OnOpen fills, an extra bar one millisecond long is processed so
            // that the signal can fill.
            if (mts.ClosePositionLastBar && mts.StateOfWork == WorkingStates.Started)
            {
                if (secPoint != null)
                {
                    mts.ProcessSignal(mts.LastClosedPoint.AddMilliseconds(1), secPoint.Close, AvailableActions.ClosePosition, 0, true);

                    if (mts.FillMarketType == FillMarketType.OnOpen)
                    {
                        mts.ProcessNextBar(mts.LastClosedPoint, mts.LastClosedPoint.AddMilliseconds(1), secPoint.High, secPoint.Low, secPoint.Close, secPoint.Close, secPoint.Close, secPoint.Close, null);
                    }
                }
                else
                {
                    // Reached when no trade bar was ever obtained, for example when times has
                    // fewer than two entries.
                    throw new Exception("Не удалось получить историю по инструменту");
                }
            }

        }
    }
}
