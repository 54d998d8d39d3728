/*
 * Keeps a strategy's price inputs current and tells subscribers when new bars are ready.
 * SignalUpdateBar queues a request, and a single worker thread handles it in Action_UpdateBar.
 * Under the write lock, that method fetches the last two points of every input and uses the
 * worker's last closed point to decide whether a bar has closed. It then reloads history through
 * UpdateInput and raises NewBarEvent. ReadData does the first load the same way, and
 * lastTimeUpdate links both to the live-bar timeout.
 */
using SELRABEX.Common;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TA.Script;
using TA.Script.MultiInput;

namespace MTS
{
	public class UpdateDataProcessor : IDisposable
	{
		private IParametersOfMTS mts;
		private IWorker worker;

		private int liveBarTimeout;
		private IDataGetter dataGetter;

		private BaseQueue<int> queueOfUpdateBar;

		public event Action<Dictionary<string, bool>, DateTime, DateTime> NewBarEvent;
		public event Action<SELRABEX.Common.DataStructures.DataPoint, AdsInput> UpdateLastPriceEvent;
		public event Action<AdsInput, LinkedList<SELRABEX.Common.DataStructures.DataPoint>, bool> UpdateInputEvent;

		/// <summary>
		/// Held in write mode during ReadData and each update pass. The events below fire while it
		/// is held, so a handler on the same thread must not try to take this non-recursive lock
		/// again.
		/// </summary>
		public readonly ReaderWriterLockSlim PointsLocker = new ReaderWriterLockSlim();

		public UpdateDataProcessor(IParametersOfMTS mts, IWorker worker, IDataGetter dataGetter)
		{
			this.mts = mts;
			this.worker = worker;
			this.dataGetter = dataGetter;
            // Only one output thread runs Action_UpdateBar, so update passes never overlap.
            queueOfUpdateBar = new BaseQueue<int>("queueOfUpdateBar" + Guid.NewGuid().ToString(), (m, e, n) => LogFileManager.AddError(m, e, n));
            queueOfUpdateBar.SetDataOutThreads(Action_UpdateBar, 1);
		}

        //Первичная инициализация для получения точек
        internal bool ReadData()
		{
			bool initOk = true;
			try
			{
                PointsLocker.EnterWriteLock();
				List<AdsInput> inputs = mts.GetInputs();
				for (int i = 0; i < inputs.Count; i++)
				{
					var ips = inputs[i];
					initOk &= UpdateInput(ips);

					// An input with fewer than two points aborts the whole load with false; the
					// finally block still releases the lock.
					var points = dataGetter.GetNLastPoints(ips.IdFI, ips.Timeframe, ips.Type, 2);
					if (points.Count < 2)
						return false;

					UpdateLastPriceEvent?.Invoke(points.Last(), ips);
				}
                lastTimeUpdate = DateTime.Now;
            }
            finally
            {
                PointsLocker.ExitWriteLock();
            }
			return initOk;
		}

        /// <summary>
        /// Returns false when any input has fewer than two points or its data lags. The server may
        /// be at most two timeframes past the last closed point, and both the last point's age and
        /// the gap between the last two points may be at most one timeframe.
        /// </summary>
        public bool AreInputsCorrect(IDictionary<String, List<SELRABEX.Common.DataStructures.DataPoint>> points,
            DateTime serverTime, DateTime lastClosedPoint)
        {
            var inputs = mts.GetInputs();
            bool result = true;
            foreach (var input in inputs)
            {
                if (result == false) break;
                if (!points.ContainsKey(input.Name) || points[input.Name].Count < 2)
                {
                    result = false;
                    break;
                }

                var window = points[input.Name];
                var last = window[window.Count - 1];
                var previous = window[window.Count - 2];
                // Timeframes of 1 or more are minutes and lower values are negated seconds, so 5
                // gives five minutes and -30 gives thirty seconds.
                var timeSpan = input.Timeframe >= 1 ? TimeSpan.FromMinutes(input.Timeframe) : TimeSpan.FromSeconds(-input.Timeframe);

                if (serverTime - lastClosedPoint > timeSpan + timeSpan)
                {
                    result = false;
                }

                if (lastClosedPoint - last.DateTime > timeSpan)
                {
                    result = false;
                }

                if (last.DateTime - previous.DateTime > timeSpan)
                {
                    result = false;
                }
            }
            return result;
        }

        struct LastPointProcessResult
        {
            public bool NeedProcess, NewBar;
            public LastPointProcessResult(bool needProcess, bool newBar)
            {
                this.NeedProcess = needProcess;
                this.NewBar = newBar;
            }
        }

