/*
 * Serves a trading robot's filled exit signals as chart data points. The local point-fetching
 * methods read them through GetSignalsLocal. It asks MTSManager for the robot's worker report and
 * keeps signals whose operation state is in SignalProcessor.FilledStates and whose action is in
 * SignalPoint.ExitActions. It also prepends a starting point that carries the start capital. Each
 * caller then trims that list by time bounds, counts and history depth. Archive, bar and request
 * calls are forwarded to DataAggregator.Instance or ChartHistoryManager.Instance, several
 * interface members return fixed values, and the instance holds no state of its own.
 */
using SELRABEX.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.DataAggregation;
using MTS;
using TA.Script;
using GUI.Charting;

namespace GUI
{
	public class EquityDataAggregator : IDataAggregator, IDataVisualization
	{
		public event Action<IList<PointWithPeriod>> OnDataAggregated;
		public event OnArchiveDataAggregatedEventHandler OnArchiveDataAggregated;

		public int DaysFromBase4Period(DataPointsEnum type, int period)
		{
			return 10000;
		}

		public int HistoryId
		{
			// Not stored here: every read returns the current value from MTSManager.
			get { return MTSManager.Instance.HistoryId; }
		}

		public AggregatedItem GetAggregatedItem(int IdFI, int period, DataPointsEnum pointType, bool create = false)
		{
			return null;
		}

		public bool SubscribeToAggregate(string id, int period, DataPointsEnum pointType, string where)
		{
			return true;
		}

		public bool UnsubscribeFromAggregate(string id, int period, DataPointsEnum pointType)
		{
			return true;
		}

		public int GetRequestLimit(DataPointsEnum type, int timeframe)
		{
			return 1;
		}

		/// <summary>
		/// Only the base period itself is offered, so no derived timeframes exist for this data.
		/// </summary>
		public List<int> GetDerivativeTimeframes(int basePeriod)
		{
			return new List<int>() { basePeriod };
		}

		public int GetBasePeriod(int period)
		{
			return DataAggregator.Instance.GetBasePeriod(period);
		}

		/// <summary>
		/// Fetches all signals up to ten days ahead and drops those later than to. It then finds
		/// the first point at or after from, steps back up to HistoryCount points and removes
		/// everything before that. Example: points at 10, 20, 30, 40 with from 25, to 35 and
		/// HistoryCount 1 removes 40, finds 30, steps back to 20 and removes 10, leaving 20 and 30
		/// with Last false.
		/// </summary>
		public LinkedList<DataPoint> GetPoints4Interval(int IdFI, int period, DataPointsEnum pointType, long from, long to, bool requestGaps, ref bool Last, int HistoryCount, string src, out int requestId, bool askAllowed, Action<int> requestCreated = null)
		{
			Last = true;
			LinkedList<DataPoint> signals = GetSignalsLocal(IdFI, -1, DataPoint.SecondsFromDateTime(DateTime.Now.AddDays(10)));
			requestId = -1;
			LinkedListNode<DataPoint> lastDataPoint = null;
			if (signals.Count > 0)
			{
				// Captured before trimming so that Last can later tell whether points at the end
				// were cut off.
				lastDataPoint = signals.Last;
				while (signals.Count > 0 && DataPoint.SecondsFromDateTime(signals.Last.Value.DateTime) > to)
				{
					signals.RemoveLast();
				}

				if (signals.Count > 0)
				{
					int i = 0;
					LinkedListNode<DataPoint> node = signals.First;
					// If every point lies before from, the walk stops on the last node instead of
					// running off the list, so node stays non-null.
					for (; DataPoint.SecondsFromDateTime(node.Value.DateTime) < from; node = node.Next)
					{
						if (node.Next == null)
						{
							break;
						}
					}

					if (node != null)
					{
						// Counts earlier nodes to include as history; stepping stops at the list
						// head when fewer than HistoryCount exist.
						for (; i < HistoryCount; i++)
						{
							if (node.Previous == null)
							{
								break;
							}
							node = node.Previous;
						}
					}

					if (node != null)
					{
						while (signals.First != node)
						{
							signals.RemoveFirst();
						}
					}
				}
			}
			if (signals.Count > 0)
			{
				// When trimming emptied the list, Last keeps the true set at the start.
				Last = lastDataPoint == null || signals.Last == lastDataPoint;
			}
			return signals;
		}

		public LinkedList<DataPoint> GetDaysBack(int IdFI, int period, DataPointsEnum pointType, DateTime To, int Days, bool requestIt, out int requestId, out bool needRequest)
		{
			requestId = -1;
			needRequest = false;
			return null;
		}

