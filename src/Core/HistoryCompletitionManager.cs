/*
 * Runs delayed callbacks in order of due time, measured in milliseconds on a process-wide
 * Stopwatch, on top of QueuedCompletitionManager. Post inserts a HistoryInfo into a sorted set.
 * Delay reports the wait until the earliest entry, and Timeout removes and runs every entry that
 * is due by then. A callback with a non-zero key runs only while that key is registered and
 * receives the registered item.
 */
namespace Core
{
  using SELRABEX.Common.DataStructures;
  using System;
  using System.Diagnostics;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using Core.DataAggregation;

  public sealed class HistoryCompletitionManager : QueuedCompletitionManager
  {
    public struct HistoryInfo
    {
      public long StartTime;
      public long Elapsed;
      KeyValuePair<AggregatorKey, Action<AggregatedItem>> Eval;
      public HistoryInfo(long msec, KeyValuePair<AggregatorKey, Action<AggregatedItem>> eval) : this(TimeStamp, msec, eval) { }
      public HistoryInfo(long ticks, long msec, KeyValuePair<AggregatorKey, Action<AggregatedItem>> eval)
      {
        // Elapsed is the absolute due time and StartTime is the posting time; with TimeStamp 1000
        // and msec 250, Elapsed is 1250 and StartTime is 1000.
        Elapsed = ticks + msec;
        StartTime = Elapsed - msec;
        Eval = eval;
      }
      internal HistoryInfo(HistoryInfo info, long delta)
      {
        StartTime = info.StartTime;
        Eval = info.Eval;
        Elapsed = info.Elapsed + delta;
      }
      public static implicit operator long(HistoryInfo r) { return r.Elapsed; }
      public static implicit operator int(HistoryInfo r) { return (int)r.Elapsed; }
      public static implicit operator KeyValuePair<AggregatorKey, Action<AggregatedItem>>(HistoryInfo r) { return r.Eval; }
      public static HistoryInfo operator +(HistoryInfo pi, long d) { return new HistoryInfo(pi, d); }
    }
    internal class HistoryComparer : IComparer<HistoryInfo>
    {
      public int Compare(HistoryInfo r1, HistoryInfo r2)
      {
        // Yields -1, 0 or 1 from the int-truncated due times; for 5 and 7, r is -2, so w is -1 and
        // h is 0, giving -1, and with the arguments swapped w is 0 and h is 1, giving 1.
        int r = (int)r1 - (int)r2;
        int t = (int)r2 - (int)r1;
        int w = r >> 31;
        int h = (int)((uint)t >> 31);
        return w | h;
      }
    }
    private static HistoryCompletitionManager _instance;
    public static HistoryCompletitionManager Instance { get { return _instance; } }
    static ConcurrentDictionary<AggregatorKey, AggregatedItem> _Historys;
    static Stopwatch _watch;

    static HistoryCompletitionManager()
    {
      _watch = new Stopwatch();
      _watch.Start();
      _Historys = new ConcurrentDictionary<AggregatorKey, AggregatedItem>();
      _instance = new HistoryCompletitionManager();
    }

    HistoryCompletitionManager() : this(8) { }
    public HistoryCompletitionManager(int count) : base(count)
    {
      _HistoryQueue = new SortedSet<HistoryInfo>(new HistoryComparer());
      Start();
    }

    /// <summary>
    /// TryAdd keeps the first item under a key, so a later item with the same class, frame and id
    /// is ignored.
    /// </summary>
    public void RegisterHistory(AggregatedItem pm) { _Historys.TryAdd(new AggregatorKey(pm.ItemClass, (BaseFrameTypes)pm.Timeframe, pm.iID), pm); }
    public void UnRegisterHistory(AggregatedItem pm) { _Historys.TryRemove(new AggregatorKey(pm.ItemClass, (BaseFrameTypes)pm.Timeframe, pm.iID), out pm); }
    public void RegisterHistory(AggregatorKey handle) { _Historys.TryAdd(handle, null); }
    public void UnRegisterHistory(AggregatorKey handle) { AggregatedItem value; _Historys.TryRemove(handle, out value); }

    public IEnumerable<AggregatedItem> AggregatedItems { get { return _Historys.Values; } }

    public static long TimeStamp { get { return _watch.ElapsedMilliseconds; } }

    SortedSet<HistoryInfo> _HistoryQueue;
    public void Post(HistoryInfo p)
    {
      lock (_HistoryQueue)
      {
        // The comparer treats equal due times as duplicates, so the entry is pushed back 1 ms at a
        // time until it is unique; two posts due at 1250 end up at 1250 and 1251.
        while (!_HistoryQueue.Add(p))
          p += 1;
        Post();
      }
    }

    protected override int Delay
    {
      get
      {
        lock (_HistoryQueue)
          if (_HistoryQueue.Count > 0)
          {
            int delay = 1 + (int)Math.Max(0, _HistoryQueue.Min - _watch.ElapsedMilliseconds);
            // Adds 1 ms to the remaining wait and reports 0 in place of any delay under 20 ms.
            return delay < 20 ? 0 : delay;
          }
        return base.Delay;
      }
    }

    protected override void Timeout()
    {
      HistoryInfo info;
      // The time is read once, so entries that fall due while callbacks run wait for a later
      // Timeout.
      long elapsed = _watch.ElapsedMilliseconds;
      while (true)
      {
        lock (_HistoryQueue)
          if (_HistoryQueue.Count > 0 && (info = _HistoryQueue.Min) <= elapsed)
            _HistoryQueue.Remove(info);
          else
            break;
        AggregatedItem pm = null;
        var eval = (KeyValuePair<AggregatorKey, Action<AggregatedItem>>)info;
        // Entries are removed under the lock, but the callback runs outside it. A zero key skips
        // the lookup and passes null, and an unregistered key drops the entry without running it.
        if ((ulong)eval.Key != 0)
        {
          if (!_Historys.TryGetValue(eval.Key, out pm))
            continue;
        }
        eval.Value(pm);
      }
    }
  }
}