        private QueueOperationResult Action_UpdateBar(int ttt)
		{
			try
			{
				if (mts.IsDisposed)
					return QueueOperationResult.Finish;
               
                PointsLocker.EnterWriteLock();

                var newBars = new Dictionary<string, bool>();
				var needCalculate = false;

				var before = DateTime.Now;

				var inputs = mts.GetInputs();
				var inputBarTimes = new List<InputBarTimes>();

				// Получает точки перед основным циклом для обновления для проверки POI, 
				// чтобы ходить по инпутам без задержек на запрос точек
				var inputsTwoLastPoints = GetLastTwoPointsDic(inputs);
				// If any input lacks two points, the whole pass is skipped until the next signal.
				if (inputsTwoLastPoints.Values.Any(v => v.Count < 2))
					return QueueOperationResult.Continue;

				for (int i = 0; i < inputs.Count; i++)
				{
					var ips = inputs[i];
					newBars.Add(ips.Name, false);

					var points = inputsTwoLastPoints[ips];

					var lastClosedPoint = worker.GetLastClosedPoint(ips.Name);

					var processResult = CheckLastPointChanged(ips, points, lastClosedPoint);
					var ibt = new InputBarTimes(processResult.NewBar, ips.IsForTrading, ips.Timeframe, ips.Name, points);
					inputBarTimes.Add(ibt);
					newBars[ips.Name] = processResult.NewBar;
					// A new bar resets the clock so that the LiveOnly timeout below never holds
					// back a freshly closed bar.
					if (processResult.NewBar)
					{
						lastTimeUpdate = DateTime.MinValue;
					}

					// In LiveOnly mode, an input updated less than liveBarTimeout seconds ago is
					// skipped entirely, including its price event.
					if (mts.ReactionMode == MTSReaction.LiveOnly)
						if (liveBarTimeout > 0)
						{
							if ((DateTime.Now - lastTimeUpdate).TotalSeconds < liveBarTimeout)
							{
								continue;
							}
						}

					if (processResult.NeedProcess)
					{
						processResult.NeedProcess &= UpdateInput(ips);
					}

					UpdateLastPriceEvent?.Invoke(points.Last(), ips);

					needCalculate |= processResult.NeedProcess;

					// A new bar whose reload failed clears the flag gathered so far, though a
					// later input that processes successfully can set it again.
					if (processResult.NewBar && !processResult.NeedProcess)
						needCalculate = false;
				}

				// In Mixed mode the pass only calculates when some input got a new bar and every
				// matching live reload succeeded.
				if (mts.ReactionMode == MTSReaction.Mixed)
				{
					needCalculate &= TakeLiveBars(inputs, inputBarTimes, newBars);
				}

				var after = DateTime.Now;
				if (needCalculate && NewBarEvent != null)
				{
					lastTimeUpdate = DateTime.Now;
					NewBarEvent(newBars, before, after);
				}
			}
			catch (Exception ee)
			{
				LogFileManager.AddError("Data4AddingProcess", ee, "error");
			}
			finally
			{
                // Checked because the early Finish return can leave before the lock is taken.
                if (PointsLocker.IsWriteLockHeld)
                    PointsLocker.ExitWriteLock();
            }
			// Errors are logged and the pass still returns Continue, so the queue thread keeps
			// serving later signals.
			return QueueOperationResult.Continue;
		}

		private Dictionary<AdsInput, LinkedList<SELRABEX.Common.DataStructures.DataPoint>> GetLastTwoPointsDic(List<AdsInput> inputs)
		{
			var resultDic = new Dictionary<AdsInput, LinkedList<SELRABEX.Common.DataStructures.DataPoint>>();
			for (int i = 0; i < inputs.Count; i++)
			{
				var input = inputs[i];
				var points = dataGetter.GetNLastPoints(input.IdFI, input.Timeframe, input.Type, 2);
				resultDic.Add(input, points);
			}

			return resultDic;
		}

        /// <summary>
        /// Time of the last load or calculation. DateTime.MinValue means a new bar arrived and the
        /// timeout must not apply.
        /// </summary>
        DateTime lastTimeUpdate;

