/*
 * Keeps the client-side table of exchange quotes keyed by instrument id, applies updates from the
 * connection manager to it and publishes the results to subscribers. Every read and write of the
 * quote objects and of the set of changed ids goes through _updateLocker. Incoming quotes, the
 * table-load and reconnect handlers, and a background loop all add ids to that set, and a consumer
 * drains it with TryGetChanges. Each incoming update also gets latency figures and a short-lived
 * local price change, which the loop clears about two seconds later. The read helpers hand out
 * copies taken under the lock rather than the live objects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Classes;

namespace Core
{
    public class QuotesManager : ExchangeQuotesManager<ExchangeQuoteClient, PacketItem>
    {
        private static QuotesManager _instance;
        /// <summary>
        /// Created on first access. The constructor subscribes to connection and storage events and
        /// starts the highlight loop, so nothing is received before Instance is first used.
        /// </summary>
        public static QuotesManager Instance => _instance ?? (_instance = new QuotesManager());

        /// <summary>
        /// While this is above zero, the background loop wakes at least every 100 ms and marks each
        /// instrument with a live price change as changed on every pass. At zero it sleeps up to 2
        /// seconds and marks nothing.
        /// </summary>
        public int HighlightReferenceCount;
        public event Action<FinInfoEntity> OnQuotesUpdated;
        public event Action<Index> OnIndex;

        /// <summary>
        /// Monotonic clock used for PriceChangeTime. Highlight expiry compares stamps against its
        /// Elapsed value, not wall-clock time.
        /// </summary>
        public Stopwatch timer = new Stopwatch();
        private readonly int[] _timeDelays = new int[5];        

        private readonly object _updateLocker = new object();
        /// <summary>
        /// Ids changed since the last TryGetChanges. When drained, the set is replaced rather than
        /// cleared, so the caller keeps the old instance.
        /// </summary>
        private HashSet<int> _updatedSecurities = new HashSet<int>();
        private readonly HashSet<int> _emptyChanges = new HashSet<int>();        

        private QuotesManager()
            : base("QuotesInquiry", 0, (m, e, n) => LogFileManager.AddError(m, e, n))
        {
            ConnectionManager.Instance.OnQuote += OnConnectionManagerQuote;

            // The loop reads timer.Elapsed, and the timer is only started on the next line.
            CoreHelper.GetThread(CheckPriceChangeTime, true, "CheckPriceChangeTime").Start();
            timer.Start();

            DataStorageShared.OnTableLoaded += OnDataStorageSharedTableLoaded;
            ConnectionManager.Instance.ConnectionStatusChanged += OnConnectionManagerConnectionStatusChanged;
        }

        /// <summary>
        /// Hands over the whole accumulated set and installs a fresh one under the lock, so an id
        /// added later goes into the new set and is neither lost nor returned twice. When nothing
        /// has changed, the method returns false and the out value is the single shared empty set,
        /// the same instance on every such call.
        /// </summary>
        public bool TryGetChanges(out HashSet<int> changes)
        {
            lock (_updateLocker)
            {
                changes = _emptyChanges;
                if (_updatedSecurities.Count > 0)
                {
                    changes = _updatedSecurities;
                    _updatedSecurities = new HashSet<int>();
                    return true;
                }
            }
            return false;
        }

        public void ForceRepaint(int idFI)
        {
            lock (_updateLocker)
            {
                _updatedSecurities.Add(idFI);
            }
        }

        public void ForceRepaint(IEnumerable<int> list)
        {
            lock (_updateLocker)
            {
                _updatedSecurities.UnionWith(list);
            }
        }

        /// <summary>
        /// The entry is looked up outside the lock, and its IdFI is checked again under the lock
        /// before copying. If it no longer matches, null is returned, just as for an unknown id.
        /// PrevLast and PriceChangeLocal are assigned explicitly after CopyWithMask.
        /// </summary>
        public ExchangeQuoteClient GetSafeCopy(int idFI)
        {
            var result = this[idFI];
            if (result != null)
            {
                lock (_updateLocker)
                {
                    if (result.IdFI == idFI)
                    {
                        var copy = new ExchangeQuoteClient();
                        copy.CopyWithMask(result);
                        copy.PrevLast = result.PrevLast;
                        copy.PriceChangeLocal = result.PriceChangeLocal; 
                        return copy;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 both for an unknown id and for an entry whose IdFI no longer matches, so a
        /// result of 0 cannot be told apart from a missing quote.
        /// </summary>
        public double GetSafeLast(int idFI)
        {
            var result = this[idFI];
            if (result != null)
            {
                lock (_updateLocker)
                {
                    if (result.IdFI == idFI)
                    {
                        return result.Last;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same lookup, re-check and 0 fallback as GetSafeLast, applied to Quote.
        /// </summary>
        public double GetSafeQuote(int idFI)
        {
            var result = this[idFI];
            if (result != null)
            {
                lock (_updateLocker)
                {
                    if (result.IdFI == idFI)
                    {
                        return result.Quote;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The whole input is enumerated under one lock, so all copies reflect the same moment.
        /// Unknown ids are skipped, so the result can be shorter than the input and positions need
        /// not line up.
        /// </summary>
        public IEnumerable<ExchangeQuoteClient> GetSafeCopies(IEnumerable<int> idFIs)
        {
            var result = new List<ExchangeQuoteClient>();
            lock (_updateLocker)
            {
                foreach (var idFI in idFIs)
                {
                    var item = this[idFI];
                    if (item != null)
                    {
                        var copy = new ExchangeQuoteClient();
                        copy.Copy(item);
                        copy.PrevLast = item.PrevLast;
                        copy.PriceChangeLocal = item.PriceChangeLocal;
                        result.Add(copy);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This is an iterator: the lock is taken on the first MoveNext and held until enumeration
        /// finishes or is disposed. The caller's loop body therefore runs while other threads wait
        /// on _updateLocker. An unknown id yields a new quote that carries only IdFI, so the output
        /// matches the input in count and order.
        /// </summary>
        public IEnumerable<ExchangeQuoteClient> GetSafeCopiesWithNull(IEnumerable<int> idFIs)
        {
            lock (_updateLocker)
            {
                foreach (var idFI in idFIs)
                {
                    var item = this[idFI];
                    if (item != null)
                    {
                        var copy = new ExchangeQuoteClient();
                        copy.Copy(item);
                        copy.PrevLast = item.PrevLast;
                        copy.PriceChangeLocal = item.PriceChangeLocal;
                        yield return copy;
                    }
                    else
                    {
                        yield return new ExchangeQuoteClient { IdFI = idFI };
                    }
                }
            }
        }

        /// <summary>
        /// Reads from a copy, so the price comes from one consistent snapshot. Returns 0 when the
        /// id is unknown.
        /// </summary>
        public double GetPrice(int idFI, PriceControlType priceType)
        {
            var quote = GetSafeCopy(idFI);
            if (quote != null)
            {
                return quote.GetPrice(priceType);
            }
            return 0;
        }

        /// <summary>
        /// When the Monitor connection reports OK, resets the serialize mask of every stored quote
        /// to 0.
        /// </summary>
        private void OnConnectionManagerConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            if (type == FrontEndType.Monitor && status == ConnectionStatus.OK)
            {
                lock (_updateLocker)
                {
                    foreach (var item in this)
                    {
                        item.Value.SetSerializeMask(0);
                    }
                }
            }
        }

        /// <summary>
        /// When the FinInfoExt table finishes loading, reapplies its data to every quote already
        /// held, not only to quotes created afterwards.
        /// </summary>
        private void OnDataStorageSharedTableLoaded(EntityType entityType)
        {
            if (entityType == EntityType.FinInfoExt)
            {
                lock (_updateLocker)
                {
                    foreach (var item in this)
                    {
                        FillFinInfoData(item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Both callers hold _updateLocker, so the OnQuotesUpdated handlers raised here run inside
        /// the lock. A quote with Last 0 takes PrevLast from the extension data, and only then is
        /// the event raised. For example, Last 0 and PrevLast 52.3 gives Last 52.3.
        /// </summary>
        private void FillFinInfoData(ExchangeQuoteClient quote)
        {
            var qoutesExt = DataStorageShared.FinInfoExt[quote.IdFI];
            if (qoutesExt != null)
            {
                quote.FillFinInfoExt(qoutesExt);
                if (quote.Last == 0)
                {
                    quote.Last = qoutesExt.PrevLast;
                    OnQuotesUpdated?.Invoke(quote);
                }
            }
        }

        /// <summary>
        /// Runs until the thread is aborted. Any other exception is logged and the loop carries on.
        /// </summary>
        private void CheckPriceChangeTime()
        {
            while (true)
            {
                try
                {
                    var delay = new TimeSpan(0, 0, 0, 0, 100);
                    if (HighlightReferenceCount == 0)
                    {
                        delay = new TimeSpan(0, 0, 2);
                    }

                    // Shifting now back by 2 s makes span the time left in a 2-second window after
                    // each change. Example: a change stamped at 10.0 s and a pass at 11.5 s give
                    // now 9.5 s and span 0.5 s, so the highlight stays and delay drops to at most
                    // 0.5 s. At 12.1 s span is -0.1 s and PriceChangeLocal is reset to 0.
                    var now = timer.Elapsed.Add(new TimeSpan(0, 0, -2));
                    lock (_updateLocker)
                    {
                        foreach (var item in this)
                        {
                            if (item.Value.PriceChangeLocal != 0)
                            {
                                var span = item.Value.PriceChangeTime - now;
                                // The sleep is shortened to the nearest upcoming expiry, so each
                                // reset lands close to its 2-second mark.
                                if (span.Ticks > 0 && delay > span)
                                {
                                    delay = span;
                                }
                                if (span.Ticks < 0)
                                {
                                    item.Value.PriceChangeLocal = 0;
                                }
                                // An entry reset on this same pass is still marked, so the next
                                // repaint drops its highlight.
                                if (HighlightReferenceCount > 0)
                                {
                                    _updatedSecurities.Add(item.Key);
                                }
                            }
                        }
                    }
                    Thread.Sleep(delay);
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("QuotesManager.CheckPriceChangeTime exception", ex, "error");
                }
            }

        }

        /// <summary>
        /// An IdFI of 0 addresses several instruments, and a nonzero IdFI addresses one. All table
        /// changes happen under the lock. The events are raised only after the lock is released,
        /// and only for a nonzero id whose LastUpdateFlag is Updated or New.
        /// </summary>
        private void OnConnectionManagerQuote(FinInfoEntity update, DateTime packetTime)
        {
            FinInfoEntity result = null;
            lock (_updateLocker)
            {
                // Computed before anything changes, so FillFinInfoData below runs only for an id
                // first seen in this update.
                var newValue = update.IdFI != 0 && !ContainsKey(update.IdFI);
                if (update.IdFI == 0)
                {
                    if (update.ContainsData())
                    {
                        // Matching entries are collected first and updated only after enumeration
                        // ends, so Update never runs while the table is being enumerated.
                        var groups = new List<ExchangeQuoteClient>();
                        foreach (var item in this)
                        {
                            if (IdentifiableEntity.GroupCheck(item.Value, update))
                            {
                                groups.Add(item.Value);
                            }
                        }
                        foreach (var item in groups)
                        {
                            // Revision is forced to long.MinValue before each Update. update.IdFI
                            // is swapped to the target and then restored to 0, so one update
                            // object serves every matching entry. result stays null here, so group
                            // updates get no LocalCalcs and raise no event.
                            item.Revision = long.MinValue;
                            var idFI = update.IdFI;
                            update.IdFI = item.IdFI;
                            Update(update);
                            update.IdFI = idFI;
                            _updatedSecurities.Add(item.IdFI);
                        }
                    }
                    else
                    {
                        // An IdFI 0 update without data is applied once with Flags set to Updated,
                        // and every key is marked changed.
                        update.Flags = InitFlagType.Updated;
                        result = Update(update);
                        _updatedSecurities.UnionWith(Keys);
                    }
                }
                else
                {
                    // A nonzero id without data removes that instrument. Nothing is marked changed
                    // and result stays null.
                    if (!update.ContainsData())
                    {
                        ExchangeQuoteClient removedValue;
                        TryRemove(update.IdFI, out removedValue);
                    }
                    else
                    {
                        result = Update(update);
                    }
                }
                
                if (result != null)
                {
                    LocalCalcs(result, packetTime);

                    _updatedSecurities.Add(result.IdFI);

                    if (result is ExchangeQuoteClient)
                    {
                        var dest = (result as ExchangeQuoteClient);
                        // Example: PreviousLast 100.5 and Last 101 give a PriceChangeLocal of 0.5,
                        // stamped with the timer time. A PreviousLast of 0 or an unchanged price
                        // sets nothing.
                        if (dest.PreviousLast != 0 && dest.PreviousLast != dest.Last)
                        {
                            dest.PriceChangeLocal = dest.Last - dest.PreviousLast;
                            dest.PriceChangeTime = timer.Elapsed;
                        }

                        if (newValue)
                        {
                            FillFinInfoData(dest);
                        }
                    }
                }
            }

            if (result != null && result.IdFI != 0 && (result.LastUpdateFlag == InitFlagType.Updated || result.LastUpdateFlag == InitFlagType.New))
            {
                OnQuotesUpdated?.Invoke(result);
                if (OnIndex != null && DataStorageShared.IsIndex(result.IdFI))
                {
                    // Revision is taken from the ticks of LastTime.
                    var index = new Index { IdFI = result.IdFI, Last = result.Last, Time = result.LastTime, Revision = result.LastTime.Ticks };
                    OnIndex(index);
                }
            }
        }

        /// <summary>
        /// Computes three latencies in milliseconds: TimeDif1 from exchange time to BaTime,
        /// TimeDif2 from BaTime to packet time, and TimeDif3 from packet time to server time. Each
        /// is 0 when either of its times has 0 ticks. All three are 0 unless the flag is Updated
        /// and the id is nonzero.
        /// </summary>
        private void LocalCalcs(FinInfoEntity finInfo, DateTime packetTime)
        {
            if (finInfo.LastUpdateFlag == InitFlagType.Updated && finInfo.IdFI != 0)
            {                
                var server = ConnectionManager.Instance.GetServerTime(FrontEndType.Server);
                if (server.Ticks != 0 && packetTime.Ticks != 0)
                {
                    finInfo.TimeDif3 = (server - packetTime).TotalMilliseconds;
                    // A negative gap means the packet looks newer than the server clock. The
                    // figure is clamped to 0 and the server time is shifted by packetTime -
                    // server. Example: server 10.000 s and packet 10.250 s give -250 ms, so 0 is
                    // stored and the correction is +250 ms.
                    if (finInfo.TimeDif3 < 0)
                    {
                        finInfo.TimeDif3 = 0;
                        ConnectionManager.Instance.CorrectServerTime(FrontEndType.Server, packetTime - server);
                    }
                }
                else
                {
                    finInfo.TimeDif3 = 0;
                }

                if (packetTime.Ticks != 0 && finInfo.BaTime.Ticks != 0)
                {
                    finInfo.TimeDif2 = (packetTime - finInfo.BaTime).TotalMilliseconds;
                }
                else
                {
                    finInfo.TimeDif2 = 0;
                }

                if (finInfo.BaTime.Ticks != 0 && finInfo.ExTime.Ticks != 0)
                {
                    // Truncated to int, unlike the other two figures.
                    finInfo.TimeDif1 = (int)(finInfo.BaTime - finInfo.ExTime).TotalMilliseconds;
                }
                else
                {
                    finInfo.TimeDif1 = 0;
                }
            }
            else
            {
                finInfo.TimeDif1 = 0;
                finInfo.TimeDif2 = 0;
                finInfo.TimeDif3 = 0;
            }
        }
    }
}
