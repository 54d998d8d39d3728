/*
 * Wraps another provider and shares response tasks between identical requests that have no count
 * or a count of at most 1. Concurrent callers with the same key await a single task. An entry
 * expires at the next boundary of its time frame, capped near the start of tomorrow. Expired,
 * failed or not-OK entries are dropped on their next lookup. A sweep of expired entries runs
 * whenever the cache holds more than 100 entries.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;

namespace Core.Archive
{
  internal class CachingRequestProvider : IArchiveDataProvider
  {
    /// <summary>
    /// Missing Begin, End or Count become default values. The cancellation token is not part of the
    /// key, so callers with different tokens can share one task.
    /// </summary>
    private struct Key
    {
      public int IdFi { get;}

      public TradeFrame TimeFrame { get; }

      public DataPointsEnum PointType { get; }

      public DateTime Begin { get; }

      public DateTime End { get; }

      public int Count { get; }

      public Key(ArchiveDataRequest request)
      {
        IdFi = request.IdFi;
        TimeFrame = request.TimeFrame;
        PointType = request.PointType;
        Begin = request.Begin ?? default;
        End = request.End ?? default;
        Count = request.Count ?? default;
      }
    }

    private class Request
    {
      public Task<ArchiveDataResponse> Response { get; }

      public DateTime Expires { get; }

      public Request(Task<ArchiveDataResponse> response, DateTime expires)
      {
        Response = response;
        Expires = expires;
      }
    }

    private const int _MaxCount = 100;
    private static readonly TimeSpan _TimeExpires = TimeSpan.FromMinutes(30);
    private readonly ConcurrentDictionary<Key, Request> _Cache = new ConcurrentDictionary<Key, Request>();

    public IArchiveDataProvider Provider { get; }

    public DataProviderCapabilities Capabilities => Provider.Capabilities;

    public ICachedDataInformer CachedDataInformer { get; set; }

    public CachingRequestProvider(IArchiveDataProvider provider)
    {
      Provider = provider;
    }

    public async Task<ArchiveDataResponse> GetDataAsync(ArchiveDataRequest request)
    {
      // The sweep removes only expired entries, so the count can stay above the limit and trigger
      // a sweep on every call.
      if (_Cache.Count > _MaxCount)
        Cleanup();

      var key = new Key(request);
      if (request.Count == null || request.Count <= 1)
      {
        if (_Cache.TryGetValue(key, out var existed))
        {
          // A task that is still running counts as a hit. A completed one is kept only if it ran
          // to completion with an OK response; otherwise the entry is removed and a fresh request
          // follows.
          if (existed.Expires < DateTime.UtcNow || (existed.Response.IsCompleted && (existed.Response.Status != TaskStatus.RanToCompletion || !existed.Response.Result.IsOK)))
            _Cache.TryRemove(key, out _);
          else
            return await existed.Response.ConfigureAwait(false);
        }
      }

      // Expiry is the next time-frame boundary after now, in UTC, but no later than the start of
      // tomorrow in local time.
      var expires = DateTime.UtcNow;
      expires = request.TimeFrame.AlignToNext(expires);
      if (expires.Date.ToLocalTime() > DateTime.Today.AddDays(1))
        expires = DateTime.Today.AddDays(1).ToUniversalTime();
      // The underlying request starts here even if another caller has just cached the same key.
      var added = new Request(Provider.GetDataAsync(request), expires);
      // Requests with Count above 1 are never cached. If TryAdd loses a race, the task already
      // stored is awaited and this call's own task is left unawaited.
      if (request.Count > 1 || _Cache.TryAdd(key, added))
        return await added.Response.ConfigureAwait(false);

      added = _Cache[key];
      return await added.Response.ConfigureAwait(false);
    }

    private void Cleanup()
    {
      var now = DateTime.UtcNow;
      foreach (var key in (from p in _Cache
                           where p.Value.Expires < now
                           select p.Key).ToArray())
      {
        // The entry may have been replaced since the snapshot was taken, so a removed entry that
        // is no longer expired is put back.
        if (!_Cache.TryRemove(key, out var removed))
          continue;
        if (removed.Expires > now)
          _Cache.TryAdd(key, removed);
      }
    }
  }
}