		public SortedDictionary<long, DataPoint> GetAllInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to)
		{
			return DataAggregator.Instance.GetAllInInterval(initiator, IdFI, period, pointType, from, to);
		}

		public IList<DataPoint> GetAllPointsInInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to, out List<DateTime> missingDates)
		{
			return DataAggregator.Instance.GetAllPointsInInInterval(initiator, IdFI, period, pointType, from, to, out missingDates);
		}

		public LinkedList<DataPoint> GetNLastPoints(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int Count, int DaysLimit, HashSet<DateTime> times, bool round2day)
		{
			return GetSignalsLocal(IdFI, -1, DataPoint.SecondsFromDateTime(DateTime.Now.AddDays(10)));
		}

		/// <summary>
		/// Keeps points from the front of the list. When to is -1, count points are kept; otherwise
		/// newCount plus historyCount are kept. newCount is count when from is negative, or else
		/// the larger of the list size and count, scaled by zoomRate and rounded. Example: 50
		/// signals, count 20, from 100, zoomRate 0.5, historyCount 5 and to 200 give newCount 25
		/// and keep 30. The last flag is left unchanged.
		/// </summary>
		public LinkedList<DataPoint> GetPoints4PeriodWithZoom(IControlForArchiveRequest initiator, int idFI, int period, DataPointsEnum pointType, long from, long to, int count, double zoomRate, ref bool last, int historyCount, int daysLimit, bool requestGaps, bool round2day)
		{
			LinkedList<DataPoint> signals = GetSignalsLocal(idFI, DataPoint.SecondsFromDateTime(DataPoint.Standard1990), DataPoint.SecondsFromDateTime(DateTime.Now.AddDays(10)));
			if (signals != null && signals.Count > 0)
			{
				int newCount;
				if (from < 0)
				{
					newCount = count;
				}
				else
				{
					newCount = Math.Max(signals.Count, count);
				}
				newCount = (int)Math.Round(newCount * zoomRate);
				if (to == -1)
				{
					while (signals.Count > count)
					{
						signals.RemoveLast();
					}
				}
				else
				{
					while (signals.Count > newCount + historyCount)
					{
						signals.RemoveLast();
					}
				}
			}

			return signals;
		}

		/// <summary>
		/// NoMoreData is always reported true and requestId -1, since all data comes from the robot
		/// report. The result window holds at most Count plus HistoryCount points, and last is true
		/// when the window still ends on the final signal or is empty.
		/// </summary>
		public LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, long From, long To, int Delta, int Count, out bool last, int HistoryCount, ref bool NoMoreData, int DaysLimit, DataPointsEnum pointType, bool requestIt, out int requestId)
		{
			NoMoreData = true;
			requestId = -1;
			DataPoint lastDataPoint = null;
			LinkedList<DataPoint> data;
			data = GetSignalsLocal(IdFI, -1, DataPoint.SecondsFromDateTime(DateTime.Now.AddDays(10)));
			if (data.Count > 0)
				lastDataPoint = data.Last.Value;
			if (To > 0)
			{
				// A non-positive To means no upper bound.
				while (data.Count > 0 && data.Last.Value.DateTime > DataPoint.DateTimeFromSeconds(To))
				{
					data.RemoveLast();
				}
			}
			if (From > 0)
			{
				LinkedListNode<DataPoint> node = data.First;
				while (node != null && node.Value.DateTime < DataPoint.DateTimeFromSeconds(From))
				{
					node = node.Next;
				}
				// When no point reaches From, nothing is removed at the front and only the tail
				// trim below applies.
				if (node != null && node.Value.DateTime >= DataPoint.DateTimeFromSeconds(From))
				{
					int i = 0;
					while (i < HistoryCount)
					{
						if (node.Previous == null)
							break;
						i++;
						node = node.Previous;
					}
					if (node != null)
					{
						while (data.First != node)
						{
							// Front removal stops early once the window is already down to Count
							// plus HistoryCount points, so history before From may stay.
							if (data.Count <= Count + HistoryCount)
								break;
							data.RemoveFirst();
						}
					}
				}
				while (data.Count > Count + HistoryCount)
				{
					data.RemoveLast();
				}
			}
			else
			{
				// Without From, the newest points are kept. Example: 10 points with Count 3 and
				// HistoryCount 2 keep the last 5.
				while (data.Count > Count + HistoryCount)
				{
					data.RemoveFirst();
				}
			}
			if (data.Count > 0)
				last = data.Last.Value == lastDataPoint;
			else
				last = true;
			return data;
		}

		public LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int points, int DaysLimit, bool requestGaps, string src)
		{
			return GetSignalsLocal(IdFI, -1, DataPoint.SecondsFromDateTime(DateTime.Now.AddDays(10)));
		}

		/// <summary>
		/// Reads signals up to From and returns the time of the point Index positions from the end,
		/// where Index 1 is the last point. Example: 5 points with Index 2 skip 3 and return the
		/// fourth point's time. The result is 0 when fewer than Index points exist.
		/// </summary>
		public long LocateDependentBarBackward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
		{
			long res = 0;
			LinkedList<DataPoint> lst = GetSignalsLocal(IdFi, -1, From);
			if (lst != null && lst.Count >= Index)
			{
				res = DataPoint.SecondsFromDateTime(lst.Skip(lst.Count - Index).First().DateTime);
			}
			return res;
		}

		/// <summary>
		/// Returns the time of the point at zero-based position Index, counted from From. Returns 0
		/// when Index points or fewer exist.
		/// </summary>
		public long LocateDependentBarForward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
		{
			long res = 0;
			// Position 0 is the prepended start point, which lies one second before the first exit
			// in the range.
			LinkedList<DataPoint> lst = GetSignalsLocal(IdFi, From, DataPoint.SecondsFromDateTime(DateTime.Now.AddDays(10)));
			if (lst != null && lst.Count > Index)
			{
				res = DataPoint.SecondsFromDateTime(lst.Skip(Index).First().DateTime);
			}
			return res;
		}

		/// <summary>
		/// The bounds are ordered first, so From and To may be passed either way. Points are
		/// counted if they fall after the lower bound and at or before the upper, and the prepended
		/// start point counts when it lies in that interval.
		/// </summary>
		public int CountDependentBarsBetween(int IdFi, long From, long To, int Period, DataPointsEnum pointType)
		{
			int res = 0;
			LinkedList<DataPoint> lst = GetSignalsLocal(IdFi, Math.Min(From, To), Math.Max(From, To));
			DateTime mn = DataPoint.DateTimeFromSeconds(Math.Min(From, To));
			DateTime mx = DataPoint.DateTimeFromSeconds(Math.Max(From, To));
			foreach (var point in lst)
			{
				var dt = point.DateTime;
				if (dt > mn && dt <= mx)
					res++;
			}
			return res;
		}

		/// <summary>
		/// Despite its name, index is the upper time bound passed with from to the report. The
		/// result is an empty list, not null, when the robot has no report or no matching signals.
		/// </summary>
		private LinkedList<DataPoint> GetSignalsLocal(int mtsId, long from, long index)
		{
			LinkedList<DataPoint> res = new LinkedList<DataPoint>();
			IWorkerReport mtsReport = MTSManager.Instance.GetMTSWorkerReport(mtsId);
			if (mtsReport != null)
			{
				IList<SignalPoint> signalHistory = mtsReport.GetSignals(DataPoint.DateTimeFromSeconds(from), DataPoint.DateTimeFromSeconds(index));
				var signals = signalHistory.Where((SignalPoint s) => SignalProcessor.FilledStates.Contains(s.OperationState) && SignalPoint.ExitActions.Contains(s.ActionType));
				foreach (var signal in signals)
				{
					res.AddLast(signal);
				}
				if (res != null && res.Count > 0)
				{
					// Adds a point one second before the first exit, with equity set to the
					// robot's start capital, Identity lowered by 10 and SignalID 0. This gives the
					// series a starting level ahead of the first trade.
					var first = DataPoint.Clone((SignalPoint)res.First());
					first.EQUITY = first.MTS.StartCapital;
					first.Identity -= 10;
					first.Time = first.Time.AddSeconds(-1);
					first.SignalID = 0;
					res.AddFirst(first);
				}
			}
			return res;
		}

		public int CountDaysFromLast(int IdFi, int Timeframe, DataPointsEnum pointType, DateTime day, int dir)
		{
			return 0;
		}

		public LinkedList<DataPoint> BuildDerivativeTimeframe(LinkedList<DataPoint> points, int timeframe)
		{
			return points;
		}

		public LinkedList<SELRABEX.Common.DataStructures.DataPoint> RecalculateDependentTimeframe(int IdFi, int Period, long Begin, long End, DataPointsEnum pointType, HashSet<DateTime> times)
		{
			return null;
		}

		public DateTime GetBarTime(DateTime time, int period)
		{
			return time;
		}

		public long GetBarTime(long Time, int Timeframe)
		{
			return Time;
		}

		/// <summary>
		/// Equity is drawn as a line rather than as candles.
		/// </summary>
		public CandleAppearance barAppearance
		{
			get { return CandleAppearance.Line; }
		}

		public bool Round2Day
		{
			get { return true; }
		}
		public double GetPriceStep(int id)
		{
			return 0.01;
		}

		public string GetCaption(string id, bool brackets, bool include)
		{
			// The id must be a numeric string, because int.Parse throws otherwise. An unknown
			// robot gets a fixed fallback caption.
			var mts = MTSManager.Instance.GetMTS(int.Parse(id));
			if (mts != null)
			{
				return mts.GetCaption();
			}
			return "Робот Вертер";
		}

		public IInstrumentDescription GetInstrumentDescription(int id, bool check = false)
		{
			// Passes this instance as both aggregator and visualization, so the description's
			// caption comes from GetCaption above.
			return new MTSDescription(id, DataPointsEnum.RealFake, this, this);
		}

		public IInstrumentDescription GetInstrumentDescription(IInstrumentDescription desc)
		{
			return new MTSDescription(desc);
		}

		/// <summary>
		/// Builds descriptions for robots in MTSManager's list that have no entry in collection
		/// yet, matched by SameAs against the robot id.
		/// </summary>
		public List<IInstrumentDescription> GetInstruments(System.Collections.ICollection collection)
		{
			List<IInstrumentDescription> res = new List<IInstrumentDescription>();
			List<MTSWorker> mtses = MTSManager.Instance.GetMTSList();
			foreach (MTSWorker mts in mtses)
			{
				bool gotIt = false;
				foreach (var instrument in collection)
				{
					if ((instrument as IInstrumentDescription).SameAs(mts.MTSID))
					{
						gotIt = true;
						break;
					}
				}
				if (!gotIt)
				{
					IInstrumentDescription inst = GetInstrumentDescription(mts.MTSID, true);
					if (inst != null)
						res.Add(inst);
				}
			}
			return res;
		}

		public object SelectInstrument(object chart, string name = null)
		{
			return ChartManager.Instance.SelectMTS(chart, name);
		}

		public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count, ref List<DataPoint> list, List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc)
		{
			return DataAggregator.Instance.GetLastBarsFrom(initiator, IdFI, period, pointType, from, count, ref list, dates, seriesId, defaultFunc);
		}

		public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime left, DateTime from, ref List<DataPoint> list, List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc, int count)
		{
			return DataAggregator.Instance.GetLastBarsFrom(initiator, IdFI, period, pointType, left, from, ref list, dates, seriesId, defaultFunc, count);
		}

		public DateTime GetMaxTimeAvailable(int idfi, DataPointsEnum type, int period)
		{
			return DateTime.MaxValue;
		}

		public bool UnsubscribeFromAggregate(int idFI, int period, DataPointsEnum pointType)
		{
			return true;
		}

		public bool SubscribeToAggregate(int id, int period, DataPointsEnum pointType, string where = "")
		{
			return true;
		}

		public IDataAggregator Aggregator
		{
			// The same object serves both interfaces.
			get { return this; }
		}

		public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src)
		{
			ChartHistoryManager.Instance.ChartRequestByDays(candleType, requestId, idFi, centerPoint, timeFrame, days, fromBase, src);
		}

		public void ChartRequest4Days(CandleType candleType, int requestId, int idFi, int timeFrame, List<DateTime> dates, int dir, string src)
		{
			ChartHistoryManager.Instance.ChartRequest4Days(candleType, requestId, idFi, timeFrame, dates, dir, src);
		}

		public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src, int days2load)
		{
			ChartHistoryManager.Instance.ChartRequestByDays(candleType, requestId, idFi, centerPoint, timeFrame, days, fromBase, src, days2load);
		}

		public void UnsubscribeRequest(int requestId)
		{
			ChartHistoryManager.Instance.UnsubscribeRequest(requestId);
		}

		public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count, ref LinkedList<DataPoint> list, List<DateTime> dates, int seriesId = -1, GetPointsDelegate defaultFunc = null)
		{
			return DataAggregator.Instance.GetLastBarsFrom(initiator, IdFI, period, pointType, from, count, ref list, dates, seriesId, defaultFunc);
		}

		public DataPoint GetOneCandle(int IdFi, int Timeframe, long Time, DataPointsEnum pointType, HashSet<DateTime> times)
		{
			return DataAggregator.Instance.GetOneCandle(IdFi, Timeframe, Time, pointType, times);
		}

		public LinkedList<DataPoint> LoadData(int idfi, int period, DataPointsEnum pointType, DateTime date, int days)
		{
			return DataAggregator.Instance.LoadData(idfi, period, pointType, date, days);
		}

		public int GetIndexOfTime(List<int> idfis, DataPointsEnum type, int timeframe, long from, long time)
		{
			return DataAggregator.Instance.GetIndexOfTime(idfis, type, timeframe, from, time);
		}
	}
}
