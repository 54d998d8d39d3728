/*
 * Keeps per-instrument calendars of trusted days and empty days for chart archives. Each calendar
 * is keyed by candle type, time frame and instrument id, packed into one 64-bit
 * TrustedIntervalKey. Two concurrent dictionaries map a key to a date-indexed
 * SpinDictionaryStorage backed by a SortedList. Every getter creates an empty store on first use,
 * so lookups add keys; only HasTrustedInterval and the StoreTrustedInterval cache check avoid
 * this. ProcessToEmptyIntervals reconciles received ChartData against both maps. Days missing from
 * the data are marked empty, and days present are unmarked and flagged ServerChecked.
 */
using SELRABEX.Common.DataStructures;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
  public class TrustedIntervalsStorage
  {
    /// <summary>
    /// Trusted intervals per key, indexed by day.
    /// </summary>
    private readonly ConcurrentDictionary<TrustedIntervalKey, SpinDictionaryStorage<DateTime, TrustedInterval>> TrustedIntervals;
    /// <summary>
    /// Days known to have no data per key; the bool value is read by IsEmptyDay.
    /// </summary>
    private readonly ConcurrentDictionary<TrustedIntervalKey, SpinDictionaryStorage<DateTime, bool>> EmptyTrustedIntervals;
    public TrustedIntervalsStorage()
    {
      TrustedIntervals = new ConcurrentDictionary<TrustedIntervalKey, SpinDictionaryStorage<DateTime, TrustedInterval>>();
      EmptyTrustedIntervals = new ConcurrentDictionary<TrustedIntervalKey, SpinDictionaryStorage<DateTime, bool>>();
    }

    public void StoreTrustedInterval(CandleType candleType, BaseTimeFrame timeFrame, int idFI, DateTime date, TrustedInterval ti)
    {
      var key = new TrustedIntervalKey(candleType, timeFrame, idFI);
      SpinDictionaryStorage<DateTime, TrustedInterval> store;
      lock (lastDayStoreLock)
      {
        var lastStore = lastDayStore;
        store = lastStore.Value;
        // The store of the last key written is kept so that repeated writes for one instrument skip
        // the dictionary lookup. The pair is read and replaced under a lock so a concurrent replacement of
        // the field cannot mix a key with another key's store.
        if (!lastStore.Key.Equals(key))
          lastDayStore = new KeyValuePair<TrustedIntervalKey, SpinDictionaryStorage<DateTime, TrustedInterval>>(key, store = TrustedIntervals.GetOrAdd(key, _ => new SpinDictionaryStorage<DateTime, TrustedInterval>(new SortedList<DateTime, TrustedInterval>())));
      }
      store[date] = ti;
    }

    public bool HasTrustedInterval(CandleType candleType, BaseTimeFrame timeFrame, int idFI)
    {
      // Only checks whether the key exists. Because the getters below add an empty store for
      // unknown keys, this returns true even for a key that has no intervals.
      return TrustedIntervals.ContainsKey(new TrustedIntervalKey(candleType, timeFrame, idFI));
    }
    public SpinDictionaryStorage<DateTime, TrustedInterval> GetTrustedIntervals(CandleType candleType, BaseTimeFrame timeFrame, int idFI)
    {
      var key = new TrustedIntervalKey(candleType, timeFrame, idFI);
      return TrustedIntervals.GetOrAdd(key, _ => new SpinDictionaryStorage<DateTime, TrustedInterval>(new SortedList<DateTime, TrustedInterval>()));
    }
    /// <summary>
    /// Same as the overload above after converting the integer time frame with ToBaseTimeFrame.
    /// </summary>
    public SpinDictionaryStorage<DateTime, TrustedInterval> GetTrustedIntervals(CandleType candleType, Int32 timeFrame, int idFI)
    {
      var key = new TrustedIntervalKey(candleType, timeFrame.ToBaseTimeFrame(), idFI);
      return TrustedIntervals.GetOrAdd(key, _ => new SpinDictionaryStorage<DateTime, TrustedInterval>(new SortedList<DateTime, TrustedInterval>()));
    }
    public IList<TrustedInterval> GetTrustedIntervalList(CandleType candleType, BaseTimeFrame timeFrame, int idFI)
    {
      var key = new TrustedIntervalKey(candleType, timeFrame, idFI);
      // ToList builds a new list, so later writes to the store do not appear in the returned list.
      return TrustedIntervals.GetOrAdd(key, _ => new SpinDictionaryStorage<DateTime, TrustedInterval>(new SortedList<DateTime, TrustedInterval>())).ToList();
    }
    public TrustedInterval GetOneInterval(CandleType candleType, Int32 timeFrame, int idFI, DateTime day)
    {
      return GetTrustedIntervals(candleType, timeFrame.ToBaseTimeFrame(), idFI)[day];
    }
    KeyValuePair<TrustedIntervalKey, SpinDictionaryStorage<DateTime, TrustedInterval>> lastDayStore;
    private readonly object lastDayStoreLock = new object();

    public void ProcessToEmptyIntervals(ArchiveRequestEx request, ChartData data)
    {
      var iTimeFrame = request.TimeFrame.ToInt();
      var emptyDayStore = GetEmptyInterval(request.CandleType, request.TimeFrame, request.IdFi);
      if (!ChartData.IsNullOrEmpty(data))
      {
        // Picks the last day to scan. Suppose data ends on Mar 10 and MaximumDate is Mar 15: the
        // loop runs to Mar 15 and marks Mar 11–15 empty. If MaximumDate is DateTime.MaxValue, the
        // loop stops at Mar 10. If data runs past MaximumDate, data.LastDay is used.
        var lastDay = data.LastDay > request.MaximumDate ? data.LastDay : (request.MaximumDate < DateTime.MaxValue ? request.MaximumDate : data.LastDay);
        var trustedDayStore = GetTrustedIntervals(request.CandleType, request.TimeFrame, request.IdFi);
        // The loop steps one calendar day at a time, and keys use d.Date, so any time of day on
        // the boundaries is dropped.
        for (var d = data.FirstDay; d <= lastDay; d = d.AddDays(1))
        {
          if (!data.HasDay(d.Date))
            emptyDayStore[d.Date] = true;
          else
          {
            emptyDayStore.Remove(d.Date);
            // The flag is set on the fetched value, which is then written back under the same
            // date.
            var ti = trustedDayStore[d.Date];
            ti.ServerChecked = true;
            trustedDayStore[d.Date] = ti;
          }
        }
      }
    }

    public SpinDictionaryStorage<DateTime, bool> GetEmptyInterval(CandleType candleType, BaseTimeFrame timeFrame, int idFI)
    {
      var key = new TrustedIntervalKey(candleType, timeFrame, idFI);
      return EmptyTrustedIntervals.GetOrAdd(key, _ => new SpinDictionaryStorage<DateTime, bool>(new SortedList<DateTime, bool>()));
    }

    public bool IsEmptyDay(CandleType candleType, Int32 timeFrame, int idFI, DateTime day)
    {
      return GetEmptyInterval(candleType, timeFrame.ToBaseTimeFrame(), idFI)[day];
    }
    public void RemoveFromEmpties(CandleType candleType, Int32 timeFrame, int idFI, DateTime day)
    {
      GetEmptyInterval(candleType, timeFrame.ToBaseTimeFrame(), idFI).Remove(day);
    }

    public void RemoveFromTrusted(CandleType candleType, BaseTimeFrame timeFrame, int idFI, IList<DateTime> trustedToRemove)
    {
      // A null or empty list returns before any store is looked up, so no empty store is created
      // for the key.
      if (trustedToRemove == null || trustedToRemove.Count == 0)
        return;
      GetTrustedIntervals(candleType, timeFrame, idFI).Remove(trustedToRemove);
    }

    public struct TrustedIntervalKey:IEquatable<TrustedIntervalKey>
    {
      private UInt64 m_value;

      public TrustedIntervalKey(CandleType candleType, BaseTimeFrame timeFrame, Int32 idFI)
        : this()
      {
        // Bits 0–31 hold idFI as unsigned, so a negative id keeps its two's-complement bits. Bits
        // 48–55 hold the candle type and bits 56–63 the time frame, with bits 32–47 zero. For
        // example, type 2, frame 3 and id 10 give 0x030200000000000A.
        m_value = ((UInt64)candleType << 48) | ((UInt64)timeFrame << 56) | (UInt32)idFI;
      }
      public TrustedIntervalKey(CandleType candleType, BaseFrameTypes timeFrame, Int32 idFI)
        :this()
      {
        m_value = ((UInt64)candleType << 48) | ((UInt64)timeFrame.ToBaseTimeFrame() << 56) | (UInt32)idFI;
      }

      /// <summary>
      /// A data point occupies the same bits as a candle type, so a data point and a candle type
      /// with the same numeric value produce equal keys.
      /// </summary>
      public TrustedIntervalKey(DataPointsEnum dataPoint, BaseTimeFrame timeFrame, Int32 idFI)
        : this()
      {
        m_value = ((UInt64)dataPoint << 48) | ((UInt64)timeFrame << 56) | (UInt32)idFI;
      }
      public TrustedIntervalKey(DataPointsEnum dataPoint, BaseFrameTypes timeFrame, Int32 idFI)
        : this()
      {
        m_value = ((UInt64)dataPoint << 48) | ((UInt64)timeFrame.ToBaseTimeFrame() << 56) | (UInt32)idFI;
      }

      public override bool Equals(object obj)
      {
        // The unboxing cast throws InvalidCastException for any other type and
        // NullReferenceException for null.
        return Equals((TrustedIntervalKey)obj);
      }

      public override int GetHashCode()
      {
        // Folds the high and low 32 bits together; for the example key, 0x0000000A ^ 0x03020000
        // gives 0x0302000A.
        return (int)m_value ^ (int)(m_value >> 32);
      }

      public CandleType CandleType
      {
        get
        {
          // Casting through sbyte means a stored byte above 127 reads back as a negative enum
          // value.
          return (CandleType)(sbyte)(m_value >> 48);
        }
      }
      public DataPointsEnum DataPointEnum
      { get { return (DataPointsEnum)(sbyte)(m_value >> 48); } }
      public SELRABEX.Common.DataStructures.BaseTimeFrame TimeFrame
      {
        get
        {
          return (SELRABEX.Common.DataStructures.BaseTimeFrame)(sbyte)(m_value >> 56);
        }
      }
      public SELRABEX.Common.DataStructures.BaseFrameTypes BaseFrame
      { get
        {
          // Maps each listed time frame to a fixed BaseFrameTypes value; any other time frame
          // throws NotImplementedException.
          switch (TimeFrame)
          {
            case SELRABEX.Common.DataStructures.BaseTimeFrame.Undefined:
              return (SELRABEX.Common.DataStructures.BaseFrameTypes)(-1);
            case SELRABEX.Common.DataStructures.BaseTimeFrame.OneMinute:
              return (SELRABEX.Common.DataStructures.BaseFrameTypes)(1);
            case SELRABEX.Common.DataStructures.BaseTimeFrame.OneHour:
              return (SELRABEX.Common.DataStructures.BaseFrameTypes)(60);
            case SELRABEX.Common.DataStructures.BaseTimeFrame.Daily:
              return (SELRABEX.Common.DataStructures.BaseFrameTypes)(-10000);
            case SELRABEX.Common.DataStructures.BaseTimeFrame.Weekly:
              return (SELRABEX.Common.DataStructures.BaseFrameTypes)(-20000);
            case SELRABEX.Common.DataStructures.BaseTimeFrame.Monthly:
              return (SELRABEX.Common.DataStructures.BaseFrameTypes)(-30000);
            default:
              throw new System.NotImplementedException("TimeFrame not supported " + TimeFrame.ToString());
          }
        } 
      }

      /// <summary>
      /// Exposes the packed value, for example to sort or store keys as plain numbers.
      /// </summary>
      public static implicit operator UInt64(TrustedIntervalKey key)
      {
        return key.m_value;
      }

      public bool Equals(TrustedIntervalKey other)
      {
        return m_value == other.m_value;
      }
    }
  }
}