        private bool TakeLiveBars(List<AdsInput> inputs,
			List<InputBarTimes> inputBarTimes,
			Dictionary<string, bool> newBars)
		{
			// The first input with a new bar sets the reference live date; if there is none, false
			// makes the Mixed pass skip calculation.
			var fistNewBarInput = inputBarTimes.FirstOrDefault(ibt => ibt.NewBar);
			if (fistNewBarInput == null)
				return false;

			bool result = true;

			var dateLive = fistNewBarInput.DateLive;
			foreach (var ibt in inputBarTimes)
			{
				// ищем инпуты с той же датой (Closed) что и у нового бара
				if (!ibt.NewBar && ibt.SameBarClose(dateLive))
				{
					// An input without a new bar whose bar closes at that date is reloaded as
					// live, and it is marked as a new bar when the worker's last closed point
					// moves.
					var input = inputs.First(i => i.Name == ibt.Name);

					var previousDate = worker.GetLastClosedPoint(ibt.Name);
					var result_UpdateInput = UpdateInput(input, true, ibt.DateLive);
					result &= result_UpdateInput;

					if (result_UpdateInput)
					{
						var lastDate = worker.GetLastClosedPoint(ibt.Name);
						if (previousDate != lastDate)
						{
							newBars[ibt.Name] = true;
						}
					}
				}
			}
			return result;
		}

        public void SignalUpdateBar()
        {
            // Enqueues only when the queue is empty, so signals that arrive while a request is
            // waiting merge into one pass.
            if (queueOfUpdateBar.Count == 0)
            {
                queueOfUpdateBar.Enqueue(1);
            }
        }

        /// <summary>
        /// Returns false without loading when nobody handles UpdateInputEvent. Otherwise it
        /// requests BarsForLoadOnlyHistory points and re-reads them while mts reports a changed
        /// start date for the first point, then passes the window to the handlers.
        /// </summary>
        private bool UpdateInput(AdsInput ip, bool live = false, DateTime? lastLive = null)
		{
			if (UpdateInputEvent != null)
			{
				var resultLoadPointsAsync = dataGetter.GetNLastPointsAsync(ip.IdFI, ip.Timeframe, ip.Type, mts.BarsForLoadOnlyHistory);

                if (!resultLoadPointsAsync)
                    return false;

				var points = dataGetter.GetNLastPoints(ip.IdFI, ip.Timeframe, ip.Type, mts.BarsForLoadOnlyHistory);

				if (points.Count == 0)
					return false;

				while (points.Count > 0 && mts.UpdateStrategyRayStartDate(ip, points.First.Value.Identity))
				{
					//Какаято странность. Дата начала окна все больше в будущем, пока в окне не 0 точек
					points = dataGetter.GetNLastPoints(ip.IdFI, ip.Timeframe, ip.Type, mts.BarsForLoadOnlyHistory);
				}

				if (points.Count == 0)
					return false;

				SELRABEX.Common.DataStructures.OhlcvDataPointEntity closedPoint = (SELRABEX.Common.DataStructures.OhlcvDataPointEntity)points.Last();
				SELRABEX.Common.DataStructures.OhlcvDataPointEntity lastPoint = (SELRABEX.Common.DataStructures.OhlcvDataPointEntity)points.Last.Previous.Value;

				var live2 = live;
				// A live request is downgraded when the live date is earlier than the window's
				// last point, for example a live date of 10:00 against a last point at 10:05.
				if (live && lastLive.HasValue)
				{
					if (lastLive.Value < closedPoint.DateTime)
						live2 = false;
				}

				UpdateInputEvent(ip, points, live2);

				return true;

			}
			return false;
		}

		private LastPointProcessResult CheckLastPointChanged(
			AdsInput ip,
			LinkedList<SELRABEX.Common.DataStructures.DataPoint> lastPoints,
			DateTime lastClosedPoint)
		{
			if (lastPoints == null || lastPoints.Count < 2)
				return new LastPointProcessResult(false, false);

			var result = new LastPointProcessResult(false, false);

			// In Mixed mode the second-to-last point counts as the last finished bar, so it is a
			// new bar only when it is strictly newer than the worker's last closed point.
			if (mts.ReactionMode == MTSReaction.Mixed)
			{
				if (lastPoints.Last.Previous.Value.DateTime > lastClosedPoint)
				{
					result.NeedProcess = true;
					result.NewBar = true;
				}
			}

			// LiveOnly always processes and also treats an equal time as a new bar; any other mode
			// yields no processing.
			if (mts.ReactionMode == MTSReaction.LiveOnly)
			{
				result.NeedProcess = true;
				result.NewBar = lastPoints.Last.Previous.Value.DateTime >= lastClosedPoint;
			}

			return result;
		}



		internal void SetLiveBarTimeout(int liveBarTimeout)
		{
			// Enforces a minimum of five seconds, so 2 becomes 5 and 30 stays 30.
			this.liveBarTimeout = Math.Max(liveBarTimeout, 5);
		}

		public void Dispose()
		{
			// Drops the references and stops the update queue, after which the processor cannot be
			// reused.
			mts = null;
			worker = null;
			dataGetter = null;
            queueOfUpdateBar.Stop();
            queueOfUpdateBar = null;
        }
	}
}
