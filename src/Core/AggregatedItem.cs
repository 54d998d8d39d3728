/*
 * Keeps the candles of one instrument, candle type and timeframe in a sorted cache of CachedDate
 * objects keyed by calendar day, loading days lazily through ChartHistoryManager and clearing idle
 * ones in UnloadIfNecessary. Points arrive as stored history through UpdateDays, AddPoints2Day and
 * AddPoint, or as live ticks through AddTickUpdate and AddTrade. While history is pending, ticks
 * are also queued in WaitingList until HistoryReceived replays the newer ones. Readers step day by
 * day with GetCachedDay and GetNextDay, returning raw candles, candle times, or daily, weekly and
 * monthly candles merged from each day's DayCandle. Many multi-day walks hold _Locker through
 * LockCache, point writes hold pointLocker's write lock, and single lookups lock CacheOfDays
 * itself.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using SELRABEX.Common;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.DataAggregation;
using Core.Helpers;

namespace Core
{
	/// <summary>
	/// Класс, хранящий по одной запрошенной минутке для конкретного инструмента
	/// </summary>
	public partial class AggregatedItem
	{
		public static readonly int LastUsedTimeoutInMilliseconds = 60000; //1 min
		public IDataAggregator Aggregator { get; set; }
		/// <summary>
		/// min дата свечки
		/// </summary>
		public DateTime MinTime;
		/// <summary>
		/// max дата свечки
		/// </summary>
		public DateTime MaxTime;
		/// <summary>
		/// Кэш хранящихся в памяти свечек по дням
		/// </summary>
		private readonly SortedList<DateTime, CachedDate> CacheOfDays;
		/// <summary>
		/// Работа с сэмплами по этой минутке выполняется в пределах одного потока, 
		/// но массивы сэмплов доступны внешней системе и могут изменяться извне.
		/// </summary>
		public ReaderWriterLockSlim pointLocker = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
		/// <summary>
		/// Only set to zero here and printed by ToString.
		/// </summary>
		public int Subscribers = 0;
		/// <summary>
		/// Тип, ид и таймфрейм агрегатора
		/// </summary>
		public DataPointsEnum ItemClass;
		/// <summary>
		/// Seconds key from which TryGetData4Saving collects days; values of -1 and below mean
		/// nothing to save yet. AddTrade moves it from -2 to -1 on the first tick and sets it to
		/// that tick's seconds on the next one.
		/// </summary>
		public long FirstUnsavedPoint = -2;
		/// <summary>
		/// Besides candle lengths in minutes, values of -10000 and below make AddPoint number
		/// points within the day instead of keying them by time. Values of -40000 and below switch
		/// those keys to milliseconds.
		/// </summary>
		public int Timeframe;
		public int iID;
		/// <summary>
		/// Очередь в ожидании получения всей истории. Поле используется как lock.
		/// </summary>
		public SortedListSafe<long, ITickUpdate> WaitingList = new SortedListSafe<long, ITickUpdate>();
		/// <summary>
		/// Флаг того что мы еще принимаем историю, поэтому пока новые трейды не будут обработаны они будут ждать в очереди
		/// </summary>
		public bool WaitingForHistory = true;

		/// <summary>
		/// A new key value is built on every read from the current class, timeframe and id.
		/// </summary>
		public TrustedIntervalsStorage.TrustedIntervalKey Key => new TrustedIntervalsStorage.TrustedIntervalKey(ItemClass, (BaseFrameTypes)Timeframe, iID);

		/// <summary>
		/// Monitor object behind LockCache and UnlockCache. Monitor is re-entrant, so
		/// HistoryReceived can hold it and still call AddTickUpdate, which takes it again.
		/// </summary>
		private readonly object _Locker = new object();

		/// <summary>
		/// Создает минутку для для конкретного инструмента
		/// </summary>
		/// <param name="id">ID инструмента</param>
		/// <param name="itemclass">Тип свечки</param>
		/// <param name="timeframe">Таймфрейм свечки в минутах</param>
		/// <param name="aggregator">Агрегатор для инструмента и таймфрейма</param>
		public AggregatedItem(int id, DataPointsEnum itemclass, int timeframe, IDataAggregator aggregator)
		{
			Timeframe = timeframe;
			ItemClass = itemclass;
			// Min and max start inverted, so any real candle date lies below MinTime and above
			// MaxTime.
			MinTime = new DateTime(2100, 1, 1);
			MaxTime = new DateTime(1900, 1, 1);
			Subscribers = 0;
			// The cache starts empty. Days enter it only through AddDay2Cache, AddCachedDay or
			// AddPoint, never through lookups.
			CacheOfDays = new SortedListSafe<DateTime, CachedDate>();
			iID = id;
			FirstUnsavedPoint = -2;
			// Replaces the instance made by the field initializer. Code that locks WaitingList
			// must therefore run after construction to share one monitor.
			WaitingList = new SortedListSafe<long, ITickUpdate>();
			WaitingForHistory = true;
			Aggregator = aggregator;
		}

		/// <summary>
		/// Copies a point under the read lock so the copy is not taken while AddPoints2Day or
		/// AddTrade hold the write lock and change points.
		/// </summary>
		public DataPoint CloneDataPoint(DataPoint source)
		{
			pointLocker.EnterReadLock();

			try
			{
				return DataPoint.Clone(source);
			}
			finally
			{
				pointLocker.ExitReadLock();
			}
		}

		/// <summary>
		/// Moves date to midnight of the neighbouring day only when that day is a cache key;
		/// otherwise date is left unchanged and false is returned. Example: 10 Mar 15:30 with delta
		/// -1 becomes 9 Mar 00:00 if 9 Mar is cached. Because of this, every walk built on it stops
		/// at the first or last cached day.
		/// </summary>
		public bool GetNextDay(ref DateTime date, int delta)
		{
			// A zero-tick date is DateTime.MinValue, and stepping it back would throw
			// ArgumentOutOfRangeException.
			if (date.Ticks == 0 && delta < 0)
			{
				return false;
			}
			DateTime dtd = date.Date.AddDays(delta);
			bool contains = CacheOfDays.ContainsKey(dtd.Date);
			if (contains)
			{
				date = dtd;
			}
			return contains;
		}

		/// <summary>
		/// Appends candles from the day of From onward, asking each day for its points at the given
		/// period. It stops once at least count new items were added or no later day is cached,
		/// then trims the surplus from the tail. Example: count 5, with 3 items from the first day
		/// and 4 from the next, makes 7, so 2 are removed. The return value is the whole list size,
		/// including items already present.
		/// </summary>
		public int GetCandlesForward(LinkedList<DataPoint> list, int count, long From, int period, HashSet<DateTime> times)
		{
			var day = DataPoint.DateTimeFromSeconds(From).Date;
			CachedDate cached;
			var conn = list.Count;
			while ((cached = GetCachedDay(day, true, times)) != null)
			{
				cached.GetPoints4Period(period, list, From, 1);
				if ((list.Count - conn) >= count || !GetNextDay(ref day, 1))
				{
					break;
				}
			}
			conn = list.Count - conn;
			for (var i = 0; i < conn - count; i++)
			{
				list.RemoveLast();
			}
			return list.Count;
		}

		/// <summary>
		/// Prepends candles going backward from the day of From. Only points whose Identity is
		/// below the first item already in the list are taken, so a second call does not duplicate
		/// what the list holds. Each day's points are read newest first and added at the front, so
		/// the list stays oldest to newest.
		/// </summary>
		public int GetCandlesBackward(LinkedList<DataPoint> list, int Count, long From, int Period, HashSet<DateTime> times, bool round2day)
		{
			CachedDate cached;
            DateTime day = DataPoint.DateTimeFromSeconds(From).Date;
			var realCount = 0;
			var top = list.Count > 0 ? list.First.Value.Identity : long.MaxValue;
            LinkedList<DataPoint> tempList = new LinkedList<DataPoint>();
			while (realCount < Count)
			{
				cached = GetCachedDay(day, true, times);
				if (cached == null)
				{
					break;
				}
                // The temporary list is reused for every day and must be emptied before refilling.
                tempList.Clear();
				cached.GetPoints4Period(Period, tempList, From, -1);
				for (LinkedListNode<DataPoint> sample = tempList.Last; sample != null; sample = sample.Previous)
				{
					// Stops inside a day as soon as Count items have been added, leaving older
					// points of that day unused.
					if (realCount + 1 > Count)
						break;
                    if (sample.Value.Identity < top)
                    {
                        list.AddFirst(sample.Value);
                        realCount++;
                    }
				}
				if (realCount >= Count || !GetNextDay(ref day, -1))
				{
					break;
				}
			}
			var conn = realCount - Count;
			for (var i = 0; i < conn; i++)
			{
				list.RemoveFirst();
			}
			return list.Count;
		}

		/// <summary>
		/// Queue keyed by trade number; a tick whose number is already queued is ignored, so the
		/// first copy wins.
		/// </summary>
		public void CollectTickUpdates(ITickUpdate at)
		{
			if (!WaitingList.ContainsKey(at.TradeNo))
			{
				WaitingList.Add(at.TradeNo, at);
			}
		}

		/// <summary>
		/// Called as history batches arrive. When a non-zero lastTradeNo comes while history is
		/// still awaited, queued ticks that WaitingList returns as above it are applied to the
		/// cache again and the queue is emptied. Only a call with final set ends the waiting state,
		/// so intermediate batches keep ticks queued. Waiters on the WaitingList monitor are woken
		/// in every case.
		/// </summary>
		public void HistoryReceived(long lastTradeNo, bool final)
		{
			lock (WaitingList)
			{
				try
				{
					if (WaitingForHistory && lastTradeNo != 0)
					{
						ICollection<ITickUpdate> tradeEntities = WaitingList.GetAllElementsAbove(lastTradeNo);
						if (tradeEntities.Count > 0)
						{
							// The returned day is not used; the call only refreshes LastUsed of
							// the first tick's day if that day is cached.
							GetCachedDay(tradeEntities.First().Time, false, null);
                            LockCache("HistoryReceived");
							try
							{
                                foreach (ITickUpdate tick in tradeEntities)
								{
									DateTime dtBar = Aggregator.GetBarTime(tick.Time, this.Timeframe);
									// AddTickUpdate re-enters the WaitingList and cache locks this
									// thread already holds. It tries to queue the tick again,
									// which is skipped because its trade number is present.
									this.AddTickUpdate(tick, dtBar);
								}
							}
							catch (Exception e)
							{
								LogFileManager.AddError("DataAggregator.HistoryReceived.1: ", e);
							}
							UnlockCache("HistoryReceived");
						}
						// The queue is cleared even when replay failed, so those ticks are not
						// replayed twice.
						WaitingList.Clear();
					}
					Monitor.PulseAll(WaitingList);
				}
				catch (Exception e)
				{
					LogFileManager.AddError("DataAggregator.HistoryReceived: ", e);
				}
				if (final)
					this.WaitingForHistory = false;
			}
		}

		/// <summary>
		/// First creates every missing day from start to end, so gaps are filled, then rewrites
		/// each listed day with its points. AddPoints2Day clears a day before adding, so a listed
		/// day ends up holding only the given points. count grows by the number of points offered.
		/// from is set once, to the first point of the first non-empty day; to ends as the last
		/// point of the last non-empty day. Example: {1 Mar: 3 points, 2 Mar: none, 3 Mar: 2} adds
		/// 5, from = first of 1 Mar, to = last of 3 Mar.
		/// </summary>
		public void UpdateDays(DateTime start, DateTime end, SortedList<DateTime, ICollection<DataPoint>> list, ref int count, ref DataPoint from, ref DataPoint to)
		{
			DateTime date = start;
			StringBuilder sbDebug = new StringBuilder();
			LockCache("Updatedays2");
			try
			{
				for (; date <= end.Date; date = date.AddDays(1))
				{
					if (!CacheOfDays.ContainsKey(date))
					{
						AddDay2Cache(date);
					}
				}
				foreach (var pair in list)
				{
					int n;
					n = AddPoints2Day(pair.Key, pair.Value);
					count += n;
					sbDebug.AppendFormat("\nDay {0} updated by {1} points", pair.Key, n);
					if (n > 0)
					{
						if (from == null)
						{
							from = pair.Value.First();
						}
						to = pair.Value.Last();
					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("UpdateDays - " + e, e);
			}
			UnlockCache("Updatedays2");
		}

		/// <summary>
		/// AddDay2Cache empties an existing day, so this replaces that day's content rather than
		/// merging into it. Points are added with recalculation off, and the day candle is rebuilt
		/// once at the end under the same write lock. Null entries are skipped by OfType. The
		/// return value is the size of the input, not the number actually stored.
		/// </summary>
		public int AddPoints2Day(DateTime day, ICollection<DataPoint> points)
		{
			var wrkDay = day.Date;
			AddDay2Cache(wrkDay);

			pointLocker.EnterWriteLock();
			try
			{
				foreach (var point in points.OfType<DataPoint>())
				{
					AddPoint(point, false);
				}
				RecalcDayCandle(day);
			}
			catch (Exception e)
			{
				LogFileManager.AddError("Error in AddPoints2Day: ", e);
			}
			pointLocker.ExitWriteLock();
			if (points.Count > 0)
			{
				// Only refreshes LastUsed, so the freshly filled day is not unloaded at once.
				GetCachedDay(day.Date, false, null);
			}
			return points.Count;
		}

		/// <summary>
		/// Computes the point's key and stores it in its day, creating the day without gap filling
		/// if it is absent. For timeframes above -10000 the key is the seconds of the point time,
		/// so two points with the same second share one key. Otherwise the key is the start of the
		/// day, in seconds or milliseconds, plus the number of candles already in that day.
		/// Example: day start S with 3 candles gives S + 3.
		/// </summary>
		public DataPoint AddPoint(DataPoint point, bool recalc)
		{
			var day = point.DateTime;
			CachedDate cached = GetCachedDay(day, false, null);
			if (cached == null)
			{
				cached = AddCachedDay(day);
			}
			long identity;
			if (Timeframe <= -10000)
			{
				if (Timeframe <= -40000)
				{
					identity = DataPoint.MilliSecondsFromDateTime(day.Date) + cached.Candles.Count;
				}
				else
				{
					identity = DataPoint.SecondsFromDateTime(day.Date) + cached.Candles.Count;
				}
			}
			else
			{
				identity = DataPoint.SecondsFromDateTime(point.DateTime);
			}
			point.Identity = identity;
			cached.AddPoint(identity, point, recalc);
			// Assigned again after the day has stored the point, so the returned point carries the
			// computed key.
			point.Identity = identity;
			return point;
		}

		/// <summary>
		/// Applies one tick to the day of time and returns the points the day reports as touched.
		/// Callers hold the cache lock; the write lock here guards the points themselves.
		/// </summary>
		public List<DataPoint> AddTrade(DateTime time, ITickUpdate update)
		{
			var points = new List<DataPoint>(100);
			// Whole seconds since the 1990 base, stored in an int and also used as the unsaved
			// marker below.
			int secs = (int)time.Subtract(DataPoint.Standard1990).TotalSeconds;
			// For timeframes above -40000 the time is rebuilt from whole seconds, dropping
			// fractions of a second. At -40000 and below the exact time is kept.
			DateTime dayEnd = Timeframe > -40000 ? DataPoint.Standard1990.AddSeconds(secs) : time;
			try
			{
				if (!CacheOfDays.ContainsKey(dayEnd.Date))
				{
					AddDay2Cache(dayEnd.Date);
				}
				// A new day has a zero price step and takes it from DataStorageShared on its first
				// tick.
				if (CacheOfDays[dayEnd.Date].PriceStep.IsZero())
				{
					CacheOfDays[dayEnd.Date].PriceStep = DataStorageShared.GetPriceStep(iID);
				}
				pointLocker.EnterWriteLock();
				try
				{
					CacheOfDays[dayEnd.Date].AddTickUpdate(ItemClass, dayEnd, update, points);
				}
				finally
				{
					pointLocker.ExitWriteLock();
				}
				if (FirstUnsavedPoint < 0)
				{
					if (FirstUnsavedPoint == -1)
					{
						FirstUnsavedPoint = secs;
					}
					else
					{
						FirstUnsavedPoint++;
					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("Error in AddTrade ", e);
			}
			return points;
		}

		/// <summary>
		/// The where argument is not used. Every LockCache must be matched by exactly one
		/// UnlockCache on the same thread, or Monitor.Exit throws.
		/// </summary>
		private void UnlockCache(string where)
		{
			Monitor.Exit(_Locker);
		}

		private void LockCache(string where)
		{
			Monitor.Enter(_Locker);
		}

		/// <summary>
		/// Returns up to |Count| candles starting at From, going forward when Count is positive and
		/// backward when negative. Count must not be zero, because the sign is computed as Count /
		/// |Count|. A negative From means start at the last candle of the newest non-empty day that
		/// lies before the initiator's Max plus one day. Backward walks stop after DaysLimit days
		/// have contributed candles. RealCount receives the number returned.
		/// </summary>
		public LinkedList<DataPoint> GetCandles(IControlForArchiveRequest initiator, long From, int Count, ref int RealCount, ref bool Last, int DaysLimit, HashSet<DateTime> times, bool round2day)
		{
			LinkedList<DataPoint> retVal = new LinkedList<DataPoint>();
			int Division = Math.Abs(Count);
			int Sign = Count / Division;
			if (CacheOfDays.Count == 0)
			{
				return retVal;
			}

			LockCache("GetCandles");
			try
			{
				DateTime itime;
				CachedDate cached;
				DateTime maxtime = (initiator != null) ? initiator.Max : DateTime.MaxValue;
				if (maxtime < DateTime.MaxValue)
				{
					// Adding a day makes Max inclusive of its whole day, since days are compared
					// by their midnight keys.
					maxtime = maxtime.AddDays(1);
				}
				//Get start point in the past
				if (From < 0)
				{
					for (int j = CacheOfDays.Count - 1; j >= 0; j--)
					{
						itime = CacheOfDays.Keys[j];
						if (itime >= maxtime)
						{
							continue;
						}
						cached = GetCachedDay(itime, true, times);
						if (cached.Candles.Count > 0)
						{
							From = cached.Candles.Keys[cached.Candles.Count - 1];
							break;
						}
					}
				}

				if (From >= 0)
				{
					itime = DataPoint.DateTimeFromSeconds(From);
					cached = GetCachedDay(itime, true, times);
					if (cached != null)
					{
						HashSet<DateTime> internalTimes = new HashSet<DateTime>();
						int idx = cached.Candles.IndexOfKey(From);
						if (idx < 0)
						{
							// When From is not an exact key, reading starts at the last candle of
							// its day.
							idx = cached.Candles.Count - 1;
						}
						if (idx >= 0)
						{
							Last = false;
							for (int i = 0; i < Division; )
							{
								if (Sign > 0)
								{
									for (; idx < cached.Candles.Count && i < Division; i++, idx++)
									{
										retVal.AddLast(cached.Candles.Values[idx]);
									}
									// Get next day in list
									if (!GetNextDay(ref itime, 1))
									{
										// Last is true only when no later day exists and the final
										// day was read through its last index.
										Last = (idx == cached.Candles.Count);
										break;
									}
									cached = GetCachedDay(itime, true, times);
									if (cached == null)
									{
										break;
									}
									idx = 0;
								}
								else
								{
									var ii = i;
									// Candles are prepended while stepping indexes down, so the
									// result stays oldest to newest.
									for (; idx >= 0 && i < Division; i++, idx--)
									{
										retVal.AddFirst(cached.Candles.Values[idx]);
									}
									// A day counts toward DaysLimit only if it supplied at least
									// one candle.
									if (ii < i)
									{
										internalTimes.Add(cached.Date);
									}
									int cntt = internalTimes.Count;
									if (cntt >= DaysLimit || !GetNextDay(ref itime, -1))
									{
										break;
									}
									cached = GetCachedDay(itime, true, times);
									if (cached == null)
									{
										break;
									}
									idx = cached.Candles.Count - 1;
								}
							}

						}

					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetCandles: ", e);
			}
			UnlockCache("GetCandles");
			RealCount = retVal.Count;
			return retVal;
		}

		/// <summary>
		/// Returns up to |Count| of the newest candles without loading any day, walking back from
		/// the newest cached day. If that day holds no candles the result is empty, and an earlier
		/// day with no candles also ends the walk.
		/// </summary>
		public LinkedList<DataPoint> GetLastCandlesWithoutDB(int Count)
		{
			LinkedList<DataPoint> retVal = new LinkedList<DataPoint>();
			// time is moved to the newest cached day before the walk back starts.
			DateTime time = DateTime.MinValue;
			int Division = Math.Abs(Count);
			if (CacheOfDays.Count == 0)
			{
				return retVal;
			}

			LockCache("GetLastCandlesWithoutDB");
			try
			{
				CachedDate cached = CacheOfDays.Values[CacheOfDays.Count - 1];
				time = CacheOfDays.Keys[CacheOfDays.Count - 1];
				if (cached != null)
				{
					int j = cached.Candles.Count - 1;
					if (j >= 0)
					{
						for (int i = 0; (i < Division) && (j >= 0); i++, j--)
						{
							retVal.AddFirst(cached.Candles.Values[j]);
							if ((j == 0) && (i < Division))
							{
								if (!GetNextDay(ref time, -1))
								{
									break;
								}
								cached = GetCachedDay(time, false, null);
								if (cached == null)
								{
									break;
								}
								// Set to the count, not the last index, because the for loop's j--
								// runs before the next read. Example: a previous day with 4
								// candles continues at index 3.
								j = cached.Candles.Count;
							}
						}

					}

				}

			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetLastCandlesWithoutDB: ", e);
			}
			UnlockCache("GetLastCandlesWithoutDB");
			return retVal;
		}

		/// <summary>
		/// Only 1440, 10080 and 43200 are handled; any other frame returns null.
		/// </summary>
		public DataPoint GetOneCandle(long time, int Frame, HashSet<DateTime> times)
		{
			switch (Frame)
			{
				case 1440:
					return BuildOneDailyCandle(time, times);
				case 10080:
					return BuildOneWeeklyCandle(time, times);
				case 43200:
					return BuildOneMonthlyCandle(time, times);
			}
			return null;

		}

		/// <summary>
		/// Merges day candles from the given day back to the first of its month, later days first.
		/// Days after the given day are not included. A day missing from the cache also ends the
		/// walk. The result is dated to the first of the month. Example: 15 Mar covers 15 Mar down
		/// to 1 Mar.
		/// </summary>
		private DataPoint BuildOneMonthlyCandle(long time, HashSet<DateTime> times)
		{
			DataPoint retVal = null;
			DateTime day = DataPoint.DateTimeFromSeconds(time).Date;
			int month = day.Month;
			CachedDate cached = GetCachedDay(day, true, times);

			while (cached != null)
			{
				if (cached.Candles.Count > 0)
				{
					if (retVal == null)
					{
						retVal = CloneDataPoint(cached.DayCandle);
						retVal.DateTime = cached.DayCandle.DateTime.AddDays(-(cached.DayCandle.DateTime.Day - 1)).Date;
						retVal.Identity = DataPoint.SecondsFromDateTime(retVal.DateTime);
					}
					else
					{
						retVal.AddDataPoint(cached.DayCandle, TimeDirection.Previous);
					}
				}
				day = day.AddDays(-1);
				if (day.Month != month)
				{
					break;
				}
				cached = GetCachedDay(day, true, times);
			}
			return retVal;
		}

		private DataPoint BuildOneDailyCandle(long time, HashSet<DateTime> times)
		{
			DataPoint retVal = null;
			// The day candle is copied even when the day has no candles, as long as the day is
			// cached.
			CachedDate cached = GetCachedDay(DataPoint.DateTimeFromSeconds(time), true, times);
			if (cached != null)
			{
				retVal = CloneDataPoint(cached.DayCandle);
				retVal.DateTime = retVal.DateTime.Date;
				retVal.Identity = DataPoint.SecondsFromDateTime(retVal.DateTime.Date);
			}
			return retVal;
		}

		/// <summary>
		/// Merges day candles from the given day backward until the walk steps onto a Sunday, which
		/// is not included. Starting on a Sunday therefore covers that Sunday and the six days
		/// before it. Days without candles are skipped, and a day missing from the cache ends the
		/// walk.
		/// </summary>
		private DataPoint BuildOneWeeklyCandle(long time, HashSet<DateTime> times)
		{
			DateTime date = DataPoint.DateTimeFromSeconds(time).Date;
			DataPoint retVal = null;
			CachedDate cached = GetCachedDay(date, true, times);
			while (cached != null)
			{
				if (cached.Candles.Count > 0)
				{
					if (retVal == null)
					{
						retVal = CloneDataPoint(cached.DayCandle);
						retVal.DateTime = DataPoint.GetStartOfTheWeek(retVal.DateTime);
						retVal.Identity = DataPoint.SecondsFromDateTime(retVal.DateTime);
					}
					else
					{
						retVal.AddDataPoint(cached.DayCandle, TimeDirection.Previous);
					}
				}
				date = date.AddDays(-1);
				if (date.DayOfWeek == DayOfWeek.Sunday)
					break;
				cached = GetCachedDay(date, true, times);
			}
			return retVal;
		}

		/// <summary>
		/// Finds the key lying Count candles before From, crossing into earlier days when needed.
		/// RealCount reports how many were stepped over, at most Count. count4period counts how
		/// often the bar time at period changes among the candles scanned, giving the number of
		/// period bars covered. Example: keys k0..k9 with From = k7 and Count 3 give idx 7 and
		/// return k4. The result is -1 when From's day is not cached.
		/// </summary>
		public long GetCandleTimeBack(long From, int Count, out int RealCount, int DaysLimit, HashSet<DateTime> times, int period, out int count4period)
		{
			long retVal = -1;
			DateTime time = DataPoint.DateTimeFromSeconds(From).Date;
			RealCount = 0;
			long ltime = -1;
			count4period = 0;
			CachedDate cached = GetCachedDay(time, true, times);

			if (cached != null)
			{
				int idx = cached.Candles.IndexOfKey(From);
				if (idx < 0)
				{
					idx = 0;
					// Without an exact match, idx becomes the number of keys at or before From.
					foreach (var pair in cached.Candles.TakeWhile(pair => pair.Key <= From))
					{
						idx++;
						long bartime = Aggregator.GetBarTime(pair.Key, period);
						if (bartime != ltime)
						{
							ltime = bartime;
							count4period++;
						}
					}
				}
				else
				{
					for (int i = idx; i >= 0; i--)
					{
						long bartime = Aggregator.GetBarTime(cached.Candles.Keys[i], period);
						if (bartime != ltime)
						{
							ltime = bartime;
							count4period++;
						}
					}
				}

				if (idx >= Count)
				{
					RealCount = Count;
					//последнюю не учитываем
					retVal = cached.Candles.Keys[idx - Count];
				}
				else
				{
					RealCount = idx;
					if (cached.Candles.Count > 0)
					{
						//последнюю не учитываем
						retVal = cached.Candles.Keys[0];
					}

					while (RealCount < Count)
					{
						// The walk stops once the aggregator reports DaysLimit days, or when no
						// earlier day is cached. Empty days are skipped without consuming the
						// limit here.
						int countrecs = Aggregator.CountDaysFromLast(iID, Timeframe, ItemClass, time, 1);
						if (countrecs >= DaysLimit || !GetNextDay(ref time, -1))
							break;
						cached = GetCachedDay(time, true, times);

						if (cached.Candles.Count == 0)
							continue;
						// idx now means how many candles are still missing, counted from the end
						// of this earlier day.
						idx = Count - RealCount;
						for (int i = cached.Candles.Count - 1; i >= 0; i--)
						{
							if (i < cached.Candles.Count - idx)
								break;
							long bartime = Aggregator.GetBarTime(cached.Candles.Keys[i], period);
							if (bartime != ltime)
							{
								ltime = bartime;
								count4period++;
							}
						}

						if (idx < cached.Candles.Count)
						{
							//последнюю не учитываем
							retVal = cached.Candles.Keys[cached.Candles.Count - idx];
							RealCount = Count;
							break;
						}
						else
						{
							//последнюю не учитываем
							retVal = cached.Candles.Keys[0];
							RealCount += cached.Candles.Count;
						}
					}
				}

			}
			return retVal;
		}

		/// <summary>
		/// Walks back from To's day, or from the newest cached day when To is DateTime.MaxValue,
		/// until Days non-empty days are counted. It returns the date of the oldest such day. t2 is
		/// the last key of the first non-empty day met and t1 the smallest first key seen. Example:
		/// Days 2, with 10 Mar empty, 9 Mar a..b and 8 Mar c..d, gives 8 Mar, RealDays 2, t2 = b,
		/// t1 = c. If To's day is not cached, To.Date is returned with RealDays 0.
		/// </summary>
		public DateTime GetDaysBack(DateTime To, int Days, out int RealDays, HashSet<DateTime> times, out long t1, out long t2)
		{
			DateTime time = To.Date;
			DateTime retVal = time;
			RealDays = 0;
			t1 = int.MaxValue;
			t2 = -1;
			if (To == DateTime.MaxValue && CacheOfDays.Count > 0)
			{
				time = CacheOfDays.Keys[CacheOfDays.Count - 1];
			}
			CachedDate cached = GetCachedDay(time, true, times);
			while (cached != null)
			{
				if (cached.Candles.Count > 0)
				{
					if (t2 < 0)
					{
						t2 = cached.Candles.Keys[cached.Candles.Count - 1];
					}
					t1 = Math.Min(t1, cached.Candles.Keys[0]);
					retVal = time;
					RealDays++;
				}
				if (RealDays >= Days || !GetNextDay(ref time, -1))
				{
					break;
				}
				cached = GetCachedDay(time, true, times);
			}
			return retVal;
		}

		/// <summary>
		/// Counts candles between From and To from key positions: within one day it is the index of
		/// To minus the index of From. Across days, each later day adds the index of its current
		/// upper key. Both bounds are expected to be existing keys, since IndexOfKey gives -1 for a
		/// missing one and that -1 enters the sum. Earlier days take their last key as the new
		/// upper bound.
		/// </summary>
		public int GetPointsInBaseInterval(long From, long To)
		{
			int res = 0;
			try
			{
				DateTime FromTime = DataPoint.DateTimeFromSeconds(From);
				DateTime ToTime = DataPoint.DateTimeFromSeconds(To);
				long seconds = To;
				CachedDate cached = GetCachedDay(ToTime, true, null);
				if (cached != null)
				{
					DateTime toTime = DataPoint.DateTimeFromSeconds(seconds);
					while (seconds > From)
					{
						if (toTime.Date == FromTime.Date)
						{
							res += (cached.Candles.IndexOfKey(seconds) - cached.Candles.IndexOfKey(From));
							break;
						}
						if (cached.Candles.Count > 0)
						{
							res += cached.Candles.IndexOfKey(seconds);
						}
						if (!GetNextDay(ref toTime, -1))
						{
							break;
						}
						cached = GetCachedDay(toTime, true, null);
						if (cached == null)
						{
							break;
						}
						if (cached.Candles.Count > 0)
						{
							seconds = cached.Candles.Keys[cached.Candles.Count - 1];
							toTime = DataPoint.DateTimeFromSeconds(seconds);
						}
					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetPointsInBaseInterval: ", e);
			}
			return res;
		}

		/// <summary>
		/// Returns null for a missing day or one not loaded, without triggering a load.
		/// </summary>
		public ICollection<DataPoint> GetDayIfLoaded(DateTime day)
		{
			CacheOfDays.TryGetValue(day.Date, out var cache);
			return (cache == null || !cache.IsLoaded)
				? null
				: cache.Candles.Values;
		}

		/// <summary>
		/// Loads a day that is not loaded yet into its own candle list. A failed load leaves it
		/// unloaded, so the next load-on-access call tries again. When the loader leaves its flag
		/// false and a set is given, the day is recorded in times.
		/// </summary>
		public void LoadIfNecessary(CachedDate cached, HashSet<DateTime> times)
		{
			if (!cached.IsLoaded)
			{
				bool expted = false;
				bool isLoaded = ChartHistoryManager.LoadOneDay(ItemClass,
					this.iID,
					Timeframe,
					cached.Date.Date,
					cached.Candles,
					ref expted);
				cached.SetIsLoaded(isLoaded, "LoadIfNecessary");
				if (!expted && times != null)
				{
					times.Add(cached.Date.Date);
				}
			}
		}

		/// <summary>
		/// Loads only when force is set; otherwise it just reports whether the day is already
		/// loaded. With force, dates must not be null.
		/// </summary>
		public bool LoadOneDay(CachedDate cached, bool force, List<DateTime> dates)
		{
			bool expted = false;
			if (force)
			{
				bool isLoaded = ChartHistoryManager.LoadOneDay(ItemClass,
					this.iID,
					Timeframe,
					cached.Date.Date,
					cached.Candles,
					ref expted);
				cached.SetIsLoaded(isLoaded, "LoadOneDay");
				if (!expted)
				{
					dates.Add(cached.Date.Date);
				}
			}
			return cached.IsLoaded;
		}

		/// <summary>
		/// Looks the day up under the CacheOfDays lock but loads outside it, so a slow load does
		/// not block other lookups. Every hit refreshes LastUsed, which UnloadIfNecessary reads. A
		/// missing day gives null and is never created here.
		/// </summary>
		public CachedDate GetCachedDay(DateTime day, bool load, HashSet<DateTime> times)
		{
			CachedDate cached;
			bool exists;
			lock (CacheOfDays)
			{
				exists = CacheOfDays.TryGetValue(day.Date, out cached);
			}
			if (exists)
			{
				if (load)
				{
					LoadIfNecessary(cached, times);
				}
				cached.LastUsed = DateTime.UtcNow;
			}
			return cached;
		}

		/// <summary>
		/// Counts non-empty days on or after day when dir is positive, otherwise on or before it.
		/// </summary>
		public int GetCachedDaysFromPast(DateTime day, int dir)
		{
			lock (CacheOfDays)
			{
				return CacheOfDays.Where(p => { return dir > 0 ? p.Key >= day : p.Key <= day; }).Count(p => p.Value.Candles.Count > 0);
			}
		}

		/// <summary>
		/// Positional lookup; an index before the start or past the end yields null.
		/// </summary>
		public CachedDate GetCachedDay(int index, HashSet<DateTime> times)
		{
			// Unlike the date overload, this one always loads the day.
			CachedDate cached = null;
			if (index >= 0 && index < CacheOfDays.Count)
			{
				if (CacheOfDays.TryGetValue(CacheOfDays.Keys[index].Date, out cached))
				{
					LoadIfNecessary(cached, times);
					cached.LastUsed = DateTime.UtcNow;
				}
			}
			return cached;
		}

		/// <summary>
		/// Finds the key Count candles after From, crossing into later days, and counts bar changes
		/// at period in count4period. A positive count4period on entry caps that count, and
		/// scanning stops once it is exceeded. When the day has enough keys, keys idx through idx +
		/// Count are read and the last of them is returned. Example: idx 2 and Count 3 read keys
		/// 2..5 and return key 5.
		/// </summary>
		public long GetCandleTimeForward(long From, int Count, ref int RealCount, HashSet<DateTime> times, int period, ref int count4period)
		{
			long retVal = -1;
			DateTime time = DataPoint.DateTimeFromSeconds(From).Date;
			long ltime = -1;
			int maxnum = count4period > 0 ? count4period : int.MaxValue;
			count4period = 0;
			try
			{
				CachedDate cached = GetCachedDay(time, true, times);
				if (cached != null)
				{
					RealCount = 0;
					// The day decides the index; a negative result falls back to counting the keys
					// at or before From.
					int idx = cached.GetIndexOfTime(From, Timeframe);
					if (idx < 0)
					{
						idx = 0;
						foreach (var pair in cached.Candles)
						{
							if (pair.Key > From)
								break;
							long bartime = Aggregator.GetBarTime(pair.Key, period);
							if (bartime != ltime)
							{
								ltime = bartime;
								count4period++;
							}
							idx++;
						}
					}
					if (idx >= 0 && idx + Count < cached.Candles.Count)
					{
						for (int i = idx; i <= idx + Count; i++)
						{
							RealCount++;
							retVal = cached.Candles.Keys[i];
							long bartime = Aggregator.GetBarTime(cached.Candles.Keys[i], period);
							if (bartime != ltime)
							{
								ltime = bartime;
								count4period++;
							}
							if (count4period > maxnum)
								break;
						}
					}
					else
					{
						if (cached.Candles.Count > 0)
						{
							// In this branch the day is scanned from its first key, not from idx.
							for (int i = 0; i < cached.Candles.Count; i++)
							{
								RealCount++;
								retVal = cached.Candles.Keys[i];
								long bartime = Aggregator.GetBarTime(cached.Candles.Keys[i], period);
								if (bartime != ltime)
								{
									ltime = bartime;
									count4period++;
								}
								if (count4period > maxnum)
									break;
							}
						}
						while (RealCount < Count)
						{
							//всех дней нет, надо проверять начиная с начала
							if (!GetNextDay(ref time, 1))
								break;
							cached = GetCachedDay(time, true, times);
							if (cached.Candles.Count == 0)
								continue;
							// How many candles are still wanted; when this day has more than that,
							// the key at that position becomes the result.
							idx = Count - RealCount;
							int count = (idx < cached.Candles.Count) ? idx : cached.Candles.Count;
							for (int i = 0; i < count; i++)
							{
								RealCount++;
								retVal = cached.Candles.Keys[i];
								long bartime = Aggregator.GetBarTime(cached.Candles.Keys[i], period);
								if (bartime != ltime)
								{
									ltime = bartime;
									count4period++;
								}
								if (count4period > maxnum)
									break;
							}
							if (count4period > maxnum)
								break;
							if (idx < cached.Candles.Count)
							{
								retVal = cached.Candles.Keys[idx];
								RealCount = Count;
								break;
							}
						}
					}

				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetCandleTimeForward: ", e);
			}
			return retVal;

		}

		/// <summary>
		/// Always builds a new empty day and replaces an existing entry with the same date, so its
		/// candles are dropped. Callers here only use it after finding the day absent.
		/// </summary>
		private CachedDate AddCachedDay(DateTime day)
		{
			CachedDate cached = new CachedDate(this, day.Date, Timeframe, ItemClass);
			lock (CacheOfDays)
			{
				if (!CacheOfDays.ContainsKey(day.Date))
				{
					CacheOfDays.Add(day.Date, cached);
				}
				else
				{
					CacheOfDays[day.Date] = cached;
				}
			}
			return cached;
		}

		/// <summary>
		/// заполняет кэш соответствующим контейнером
		/// </summary>
		/// <param name="day"></param>
		/// <returns></returns>
		public CachedDate AddDay2Cache(DateTime day)
		{
			// Days before the second representable day return null, which also keeps the backward
			// fill from stepping below DateTime.MinValue.
			if (day < DateTime.MinValue.AddDays(1))
			{
				return null;
			}
			CachedDate cached = GetCachedDay(day, false, null);
			if (cached == null)
			{
				cached = AddCachedDay(day);
				// The bounds are read after the new day is inserted, so a new first or last day
				// needs no filling on its outer side.
				if (CacheOfDays.Count > 0)
				{
					DateTime dtMinDate = CacheOfDays.Keys[0].Date;
					DateTime dtMaxDate = CacheOfDays.Keys[CacheOfDays.Count - 1].Date;
					DateTime time = day.Date.AddDays(1);
					while (!CacheOfDays.ContainsKey(time.Date))
					{
						if (time > dtMaxDate)
						{
							break;
						}
						AddCachedDay(time);
						time = time.Date.AddDays(1);
					}
					time = day.Date.AddDays(-1);
					while (!CacheOfDays.ContainsKey(time.Date))
					{
						if (time < dtMinDate)
						{
							break;
						}
						AddCachedDay(time);
						time = time.Date.AddDays(-1);
					}
				}
			}
			else
			{
				// Existing days are emptied; callers that use this before refilling rely on it.
				cached.Clear();
			}
			return cached;
		}

		/// <summary>
		/// Clears and marks unloaded each loaded day whose LastUsed is older than the configured
		/// delay in milliseconds. The newest day is always kept. Example: a delay of 60000 unloads
		/// a day last used 90 s ago. The list is built before clearing, so the cache is not changed
		/// while being enumerated. Returns how many days were unloaded.
		/// </summary>
		public int UnloadIfNecessary()
		{
			DateTime dtNow = DateTime.UtcNow;
			int resul = 0;
			DateTime dtDontTouch = (CacheOfDays.Count > 0) ? CacheOfDays.Keys[CacheOfDays.Count - 1] : DateTime.MaxValue;
			int nDelay = AppConfig.Common.CollectCandlesDelay;

			List<CachedDate> resultList = CacheOfDays.Where(cached => cached.Key < dtDontTouch
				&& cached.Value.IsLoaded
				&& dtNow.Subtract(cached.Value.LastUsed).TotalMilliseconds > nDelay)
				.Select(x => x.Value).ToList();
			foreach (CachedDate cached in resultList)
			{
				cached.Clear();
				cached.SetIsLoaded(false, "UnloadIfNecessary2");
				resul++;
			}
			return resul;
		}

		public void RecalcDayCandle(DateTime day)
		{
			// Day candles are not rebuilt for timeframes below 60, which includes every negative
			// timeframe.
			if (this.Timeframe < 60)
				return;
			var cached = GetCachedDay(day, false, null);
			if (cached != null)
				cached.RecalcDayCandle();
		}

		/// <summary>
		/// For periods up to a day this is the day itself. For weeks and months it is the first
		/// cached day from date to the end of that week or month. Example: 10 Feb 2024 for a month
		/// searches up to 10 + (29 - 10) = 29 Feb. Other periods above a day give null.
		/// </summary>
		public CachedDate GetCached(DateTime date, int period, HashSet<DateTime> times)
		{
			CachedDate retVal = null;
			if (period <= 1440)
			{
				retVal = GetCachedDay(date, true, times);
			}
			else
			{
				DateTime endday;
				switch (period)
				{
					case 10080:
						endday = DataPoint.GetEndOfTheWeek(date);
						DateTime nextday = date;
						for (; retVal == null && nextday <= endday; nextday = nextday.AddDays(1))
						{
							retVal = GetCachedDay(nextday, true, times);
						}
						break;
					case 43200:
						endday = date.AddDays(DateTime.DaysInMonth(date.Year, date.Month) - date.Day);
						DateTime nextday1 = date;
						for (; retVal == null && nextday1 <= endday; nextday1 = nextday1.AddDays(1))
						{
							retVal = GetCachedDay(nextday1, true, times);
						}
						break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Вычисляет свечки для диаграммы .
		/// </summary>
		/// <param name="from">Нижняя компонента интервала в секундах от 1990-01-01</param>
		/// <param name="to">Верхняя компонента интервала в секундах от 1990-01-01</param>
		/// <param name="last">Out: признак последней свечки</param>
		/// <param name="times">Список дней, по которым данные не вычислены и запрошены с сервера</param>
		/// <param name="historyCount"></param>
		/// <returns>Коллекция свечек для диаграмы, вычисленных исходя из таймфрейма.</returns>
		public LinkedList<DataPoint> GetElementsForInterval(long from, long to, out bool last, HashSet<DateTime> times, int historyCount)
		{
			// Returns the candles whose keys lie in [from, to] and prepends historyCount earlier
			// candles. last tells whether the end reached the newest cached candle. n records how
			// far the method got and is written to the log on error.
			LinkedList<DataPoint> retVal = new LinkedList<DataPoint>();
			long to1 = 0;
			int n = 0;
			last = false;
			DateTime dtStart = DataPoint.DateTimeFromSeconds(from);
			DateTime dtEnd = DataPoint.DateTimeFromSeconds(to);
			DateTime dtWorkTime = dtStart;
			try
			{
				int idxStart = -1;
				CachedDate cached = GetCachedDay(dtWorkTime.Date, true, null);
				// Skips missing or empty days until one with candles is found or the end day is
				// passed.
				while ((cached == null || cached.Candles.Count == 0) && dtWorkTime.Date.AddDays(1) <= dtEnd.Date)
				{
					dtWorkTime = dtWorkTime.Date.AddDays(1);
					cached = GetCachedDay(dtWorkTime.Date, true, null);
				}
				n = 1;
				if (dtWorkTime.Date == dtStart.Date)
				{
					int i;
					n = 2;
					cached = GetCachedDay(dtWorkTime, true, times);
					if (cached != null)
					{
						i = 0;
						if (cached.Date < dtStart.Date)
						{
							i += cached.Candles.Count;
							idxStart = i;
						}
						else
						{
							foreach (KeyValuePair<long, DataPoint> pair in cached.Candles)
							{
								// The start becomes the first key at or after from. If none
								// qualifies, the last candle of the day is used.
								idxStart = i;
								to1 = pair.Key;
								if (pair.Key >= from)
								{
									break;
								}
								i++;
							}
						}
					}
					n = 3;
				}
				else
				{
					n = 4;
					if (dtWorkTime.Date <= dtEnd.Date)
					{
						n = 5;
						cached = GetCachedDay(dtWorkTime, true, times);
						n = 6;
						if (cached != null && cached.Candles.Count > 0)
						{
							idxStart = 0;
							to1 = cached.Candles.Keys[0];
						}
						n = 7;
					}
				}

				if (idxStart >= 0)
				{
					dtWorkTime = DataPoint.DateTimeFromSeconds(to1);
					cached = GetCachedDay(dtWorkTime, true, times);
					if (cached != null)
					{
						while (to1 <= to)
						{
							// to1 < to stops the inner loop once a key reaches to. A candle
							// exactly at to is still added.
							while (idxStart < cached.Candles.Count && to1 < to)
							{
								to1 = cached.Candles.Keys[idxStart];
								if (to1 <= to)
								{
									retVal.AddLast(cached.Candles.Values[idxStart]);
								}
								idxStart++;
							}
							// Get next day in list
							if (!GetNextDay(ref dtWorkTime, 1))
							{
								if (retVal.Count > 0 && cached.Candles.Count > 0)
								{
									last = retVal.Last.Value.DateTime >= cached.Candles.Values[cached.Candles.Count - 1].DateTime;
								}
								break;
							}
							// A following day whose midnight already lies past to ends the
							// collection.
							if (DataPoint.SecondsFromDateTime(dtWorkTime) > to)
							{
								break;
							}
							cached = GetCachedDay(dtWorkTime, true, times);
							idxStart = 0;
						}
					}
				}
				if (retVal.Count > 0)
				{
					int n1 = 0;
					cached = GetCachedDay(retVal.First.Value.DateTime.Date, true, times);
					if (cached != null)
					{
						dtWorkTime = cached.Date;
						// Finding the first candle by the seconds of its time matches its key only
						// when AddPoint keyed it by time, that is for timeframes above -10000.
						idxStart = cached.Candles.IndexOfKey(DataPoint.SecondsFromDateTime(retVal.First.Value.DateTime));
						while (n1 < historyCount)
						{
							idxStart--;
							if (idxStart < 0)
							{
								if (!GetNextDay(ref dtWorkTime, -1))
									break;
								cached = GetCachedDay(dtWorkTime, true, times);
								// Set to the count so the decrement at the loop head lands on the
								// last candle of the earlier day.
								idxStart = cached.Candles.Count;
							}
							else
							{
								retVal.AddFirst(cached.Candles.Values[idxStart]);
								n1++;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetElementsForInterval exception" + n.ToString(), e);
			}
			return retVal;
		}

		/// <summary>
		/// Adds the day's candle, copied and dated to the day's midnight, at the front or back of
		/// the list.
		/// </summary>
		public DataPoint CaclulateOneDay(CachedDate cached, LinkedList<DataPoint> retVal, bool atFirst)
		{
			DataPoint Pt = CloneDataPoint(cached.DayCandle);
			Pt.DateTime = cached.Date;
			Pt.Identity = DataPoint.SecondsFromDateTime(Pt.DateTime);
			if (atFirst)
				retVal.AddFirst(Pt);
			else
				retVal.AddLast(Pt);
			return Pt;
		}

		/// <summary>
		/// Weekly accumulator. When the day belongs to a different week than pt, a non-empty pt is
		/// flushed to the list and a new candle starts from this day, dated to the week start.
		/// Otherwise the day is merged in. The candle still being built is returned, not added, so
		/// it reaches the list only when a day from another week arrives.
		/// </summary>
		public DataPoint CaclulateOneWeek(DataPoint pt, CachedDate cached, LinkedList<DataPoint> retVal, bool atFirst)
		{
			if (pt == null || DataPoint.GetEndOfTheWeek(pt.DateTime) != DataPoint.GetEndOfTheWeek(cached.Date))
			{
				if (pt != null && !pt.IsEmpty)
				{
					if (atFirst)
						retVal.AddFirst(pt);
					else
						retVal.AddLast(pt);
				}
				pt = CloneDataPoint(cached.DayCandle);
				pt.DateTime = DataPoint.GetStartOfTheWeek(pt.DateTime);
				pt.Identity = DataPoint.SecondsFromDateTime(pt.DateTime);
			}
			else
			{
				if (!cached.DayCandle.IsEmpty)
					pt.AddDataPoint(cached.DayCandle, TimeDirection.Next);
			}
			return pt;
		}

		/// <summary>
		/// Monthly counterpart of the weekly accumulator, with month carrying the month being
		/// built. Only Identity is moved to the first of the month; DateTime keeps the copied day's
		/// value.
		/// </summary>
		public DataPoint CalculateOneMonth(DataPoint pt, CachedDate cached, ref int month, LinkedList<DataPoint> retVal, bool atFirst)
		{
			if (pt == null || cached.Date.Month != month)
			{
				if (pt != null && !pt.IsEmpty)
				{
					if (atFirst)
						retVal.AddFirst(pt);
					else
						retVal.AddLast(pt);
				}
				pt = CloneDataPoint(cached.DayCandle);
				pt.Identity = DataPoint.SecondsFromDateTime(cached.Date.AddDays(-(cached.Date.Day - 1)));
				month = cached.Date.Month;
			}
			else
			{
				if (!cached.DayCandle.IsEmpty)
					pt.AddDataPoint(cached.DayCandle, TimeDirection.Next);
			}
			return pt;
		}

		/// <summary>
		/// Builds daily, weekly or monthly candles over the calendar days from From to To, skipping
		/// missing and empty days. It then prepends history from up to HistoryCount non-empty days
		/// before the first day used. Last is true when the walk passed the newest cached day.
		/// </summary>
		public LinkedList<DataPoint> GetGroupedDays(long From, long To, int Period, ref bool Last, HashSet<DateTime> times, int HistoryCount)
		{
			LinkedList<DataPoint> retVal = new LinkedList<DataPoint>();
			DateTime Start, EndDay, itime;
			Start = DataPoint.DateTimeFromSeconds(From).Date;
			EndDay = DataPoint.DateTimeFromSeconds(To).Date;

			CachedDate cached;
			CachedDate firstDay = null;
			int cnt = 0;
			itime = Start;

			if (CacheOfDays.Count > 0)
			{
				try
				{
					DataPoint pt = null;
					int month = -1;
					for (; itime <= EndDay; itime = itime.AddDays(1))
					{
						cached = GetCachedDay(itime, true, times);
						if (cached == null || cached.Candles.Count == 0)
						{
							continue;
						}
						if (firstDay == null)
						{
							firstDay = cached;
						}
						pt = CalculateSomeDays(Period, cached, retVal, pt, ref month, false);
						cnt++;
					}
					Last = itime >= CacheOfDays.Keys[CacheOfDays.Count - 1];
					month = -1;
					pt = null;
					if (firstDay != null)
					{
						itime = firstDay.Date;
						cnt = 0;
						if (GetNextDay(ref itime, -1))
						{
							// Steps calendar days directly instead of using GetNextDay, so gaps
							// are skipped. The 1990 base bounds the walk when fewer than
							// HistoryCount non-empty days exist.
							for (; cnt < HistoryCount && itime > DataPoint.Standard1990; itime = itime.AddDays(-1))
							{
								cached = GetCachedDay(itime, true, times);
								if (cached == null || cached.Candles.Count == 0)
								{
									continue;
								}
								pt = CalculateSomeDays(Period, cached, retVal, pt, ref month, true);
								cnt++;
							}
						}
					}
				}
				catch (Exception e)
				{
					LogFileManager.AddError("DataAggregator.GetGroupedDays exception", e);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Only 1440, 10080 and 43200 are handled. For daily candles pt comes back unchanged.
		/// </summary>
		private DataPoint CalculateSomeDays(int period, CachedDate cached, LinkedList<DataPoint> retVal, DataPoint pt, ref int month, bool atFirst)
		{
			switch (period)
			{
				case 1440:
					CaclulateOneDay(cached, retVal, atFirst);
					break;
				case 10080:
					pt = CaclulateOneWeek(pt, cached, retVal, atFirst);
					break;
				case 43200:
					pt = CalculateOneMonth(pt, cached, ref month, retVal, atFirst);
					break;
			}
			return pt;
		}

		/// <summary>
		/// Builds up to |count| grouped candles from the first cached day of from's period, going
		/// forward for positive count and backward for negative. A count of zero returns nothing.
		/// When from's period has no cached day, the walk starts at the oldest cached day. The walk
		/// ends at the first missing day or a day whose day candle is empty.
		/// </summary>
		public LinkedList<DataPoint> GetGroupedDaysByCount(DateTime from, int count, int frame, out bool last, HashSet<DateTime> times)
		{
			LinkedList<DataPoint> retVal = new LinkedList<DataPoint>();
			int month = -1;
			DataPoint Pt = null;
			last = false;
			if (CacheOfDays.Count < 1)
			{
				return retVal;
			}
			DateTime to = from.Date;
			CachedDate cached = GetCached(to.Date, frame, times);
			DateTime newTime = cached != null ? cached.Date : CacheOfDays.Values[0].Date;
			try
			{
				for (; retVal.Count < Math.Abs(count); newTime = newTime.AddDays(Math.Sign(count)))
				{
					cached = GetCachedDay(newTime, true, times);
					if (cached == null || cached.DayCandle.IsEmpty)
						break;
					switch (frame)
					{
						case 1440:
							if (cached.Candles.Count <= 0)
								continue;
							Pt = CloneDataPoint(cached.DayCandle);
							Pt.DateTime = newTime.Date;
							Pt.Identity = DataPoint.SecondsFromDateTime(Pt.DateTime);
							if (count > 0)
								retVal.AddLast(Pt);
							else
								retVal.AddFirst(Pt);
							continue;
						case 10080:
							if (Pt == null || DataPoint.GetEndOfTheWeek(Pt.DateTime) != DataPoint.GetEndOfTheWeek(newTime))
							{
								if (Pt != null && !Pt.IsEmpty)
								{
									if (count > 0)
										retVal.AddLast(Pt);
									else
										retVal.AddFirst(Pt);
								}
								Pt = CloneDataPoint(cached.DayCandle);
								Pt.DateTime = DataPoint.GetStartOfTheWeek(Pt.DateTime);
								Pt.Identity = DataPoint.SecondsFromDateTime(Pt.DateTime);
								continue;
							}
							if (cached.DayCandle.IsEmpty)
								continue;
							Pt.AddDataPoint(cached.DayCandle, count > 0 ? TimeDirection.Next : TimeDirection.Previous);
							continue;
						case 43200:
							if (Pt == null || newTime.Date.Month != month)
							{
								if (Pt != null && !Pt.IsEmpty)
								{
									if (count > 0)
										retVal.AddLast(Pt);
									else
										retVal.AddFirst(Pt);
								}
								Pt = CloneDataPoint(cached.DayCandle);
								Pt.Identity = DataPoint.SecondsFromDateTime(newTime.Date.AddDays(-(newTime.Date.Day - 1)));
								month = newTime.Date.Month;
								continue;
							}
							if (cached.DayCandle.IsEmpty)
								continue;
							Pt.AddDataPoint(cached.DayCandle, count > 0 ? TimeDirection.Next : TimeDirection.Previous);
							continue;
					}
				}
				// Flushes the candle still being accumulated unless it is already at the end.
				if (Pt != null && retVal.Count < Math.Abs(count))
				{
					if (count > 0)
					{
						if (retVal.Count == 0 || Pt != retVal.Last.Value)
							retVal.AddLast(Pt);
					}
					else
					{
						if (retVal.Count == 0 || Pt != retVal.First.Value)
							retVal.AddFirst(Pt);
					}
				}
				// last compares the final returned candle with the newest cached day, moved to its
				// month's first day for monthly frames. Example: newest day 17 Mar makes any
				// candle dated 1 Mar or later the last one.
				DateTime lastAggDateIn = CacheOfDays.Keys[CacheOfDays.Count - 1];
				DateTime lastAggDate = lastAggDateIn.Date;
				switch (frame)
				{
					case 1440:
						lastAggDate = lastAggDate.Date;
						break;
					case 43200:
						lastAggDate = lastAggDate.AddDays(-(lastAggDate.Day - 1));
						break;
					case 10080:
						break;
				}

				if (retVal.Count > 0)
				{
					DateTime tmp = retVal.Last.Value.DateTime;
					last = (tmp.Date >= lastAggDate);
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetGroupedDaysCount.1 exception - ", e);
			}
			return retVal;
		}

		/// <summary>
		/// Returns up to Count grouped candles from cached days in [min, max), newest first and
		/// each prepended, so the list ends oldest to newest. For weeks, monday holds the first day
		/// met in the current group, and its week end marks the group.
		/// </summary>
		public LinkedList<DataPoint> GetLastGroupedDaysByCount(DateTime min, DateTime max, int Count, int frame, HashSet<DateTime> times)
		{
			LinkedList<DataPoint> retVal = new LinkedList<DataPoint>();
			int month = -1;
			DateTime monday = DateTime.MinValue;
			DataPoint Pt = null;
			LockCache("GetLastGroupedDaysByCount");
			try
			{
				LinkedList<CachedDate> keys = GetInRange(min, max);
				if (keys.Count > 0)
				{
					for (LinkedListNode<CachedDate> node = keys.Last; retVal.Count < Count && node != null; node = node.Previous)
					{
						CachedDate cached = GetCachedDay(node.Value.Date.Date, true, times);
						if (cached != null && cached.Candles.Count > 0 && !cached.DayCandle.IsEmpty)
						{
							switch (frame)
							{
								case 1440:
									Pt = CloneDataPoint(cached.DayCandle);
									// For daily frames the clone is added, not the cached candle.
									Pt.Identity = DataPoint.SecondsFromDateTime(Pt.DateTime.Date);
									// For daily frames each candle is prepended at once, leaving
									// Pt equal to the first item.
									retVal.AddFirst(Pt);
									break;
								case 10080:
									if (Pt == null || DataPoint.GetEndOfTheWeek(cached.Date) != DataPoint.GetEndOfTheWeek(monday))
									{
										if (Pt != null)
											retVal.AddFirst(Pt);
										Pt = CloneDataPoint(cached.DayCandle);
										Pt.DateTime = DataPoint.GetStartOfTheWeek(Pt.DateTime);
										Pt.Identity = DataPoint.SecondsFromDateTime(Pt.DateTime.Date);
										monday = cached.Date;
									}
									else
									{
										Pt.AddDataPoint(cached.DayCandle, TimeDirection.Previous);
									}
									break;
								case 43200:
									if (Pt == null || cached.Date.Month != month)
									{
										if (Pt != null)
											retVal.AddFirst(Pt);
										Pt = CloneDataPoint(cached.DayCandle);
										Pt.DateTime = Pt.DateTime.AddDays(-(Pt.DateTime.Day - 1));
										Pt.Identity = DataPoint.SecondsFromDateTime(Pt.DateTime.Date);
										month = cached.Date.Month;
									}
									else
									{
										Pt.AddDataPoint(cached.DayCandle, TimeDirection.Previous);
									}
									break;
							}
						}
					}
					// The final group is added unless its text equals the first or last item. For
					// daily frames Pt was already prepended, so it matches the first item and is
					// skipped.
					if (Pt != null && (retVal.Count == 0 || (Pt.ToString() != retVal.Last.Value.ToString()
						&& Pt.ToString() != retVal.First.Value.ToString())))
					{
						retVal.AddFirst(Pt);
					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetGroupedDaysCount.2 exception - ", e);
			}
			UnlockCache("GetLastGroupedDaysByCount");
			return retVal;
		}

		/// <summary>
		/// Cached days with min &lt;= date &lt; max, in ascending order, copied out under the cache
		/// lock.
		/// </summary>
		private LinkedList<CachedDate> GetInRange(DateTime min, DateTime max)
		{
			LinkedList<CachedDate> resul = new LinkedList<CachedDate>();
			lock (CacheOfDays)
			{
				foreach (KeyValuePair<DateTime, CachedDate> pair in CacheOfDays)
				{
					if (pair.Key < min)
						continue;
					if (pair.Key >= max)
						continue;
					resul.AddLast(pair.Value);
				}
			}
			return resul;
		}

		/// <summary>
		/// Copies the matching days into a new list so callers can walk them without holding the
		/// cache lock.
		/// </summary>
		private IList<CachedDate> GetElementsFrom(DateTime dateTime)
		{
			List<CachedDate> resul = new List<CachedDate>();
			lock (CacheOfDays)
			{
				resul.AddRange(CacheOfDays.Where(item => item.Key >= dateTime).Select(item => item.Value));
			}
			return resul;
		}

		/// <summary>
		/// Returns the first cached day of the bar that contains start, or start itself when none
		/// is found. If the bar's first day is not cached, only the day after it can be reached,
		/// since GetNextDay moves onto cached days only.
		/// </summary>
		private DateTime FirstDayInPeriod(DateTime start, int frame)
		{
			DateTime startbartime = Aggregator.GetBarTime(start, frame);
			DateTime time = startbartime;
			CachedDate cached = GetCachedDay(time, true, null);
			while (cached == null)
			{
				if (!GetNextDay(ref time, 1) || Aggregator.GetBarTime(time, frame) != startbartime)
					break;
				cached = GetCachedDay(time, true, null);
			}
			if (cached == null)
				return start;
			return cached.Date;
		}

		/// <summary>
		/// Returns the last cached day, reached by consecutive cached days, that still lies in the
		/// bar of last, starting from that bar's first cached day.
		/// </summary>
		private DateTime LastDayInPeriod(DateTime last, int frame)
		{
			DateTime lastbartime = Aggregator.GetBarTime(last, frame);
			DateTime time = FirstDayInPeriod(last, frame);
			DateTime to = time;
			CachedDate cached = GetCachedDay(time, true, null);
			DateTime firstcached = to;
			while (cached != null)
			{
				firstcached = cached.Date;
				if (!GetNextDay(ref time, 1) || Aggregator.GetBarTime(time, frame) != lastbartime)
					break;
				cached = GetCachedDay(time, true, null);
			}
			return firstcached;
		}

		/// <summary>
		/// Returns |delta| candles of the given frame from the bar of from, forward for positive
		/// and backward for negative delta, then prepends history candles before them. delta must
		/// not be zero, and DateTime.MaxValue as from needs a non-empty cache. first and last tell
		/// whether the oldest or newest cached day's bar was reached.
		/// </summary>
		public LinkedList<DataPoint> GetDayCandles(DateTime from, int delta, int history, int frame, out int real, ref bool first, ref bool last)
		{
			LinkedList<DataPoint> retVal = new LinkedList<DataPoint>();
			int sign = delta / Math.Abs(delta);
			last = false;
			first = false;
			real = 0;
			if (from == DateTime.MaxValue)
			{
				from = CacheOfDays.Keys[CacheOfDays.Count - 1];
			}
			DateTime from1 = (delta < 0)
				? LastDayInPeriod(from, frame)
				: FirstDayInPeriod(from, frame);
			DateTime day = Aggregator.GetBarTime(from1, frame);
			CachedDate cached = GetCachedDay(from1, true, null);
			// Only forward requests step on to the next cached day when the start day is not
			// cached.
			while (cached == null && delta > 0)
			{
				if (!GetNextDay(ref from1, sign))
					break;
				cached = GetCachedDay(from1, true, null);
			}
			PrepareDayAggregation(cached, frame, Math.Abs(delta), retVal, (TimeDirection)Math.Sign(delta), ref real);
			if (CacheOfDays.Count > 0 && retVal.Count > 0)
			{
				int real1 = 0;
				DateTime from2 = retVal.First.Value.DateTime;
				from2 = from2.Date;
				cached = GetCachedDay(from2.AddDays(-1), true, null);
				PrepareDayAggregation(cached,
										frame,
										Math.Abs(history),
										retVal,
										TimeDirection.Previous,
										ref real1);
				first = (Aggregator.GetBarTime(CacheOfDays.Keys[0].Date, frame) >= retVal.First.Value.DateTime);
				last = (Aggregator.GetBarTime(CacheOfDays.Keys[CacheOfDays.Count - 1].Date, frame) <= retVal.Last.Value.DateTime);
			}
			return retVal;
		}

		/// <summary>
		/// Walks days in direction dir from start, grouping non-empty days by their bar time. A new
		/// candle opens when the bar time changes, and later days of the same bar are merged into
		/// it. The walk stops before opening candle length + 1, or at a day missing from the cache.
		/// Example: length 2, weekly, forward from a Monday: two weeks are merged and the third
		/// Monday breaks. counter gets the number of candles built.
		/// </summary>
		public void PrepareDayAggregation(CachedDate start, int frame, int length, LinkedList<DataPoint> result, TimeDirection dir, ref int counter)
		{
			DataPoint pt = null;
			int n = 0;
			// The enum's numeric value is used as the day step, so TimeDirection values must be +1
			// and -1.
			for (CachedDate cached = start; cached != null && n <= Math.Abs(length); cached = GetCachedDay(cached.Date.AddDays((int)dir), true, null))
			{
				if (cached.Candles.Count > 0)
				{
					DateTime realTime = Aggregator.GetBarTime(cached.Date, frame);
					if (pt == null || pt.DateTime != realTime)
					{
						if (n == Math.Abs(length))
						{
							break;
						}
						pt = DataPoint.Clone(cached.DayCandle);
						pt.DateTime = realTime;
						pt.Identity = DataPoint.SecondsFromDateTime(realTime);
						if (dir == TimeDirection.Next)
						{
							result.AddLast(pt);
						}
						else
						{
							result.AddFirst(pt);
						}
						n++;
					}
					else
					{
						if (dir == TimeDirection.Next)
						{
							result.Last.Value.AddDataPoint(cached.DayCandle, dir);
						}
						else
						{
							result.First.Value.AddDataPoint(cached.DayCandle, dir);
						}
					}
				}
			}
			counter = n;
		}

		/// <summary>
		/// Finds the date of the bar that lies up to |delta| bars from from, counting only cached
		/// days. delta must not be zero. Example, daily with every day filled and delta 3: D+1
		/// makes real 2 and D+2 makes real 3, so D+2 is returned. last becomes -1 at or before the
		/// oldest cached day and 1 at or after the newest, with 1 taking precedence.
		/// </summary>
		public DateTime GetDayCandleShift(DateTime from, int delta, int frame, out int real, ref int last)
		{
			int sign = delta / Math.Abs(delta);
			DateTime day = from.Date;
			DateTime dtStart = from.Date;

			DateTime retVal = day;
			real = 1;
			int mm = day.Month;
			DateTime mm1 = dtStart;
			last = 0;
			// First moves out of the bar containing from, so counting starts in the neighbouring
			// bar.
			switch (frame)
			{
				case 1440:
					dtStart = day.AddDays(sign);
					break;
				case 10080:
					while (DataPoint.GetEndOfTheWeek(dtStart) == DataPoint.GetEndOfTheWeek(day))
					{
						dtStart = dtStart.AddDays(sign);
					}
					break;
				case 43200:
					while (dtStart.Month == day.Month)
					{
						dtStart = dtStart.AddDays(sign);
					}
					break;
			}
			CachedDate cached = GetCachedDay(dtStart, true, null);
			while (cached != null && real < sign * delta)
			{
				switch (frame)
				{
					case 1440:
						if (cached.Candles.Count > 0)
						{
							real++;
						}
						break;
					case 10080:
						if (DataPoint.GetEndOfTheWeek(dtStart) != DataPoint.GetEndOfTheWeek(mm1))
						{
							real++;
							mm1 = dtStart.Date;
						}
						break;
					case 43200:
						if (dtStart.Date.Month != mm)
						{
							real++;
							mm = dtStart.Date.Month;
						}
						break;
				}
				retVal = dtStart;
				dtStart = dtStart.AddDays(sign).Date;
				cached = GetCachedDay(dtStart, true, null);
			}
			switch (frame)
			{
				case 10080:
					retVal = DataPoint.GetStartOfTheWeek(retVal.Date);
					break;
				case 43200:
					retVal = retVal.AddDays(-(retVal.Day - 1));
					break;
				case 1440:
					break;
			}
			if (CacheOfDays.Count > 0)
			{
				if (CacheOfDays.Keys[0].Date >= retVal)
				{
					last = -1;
				}
				if (CacheOfDays.Keys[CacheOfDays.Count - 1].Date <= retVal)
				{
					last = 1;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Получить все существующие времена свечек для конего инетрвала и таймфрейма
		/// </summary>
		/// <param name="From">левая граница интервала</param>
		/// <param name="To">правая граница интервала</param>
		/// <param name="timeframe">таймфрейм</param>
		/// <returns></returns>
		public List<long> GetTimesForInterval(long From, long To, int timeframe)
		{
			List<long> retVal = new List<long>(1000);
			bool done = false;
			try
			{
				if (From != To)
				{
					if (From > To)
					{
						long temp = From;
						From = To;
						To = temp;
					}
					DateTime dt;
					if (From < 0)
					{
						dt = CacheOfDays.Keys[0];
						From = DataPoint.SecondsFromDateTime(dt);
					}
					else
					{
						dt = DataPoint.DateTimeFromSeconds(From);
					}
					if (CacheOfDays.IndexOfKey(dt.Date) > -1)
					{
						CachedDate cached = GetCachedDay(dt, true, null);
						int idx = cached.GetIndexOfTime(From, timeframe);
						if (idx < 0)
						{
							idx = 0;
						}
						BaseFrameTypes frameType = (BaseFrameTypes)timeframe;
						bool bIsGroupedDay = (int)frameType > 1440;
						while (!done)
						{
							int flWork = idx;
							CachedDate fldWorkCached = cached;
							bool bGroupSkip = bIsGroupedDay &&
								ArchiveDataHelper.GetBarTimeBegin(frameType, fldWorkCached.Date) != fldWorkCached.Date;
							if (!bGroupSkip)
							{

								// The day's own lock is held while its keys are read; done is
								// captured so the outer loop sees when To was reached.
								cached.Candles.DoWithLock(delegate
								{
									try
									{
										for (int i = flWork; i < fldWorkCached.Candles.Count; i++)
										{
											long curTime = fldWorkCached.Candles.Keys[i];
											if (curTime >= To)
											{ done = true; break; }
											retVal.Add(curTime);
										}
									}
									catch (Exception e)
									{
										LogFileManager.AddError("DataAggregator.GetTimesForInterval.1 exception", e);
									}
								});
							}
							if (!done) //next day
							{
								if (!GetNextDay(ref dt, 1)) break;
								cached = GetCachedDay(dt, true, null);
								idx = 0;
							}

						}
					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetTimesForInterval exception", e);
			}
			return retVal;
		}

		/// <summary>
		/// Получить все существующие времена свечек для конего инетрвала и таймфрейма и принять
		/// время за начало в группе. В группе запрашиваем одинаковые времена
		/// </summary>
		/// <param name="list">стартовая группа</param>
		/// <param name="From">левая граница интервала</param>
		/// <param name="To">правая граница интервала</param>
		/// <param name="timeframe">таймфрейм</param>
		/// <returns></returns>
		public int GetTimesForInterval(Dictionary<long, long> list, long From, long To, int timeframe)
		{
			bool done = false;
			long btime = -1;
			try
			{
				if (CacheOfDays.Count == 0) return 0;
				if (From != To)
				{
					if (From > To)
					{
						long temp = From;
						From = To;
						To = temp;
					}
					DateTime dt;
					if (From < 0)
					{
						dt = CacheOfDays.Keys[0];
						From = DataPoint.SecondsFromDateTime(dt);
					}
					else
					{
						dt = DataPoint.DateTimeFromSeconds(From);
					}
					if (CacheOfDays.IndexOfKey(dt.Date) > -1)
					{
						CachedDate cached = GetCachedDay(dt, true, null);
						int idx = cached.GetIndexOfTime(From, timeframe);
						if (idx < 0)
						{
							idx = 0;
						}
						while (!done)
						{
							int flWork = idx;
							CachedDate fldWorkCached = cached;
							cached.Candles.DoWithLock(delegate
							{
								try
								{
									for (int i = flWork; i < fldWorkCached.Candles.Count; i++)
									{
										long curTime = fldWorkCached.Candles.Keys[i];
										if (curTime >= To) { done = true; break; }
										long bt = DataPoint.GetBarTime(curTime, timeframe);
										if (btime != bt)
										{
											btime = bt;
											if (!list.ContainsKey(btime))
												list.Add(btime, btime);
										}
									}
								}
								catch (Exception e)
								{
									LogFileManager.AddError("DataAggregator.GetTimesForInterval.1 exception", e);
								}
							});
							if (!done) //next day
							{
								if (!GetNextDay(ref dt, 1)) break;
								cached = GetCachedDay(dt, true, null);
								idx = 0;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("DataAggregator.GetTimesForInterval.2", e);
			}
			return list.Count;
		}

		/// <summary>
		/// Получает точки для сохранения в БД или сообщает, что их нет.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="MarkAsSaved"></param>
		/// <returns>true, если выполнено сохранение в БД</returns>
		public bool TryGetData4Saving(List<DataForSave> result, bool MarkAsSaved)
		{
			try
			{
				if (FirstUnsavedPoint <= -1)
					return false;
				DateTime FromTime = DataPoint.DateTimeFromSeconds(FirstUnsavedPoint);
				IList<CachedDate> cachedItems = GetElementsFrom(FromTime.Date);
				foreach (CachedDate cached in cachedItems)
				{
					SortedListSafe<long, DataPoint> pts = cached.Candles;
					if (pts.Count == 0)
						continue;
					DataForSave dfs = new DataForSave
					{
						IdFi = iID,
						Period = Timeframe,
						PointType = ItemClass,
						List = pts.ToDictionary(p => p.Key, p => p.Value),
						Begin = pts.Keys.First(),
						End = pts.Keys.Last()
					};
					result.Add(dfs);
				}
				if (MarkAsSaved && result.Any())
				{
					FirstUnsavedPoint = result.Max(x => x.End);
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("AggregatedItem.GetData4Saving exception", e);
				return false;
			}
			return true;
		}
		
		public DataPoint LastCandle
		{
			get
			{
				return this.GetLastCandle();
			}
		}

		/// <summary>
		/// Reads the last candle of the newest cached day without loading it. If that day is empty
		/// the result is null, even when earlier days hold candles.
		/// </summary>
		private DataPoint GetLastCandle()
		{
			DataPoint retVal = null;
			LockCache("GetLastCandle");
			try
			{
				if (CacheOfDays.Count > 0)
				{
					CachedDate cached = CacheOfDays.Values[CacheOfDays.Count - 1];
					if (cached != null && cached.Candles.Count > 0)
					{
						retVal = cached.Candles.Values[cached.Candles.Count - 1];
					}
				}
			}
			finally
			{
				UnlockCache("GetLastCandle");
			}
			return retVal;
		}

		#region - facilities of the FillList() with its overloads -

		/// <summary>
		/// The range check runs first, so LoadIt is only called for days inside [from, to].
		/// </summary>
		protected bool IfDay2Fill(CachedDate date, DateTime from, DateTime to, List<DateTime> dates)
		{
			return date.Date <= to.Date && date.Date >= from.Date && date.LoadIt(!date.IsLoaded, dates);
		}

		/// <summary>
		/// The upper bound is checked on controlDay, the bar start of the day. A later day still
		/// qualifies when its bar starts on or before to. Example: monthly, 20 Mar has bar 1 Mar
		/// and passes for to = 5 Mar.
		/// </summary>
		protected bool IfDay2Fill(CachedDate date, DateTime from, DateTime to, List<DateTime> dates, DateTime controlDay)
		{
			return controlDay <= to.Date && date.Date >= from.Date && date.LoadIt(!date.IsLoaded, dates);
		}
		/// <summary>
		/// Fills a given list 'list' with data points from cache. Returns first and last day numbers where the most of data points were taken (with flag 'count' also)
		/// </summary>
		/// <param name="initiator"></param>
		/// <param name="list"></param>
		/// <param name="period"></param>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <param name="count"></param>
		/// <param name="dir"></param>
		/// <param name="dates"></param>
		/// <param name="checkTime"></param>
		public void FillList(IControlForArchiveRequest initiator, ICollection list, int period, DateTime from,
			DateTime to, int count, TimeDirection dir, List<DateTime> dates, bool checkTime)
		{
			DateTime fdate = DateTime.MinValue, ldate = DateTime.MaxValue;
			if (CacheOfDays.Count == 0)
			{
				return;
			}

			LockCache("FillList");
			try
			{
				// A negative count makes this capacity throw, which the catch below turns into an
				// empty fill.
				var temp = new List<DataPoint>(Math.Min(count, 1000));

				// Records in dates the requested days lying outside the cached range before the
				// cached days are read.
				CheckForMissingDaysInTheCache(from, to, dates);
				for (int i = 0; i < CacheOfDays.Count; i++)
				{
					CachedDate cachedDate = CacheOfDays.Values[i];
					DateTime fc = CacheOfDays.Keys[i];
					DateTime cachedDay = DataPoint.GetBarTime(fc.Date, period);
					if (checkTime && cachedDay.Date > to.Date)
					{
						break;
					}
					if (period <= 720)
					{
						if (IfDay2Fill(cachedDate, from, to, dates))
						{
							DataPoint[] values = null;
							// Filtering by bar time is applied only to days at or after to's date
							// or before the initiator's Min; days in between are taken whole.
							var check = checkTime && (fc >= to.Date || fc < initiator.Min);
							// The copy is retried until it completes, because enumeration throws
							// InvalidOperationException when the candle list changes meanwhile.
							while (true)
							{
								try
								{
									cachedDate.Candles.DoWithLock(
										() => { 
											values = check ? 
												cachedDate.Candles.Values.Where(x => { 
													var dt = DataPoint.GetBarTime(x.DateTime, period); 
													return dt <= to && dt >= initiator.Min; 
												}).ToArray() : cachedDate.Candles.Values.ToArray(); 
										});
									break;
								}
								catch (InvalidOperationException)
								{
									//do nothing
								}
							}
							temp.AddRange(values);
						}
					}
					else
					{
						if (IfDay2Fill(cachedDate, from, to, dates, cachedDay))
						{
							if (!checkTime || (cachedDay <= to.Date &&
											   cachedDay >= initiator.Min))
							{
								temp.Add(cachedDate.DayCandle);
							}
						}
					}
				}
				DateTime fdate1 = DateTime.MaxValue, ldate1 = DateTime.MinValue;
				// The accumulator returns the first and last day it actually used. Without a
				// result, fdate and ldate stay at their widest and every recorded day is passed
				// on.
				if (AggregationHelpers.Accumulate(list, temp, period, dir, count, ref fdate1, ref ldate1))
				{
					fdate = fdate1;
					ldate = ldate1;
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("FillList", e);
			}
			UnlockCache("FillList");
			// Runs outside the cache lock. initiator must be non-null whenever dates is non-empty.
			if (dates.Count > 0)
			{
				List<DateTime> dates1 = dates.Where(x => x.Date >= fdate && x.Date <= ldate).ToList();
				initiator.ProcessUncheckedDays(iID, dates1);
			}
		}

		/// <summary>
		/// Adds each day from from up to the first cached day, inclusive when from falls on
		/// midnight. It also adds days from to's date down to just after the last cached day, but
		/// only when to is before tomorrow local time. Example: cache 5 to 10 Mar, from 2 Mar, to
		/// 13 Mar gives 2, 3, 4, 5, 13, 12 and 11 Mar. The cache must not be empty.
		/// </summary>
		private void CheckForMissingDaysInTheCache(DateTime from, DateTime to, List<DateTime> dates)
		{
			if (from <= DateTime.MinValue)
				return;
			var first = CacheOfDays.Keys.First();
			DateTime dayI;
			for (dayI = from; dayI <= first; dayI = dayI.AddDays(1))
				dates.Add(dayI);
			if (to >= DateTime.Now.Date.AddDays(1))
				return;
			var last = CacheOfDays.Keys.Last();
			for (DateTime dayJ = to.Date; dayJ > last; dayJ = dayJ.AddDays(-1))
				dates.Add(dayJ);
		}

		/// <summary>
		/// Fills a given list 'list' with data points from cache. Returns first and last day numbers where the most of data points were taken (with flag 'count' also)
		/// </summary>
		/// <param name="initiator"></param>
		/// <param name="list"></param>
		/// <param name="period"></param>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <param name="count"></param>
		/// <param name="dir"></param>
		/// <param name="dates"></param>
		/// <param name="condition"></param>
		public void FillList(IControlForArchiveRequest initiator, ICollection list, int period, DateTime from,
				  DateTime to, int count, TimeDirection dir, List<DateTime> dates, Func<DataPoint, DateTime, bool> condition = null)
		{
			var fdate = DateTime.MinValue; 
			var ldate = DateTime.MaxValue;
			LockCache("FillList");
			try
			{
				IEnumerable<DataPoint> values2 = (period <= 720)
							  ? CacheOfDays.Where(x => IfDay2Fill(x.Value, from, to, dates))
								 .SelectMany(o => o.Value.Candles.Values).ToList()
							  : CacheOfDays.Where(x => IfDay2Fill(x.Value, from, to, dates))
								 .Select(x => x.Value.DayCandle).ToList();
				if (condition != null)
				{
					values2 = values2.Where(x => condition(x, to));
				}

				List<DataPoint> values = values2.ToList();
				DateTime fdate1 = DateTime.MaxValue, ldate1 = DateTime.MinValue;
				if (AggregationHelpers.Accumulate(list, values, period, dir, count, ref fdate1, ref ldate1))
				{
					fdate = fdate1;
					ldate = ldate1;
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("FillList", e);
			}
			UnlockCache("FillList");
			if (dates.Count > 0)
			{
				List<DateTime> dates1 = dates.Where(x => x.Date >= fdate && x.Date <= ldate).ToList();
				initiator.ProcessUncheckedDays(iID, dates1);
			}
		}

		/// <summary>
		/// Calls to this method are compiled only when the OURDEBUG symbol is defined; it writes
		/// each element in brackets to a separate log.
		/// </summary>
		[Conditional("OURDEBUG")] // <-enable on your own risk
		private static void DebugLogFillList(ICollection list)
		{
			var sb = new StringBuilder();
			if (list is IEnumerable<DataPoint> lst)
			{
				foreach (object obj in list)
				{
					sb.Append($"[{obj}]");
				}
			}

			if (sb.Length > 0)
			{
				LogFileManager.AddError(sb.ToString(), null, "___________fill_list");
			}
		}

		#endregion

		#region ITickUpdate

		/// <summary>
		/// Under the WaitingList lock the tick is queued while history is awaited and applied to
		/// the cache in either case. HistoryReceived can therefore apply it a second time after
		/// history arrives. Waiters on the WaitingList monitor are woken after every tick.
		/// </summary>
		public IList<DataPoint> AddTickUpdate(ITickUpdate update, DateTime barTime)
		{
			IList<DataPoint> points = null;
			lock (WaitingList)
			{
				try
				{
					if (WaitingForHistory)
						CollectTickUpdates(update);
					LockCache("AddTrade");
					try
					{
						points = AddTrade(barTime, update);
					}
					catch (Exception e)
					{
						LogFileManager.AddError("DataAggregator.AddTrade(AllTradeEntity trade, DateTime barTime).0: ", e);
					}
					UnlockCache("AddTrade");
					//Signal that we've added
					Monitor.PulseAll(WaitingList);
				}
				catch (Exception e)
				{
					LogFileManager.AddError("DataAggregator.AddTrade(AllTradeEntity trade, DateTime barTime): ", e);
				}
			}
			return points;
		}
		#endregion

		#region - other GetTradesForArchive() overload infrastructure -

		public DateTime GetFirstDate()
		{
			// With an empty cache this yields DateTime.MinValue.
			return CacheOfDays.Keys.FirstOrDefault().Date;
		}

		public CachedDate GetLastCachedDay(HashSet<DateTime> times)
		{
			// Index -1 on an empty cache gives null; otherwise the newest day is loaded if needed.
			return this.GetCachedDay(CacheOfDays.Count - 1, times);
		}

		public bool HasDay(DateTime day)
		{
			// Keys are midnights, so a day with a time part never matches here or in IsLoaded and
			// ReadOneCandle.
			return CacheOfDays.ContainsKey(day);
		}

		public override string ToString()
		{
			return $"{iID}.{ItemClass}.{Timeframe} - {Subscribers}";
		}

		public bool IsLoaded(DateTime day)
		{
			return CacheOfDays.TryGetValue(day, out var cache) && cache.IsLoaded;
		}

		/// <summary>
		/// Returns a copy of the day's candles, taken under the day's lock. A missing day is
		/// created, with gap filling, and a cached day that is not loaded is force-loaded. The
		/// result is null when loading fails, or when the day cannot be created because it is the
		/// first representable day.
		/// </summary>
		public ICollection<DataPoint> ReadOneCandle(DateTime day)
		{
			ICollection<DataPoint> result = null;
			try
			{
				if (CacheOfDays.TryGetValue(day, out var cached) && cached.IsLoaded)
				{
					cached.Candles.DoWithLock(() => { result = cached.Candles.Values.ToList(); } );
					return result;
				}
				var dates = new List<DateTime>(1);
				if (cached == null) cached = AddDay2Cache(day);
				if (cached != null && LoadOneDay(cached, true, dates))
				{
					cached.Candles.DoWithLock(() => { result = cached.Candles.Values.ToList(); } );
					return result;
				}
			}
			catch (Exception e)
			{
				LogFileManager.AddError("AggregatedItem.ReadOneCandle", e);
			}
			return result;
		}
		#endregion
	}
}
