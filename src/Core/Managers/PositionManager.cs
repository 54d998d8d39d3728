/*
 * Keeps client trading positions and balances in memory and recalculates them as data arrives. Raw
 * sub-account rows from the connection feed land in SubAccountPositions.
 * RecalcTradePositionsOnClientPositions, UpdateTradePositionPrice and FixPosition turn them into
 * ClientTradePosition objects in Positions, and RecalcBalance rolls these up into per-group,
 * per-sub-account and per-account entries in Balances. A background thread wakes when signalled or
 * after at most five seconds, compares cached instrument prices with live quotes and reprices the
 * affected positions. Changed positions collect in a set that TryGetChanges swaps out, and the
 * same call rebuilds balances for the touched sub-accounts, with Positions.Locker and
 * Balances.Locker guarding the shared sets.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Classes;
using Core.Helpers;

namespace Core.Managers
{
    /// <summary>
    /// Reached only through the static Instance property. Its constructor wires the feed handlers
    /// and starts the recalculation thread, so the first access to the class starts background
    /// work.
    /// </summary>
    public class PositionManager
    {
        /// <summary>
        /// The order of the index lists in each IndexedListManager fixes the numeric slots named by
        /// PositionsIndexNumber, SubAccountPositionsIndexNumber and BalancesIndexNumber. Adding or
        /// reordering an index here requires changing the matching enum.
        /// </summary>
        private PositionManager()
        {
            // Quote streams for four fixed instrument ids are subscribed up front. They are the
            // ids GetCurrencyIdFi returns for Dollar, Euro, GBP and Yen, which FixPosition reads
            // through GetPriceByQuoteOrPrevLast to convert prices between currencies.
            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, 149262);
            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, 149270);
            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, 169939);
            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, 216627);

            // Raw per-sub-account rows from the feed. The unique Position index keys by
            // PositionKey, which compares only IdObject and IdRazdel.
            // RecalcTradePositionsOnClientPositions uses it to find the raw row behind a trade
            // position.
            SubAccountPositions = new IndexedListManager<int, ClientSubAccPositionEntity>(new List<ClientSubAccPositionEntity>(),
                new List<IIndex<ClientSubAccPositionEntity>>
                    {
                        new UniqueIndexedList<int, ClientSubAccPositionEntity>(
                            "Primary key", pos => pos.IdPosition),
                        new IndexedList<int, ClientSubAccPositionEntity>(
                            "IdObject key", pos => pos.IdObject),
                        new IndexedList<int, ClientSubAccPositionEntity>(
                            "IdRazdel key", pos => pos.IdRazdel),
                        new IndexedList<int, ClientSubAccPositionEntity>(
                            "IdSubAccount key", pos => pos.IdSubAccount),
                        new UniqueIndexedList<PositionKey, ClientSubAccPositionEntity>(
                            "Position key", pos => pos),
                    });

            // Computed trade positions. Primary is unique on PositionKey, so two positions with
            // the same object and razdel but different sub-accounts count as the same key.
            Positions = new IndexedListManager<PositionKey, ClientTradePosition>(new List<ClientTradePosition>(),
                new List<IIndex<ClientTradePosition>>
                    {
                        new UniqueIndexedList<PositionKey, ClientTradePosition>(
                            "Primary key", pos => pos),
                        new IndexedList<int, ClientTradePosition>(
                            "IdObject key", pos => pos.IdObject),
                        new IndexedList<int, ClientTradePosition>(
                            "IdSubAccount key", pos => pos.IdSubAccount),
                    });



            // Computed balances. The IdAccount index is filtered to entries with a non-zero
            // IdSubAccount, so the account summaries RecalcBalance writes with IdSubAccount 0 are
            // reachable through Primary and IdSubAccount but not through IdAccount. This keeps
            // RecalcBalance's second pass from reading earlier summaries back in.
            Balances = new IndexedListManager<BalanceKey, ClientSubAccountBalance>(new List<ClientSubAccountBalance>(),
                new List<IIndex<ClientSubAccountBalance>>
                    {
                        new UniqueIndexedList<BalanceKey, ClientSubAccountBalance>(
                            "Primary key", b => b),
                        new IndexedFilteredList<int, ClientSubAccountBalance>(
                            "IdAccount key", b => b.IdAccount, b => b.IdSubAccount != 0),
                        new IndexedList<int, ClientSubAccountBalance>(
                            "IdSubAccount key", b => b.IdSubAccount),
                    });

            // Raw positions and ClientGT rows drive recalculation, and a GFInfo disconnect clears
            // all data.
            ConnectionManager.Instance.OnPositions += OnConnectionManagerPositions;
            ConnectionManager.Instance.OnClientGT += OnConnectionManagerClientGT;
            ConnectionManager.Instance.ConnectionStatusChanged += OnConnectionManagerConnectionStatusChanged;

            // Reference-table loads refresh FinInfoExt rows and attach razdels. Multi-market asset
            // changes can move a position to a different pricing instrument id.
            ADCore.Instance.OnTableLoadedDelayed += OnADCoreTableLoaded;
            MultiMarketAssetsManager.MultiMarketAssetsManager.Instance.AssetsUpdated += OnMultiMarketsAssetsUpdated;

            // Started last, so PositionPriceRecalculationThreadProc finds every collection and
            // handler in place.
            CoreHelper.GetThread(PositionPriceRecalculationThreadProc, true, "PositionPriceRecalculationThread").Start();
        }

        /// <summary>
        /// Created with the type, so the constructor's subscriptions and thread start run on first
        /// access to PositionManager.
        /// </summary>
        public static PositionManager Instance { get; } = new PositionManager();

        public IndexedListManager<int, ClientSubAccPositionEntity> SubAccountPositions;
        public IndexedListManager<PositionKey, ClientTradePosition> Positions { get; set; }
        public IndexedListManager<BalanceKey, ClientSubAccountBalance> Balances;

        /// <summary>
        /// Keys of positions changed since the last TryGetChanges. It is guarded by
        /// Positions.Locker and replaced rather than cleared, so the set handed to a caller stays
        /// unchanged. Because PositionKey equality ignores IdSubAccount, one entry stands for every
        /// position sharing object and razdel.
        /// </summary>
        private HashSet<PositionKey> _updateTradePositions = new HashSet<PositionKey>();
        /// <summary>
        /// Sub-account ids whose balances must be rebuilt on the next TryGetChanges. It is guarded
        /// by Balances.Locker and fed by ClientGT updates and by changed positions.
        /// </summary>
        private HashSet<int> _recalcSubAccBalance = new HashSet<int>();
        /// <summary>
        /// Instrument ids whose quotes are already subscribed, mapped to the FinInfoExt row last
        /// stored for them. A missing key leads callers to subscribe, and OnADCoreTableLoaded
        /// compares stored rows against newer versions.
        /// </summary>
        private readonly ConcurrentDictionaryEx<int, FinInfoExtEntity> _finInfoExt = new ConcurrentDictionaryEx<int, FinInfoExtEntity>();
        /// <summary>
        /// Last price applied per instrument id. The recalculation thread compares live quotes
        /// against it to decide which positions to reprice.
        /// </summary>
        private readonly ConcurrentDictionaryEx<int, double> _finInfoPrice = new ConcurrentDictionaryEx<int, double>();

        /// <summary>
        /// Shared empty results that TryGetChanges returns when nothing changed. The method tests
        /// updatedPositions by reference against this instance to decide whether to feed
        /// sub-account ids into the balance rebuild.
        /// </summary>
        private readonly IEnumerable<PositionKey> _emptyPositionChanges = new List<PositionKey>(0);
        private readonly IEnumerable<BalanceKey> _emptyBalanceChanges = new List<BalanceKey>(0);
        /// <summary>
        /// An AutoResetEvent, so several Set calls made before the thread waits collapse into one
        /// wake-up.
        /// </summary>
        private readonly AutoResetEvent _PositionPriceRecalculationEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set to true once the required GFInfo tables report loaded, and reset by Clear.
        /// </summary>
        private bool _InitFinished;

        /// <summary>
        /// Raised from TryGetChanges while Balances.Locker is held, with sub-account balances whose
        /// group is not 0.
        /// </summary>
        public event Action<IEnumerable<ClientSubAccountBalance>> BalanceChanged;
        /// <summary>
        /// Raised synchronously from AddToUpdates, usually while the caller still holds
        /// Positions.Locker, so handlers run under that lock.
        /// </summary>
        public event Action<ClientTradePosition> PositionChanged;
        /// <summary>
        /// Raised by Clear after the three collections are emptied.
        /// </summary>
        public event EventHandler OnPositionCleared;

        /// <summary>
        /// Apply all active orders to positions
        /// </summary>
        public void ApplyAllOrders()
        {
            // The whole pass runs under Positions.Locker, so the recomputed order totals and the
            // index updates appear together.
            lock (Positions.Locker)
            {
                var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);

                foreach (var posKey in OrdersManager.Instance.PositionKeys)
                {
                    // The first active order is enough to locate or create the position for this
                    // key. The full order list is fetched again for the totals.
                    var order = OrdersManager.Instance.GetPositionActiveOrders(posKey).FirstOrDefault();
                    if (order != null)
                    {
                        // A position not yet stored comes back as a new object, and the ApplyValue
                        // below adds it to Positions.
                        var tradepos = GetClientTradePosition(order);
                        // Changes follow remove, mutate, apply, so indexes keyed on the position's
                        // fields are rebuilt from the new values.
                        helper.RemoveValue(tradepos);
                        ApplyOrders(tradepos, OrdersManager.Instance.GetPositionActiveOrders(posKey));
                        helper.ApplyValue(tradepos);
                        AddToUpdates(tradepos);
                    }
                }
            }
        }

        /// <summary>
        /// Apply order to the corresponding position
        /// </summary>
        /// <param name="orderEntity">Order, that should be applied</param>
        public void ApplyOrder(OrderEntity orderEntity)
        {
            lock (Positions.Locker)
            {
                var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);
                // The order's razdel is resolved through GetSubAccountRazdelWithEfrCheck, so the
                // position's key can differ from the order's own IdRazdel.
                var tradepos = GetClientTradePosition(orderEntity);
                helper.RemoveValue(tradepos);

                ApplyOrders(tradepos, OrdersManager.Instance.GetPositionActiveOrders(tradepos));

                helper.ApplyValue(tradepos);
                AddToUpdates(tradepos);
            }
        }

        /// <summary>
        /// Clears all collections, depends on PositionManager
        /// </summary>
        public void Clear()
        {
            // Locks are taken SubAccountPositions first, then Positions. Balances is emptied under
            // the Positions lock.
            lock (SubAccountPositions.Locker)
            {
                SubAccountPositions.Values.Clear();
                lock (Positions.Locker)
                {
                    Positions.Values.Clear();
                    Balances.Values.Clear();
                }
            }
            // The event and the init reset come after the locks are released. With _InitFinished
            // false, the next IsInitFinished call queries GFInfo again. Until that succeeds, the
            // recalculation thread skips its work and re-arms its full pass.
            if (OnPositionCleared != null) OnPositionCleared(this, EventArgs.Empty);
            _InitFinished = false;
        }

        /// <summary>
        /// Get ClientTradePosition for the order from Positions list or create new
        /// </summary>
        public ClientTradePosition GetClientTradePosition(OrderEntity order)
        {
            // Looks up by the order's implicit PositionKey, which resolves the razdel again and
            // reads its IdRazdel, so the order needs a resolvable razdel. A position missing from
            // Positions is returned as a new, unstored object, and callers add it through an
            // IndexedUpdateHelper.
            var razdel = order.IdRazdel.GetSubAccountRazdelWithEfrCheck();
            var pos = Positions.Primary[order];
            if (pos == null)
            {
                pos = new ClientTradePosition(order, razdel);
            }

            return pos;
        }

        /// <summary>
        /// Passed to PositionUpdateInfo.GetPosition, so the argument order object, sub-account,
        /// account, razdel must match that call. When the razdel cannot be resolved, no lookup is
        /// made and a fresh position is built each time.
        /// </summary>
        public ClientTradePosition GetClientTradePosition(int idObject, int idSubAccount, int idAccount, int idRazdel)
        {
            var razdel = idRazdel.GetSubAccountRazdelWithEfrCheck();
            ClientTradePosition pos = null;
            // The key uses the resolved razdel's IdRazdel, not the idRazdel argument.
            if (razdel != null)
                pos = Positions.Primary[new PositionKey(idObject, razdel.IdRazdel)];

            if (pos == null)
            {
                pos = new ClientTradePosition(idObject, idSubAccount, idAccount, idRazdel, razdel);
            }

            return pos;
        }

        /// <summary>
        /// Return list of changes of positions and balances since it was last called
        /// </summary>
        public bool TryGetChanges(out IEnumerable<PositionKey> updatedPositions, out IEnumerable<BalanceKey> updatedBalances)
        {
            // Works in two stages under separate locks. First the position change set is swapped
            // out under Positions.Locker, then balances are rebuilt under Balances.Locker. Returns
            // true when positions or balances changed, and the caller keeps the returned sets.
            bool result = false;

            lock (Positions.Locker)
            {
                updatedPositions = _emptyPositionChanges;
                if (_updateTradePositions.Count > 0)
                {
                    // The live set is handed out and a fresh one installed, so later AddToUpdates
                    // calls cannot modify what the caller iterates.
                    updatedPositions = _updateTradePositions;
                    _updateTradePositions = new HashSet<PositionKey>();
                    
                    result = true;
                }
            }            

            lock (Balances.Locker)
            {
                // Each changed position marks its sub-account for a balance rebuild. For example,
                // changes in sub-accounts 11 and 12 plus a pending ClientGT update for 13 rebuild
                // balances for 11, 12 and 13 in this call.
                if (!ReferenceEquals(updatedPositions, _emptyPositionChanges))
                    _recalcSubAccBalance.UnionWith(updatedPositions.Select(p => p.IdSubAccount)); 

                updatedBalances = _emptyBalanceChanges;
                if (!_recalcSubAccBalance.IsEmpty())
                {
                    // RecalcBalance takes Positions.Locker while Balances.Locker is held, so on
                    // this path the lock order is Balances, then Positions.
                    updatedBalances = RecalcBalance(_recalcSubAccBalance);
                    // updatedBalances still includes account summaries (IdSubAccount 0) and
                    // group-0 entries, but the event leaves them out.
                    if (BalanceChanged != null)
                        BalanceChanged(updatedBalances.Select(bk => Balances.Primary[bk]).Where(o => o.IdSubAccount > 0 && o.IdBalanceGroup != 0));

                    _recalcSubAccBalance = new HashSet<int>();

                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds balances for the given sub-accounts in two passes. Under Positions.Locker, each
        /// sub-account's positions fold into one balance per group, plus an aggregate in slot 0.
        /// Then, for accounts that got a new aggregate, per-group account summaries with
        /// IdSubAccount 0 are built from the stored balances. Ids of 0 or below are skipped.
        /// Returns the key of each balance written.
        /// </summary>
        public IEnumerable<BalanceKey> RecalcBalance(IEnumerable<int> subAccountIDs)
        {
            var retval = new List<BalanceKey>();
            var accountIDs = new HashSet<int>();
            lock (Positions.Locker)
            {
                foreach (var idSubAccount in subAccountIDs.Where(i => i > 0))
                {
                    // Four slots indexed by IdBalanceGroup. Slot 0 is reused below for the
                    // sub-account aggregate, and a group value outside 0 to 3 would index past the
                    // array.
                    var balances = new ClientSubAccountBalance[4];
                    var subAccIndex = (IIndexedEnumerable<int, ClientTradePosition>)
                        Positions[(int)PositionsIndexNumber.IdSubAccount];
                    // Positions whose SubAccountRazdel is still null are left out.
                    // OnADCoreTableLoaded attaches the razdel later and recalculates them.
                    foreach (var pos in subAccIndex[idSubAccount]
                        .Where(p => p.SubAccountRazdel != null))
                    {
                        // The first position of a group creates the balance. Later ones are merged
                        // into it. For example, three MICEX positions give one MICEX balance built
                        // from one CreateBalance and two Merge calls.
                        int index = (int)pos.IdBalanceGroup;
                        if (balances[index] == null)
                            balances[index] = pos.CreateBalance();
                        else
                            balances[index].Merge(pos);
                    }
                    // One helper per sub-account applies every balance written for it.
                    var helper = new IndexedUpdateHelper<BalanceKey, ClientSubAccountBalance>(Balances, 0);
                    for (int i = 0; i < balances.Length; i++)
                    {
                        if (balances[i] != null)
                        {                            
                            var b = balances[i];

                            // When the ClientGT table has a row for this sub-account and group,
                            // its server-side requirement figures replace values built from
                            // positions.
                            var gtBalance =
                                DataStorageShared.ClientGTSubAccount[
                                    new DataStorageShared.ClientGTKey(b.IdSubAccount, b.IdBalanceGroup)];
                            if (gtBalance != null)
                            {
                                //расчет требований
                                switch (b.IdBalanceGroup)
                                {
                                    case RazdelGroupType.MICEX:
                                    case RazdelGroupType.FORTS:
                                        b.InitialMarginWithOrders = gtBalance.MarginInitial;
                                        b.InitialMargin = gtBalance.MarginInitial;
                                        b.MinimumMargin = gtBalance.MarginRequirement;
                                        b.PortfolioCost = gtBalance.PortfolioCost;
                                        break;
                                    case RazdelGroupType.Bonds:
                                        // For Bonds with a zero server initial margin, the
                                        // requirement is scaled. For example, a MarginRequirement
                                        // of 1000 gives MarginRequirement 800 and InitialMargin
                                        // 1000. Otherwise both are copied as given.
                                        if (gtBalance.MarginInitial.IsZero())
                                        {
                                            b.MarginRequirement = 0.8 * gtBalance.MarginRequirement;
                                            b.InitialMargin = gtBalance.MarginRequirement;
                                        }
                                        else
                                        {
                                            b.MarginRequirement = gtBalance.MarginRequirement;
                                            b.InitialMargin = gtBalance.MarginInitial;
                                        }
                                        break;
                                }
                            }

                            // Bonds balances carry no order-adjusted initial margin, whether or
                            // not server data was found.
                            if (b.IdBalanceGroup == RazdelGroupType.Bonds)
                                b.InitialMarginWithOrders = 0;
                            // Stored under (account, sub-account, group), replacing any earlier
                            // balance with that key.
                            helper.ApplyValueWithReplace(b);
                            retval.Add(b);

                            // A tab-separated dump of the per-group figures, built only when
                            // GetLogStringBuilder returns a builder.
                            var sb = GetLogStringBuilder();
                            if (sb != null)
                            {
                                sb.Append("SubAccountBalance: " +
                                      $"\t{b.IdAccount}" +
                                      $"\t{b.IdSubAccount}" +
                                      $"\t{b.IdSubAccountCode}" +
                                      $"\t{b.Money}" +
                                      $"\t{b.MoneyInitial}" +
                                      $"\t{b.MoneyTrnIn}" +
                                      $"\t{b.MoneyTrnOut}" +
                                      $"\t{b.BalanceInitial}" +
                                      $"\t{b.Balance}" +
                                      $"\t{b.DailyPLForBalance}" +
                                      $"\t{b.NplForBalance}" +
                                      $"\t{b.LongPositionRur}" +
                                      $"\t{b.ShortPositionRur}" +
                                      $"\t{b.PortfolioValue}" +
                                      $"\t{b.InitialMarginCorrected}" +
                                      $"\t{b.MinimumMarginCorrected}" +
                                      $"\t{b.Requirements}" +
                                      $"\t{b.ImmediateRequirements}" +
                                      $"\t{b.PortfolioValueWithOrders}" +
                                      $"\t{b.InitialMarginWithOrders}" +
                                      $"\t{b.NkdForBalance}" +
                                    "");


                                LogFileManager.AddInfo(sb.ToString(), "PositionManager");
                            }

                            // The first stored group balance creates the aggregate, with a
                            // None-group razdel copied from it, and later ones are merged in. For
                            // example, MICEX in slot 1 and FORTS in slot 2 give one
                            // CreateAggregatedBalance and one MergeBalance.
                            var ba = balances[0];
                            if (ba == null)
                            {
                                ba = b.CreateAggregatedBalance();

                                ba.SubAccountRazdel = new SubAccountRazdelEntity()
                                {
                                    IdRazdelGroup = RazdelGroupType.None,
                                    CodeSubAccount = b.CodeSubAccount,
                                    ClientCode = b.SubAccountRazdel.ClientCode,
                                    NameClient = b.SubAccountRazdel.NameClient,
                                };
                                balances[0] = ba;

                                // An account is queued for the summary pass only when its
                                // sub-account aggregate is created here.
                                accountIDs.Add(b.IdAccount);
                            }
                            else
                            {
                                ba.MergeBalance(b);
                            }
                        }
                    }
                    // Slot 0 now holds the aggregate, written under BalanceKey (account,
                    // sub-account, None group).
                    if (balances[0] != null)
                    {
                        helper.ApplyValueWithReplace(balances[0]);
                        retval.Add(balances[0]);
                    }
                }
            }
            // The second pass runs outside Positions.Locker and reads only Balances. The IdAccount
            // index skips IdSubAccount 0, so it yields sub-account group balances and aggregates
            // but no earlier summaries.
            var agBalances = (IIndexedEnumerable<int, ClientSubAccountBalance>)
                Balances[(int)BalancesIndexNumber.IdAccount];
            foreach (var accID in accountIDs)
            {
                // Summaries are rebuilt from all of the account's stored sub-account balances, not
                // just those rebuilt in this call. For example, sub-accounts 11 and 12, each with
                // a MICEX balance, give one account MICEX summary from one CreateAggregatedBalance
                // and one MergeBalance.
                var summaryBalances = new ClientSubAccountBalance[4];
                var helper = new IndexedUpdateHelper<BalanceKey, ClientSubAccountBalance>(Balances, 0);
                // Snapshotted with ToList because the helper writes summaries into Balances inside
                // the loop.
                foreach (var b in agBalances[accID].ToList())
                {
                    int index = (int)b.IdBalanceGroup;
                    var ag = summaryBalances[index];
                    if (ag == null)
                    {
                        ag = b.CreateAggregatedBalance();

                        ag.SubAccountRazdel = new SubAccountRazdelEntity()
                        {
                            IdRazdelGroup = b.IdBalanceGroup,
                            CodeSubAccount = b.IdAccount.ToString(),
                            ClientCode = b.SubAccountRazdel.ClientCode,
                            NameClient = b.SubAccountRazdel.NameClient,
                        };
                        // IdSubAccount 0 marks an account summary and keys it as (account, 0,
                        // group). The razdel's CodeSubAccount shows the account id.
                        ag.IdSubAccount = 0;
                        summaryBalances[index] = ag;

                        // The summary is stored when first created, and later balances of the same
                        // group are merged into this same object.
                        helper.ApplyValueWithReplace(ag);
                        retval.Add(ag);
                    }
                    else
                    {
                        ag.MergeBalance(b);
                    }

                }
            }
            return retval;
        }

        /// <summary>
        /// Regroups per-sub-account balance dictionaries by account or sub-account into a single
        /// None (aggregate) entry per key. SubAccount grouping returns the input unchanged, with
        /// no aggregate added.
        /// </summary>
        public static IDictionary<int, Dictionary<RazdelGroupType, ClientSubAccountBalance>> AggregateBalances(IDictionary<int, Dictionary<RazdelGroupType, ClientSubAccountBalance>> balances, GridGroupType aggregation)
        {
            if (aggregation == GridGroupType.SubAccount) return balances;

            var retval = new Dictionary<int, Dictionary<RazdelGroupType, ClientSubAccountBalance>>();


            // Example with Account grouping: sub-accounts 11 and 12 of account 1, each holding
            // MICEX and FORTS entries, produce {1: {None: one balance from CreateAggregatedBalance
            // plus three MergeBalance calls}}.
            foreach (var e1 in balances)
            {
                foreach (var e2 in e1.Value)
                {
                    var balance = e2.Value;
                    // For any grouping other than Account, rows are keyed by sub-account. Each
                    // outer key then gets only one merged None entry.
                    int idMajorKey = aggregation == GridGroupType.Account ? balance.IdAccount : balance.IdSubAccount;


                    Dictionary<RazdelGroupType, ClientSubAccountBalance> accountBalance;
                    if (!retval.TryGetValue(idMajorKey, out accountBalance))
                    {
                        accountBalance = new Dictionary<RazdelGroupType, ClientSubAccountBalance>();
                        retval.Add(idMajorKey, accountBalance);
                    }
                    ClientSubAccountBalance summaryBalance;
                    // The returned dictionaries contain only the None (aggregate) entry. The
                    // per-group balances are folded into it and not copied.
                    if (!accountBalance.TryGetValue(RazdelGroupType.None, out summaryBalance))
                    {
                        summaryBalance = balance.CreateAggregatedBalance();

                        accountBalance.Add(RazdelGroupType.None, summaryBalance);
                    }
                    else
                    {
                        summaryBalance.MergeBalance(balance);
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Builds per-sub-account, per-group balances straight from Positions without reading or
        /// writing the Balances collection. It can be limited to sub-accounts whose account is in
        /// accountIDs. Any exception is logged and null is returned, so callers must handle a null
        /// result.
        /// </summary>
        public IDictionary<int, Dictionary<RazdelGroupType, ClientSubAccountBalance>> BalanceGrouping(ISet<int> accountIDs = null)
        {
            try
            {
                var balances = new Dictionary<int, Dictionary<RazdelGroupType, ClientSubAccountBalance>>();
                lock (Positions.Locker)
                {
                    // Dictionary capacity hint: the number of RazdelGroupType values.
                    int rCount = Enum.GetValues(typeof(RazdelGroupType)).Length;
                    var subAccIndex = (IIndexedEnumerable<int, ClientTradePosition>)
                        Positions[(int)PositionsIndexNumber.IdSubAccount];

                    // Count() yields sub-account ids paired with their position counts. Only ids
                    // that currently hold positions are kept.
                    foreach (var idSubAccount in subAccIndex.Count().Where(c => c.Value > 0))
                    {
                        if (accountIDs != null)
                        {
                            // The filter checks each sub-account's owning account, resolved
                            // through GetAccountIdBySubAccount.
                            int accIdKey = idSubAccount.Key.GetAccountIdBySubAccount();
                            if (!accountIDs.Contains(accIdKey))
                                continue;
                        }
                        var accountBalance = new Dictionary<RazdelGroupType, ClientSubAccountBalance>(rCount);
                        balances.Add(idSubAccount.Key, accountBalance);
                        // Unlike RecalcBalance, positions without a SubAccountRazdel are included
                        // here. The first position of a group creates the balance and later ones
                        // merge in.
                        foreach (var pos in subAccIndex[idSubAccount.Key])
                        {
                            ClientSubAccountBalance subAccountBalance;
                            if (!accountBalance.TryGetValue(pos.IdBalanceGroup, out subAccountBalance))
                            {
                                subAccountBalance = pos.CreateBalance();
                                accountBalance.Add(pos.IdBalanceGroup, subAccountBalance);
                            }
                            else
                            {
                                subAccountBalance.Merge(pos);
                            }
                        }
                    }
                }
                // Server adjustments run after the lock is released and cover less than in
                // RecalcBalance. MICEX and FORTS take only InitialMarginWithOrders, and Bonds
                // takes only MarginRequirement, without the 0.8 scaling.
                foreach (var account in balances)
                {
                    foreach (var balance in account.Value)
                    {
                        var gtBalance =
                            DataStorageShared.ClientGTSubAccount[
                                new DataStorageShared.ClientGTKey(balance.Value.IdSubAccount, balance.Value.IdBalanceGroup)];
                        if (gtBalance != null)
                        {
                            //расчет требований
                            switch (balance.Value.IdBalanceGroup)
                            {
                                case RazdelGroupType.MICEX:
                                case RazdelGroupType.FORTS:
                                    balance.Value.InitialMarginWithOrders = gtBalance.MarginInitial;
                                    break;
                                case RazdelGroupType.Bonds:
                                    balance.Value.MarginRequirement = gtBalance.MarginRequirement;
                                    break;
                            }
                        }
                        if (balance.Value.IdBalanceGroup == RazdelGroupType.Bonds)
                            balance.Value.InitialMarginWithOrders = 0;
                    }
                }
                return balances;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ProcessBalances exeption", e, "error");
                return null;
            }
        }

        /// <summary>
        /// Returns one unmerged balance per position that has a razdel, so there is an entry per
        /// position, not per group.
        /// </summary>
        public IEnumerable<ClientSubAccountBalance> GetBalances()
        {
            var retval = new List<ClientSubAccountBalance>();
            lock (Positions.Locker)
            {
                foreach (var pos in Positions.Values.Where(p => p.SubAccountRazdel != null))
                {
                    retval.Add(pos.CreateBalance());
                }
            }
            return retval;
        }

        public Dictionary<int, List<ClientSubAccPositionEntity>> GetClientPositions(List<int> listObjects)
        {
            var result = new Dictionary<int, List<ClientSubAccPositionEntity>>();
            return result;
        }

        /// <summary>
        /// Returns positions, using current index
        /// </summary>
        /// <param name="indexName"></param>
        /// <param name="key"></param>
        public IEnumerable<ClientTradePosition> GetPositions(string indexName, int key)
        {
            // indexName is one of the names given in the constructor, such as IdObject key or
            // IdSubAccount key. The index must be keyed by int, so the unique Primary index does
            // not fit this cast. The result is materialised with ToList so it can be enumerated
            // after the lock is released.
            lock (Positions.Locker)
            {
                return ((IIndexedEnumerable<int, ClientTradePosition>)Positions[indexName])[key].Where(pos => pos.SubAccountRazdel != null).ToList();
            }
            
        }

        public IEnumerable<ClientTradePosition> WithdrawablePositions
        {
            get
            {
                lock (Positions.Locker)
                {
                    // Materialised inside the lock, and each read of the property rebuilds the
                    // list.
                    return Positions.Values.Where(p =>
                    {
                        if (p.SubAccountRazdel != null && p.TorgPos != 0)
                        {
                            if (p.SubAccountRazdel.IdRazdelGroup == RazdelGroupType.MICEX ||
                                p.SubAccountRazdel.IdRazdelGroup == RazdelGroupType.FORTS)
                            {
                                // Only positions whose razdel type code starts with one of these
                                // prefixes are withdrawable, and only in the MICEX or FORTS
                                // groups with a non-zero trading position.
                                return p.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN_RUB") ||
                                       p.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN_CUR") ||
                                       p.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN/CETS");
                            }
                        }
                        return false;
                    }).ToList();
                }
            }
        }

        public IEnumerable<ClientTradePosition> TransferPositions
        {
            get
            {
                lock (Positions.Locker)
                {
                    // Uses the same prefixes as WithdrawablePositions, but also accepts Bonds
                    // razdels and includes positions with zero TorgPos.
                    return Positions.Values.Where(p =>
                    {
                        if (p.SubAccountRazdel != null)
                        {
                            if (p.SubAccountRazdel.IdRazdelGroup == RazdelGroupType.MICEX ||
                                p.SubAccountRazdel.IdRazdelGroup == RazdelGroupType.FORTS ||
                                p.SubAccountRazdel.IdRazdelGroup == RazdelGroupType.Bonds)
                            {
                                return p.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN_RUB") ||
                                       p.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN_CUR") ||
                                       p.SubAccountRazdel.CodeRazdelType.StartsWith("TORLAFEN/CETS");
                            }
                        }
                        return false;
                    }).ToList();
                }
            }
        }

        /// <summary>
        /// Returns balances, using current index
        /// </summary>
        /// <param name="indexName"></param>
        /// <param name="key"></param>
        public IEnumerable<ClientSubAccountBalance> GetBalances(string indexName, int key)
        {
            // Balance index names are Primary key, IdAccount key and IdSubAccount key. IdAccount
            // key leaves out account summaries with IdSubAccount 0.
            lock (Balances.Locker)
            {
                return ((IIndexedEnumerable<int, ClientSubAccountBalance>)Balances[indexName])[key].ToList();
            }
        }

        /// <summary>
        /// Returns null at once for a null board. Among the object's positions, it returns the
        /// first in the given sub-account whose razdel RCode matches the board's RCode by ordinal
        /// comparison, or null.
        /// </summary>
        public ClientTradePosition GetPosition(int idSubAccount, int idObject, MarketBoardEntity marketBoard)
        {
            if (marketBoard == null)
                return null;
            lock (Positions.Locker)
            {
                var obj = ((IIndexedEnumerable<int, ClientTradePosition>)
                    Positions[(int)PositionsIndexNumber.IdObject])[idObject].ToList();
                return obj.FirstOrDefault(p => p.IdSubAccount == idSubAccount && p.SubAccountRazdel != null &&
                                               string.CompareOrdinal(p.SubAccountRazdel.RCode, marketBoard.RCode) ==
                                               0);
            }
        }


        public IEnumerable<ClientSubAccPositionEntity> GetSubAccountPositionsByObject(int idObject)
        {
            lock (SubAccountPositions.Locker)
            {
                // Uses PositionsIndexNumber.IdObject, whose value 1 is also the IdObject slot in
                // SubAccountPositions.
                var index = (IIndexedEnumerable<int, ClientSubAccPositionEntity>)
                    SubAccountPositions[(int)PositionsIndexNumber.IdObject];

                return index[idObject].ToList();
            }
        }

        public IEnumerable<ClientSubAccPositionEntity> GetRubPositions()
        {
            var retval = new List<ClientSubAccPositionEntity>();
            lock (SubAccountPositions.Locker)
            {
                var index = (IIndexedEnumerable<int, ClientSubAccPositionEntity>)
                    SubAccountPositions[(int)PositionsIndexNumber.IdObject];

                // Count() enumerates the object ids present in the index. Rows are kept for
                // objects whose SymbolObject equals CurrencyNames.RUB, and unknown objects are
                // skipped.
                foreach (var e in index.Count())
                {
                    var obj = DataStorageShared.GetObjectsByIdObject(e.Key);
                    if (obj != null && obj.SymbolObject == CurrencyNames.RUB)
                    {
                        retval.AddRange(index[e.Key]);
                    }
                }
                return retval;
            }
        }

        public IEnumerable<ClientSubAccPositionEntity> GetCurrencyPositions()
        {
            var retval = new List<ClientSubAccPositionEntity>();
            lock (SubAccountPositions.Locker)
            {
                var index = (IIndexedEnumerable<int, ClientSubAccPositionEntity>)
                    SubAccountPositions[(int)PositionsIndexNumber.IdObject];

                foreach (var e in index.Count())
                {
                    var obj = DataStorageShared.GetObjectsByIdObject(e.Key);
                    if (obj != null)
                    {
                        // Rows are kept when the object's type belongs to the Currency group.
                        // Missing objects or types are skipped.
                        var objType = DataStorageShared.ObjectTypes[obj.IdObjectType];
                        if (objType != null &&
                            objType.IdObjectGroup == ObjectGroup.Currency)
                        {
                            retval.AddRange(index[e.Key]);
                        }
                    }
                }
                return retval;
            }
        }

        public ClientSubAccountBalance GetSubAccountBalance(int idSubAccount, RazdelGroupType razdelType)
        {
            lock (Balances.Locker)
            {
                var index = (IIndexedEnumerable<int, ClientSubAccountBalance>)
                    Balances[(int)BalancesIndexNumber.IdSubAccount];

                // The IdSubAccount index also holds the slot-0 aggregate, and an idSubAccount of 0
                // reaches account summaries. Returns the first entry of the requested group, or
                // null.
                var subAccBalances = index[idSubAccount];

                return subAccBalances.FirstOrDefault(b => b.IdBalanceGroup == razdelType);
            }
        }

        /// <summary>
        /// Recomputes order totals from scratch: the four counters are zeroed, then each active
        /// order adds its Rest to its side's plan and counts once. For example, buys with Rest 10
        /// and 5 and a sell with Rest 3 give PlanLong 15, LongOrders 2, PlanShort 3 and ShortOrders
        /// 1. Inactive orders, and directions other than Buy or Sell, change nothing.
        /// </summary>
        private void ApplyOrders(ClientTradePosition tradePosition, IEnumerable<OrderEntityEx> orders)
        {
            tradePosition.PlanLong = 0;
            tradePosition.PlanShort = 0;
            tradePosition.LongOrders = 0;
            tradePosition.ShortOrders = 0;
            foreach (var order in orders)
            {
                if (order.IsActive())
                {
                    // получить направление
                    var direction = order.BuySell;
                    // если заявка на продажу
                    if (OrderDirection.Sell == direction)
                    {
                        // PlanShort увеличивается на Rest
                        tradePosition.PlanShort += order.Rest;
                        tradePosition.ShortOrders++;
                    }
                    // если заявка на покупку
                    else if (OrderDirection.Buy == direction)
                    {
                        // PlanLong увеличивается на Rest
                        tradePosition.PlanLong += order.Rest;
                        tradePosition.LongOrders++;
                    }
                }
            }
        }

        private int GetIdFiBalance(ClientSubAccPositionEntity pos)
        {
            return GetIdFiBalance(pos.IdObject, pos.IdRazdel, pos.IdFiBalance);
        }

        private int GetIdFiBalance(ClientTradePosition pos)
        {
            return GetIdFiBalance(pos.IdObject, pos.IdRazdel, pos.IdFiBalance);
        }

        /// <summary>
        /// Chooses the instrument id that prices a position. If the object is a multi-market asset
        /// and the razdel's UniversalExchangeCode matches one of its exchanges, the id on that
        /// exchange's LiquidMarketBoard is used. When there is no asset, no matching exchange, or
        /// the lookup yields DefaultIdFi, the stored idFiBalance is returned.
        /// </summary>
        private int GetIdFiBalance(int idObject, int idRazdel, int idFiBalance)
        {
            var asset = MultiMarketAssetsManager.MultiMarketAssetsManager.Instance.GetAssetByIdObject(idObject);
            if (asset == null)
                return idFiBalance;

            var exchangeCode = DataStorageShared.SubAccountRazdels.Primary[idRazdel]?.UniversalExchangeCode;

            var exchange = asset.Exchanges.FirstOrDefault(e => e.IdExchange == exchangeCode);
            if (exchange == null)
                return idFiBalance;

            var idFIPriority = DataStorageShared.GetIdFI(idObject, exchange.LiquidMarketBoard);

            return idFIPriority != DataStorageShared.DefaultIdFi ? idFIPriority : idFiBalance;            
        }

        /// <summary>
        /// Copies the raw sub-account row into the trade position and derives ruble figures, then
        /// prices it and runs FixPosition. Callers hold Positions.Locker and wrap the call in
        /// remove and apply. When no raw row exists, as after a delete, an empty row is used, so
        /// copied quantities and prices fall back to their defaults.
        /// </summary>
        private void RecalcTradePositionsOnClientPositions(ClientTradePosition pos)
        {
            // Called for its side effect: the first successful init check logs and wakes the
            // recalculation thread.
            IsInitFinished();
            var sb = GetLogStringBuilder();
            sb?.Append("RecalcTradePositionsOnClientPositions" +
                   $"\tIdAccount: {pos.IdAccount}" +
                   $"\tIdSubAccount: {pos.IdSubAccount}" +
                   $"\tIdObject: {pos.IdObject}" +
                   $"\tIdFiBalance: {pos.IdFiBalance}");

            // Looked up through the Position index by PositionKey, so matching uses IdObject and
            // IdRazdel only.
            var clientPos = ((IIndexedSingle<PositionKey, ClientSubAccPositionEntity>)
                SubAccountPositions[(int)SubAccountPositionsIndexNumber.Position])[pos];
            if (clientPos == null)
            {
                clientPos = new ClientSubAccPositionEntity();
            }
            else
            {
                // finInfoExt and the price come from the raw row only when the trade position
                // lacks them. A non-zero IdFiBalance already set by GetIdFiBalance is kept.
                if (pos.finInfoExt == null)
                    pos.finInfoExt = DataStorageShared.FinInfoExt[clientPos.IdFiBalance];
                if (pos.IdFiBalance == 0)
                {
                    pos.IdFiBalance = clientPos.IdFiBalance;

                    // The price comes from the cache first, then the live last quote, then
                    // MathHelper.GetPositionPrice when the quote is 0. The result is cached under
                    // the id even when it is 0.
                    double price;
                    if (!_finInfoPrice.TryGetValue(pos.IdFiBalance, out price))
                    {
                        price = QuotesManager.Instance.GetSafeLast(pos.IdFiBalance);
                    }
                    if (price == 0.0)
                    {
                        price = Core.Helpers.MathHelper.GetPositionPrice(pos, sb);
                    }

                    _finInfoPrice[pos.IdFiBalance] = price;

                    pos.Price = price;
                }                
            }

            pos.PSTNKD = clientPos.PSTNKD;
            
            pos.CurRate = clientPos.CurRate;
            sb?.Append($"\tCurRate: {pos.CurRate}" +
                   $"\tPriceCoef: {pos.PriceCoef}");

            // GetPosition on the raw row supplies the back and trading quantities.
            var tradePos = clientPos.GetPosition(sb);
            pos.BackPos = tradePos.BackPos;
            pos.TorgPos = tradePos.TorgPos;
            pos.UchPos = pos.TorgPos; //позиция на которую считаем требования
            pos.IdObjectOfUchPrice = clientPos.IdObjectOfUchPrice;

            // Both cost fields start out equal here, and FixPosition overwrites them when its
            // lookups succeed. Example: TorgPos 10, UchPrice 50, PriceCoef 1 and CurRate 90 give
            // 45000.
            pos.TorgPosUchCost = pos.TorgPos * clientPos.UchPrice * pos.PriceCoef * pos.CurRate;
            pos.TorgPosUchForBalance = pos.TorgPos * clientPos.UchPrice * pos.PriceCoef * pos.CurRate;
            sb?.Append($"\tIdObjectOfUchPrice: {pos.IdObjectOfUchPrice}" +
                   $"\tUchPrice: {clientPos.UchPrice}" +
                   $"\tTorgPos: {pos.TorgPos}" +
                   $"\tTorgPosUchCost=TorgPos*UchPrice*PriceCoef*CurRate: {pos.TorgPosUchCost}" +
                   $"\tTorgPosUchForBalance=TorgPos*UchPrice*PriceCoef*CurRate: {pos.TorgPosUchForBalance}");

            // The sign of TorgPos splits the position. Zero or above fills the long side and
            // zeroes the short side, and below zero does the reverse. For example, TorgPos -5
            // gives ShortPosition 5, LongPosition 0 and short-side cost prices from the raw row.
            // FixPosition relies on one side being zero when it adds UchPriceLong and
            // UchPriceShort.
            if (pos.TorgPos >= 0)
            {
                pos.LongPosition = pos.TorgPos;
                pos.ShortPosition = 0;
                pos.UchPriceLong = clientPos.UchPrice;
                pos.UchPriceLongRur = clientPos.UchPriceRur;
                pos.UchPriceLongUsd = clientPos.UchPriceUSD;
                pos.UchPriceLongEur = clientPos.UchPriceEUR;
                pos.UchPriceLongGbp = clientPos.UchPriceGBP;
                pos.UchPriceLongChf = clientPos.UchPriceCHF;
                pos.UchPriceShort = 0;
                pos.UchPriceShortRur = 0;
                pos.UchPriceShortUsd = 0;
                pos.UchPriceShortEur = 0;
                pos.UchPriceShortGbp = 0;
                pos.UchPriceShortChf = 0;
            }
            if (pos.TorgPos < 0)
            {
                pos.ShortPosition = -pos.TorgPos;
                pos.LongPosition = 0;
                pos.UchPriceShort = clientPos.UchPrice;
                pos.UchPriceShortRur = clientPos.UchPriceRur;
                pos.UchPriceShortUsd = clientPos.UchPriceUSD;
                pos.UchPriceShortEur = clientPos.UchPriceEUR;
                pos.UchPriceShortGbp = clientPos.UchPriceGBP;
                pos.UchPriceShortChf = clientPos.UchPriceCHF;
                pos.UchPriceLong = 0;
                pos.UchPriceLongRur = 0;
                pos.UchPriceLongUsd = 0;
                pos.UchPriceLongEur = 0;
                pos.UchPriceLongGbp = 0;
                pos.UchPriceLongChf = 0;
            }
            sb?.Append($"\tLongPosition: {pos.LongPosition}" +
                   $"\tUchPriceLong: {pos.UchPriceLong}" +
                   $"\tUchPriceLongRur: {pos.UchPriceLongRur}" +
                   $"\tShortPosition: {pos.ShortPosition}" +
                   $"\tUchPriceShort: {pos.UchPriceShort}" +
                   $"\tUchPriceShortRur: {pos.UchPriceShortRur}");

            pos.MarginDiscountBuyD0 = clientPos.MarginDiscountBuyD0;
            pos.MarginDiscountBuyDX = clientPos.MarginDiscountBuyDX;
            pos.MarginDiscountSellD0 = clientPos.MarginDiscountSellD0;
            pos.MarginDiscountSellDX = clientPos.MarginDiscountSellDX;

            pos.TrnIn = clientPos.TrnIn;
            pos.TrnOut = clientPos.TrnOut;
            
            pos.SubAccNalPos = clientPos.SubAccNalPos;
            pos.VariationMargin = clientPos.VariationMargin;            
            // Keeps only the loss side of variation margin: -120 gives 120, and 50 gives 0.
            pos.VariationMarginNegative = Math.Max(0, -clientPos.VariationMargin);

            sb?.Append($"\tVariationMargin: {pos.VariationMargin}" +
                   $"\tVariationMarginNegative: {pos.VariationMarginNegative}");

            // Example: BackUchPriceRur 100, TrnIn 3 and TrnOut 1 give 200.
            pos.TRNSALDORUR = clientPos.BackUchPriceRur * (clientPos.TrnIn - clientPos.TrnOut);
            sb?.Append($"\tBackUchPriceRur: {clientPos.BackUchPriceRur}" +
                   $"\tTRNSALDORUR=BackUchPriceRur*(TrnIn-TrnOut): {pos.TRNSALDORUR}");

            // These values need the instrument's FinInfoExt. Without it they keep their previous
            // values, and FixPosition also returns early.
            if (pos.finInfoExt != null)
            {
                pos.PrevQuote = Core.Helpers.MathHelper.GetPositionPrevQuote(pos);
                pos.BackQuoteRur = pos.PrevQuote * pos.PriceCoef * pos.CurRate;
                pos.BackPosCost = pos.BackPos * pos.BackQuoteRur;
                pos.BackPosRurForBalance = pos.BackPos * pos.BackQuoteRur;
                pos.NKD = pos.TorgPos * pos.finInfoExt.AccruedInt;
                pos.NkdForBalance = pos.TorgPos * pos.finInfoExt.AccruedInt;
                
                // Example: BackPos 10, TrnIn 2, TrnOut 0, PrevQuote 100, PriceStepCost 1,
                // PriceStep 1, AccruedInt 0, BuyVal 0 and SellVal 0 give 12 * 100 = 1200.
                pos.CAP4LASTPL = Math.Abs(clientPos.BackPos + clientPos.TrnIn - clientPos.TrnOut) * 
                    (pos.finInfoExt.PrevQuote * pos.finInfoExt.PriceStepCost /
                     pos.finInfoExt.PriceStep + pos.finInfoExt.AccruedInt) 
                    + clientPos.BuyVal + clientPos.SellVal;
                sb?.Append($"\tAccruedInt: {pos.finInfoExt.AccruedInt}" +
                       $"\tBuyVal: {clientPos.BuyVal}" +
                       $"\tSellVal: {clientPos.SellVal}" +
                       $"\tCAP4LASTPL=abs(BackPos+TrnIn-TrnOut)*(PrevQuote*PriceCoef+AccruedInt)+BuyVal+SellVal: {pos.CAP4LASTPL}" +
                       $"\tPrevQuote: {pos.PrevQuote}" +
                       $"\tBackQuoteRur=PrevQuote*PriceCoef*CurRate: {pos.BackQuoteRur}" +
                       $"\tBackPosCost=BackPos*BackQuoteRur: {pos.BackPosCost}" +
                       $"\tBackPosRurForBalance=BackPos*BackQuoteRur: {pos.BackPosRurForBalance}" +
                       $"\tNKD=TorgPos*AccruedInt: {pos.NKD}" +
                       $"\tNkdForBalance=TorgPos*AccruedInt: {pos.NkdForBalance}");
            }

            // Session turnover is copied as is. DailyBuySell counts both sides' quantities, so 7
            // bought and 3 sold give 10.
            pos.DailyBuylVolume = clientPos.SessionBuyVal;
            pos.DailySellVolume = clientPos.SessionSellVal;
            pos.DailyBuylQuantity = clientPos.SessionBuyQty;
            pos.DailySellQuantity = clientPos.SessionSellQty;
            pos.DailyBuySell = clientPos.SessionBuyQty + clientPos.SessionSellQty;
            sb?.Append($"\tDailyBuyVolume: {pos.DailyBuylVolume}" +
                   $"\tDailySellVolume: {pos.DailySellVolume}" +
                   $"\tDailyBuyQuantity: {pos.DailyBuylQuantity}" +
                   $"\tDailySellQuantity: {pos.DailySellQuantity}" +
                   $"\tSessionBuyQty: {clientPos.SessionBuyQty}" +
                   $"\tSessionSellQty: {clientPos.SessionSellQty}" +
                   $"\tDailyBuySell=SessionBuyQty+SessionSellQty: {pos.DailyBuySell}");

            // временные поля
            pos.TodayPos = 0;               
            pos.TodayPosLong = 0;           
            pos.TodayPosShort = 0;

            // The cached price is passed with fixPosition false, because FixPosition is called
            // explicitly right after. An IdFI not yet cached is priced and cached here first.
            double cachedPrice;
            if (!_finInfoPrice.TryGetValue(pos.IdFiBalance, out cachedPrice))
            {
                cachedPrice = QuotesManager.Instance.GetSafeLast(pos.IdFiBalance);
                if (cachedPrice == 0.0)
                    cachedPrice = Core.Helpers.MathHelper.GetPositionPrice(pos, sb);
                _finInfoPrice[pos.IdFiBalance] = cachedPrice;
            }
            UpdateTradePositionPrice(pos, cachedPrice, false, sb);
            FixPosition(pos, sb);
            // Marked as changed after FixPosition, so the change set and PositionChanged see the
            // final figures.
            AddToUpdates(pos);
            if (sb != null) LogFileManager.AddInfo(sb.ToString(), "PositionManager");
        }

        /// <summary>
        /// Maps a currency object id to the instrument id whose quotes price that currency. These
        /// are the four ids subscribed in the constructor, and other currencies give 0.
        /// </summary>
        private int GetCurrencyIdFi(int idObjectCurrency)
        {
            switch ((TsObjectCurrency)idObjectCurrency)
            {
                case TsObjectCurrency.Dollar:
                    return 149262;
                case TsObjectCurrency.Euro:
                    return 149270;
                case TsObjectCurrency.GBP:
                    return 169939;
                case TsObjectCurrency.Yen:
                    return 216627;
                default:
                    return 0;
            }
        }

        private double GetPriceByQuoteOrPrevLast(int idObjectCurrency)
        {
            // Ruble, or no currency, converts at 1. Mapped currencies use the live last quote,
            // falling back to FinInfoExt PrevLast when the quote is 0 and a row exists. Unmapped
            // currencies give 0.
            if (idObjectCurrency == (int) TsObjectCurrency.Ruble || idObjectCurrency == 0)
                return 1.0;

            var currencyIdFi = GetCurrencyIdFi(idObjectCurrency);
            if (currencyIdFi != 0)
            {
                var quote = QuotesManager.Instance.GetSafeLast(currencyIdFi);
                FinInfoExtEntity FinInfoExtPrevLast;
                if ((quote == 0.0) && (DataStorageShared.FinInfoExt.TryGetValue(currencyIdFi, out FinInfoExtPrevLast)))
                    return FinInfoExtPrevLast.PrevLast;
                else
                    return quote;
            }
            return 0.0;
        }

        /// <summary>
        /// Returns an empty string when the object id is unknown.
        /// </summary>
        private string GetSymbolObject(int IdObjectCurrency)
        {
            ObjectEntity obj;
            if (!DataStorageShared.Objects.TryGetValue(IdObjectCurrency, out obj))
                return "";
            return obj.SymbolObject;
        }

        /// <summary>
        /// Recomputes a position's costs, P/L and liquid values by instrument group, in the board's
        /// currency and in rubles. It returns early, leaving earlier values, when the object, its
        /// type, finInfoExt or the market board is missing. It reads pos.Price, so it runs after
        /// UpdateTradePositionPrice.
        /// </summary>
        private void FixPosition(ClientTradePosition pos, StringBuilder sb = null)
        {
            ObjectEntity obj;
            if (!DataStorageShared.Objects.TryGetValue(pos.IdObject, out obj))
                return;

            ObjectTypeEntity objType;
            if (!DataStorageShared.ObjectTypes.TryGetValue(obj.IdObjectType, out objType))
                return;

            if (pos.finInfoExt == null)
                return;

            var marketBoardType = pos.finInfoExt.IdBoard;

            MarketBoardEntity marketBoard;
            if (!DataStorageShared.MarketBoards.TryGetValue(marketBoardType, out marketBoard))
                return;

            // Only the board currency rate falls back to 1 when unknown. nominalCurPrice and
            // uchPriceCurPrice can stay 0.
            double marketCurPrice = GetPriceByQuoteOrPrevLast(marketBoard.IdObjectCurrency);
            if (marketCurPrice == 0.0)
                marketCurPrice = 1;

            double nominalCurPrice = GetPriceByQuoteOrPrevLast(obj.IdObjectFaceUnit);
            double uchPriceCurPrice = GetPriceByQuoteOrPrevLast(pos.IdObjectOfUchPrice);
            sb?.Append($"\tIdBoardType: {marketBoard.IdBoardType}" +
                   $"\tIdObjectCurrency: {marketBoard.IdObjectCurrency}" +
                   $"\tIdObjectFaceUnit: {obj.IdObjectFaceUnit}" +
                   $"\tmarketCurPrice: {marketCurPrice}" +
                   $"\tnominalCurPrice: {nominalCurPrice}" +
                   $"\tuchPriceCurPrice: {uchPriceCurPrice}" +
                   $"\tUchPriceLong: {pos.UchPriceLong}" +
                   $"\tUchPriceShort: {pos.UchPriceShort}");

            // A position with no price yet is valued at the previous day's last.
            var price = pos.Price == 0 ? pos.finInfoExt.PrevLast : pos.Price;
            // PrevQuote is refreshed here before BackPosCost uses it.
            pos.PrevQuote = Core.Helpers.MathHelper.GetPositionPrevQuote(pos);

            // The sign split leaves one side at zero, so this sum is the cost price of whichever
            // side is open.
            pos.UchPriceConvertedToLiquidMarketCur = pos.UchPriceLong + pos.UchPriceShort;            
            pos.TorgPosCost = pos.TorgPos * price;
            pos.BackPosCost = pos.BackPos * pos.PrevQuote;

            pos.TorgPosUchCost = pos.TorgPos * pos.UchPrice;
            sb?.Append($"\tcalc.price: {price}" +
                   $"\tPrevQuote=FinInfoExt.PrevLast: {pos.PrevQuote}" +
                   $"\tUchPriceConvertedToLiquidMarketCur=UchPriceLong+UchPriceShort: {pos.UchPriceConvertedToLiquidMarketCur}" +
                   $"\tUchPrice=UchPriceConvertedToLiquidMarketCur: {pos.UchPrice}" +
                   $"\tTorgPosCost=TorgPos*price: {pos.TorgPosCost}" +
                   $"\tBackPosCost=BackPos*PrevQuote: {pos.BackPosCost}" +
                   $"\tTorgPosUchCost=TorgPos*UchPrice: {pos.TorgPosUchCost}");

            ObjectExtEntity finObjectInfoExt;
            if (DataStorageShared.ObjectExtEntities.TryGetValue(pos.IdObject, out finObjectInfoExt))
            {
                pos.NKD = pos.TorgPos * finObjectInfoExt.AccruedIntT0;
                // NKD stays in face-unit terms, while the balance figure is converted with
                // nominalCurPrice. Without an ObjectExt row, both are 0.
                pos.NkdForBalance = pos.TorgPos * finObjectInfoExt.AccruedIntT0 * nominalCurPrice;

                sb?.Append($"\tAccruedIntT0: {finObjectInfoExt.AccruedIntT0}" +
                       $"\tNKD=TorgPos*AccruedIntT0: {pos.NKD}" +
                       $"\tNkdForBalance=TorgPos*AccruedIntT0*nominalCurPrice: {pos.NkdForBalance}");
            }
            else
            {
                pos.NKD = 0;
                pos.NkdForBalance = 0;

                sb?.Append("\tNKD=0: 0" +
                       "\tNkdForBalance=0: 0");
            }

            // Both symbols default to the board currency. The bond and futures branches override
            // them.
            pos.MarketCurSymbol = pos.MarketPriceSymbol = GetSymbolObject(marketBoard.IdObjectCurrency);
            sb?.Append("\tMarketCurSymbol: " + pos.MarketCurSymbol +
                   "\tMarketPriceSymbol: " + pos.MarketPriceSymbol);

            // Bond prices are percentages of Nominal. Example: TorgPos 10, price 98.5 and Nominal
            // 1000 give TorgPosCost 10 * 98.5 * 1000 / 100 = 9850. With UchPrice 97,
            // NPLtoMarketCurPrice is 10 * 1.5 * 1000 / 100 = 150.
            if (objType.IdObjectGroup == ObjectGroup.Bonds)
            {
                // ОблигацииТС
                pos.UchPriceConvertedToLiquidMarketCur = pos.UchPrice;                
                // Стоимость торговой позиции в валюте оценки в торг сессии, PRICE*TORGPOS
                pos.TorgPosCost = pos.TorgPos * price * obj.Nominal / 100;
                pos.BackPosCost = pos.BackPos * pos.finInfoExt.PrevLast * obj.Nominal / 100;
                pos.TorgPosUchCost = pos.TorgPos * pos.UchPrice * obj.Nominal / 100;
                pos.DailyPLtoMarketCurPrice = pos.TorgPosCost - pos.BackPos * (pos.finInfoExt.PrevLast * obj.Nominal / 100) + (pos.DailySellVolume - pos.DailyBuylVolume) / nominalCurPrice - (pos.TrnIn - pos.TrnOut) * price * obj.Nominal / 100;
                pos.NPLtoMarketCurPrice = pos.TorgPos * (price - pos.UchPrice) * obj.Nominal / 100;
                pos.MarketCurSymbol = GetSymbolObject(obj.IdObjectFaceUnit);
                pos.MarketPriceSymbol = "%";
                sb?.Append("\tIdObjectGroup: BONDS" +
                       $"\tNominal: {obj.Nominal}" +
                       $"\tUchPriceConvertedToLiquidMarketCur=pos.UchPrice: {pos.UchPrice}" +
                       $"\tTorgPosCost=TorgPos*price*Nominal/100: {pos.TorgPosCost}" +
                       $"\tBackPosCost=BackPos*PrevLast*Nominal/100: {pos.BackPosCost}" +
                       $"\tTorgPosUchCost=TorgPos*UchPrice*Nominal/100: {pos.TorgPosUchCost}" +
                       $"\tDailyPLtoMarketCurPrice=TorgPosCost-BackPos*PrevLast*Nominal/100+(DailySellVolume-DailyBuyVolume)/nominalCurPrice-(TrnIn-TrnOut)*price*Nominal/100: {pos.DailyPLtoMarketCurPrice}" +
                       $"\tNPLtoMarketCurPrice=TorgPos*(price-UchPrice): {pos.NPLtoMarketCurPrice}" +
                       $"\tMarketCurSymbol: {pos.MarketCurSymbol}" +
                       $"\tMarketPriceSymbol: {pos.MarketPriceSymbol}" +
                       $"\tMarginDiscountBuyD0: {pos.MarginDiscountBuyD0}");

                // && binds tighter than ||, so the value is set for a long position with 0 <
                // MarginDiscountBuyD0 < 1, or for any short position. Otherwise it is 0.
                if (pos.TorgPos > 0 && 0 < pos.MarginDiscountBuyD0 && pos.MarginDiscountBuyD0 < 1 ||
                    pos.TorgPos < 0)
                {
                    pos.LongPositionLiquidRur = pos.TorgPosCost * nominalCurPrice; //при рассчетах лимитов свободных от покупок,продаж
                    sb?.Append($"\tLongPositionLiquidRur=TorgPosCost*nominalCurPrice: {pos.LongPositionLiquidRur}");
                }
                else
                {
                    pos.LongPositionLiquidRur = 0;  //при рассчетах лимитов свободных от покупок,продаж
                    sb?.Append("\tLongPositionLiquidRur=0: 0");
                }
            }
            else if (objType.IdObjectGroup == ObjectGroup.Share ||
                     objType.IdObjectGroup == ObjectGroup.DR ||
                     objType.IdObjectGroup == ObjectGroup.Shares_of_mutual_investing_funds)
            {
                // Picks the raw row's cost price in the board currency. Yen and other currencies
                // fall to 0, which triggers conversion from the general cost price below.
                double quoteCur;
                switch ((TsObjectCurrency)marketBoard.IdObjectCurrency)
                {
                    case TsObjectCurrency.Ruble:
                        quoteCur = pos.UchPriceLongRur + pos.UchPriceShortRur;
                        break;
                    case TsObjectCurrency.Dollar:
                        quoteCur = pos.UchPriceLongUsd + pos.UchPriceShortUsd;
                        break;
                    case TsObjectCurrency.Euro:
                        quoteCur = pos.UchPriceLongEur + pos.UchPriceShortEur;
                        break;
                    case TsObjectCurrency.GBP:
                        quoteCur = pos.UchPriceLongGbp + pos.UchPriceShortGbp;
                        break;
                    default:
                        quoteCur = 0;
                        break;
                }
                sb?.Append($"\tIdObjectCurrency: {(TsObjectCurrency)marketBoard.IdObjectCurrency}" +
                       $"\tUchPriceConvertedToLiquidMarketCur=UchPrice[IdObjectCurrency]: {quoteCur}");
                if (quoteCur == 0.0)
                {
                    // Example: a cost price of 10 in a currency quoted at 90, on a ruble board
                    // where marketCurPrice is 1, gives 900.
                    quoteCur = pos.UchPriceConvertedToLiquidMarketCur * uchPriceCurPrice / marketCurPrice;
                    sb?.Append($"\tUchPriceConvertedToLiquidMarketCur: {pos.UchPriceConvertedToLiquidMarketCur}" +
                           $"\ttUchPriceConvertedToLiquidMarketCur*=uchPriceCurPrice/marketCurPrice: {quoteCur}");
                }
                // Акции
                pos.UchPriceConvertedToLiquidMarketCur = quoteCur;
                pos.TorgPosUchCost = pos.TorgPos * pos.UchPriceConvertedToLiquidMarketCur;
                pos.NPLtoMarketCurPrice = pos.TorgPos * (price - pos.UchPriceConvertedToLiquidMarketCur);
                pos.DailyPLtoMarketCurPrice = pos.TorgPosCost - pos.BackPos * pos.PrevQuote + (pos.DailySellVolume - pos.DailyBuylVolume) / marketCurPrice - (pos.TrnIn - pos.TrnOut) * price;
                sb?.Append($"\tIdObjectGroup: {objType.IdObjectGroup}" +
                       $"\tTorgPosUchCost=TorgPos*UchPriceConvertedToLiquidMarketCur: {pos.TorgPosUchCost}" +
                       $"\tNPLtoMarketCurPrice=TorgPos*(price - UchPriceConvertedToLiquidMarketCur): {pos.NPLtoMarketCurPrice}" +
                       $"\tDailyPLtoMarketCurPrice=TorgPosCost-BackPos*PrevQuote+(DailySellVolume-DailyBuyVolume)/marketCurPrice-(TrnIn-TrnOut)*price: {pos.DailyPLtoMarketCurPrice}");

                // Same rule as for bonds, but converted with marketCurPrice.
                if (
                    (pos.TorgPos > 0 && 0 < pos.MarginDiscountBuyD0 && pos.MarginDiscountBuyD0 < 1) ||
                    pos.TorgPos < 0)
                {
                    pos.LongPositionLiquidRur = pos.TorgPosCost * marketCurPrice; //при рассчетах лимитов свободных от покупок,продаж
                    sb?.Append($"\tLongPositionLiquidRur=TorgPosCost*marketCurPrice: {pos.LongPositionLiquidRur}");
                }
                else
                {
                    pos.LongPositionLiquidRur = 0;   //при рассчетах лимитов свободных от покупок,продаж
                    sb?.Append("\tLongPositionLiquidRur=0: 0");
                }
            }
            else if (objType.IdObjectGroup == ObjectGroup.Futures)
            {
                // Фьючерсы
                pos.UchPriceConvertedToLiquidMarketCur = pos.UchPrice;
                pos.TorgPosUchCost = pos.TorgPos * pos.UchPriceConvertedToLiquidMarketCur;
                // Value of one price unit, set to 1 when pos.PriceStep is 0. Example:
                // pos.PriceStep 10 and PriceStepCost 7 give 0.7, so TorgPos 2 at price 100000
                // costs 200000 * 0.7 = 140000.
                var priceCoef = pos.PriceStep == 0 ? 1 : pos.finInfoExt.PriceStepCost / pos.PriceStep;
                pos.TorgPosCost *= priceCoef;
                // BackPosCost uses FinInfoExt PrevQuote before PrevQuote is recomputed on the next
                // line.
                pos.BackPosCost = pos.BackPos * pos.finInfoExt.PrevQuote;
                pos.PrevQuote = Core.Helpers.MathHelper.GetPositionPrevQuote(pos);

                pos.TorgPosUchCost *= priceCoef;
                pos.DailyPLtoMarketCurPrice = pos.TorgPosCost - pos.BackPos * pos.PrevQuote * priceCoef + (pos.DailySellVolume - pos.DailyBuylVolume);
                pos.NPLtoMarketCurPrice = pos.TorgPos * (price - pos.UchPriceConvertedToLiquidMarketCur) * priceCoef;
                pos.MarketPriceSymbol = "Pt";
                pos.LongPositionLiquidRur = 0;   //при рассчетах лимитов свободных от покупок,продаж
                sb?.Append($"\tIdObjectGroup: FUTURES" +
                       $"\tUchPriceConvertedToLiquidMarketCur=UchPrice: {pos.UchPrice}" +
                       $"\tTorgPosUchCost=TorgPos*UchPriceConvertedToLiquidMarketCur: {pos.TorgPosUchCost}" +
                       $"\tTorgPosCost*=priceCoef: {pos.TorgPosCost}" +
                       $"\tPrevQuote: {pos.PrevQuote}" +
                       $"\tBackPosCost=BackPos*PrevQuote: {pos.BackPosCost}" +
                       $"\tTorgPosUchCost*=priceCoef: {pos.TorgPosUchCost}" +
                       $"\tDailyPLtoMarketCurPrice=TorgPosCost-BackPos*PrevQuote*priceCoef+(DailySellVolume-DailyBuyVolume): {pos.DailyPLtoMarketCurPrice}" +
                       $"\tNPLtoMarketCurPrice=TorgPos*(price-UchPriceConvertedToLiquidMarketCur)*priceCoef: {pos.NPLtoMarketCurPrice}" +
                       $"\tMarketPriceSymbol: {pos.MarketPriceSymbol}" +
                       "\tLongPositionLiquidRur=0: 0");
            }
            else if (objType.IdObjectGroup == ObjectGroup.Currency)
            {
                // Валюта
                pos.UchPriceConvertedToLiquidMarketCur = pos.UchPrice;
                pos.TorgPosUchCost = pos.TorgPos * pos.UchPriceConvertedToLiquidMarketCur;
                sb?.Append($"\tUchPriceConvertedToLiquidMarketCur=UchPrice: {pos.UchPrice}" +
                       $"TorgPosUchCost=TorgPos*UchPriceConvertedToLiquidMarketCur: {pos.TorgPosUchCost}");
                pos.NPLtoMarketCurPrice = pos.TorgPos * (price - pos.UchPriceConvertedToLiquidMarketCur);
                pos.DailyPLtoMarketCurPrice = pos.TorgPosCost - pos.BackPos * pos.PrevQuote + (pos.DailySellVolume - pos.DailyBuylVolume) / marketCurPrice - (pos.TrnIn - pos.TrnOut) * price;
                // The ruble object carries its quantity as its cost and has no P/L.
                if (pos.IdObject == (int)TsObjectCurrency.Ruble)
                {
                    pos.TorgPosUchCost = pos.TorgPos;
                    pos.DailyPLtoMarketCurPrice = 0;
                    pos.NPLtoMarketCurPrice = 0;
                    sb?.Append("\tIdObjectGroup: CURRENCY" +
                           "\tIdObject: RUB" +
                           "\tDailyPLtoMarketCurPrice=0: 0" +
                           "\tNPLtoMarketCurPrice=0: 0");
                }
                else
                {
                    sb?.Append("\tIdObjectGroup: CURRENCY" +
                           $"\tDailyPLtoMarketCurPrice=TorgPosCost-BackPos*PrevQuote+(DailySellVolume-DailyBuyVolume)/marketCurPrice-(TrnIn-TrnOut)*price: {pos.DailyPLtoMarketCurPrice}" +
                           $"\tNPLtoMarketCurPrice=TorgPos*(price-UchPriceConvertedToLiquidMarketCur): {pos.NPLtoMarketCurPrice}");
                }
                // Currency positions count their whole cost as liquid.
                pos.LongPositionLiquidRur = pos.TorgPosCost; //при рассчетах лимитов свободных от покупок,продаж
                sb?.Append($"\tLongPositionLiquidRur=TorgPosCost: {pos.LongPositionLiquidRur}");
            }
            else
            {
                // Другие группы (бумаги, индексы, товары)
                pos.DailyPLtoMarketCurPrice = pos.TorgPosCost - pos.BackPos * pos.PrevQuote + (pos.DailySellVolume - pos.DailyBuylVolume) / marketCurPrice - (pos.TrnIn - pos.TrnOut) * price;
                // For other groups, the cost price is converted from its own currency to the board
                // currency before P/L is taken.
                pos.NPLtoMarketCurPrice = pos.TorgPos * (price - pos.UchPriceConvertedToLiquidMarketCur * uchPriceCurPrice / marketCurPrice);
                sb?.Append($"\tIdObjectGroup: {objType.IdObjectGroup}" +
                       $"\tDailyPLtoMarketCurPrice=TorgPosCost-BackPos*PrevQuote+(DailySellVolume-DailyBuyVolume)/marketCurPrice-(TrnIn-TrnOut)*price: {pos.DailyPLtoMarketCurPrice}" +
                       $"\tNPLtoMarketCurPrice=TorgPos*(price-UchPriceConvertedToLiquidMarketCur*uchPriceCurPrice/marketCurPrice): {pos.NPLtoMarketCurPrice}");
            }

            // Without a cost price, unrealised P/L is set to 0 instead of the full market value
            // the formula would give.
            if (pos.UchPriceConvertedToLiquidMarketCur == 0)
            {
                pos.NPLtoMarketCurPrice = 0;
                sb?.Append("\tNPLtoMarketCurPrice=0: 0");
            }

            // Ruble conversion uses the board currency rate. Bonds are redone right after with the
            // face-unit rate, since their costs are in face-unit currency. Example: a bond
            // TorgPosCost of 9850 with nominalCurPrice 90 gives TorgPosCostRur 886500.
            pos.TorgPosCostRur = pos.TorgPosCost * marketCurPrice;
            pos.BackPosCostRur = pos.BackPosCost * marketCurPrice;
            pos.NplForBalance = pos.NPLtoMarketCurPrice * marketCurPrice;
            pos.DailyPLForBalance = pos.DailyPLtoMarketCurPrice * marketCurPrice;
            pos.TorgPosUchForBalance = pos.TorgPosUchCost * marketCurPrice;
            if (objType.IdObjectGroup == ObjectGroup.Bonds)
            {
                // Облигации
                pos.TorgPosCostRur = pos.TorgPosCost * nominalCurPrice;
                pos.BackPosCostRur = pos.BackPosCost * nominalCurPrice;
                pos.NplForBalance = pos.NPLtoMarketCurPrice * nominalCurPrice;
                pos.DailyPLForBalance = pos.DailyPLtoMarketCurPrice * nominalCurPrice;
                pos.TorgPosUchForBalance = pos.TorgPosUchCost * nominalCurPrice;
                sb?.Append($"\tTorgPosCostRur=TorgPosCost*nominalCurPrice: {pos.TorgPosCostRur}" +
                       $"\tBackPosCostRur=BackPosCost*nominalCurPrice: {pos.BackPosCostRur}" +
                       $"\tNplForBalance=NPLtoMarketCurPrice*nominalCurPrice: {pos.NplForBalance}" +
                       $"\tDailyPLForBalance=DailyPLtoMarketCurPrice*nominalCurPrice:{pos.DailyPLForBalance}" +
                       $"\tTorgPosUchForBalance=TorgPosUchCost*nominalCurPrice:{pos.TorgPosUchForBalance}");
            } else {
                sb?.Append($"\tTorgPosCostRur=TorgPosCost*marketCurPrice: {pos.TorgPosCostRur}" +
                       $"\tBackPosCostRur=BackPosCost*marketCurPrice: {pos.BackPosCostRur}" +
                       $"\tNplForBalance=NPLtoMarketCurPrice*marketCurPrice: {pos.NplForBalance}" +
                       $"\tDailyPLForBalance=DailyPLtoMarketCurPrice*marketCurPrice:{pos.DailyPLForBalance}" +
                       $"\tTorgPosUchForBalance=TorgPosUchCost*marketCurPrice:{pos.TorgPosUchForBalance}");

            }

            // Reset before the conditional blocks below, so a position that no longer qualifies
            // drops its old values.
            pos.LongTorgPosLiquidRur = pos.ShortTorgPosRur = 0;

            if (objType.IdObjectGroup == ObjectGroup.Currency ||         
                objType.IdObjectGroup == ObjectGroup.Bonds    ||         
                objType.IdObjectGroup == ObjectGroup.Share    ||    
                objType.IdObjectGroup == ObjectGroup.DR       ||    
                objType.IdObjectGroup == ObjectGroup.Shares_of_mutual_investing_funds)
            {
                // When the discount is inside (0, 1), NKDRurForPortfolio uses AccruedIntT0 if an
                // ObjectExt row exists, otherwise 0.
                if (pos.MarginDiscountBuyD0 > 0 && pos.MarginDiscountBuyD0 < 1)
                {
                    //расчет НКД доступного на вывод средств
                    pos.NKDRurForPortfolio = pos.TorgPos * (finObjectInfoExt?.AccruedIntT0 ?? 0) * nominalCurPrice;  
                    sb?.Append($"\tNKDRurForPortfolio=TorgPos*AccruedIntT0*nominalCurPrice: {pos.NKDRurForPortfolio}");
                }
                if (pos.IdObject != (int)TsObjectCurrency.Ruble) //кроме рублей
                {
                    // A TorgPos of 0 takes the else branch and sets ShortBalance to zero.
                    if (pos.TorgPos > 0)
                    {
                        pos.LongBalance = pos.TorgPosCostRur;   //для отображения на форме баланса
                        sb?.Append($"\tLongBalance=TorgPosCostRur: {pos.LongBalance}");
                    }
                    else
                    {
                        pos.ShortBalance = -pos.TorgPosCostRur;   //для отображения на форме баланса
                        sb?.Append($"\tShortBalance=-TorgPosCostRur: {pos.ShortBalance}");
                    }
                }
            }

            if (objType.IdObjectGroup == ObjectGroup.Currency) 
            {
                pos.TorgPosCostRurForPortfolio = pos.TorgPosCostRur;  //для дорасчета ДПЛ позиции (с учетом вар.маржи)
                sb?.Append($"\tTorgPosCostRurForPortfolio=TorgPosCostRur: {pos.TorgPosCostRurForPortfolio}");
            }

            //для рсчета портфеля по торговой ликвидности
            if (pos.IdBalanceGroup == RazdelGroupType.MICEX || pos.IdBalanceGroup == RazdelGroupType.FORTS)
            {
                // The long liquid value needs a positive position with a discount strictly between
                // 0 and 1. The short value is the absolute ruble cost of a negative position.
                if (
                    objType.IdObjectGroup == ObjectGroup.Share ||
                    objType.IdObjectGroup == ObjectGroup.Bonds ||
                    objType.IdObjectGroup == ObjectGroup.DR ||
                    objType.IdObjectGroup == ObjectGroup.Shares_of_mutual_investing_funds
                )
                {
                    if (
                        (pos.TorgPos > 0 && pos.MarginDiscountBuyD0 > 0 && pos.MarginDiscountBuyD0 < 1)
                        )
                    {
                        pos.LongTorgPosLiquidRur = pos.TorgPosCostRur; //при рассчетах лимитов свободных от покупок,продаж
                        sb?.Append($"\tLongTorgPosLiquidRur=TorgPosCostRur: {pos.LongTorgPosLiquidRur}");
                    }
                    if (
                        (pos.TorgPos < 0)
                        )
                    {
                        pos.ShortTorgPosRur = Math.Abs(pos.TorgPosCostRur);  //для рсчета управления позицией (в списке сделок)
                        sb?.Append($"\tShortTorgPosRur=abs(TorgPosCostRur): {pos.ShortTorgPosRur}");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when balance math logging is off. Log writes here go through sb?. or a null
        /// check, so disabled logging skips building strings.
        /// </summary>
        private static StringBuilder GetLogStringBuilder()
        {
            if (!AppConfig.Common.BalanceMathLoggerEnabled)
                return null;

            return new StringBuilder();
        }

        #region PRICE RECALCULATION 
        /// <summary>
        /// invokes price recalculation instantly. it's called after sinc/init
        /// </summary>
        private void ForcePositionPriceRecalculation()
        {
            _PositionPriceRecalculationEvent.Set();
        }

        /// <summary>
        /// Loops without end. Each round waits for the event or five seconds, waits for init, runs
        /// one full recalculation of all positions per init, then reprices positions whose
        /// instrument price changed. Exceptions are logged and the loop continues.
        /// </summary>
        private void PositionPriceRecalculationThreadProc()
        {
            bool _positionsUpdated = false;
            while (true)
            {
                bool forcedOperation = _PositionPriceRecalculationEvent.WaitOne(5000);
                try
                {
                    // check initialization state 
                    // if we are forced to recalc quotes prior to finishing the init - just exit. wait time out
                    bool isInitFinished = IsInitFinished();
                    // _positionsUpdated is cleared so the full pass runs again once init
                    // completes.
                    if (!isInitFinished)
                    {
                        _positionsUpdated = false;
                        continue;
                    }

                    // check _finInfoExt dictionary for corresponding quotes
                    if (!_positionsUpdated)
                    {
                        // Full pass: each position gets its pricing id re-resolved, a quote
                        // subscription if the id is new, and a full recalculation. ToList
                        // snapshots Values because positions are removed and re-applied inside the
                        // loop.
                        _positionsUpdated = true;
                        lock (Positions.Locker)
                        {
                            var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);
                            foreach (var position in Positions.Values.ToList())
                            {
                                // The resolved id is written onto the position, so the later price
                                // checks match on it.
                                var idFi = GetIdFiBalance(position);
                                position.IdFiBalance = idFi;

                                if (!_finInfoExt.ContainsKey(idFi))
                                {
                                    _finInfoExt[idFi] = DataStorageShared.FinInfoExt[idFi];
                                    SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, idFi);
                                }
                                helper.RemoveValue(position);                                
                                RecalcTradePositionsOnClientPositions(position);
                                helper.ApplyValueWithReplace(position);
                                AddToUpdates(position);
                            }
                        } 
                    }

                    // choose quotes to update
                    var updateList = new List<KeyValuePair<int, double>>();
                    // iterate saved collection comparing with live quotes
                    foreach (var quote in _finInfoPrice)
                    {
                        var newPrice = QuotesManager.Instance.GetSafeLast(quote.Key);
                        if (newPrice == 0.0)
                        {
                            var finInfo = DataStorageShared.FinInfoExt[quote.Key];
                            newPrice = finInfo?.PrevLast ?? 0.0;
                        }
                        
                        // The new price is the live last quote, else FinInfoExt PrevLast, else 0.
                        // A new price of 0 is still compared and may be queued.
                        if (newPrice != quote.Value)
                        {
                            updateList.Add(new KeyValuePair<int, double>(quote.Key, newPrice));
                        }
                        else
                        {
                            // sometimes it happens, so check some positions
                            var idObjects = DataStorageShared.ObjectsForBalanceIdFI[quote.Key];
                            // Even when the price equals the cached one, a position of a mapped
                            // object can carry a different Price, and the id is queued again. An
                            // id may be queued more than once, but the update loop skips positions
                            // already at the new price.
                            if (idObjects != null)
                            {
                                foreach (var idObject in idObjects)
                                {
                                    var obj = DataStorageShared.GetObjectsByIdObject(idObject);
                                    if (obj != null)
                                    {
                                        lock (Positions.Locker)
                                        {
                                            var idFiPositions = ((IIndexedEnumerable<int, ClientTradePosition>)
                                                Positions[(int)PositionsIndexNumber.IdObject])[obj.IdObject];
                                            foreach (var pos in idFiPositions)
                                            {
                                                if (pos.Price != newPrice)
                                                {
                                                    updateList.Add(new KeyValuePair<int, double>(quote.Key, newPrice));
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // update saved quotes and update positions
                    foreach (var updatePair in updateList)
                    {
                        // The cached price is stored first. Then each matching position is
                        // repriced, and fixPosition true reruns FixPosition.
                        _finInfoPrice[updatePair.Key] = updatePair.Value;
                        var idObjects = DataStorageShared.ObjectsForBalanceIdFI[updatePair.Key];
                        if (idObjects != null)
                        {
                            foreach (var idObject in idObjects)
                            {
                                var obj = DataStorageShared.GetObjectsByIdObject(idObject);
                                if (obj != null)
                                {
                                    lock (Positions.Locker)
                                    {
                                        var idFiPositions =
                                            ((IIndexedEnumerable<int, ClientTradePosition>)
                                                Positions[(int)PositionsIndexNumber.IdObject])[obj.IdObject].ToList();
                                        var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);
                                        foreach (var pos in idFiPositions)
                                        {
                                            // Although all positions of the object are listed,
                                            // only those priced by this id are touched.
                                            if (pos.IdFiBalance == updatePair.Key && pos.Price != updatePair.Value)
                                            {
                                                helper.RemoveValue(pos);
                                                var sb = GetLogStringBuilder();
                                                sb?.Append("PositionPriceRecalculationThreadProc" +
                                                       $"\tIdAccount: {pos.IdAccount}" +
                                                       $"\tIdSubAccount: {pos.IdSubAccount}" +
                                                       $"\tIdObject: {pos.IdObject}" +
                                                       $"\tIdFiBalance: {pos.IdFiBalance}");
                                                UpdateTradePositionPrice(pos, updatePair.Value, true, sb);
                                                if (sb != null) LogFileManager.AddInfo(sb.ToString(), "PositionManager");
                                                helper.ApplyValue(pos);
                                                AddToUpdates(pos);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LogFileManager.AddError(
                        "PositionPriceRecalculationThreadProc balance thread exception",
                        e, "error");
                }
            }
        }

        private void UpdateTradePositionPrice(ClientTradePosition pos, double price, bool fixPosition = true, StringBuilder sb = null)
        {
            // Keeps the last non-zero price of a non-ruble position when the new price is 0, so a
            // missing quote does not wipe its valuation. Because the old Price stays, the thread's
            // next check queues that id again.
            if (!pos.Price.IsZero() && price.IsZero() && !pos.IsRur)
                return;

            pos.Price = price;
            pos.FSFRSHORTRUR = 0;
            pos.FSFRLONGRUR = 0;
            // With no price or no FinInfoExt, P/L and ruble values are zeroed.
            if (price.IsZero() || pos.finInfoExt == null)
            {
                pos.NPLtoMarketCurPrice = 0;
                pos.NplForBalance = 0;
                pos.DailyPLtoMarketCurPrice = 0;
                pos.LongPositionRur = pos.ShortPositionRur = pos.NKDLiquidRur = pos.LongPositionLiquidRur = 0;
                sb?.Append("\tPrice: 0" + 
                       "\tNPLtoMarketCurPrice: 0" + 
                       "\tNplForBalance: 0" + 
                       "\tDailyPLtoMarketCurPrice: 0" + 
                       "\tLongPositionRur: 0" + 
                       "\tShortPositionRur: 0" + 
                       "\tNKDLiquidRur: 0" +
                       "\tLongPositionLiquidRur: 0");
            }
            else
            {
                // Ruble positions, and positions with IsCloseEnabled false, carry no P/L.
                if (pos.IsRur || !pos.IsCloseEnabled)
                {
                    pos.NPLtoMarketCurPrice = 0;
                    pos.NplForBalance = 0;
                    pos.DailyPLtoMarketCurPrice = 0;
                    sb?.Append("\tIsRur: 1" + 
                           "\tNPLtoMarketCurPrice: 0" + 
                           "\tNplForBalance: 0" + 
                           "\tDailyPLtoMarketCurPrice: 0");
                }
                else
                {

                    // НПЛ (если не рубли)
                    pos.NPLtoMarketCurPrice = pos.TorgPosRurForBalance - pos.TorgPosUchCost;
                    pos.NplForBalance = pos.TorgPosRurForBalance - pos.TorgPosUchForBalance;
                    // измениния торговой позиции относительно торговой позиции предыдущего дня (идет по позиции с учетом прибыли от сделки совершенной строго в конкретный день t) 
                    pos.DailyPLtoMarketCurPrice = pos.TorgPosRurForBalance - pos.BackPosRurForBalance + pos.DailySellVolume - pos.DailyBuylVolume - (pos.TrnIn - pos.TrnOut) * pos.finInfoExt.PrevQuote * pos.PriceCoef * pos.CurRate;
                    sb?.Append("\tIsRur: 0" +
                           $"\tTorgPosRurForBalance: {pos.TorgPosRurForBalance}" +
                           $"\tBackPosRurForBalance: {pos.BackPosRurForBalance}" +
                           $"\tDailySellVolume: {pos.DailySellVolume}" +
                           $"\tDailyBuylVolume: {pos.DailyBuylVolume}" +
                           $"\tNPLtoMarketCurPrice=TorgPosRurForBalance-TorgPosUchCost: {pos.NPLtoMarketCurPrice}" +
                           $"\tNplForBalance=TorgPosRurForBalance-TorgPosUchForBalance: {pos.NplForBalance}" +
                           $"\tDailyPLtoMarketCurPrice=TorgPosRurForBalance-BackPosRurForBalance+DailySellVolume-DailyBuyVolume: {pos.DailyPLtoMarketCurPrice}");
                }
                // Example: LongPosition 100 at QuoteRur 50 gives LongPositionRur 5000.
                pos.LongPositionRur = pos.LongPosition * pos.QuoteRur;                          //торговая длинная позиция в ценах сделок в сумме поставщика
                pos.ShortPositionRur = pos.ShortPosition * pos.QuoteRur;                        //торговая короткая позиция в ценах сделок в сумме поставщика 
                sb?.Append($"\tQuoteRur: {pos.QuoteRur}" +
                       $"\tLongPositionRur=LongPosition*QuoteRur: {pos.LongPositionRur}" +
                       $"\tShortPositionRur=LongPosition*QuoteRur: {pos.ShortPositionRur}");
                if (!pos.IsRur &&
                    (pos.IdBalanceGroup == RazdelGroupType.MICEX ||
                     pos.IdBalanceGroup == RazdelGroupType.FORTS))
                {
                    // When the discount lies outside (0, 1), LongPositionLiquidRur and
                    // NKDLiquidRur keep the values they had.
                    if (pos.MarginDiscountBuyD0 > 0 && pos.MarginDiscountBuyD0 < 1)
                    {
                        pos.LongPositionLiquidRur = pos.LongPositionRur;  //чтобы отображать на форме позиции, чтобы можно сравнивать - для расчета тр-ний портфеля
                        pos.NKDLiquidRur = pos.NkdForBalance * pos.CurRate;
                        sb?.Append($"\tLongPositionLiquidRur=LongPositionRur: {pos.LongPositionLiquidRur}" +
                               $"\tNKDLiquidRur=NkdForBalance*CurRate: {pos.NKDLiquidRur}");
                    }

                    // Example: LongPositionRur 10000 with MarginDiscountBuyD0 0.25 and no short
                    // gives InitialMargin 2500.
                    pos.InitialMargin = pos.LongPositionRur * pos.MarginDiscountBuyD0 + pos.ShortPositionRur * pos.MarginDiscountSellD0;    //выч позы на продажу св.средства
                    pos.MinimumMargin = pos.LongPositionRur * pos.MarginDiscountBuyDX + pos.ShortPositionRur * pos.MarginDiscountSellDX;    //выч позы на продажу св.средства
                    sb?.Append($"\tMarginDiscountBuyD0: {pos.MarginDiscountBuyD0}" +
                           $"\tMarginDiscountBuyDX: {pos.MarginDiscountBuyDX}" +
                           $"\tMarginDiscountSellD0: {pos.MarginDiscountSellD0}" +
                           $"\tMarginDiscountSellDX: {pos.MarginDiscountSellDX}" +
                           $"\tInitialMargin=LongPositionRur*MarginDiscountBuyD0+ShortPositionRur*MarginDiscountSellD0: {pos.InitialMargin}" +
                           $"\tMinimumMargin=LongPositionRur*MarginDiscountBuyDX+ShortPositionRur*MarginDiscountSellDX: {pos.MinimumMargin}");
                }
                else
                {
                    pos.NKDLiquidRur = pos.LongPositionLiquidRur = 0;
                    sb?.Append("\tNKDLiquidRur: 0" +
                           "\tLongPositionLiquidRur: 0");
                }

                if (!DataStorageShared.isIdObjectRUR(pos.IdObject))
                {
                    // Today's short quantity is valued for each non-ruble object, and the long
                    // quantity only for marginable ones.
                    pos.FSFRSHORTRUR = pos.TodayPosShort * pos.QuoteRur;
                    var objectBalanceIdFi = DataStorageShared.ObjectBalanceIdFIs[pos.IdObject];
                    if (objectBalanceIdFi != null && objectBalanceIdFi.IsMarginable)
                    {
                        pos.FSFRLONGRUR = pos.TodayPosLong * pos.QuoteRur;
                    }
                }
            }

            // FixPosition reads the Price set above, so it must come after.
            if (fixPosition)
            {
                FixPosition(pos, sb);
            }
        }

        /// <summary>
        /// The set is keyed by PositionKey, so repeated changes to one position within a cycle
        /// appear once. lock is re-entrant, so callers already holding Positions.Locker can call
        /// this. PositionChanged fires after this method's lock is released, but usually still
        /// under the caller's lock.
        /// </summary>
        private void AddToUpdates(ClientTradePosition pos)
        {
            lock (Positions.Locker)
            {
                _updateTradePositions.Add(pos);
            }
            if (PositionChanged != null)
                PositionChanged(pos);
        }
        #endregion

        #region Handlers
        /// <summary>
        /// проверка нужных таблиц
        /// </summary>
        private bool IsInitFinished()
        {
            // Checks the four GFInfo tables this class needs, and on the first success logs and
            // wakes the thread. Returns false while GFInfo has no front end.
            if (_InitFinished) return true;
            var fe = ConnectionManager.Instance.FrontEnds[FrontEndType.GFInfo];
            if (fe == null) return false;
            _InitFinished = fe.IsInitFinished(EntityType.Обороты_по_клиентам_бумажный_учет) &&
                            fe.IsInitFinished(EntityType.Покупка_продажа_бумажный_учет) &&
                            fe.IsInitFinished(EntityType.ClientGT_SubAccount) &&
                            fe.IsInitFinished(EntityType.Обороты_по_клиентам_торги_в_валюте)
                ;
            if (_InitFinished)
            {
                LogFileManager.AddInfo("InitFinished", "PositionManager");
                ForcePositionPriceRecalculation();
            }
            return _InitFinished;
        }

        private void OnConnectionManagerConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            // Only the GFInfo front end matters here. A disconnect drops all data and waits for
            // InitFinished again.
            if (type != FrontEndType.GFInfo) return;
            if (status == ConnectionStatus.Disconnected)
            {
                Clear();

                var fe = ConnectionManager.Instance.FrontEnds[FrontEndType.GFInfo];
                // Removing before adding keeps a single subscription across repeated disconnects.
                fe.InitFinished -= OnInitFinished;
                fe.InitFinished += OnInitFinished;
            }
        }

        private void OnInitFinished(FrontEndType type, EntityType entityType)
        {
            IsInitFinished();
        }

        private void OnADCoreTableLoaded(EntityType entityType)
        {
            switch (entityType)
            {
                // Refreshes instrument rows. A tracked id is dirty when its cached row is missing
                // or older. Positions of mapped objects without FinInfoExt take the new row when
                // their resolved id matches, and those holding an older row of the same id take it
                // too. Every position of a dirty id's object is then fully recalculated.
                case EntityType.КотироватьсяНаБирже:
                    var sw = new Stopwatch();
                    lock (Positions.Locker)
                    {
                        var update = new List<FinInfoExtEntity>();
                        foreach (var pair in _finInfoExt)
                        {
                            var finInfoExt = DataStorageShared.FinInfoExt[pair.Key];
                            if (finInfoExt != null)
                            {
                                // Dirty when no row was cached or the cached row has a lower
                                // Version.
                                bool dirty = pair.Value == null || pair.Value.Version < finInfoExt.Version;
                                var collection = DataStorageShared.ObjectsForBalanceIdFI[finInfoExt.IdFI];
                                if (collection != null)
                                {
                                    foreach (var idObject in collection)
                                    {
                                        var positions = ((IIndexedEnumerable<int, ClientTradePosition>)
                                            Positions[(int) PositionsIndexNumber.IdObject])[idObject].ToList();
                                        foreach (var position in positions.Where(p => p.finInfoExt == null || (p.finInfoExt.IdFI == finInfoExt.IdFI &&
                                            p.finInfoExt.Version < finInfoExt.Version)))
                                        {
                                            // A position without FinInfoExt takes the row only if
                                            // its resolved pricing id is this one. One with an
                                            // older row of the same id always takes it.
                                            if (position.finInfoExt != null || GetIdFiBalance(position) == finInfoExt.IdFI)
                                            {
                                                dirty = true;
                                                position.finInfoExt = finInfoExt;
                                            }
                                        }
                                    }
                                }
                                if (dirty)
                                {
                                    update.Add(finInfoExt);
                                }
                            }
                        }

                        if (update.Count > 0)
                        {
                            // The timing covers only the update phase and is logged only when that
                            // phase ran.
                            sw.Start();
                            foreach (var finInfoExt in update)
                            {
                                // The cached row is replaced before recalculation. Positions are
                                // found through the FinInstruments row's IdObject, so all
                                // positions of that object are recalculated, whatever id prices
                                // them.
                                _finInfoExt[finInfoExt.IdFI] = finInfoExt;
                                var fi = DataStorageShared.FinInstruments[finInfoExt.IdFI];
                                if (fi != null)
                                {
                                    var positions = ((IIndexedEnumerable<int, ClientTradePosition>)
                                        Positions[(int) PositionsIndexNumber.IdObject])[fi.IdObject].ToList();
                                    var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);
                                    foreach (var position in positions)
                                    {
                                        helper.RemoveValue(position);
                                        RecalcTradePositionsOnClientPositions(position);
                                        helper.ApplyValue(position);
                                        AddToUpdates(position);
                                    }
                                }
                            }
                        }
                    }
                    if (sw.IsRunning)
                    {
                        LogFileManager.AddInfo("Updated FinInfoExt in " + sw.ElapsedMilliseconds + "ms", "app");
                    }
                    break;
                // Attaches razdels to positions still missing one. Sorting by IdRazdel lets one
                // razdel lookup serve a run of positions. Positions with IdRazdel 0 match the
                // initial lastRazdel and are skipped, because lastSubAccountRazdel is still null.
                case EntityType.ClientGT_SubAccount:
                    lock (Positions.Locker)
                    {
                        int lastRazdel = 0;
                        SubAccountRazdelEntity lastSubAccountRazdel = null;
                        var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);
                        foreach (var position in Positions.Values.Where(p => p.SubAccountRazdel == null).OrderBy(p => p.IdRazdel).ToList())
                        {
                            if (lastRazdel != position.IdRazdel)
                            {
                                lastRazdel = position.IdRazdel;
                                lastSubAccountRazdel = DataStorageShared.SubAccountRazdels.Primary[lastRazdel];
                            }
                            if (lastSubAccountRazdel != null)
                            {
                                helper.RemoveValue(position);
                                // The razdel is set between remove and apply, so the indexes see
                                // the position with its razdel.
                                position.SubAccountRazdel = lastSubAccountRazdel;

                                RecalcTradePositionsOnClientPositions(position);
                                helper.ApplyValue(position);
                                AddToUpdates(position);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies a batch of raw rows. Disallowed accounts are filtered out, rows are upserted or
        /// deleted in SubAccountPositions, and then the trade position is recalculated for each
        /// distinct (object, razdel, sub-account, account) touched, created if needed. Deleted rows
        /// are recalculated too and end with default quantities, since their raw row is gone.
        /// </summary>
        private void OnConnectionManagerPositions(IEnumerable<IADSerializable> listItems)
        {
            var recalculatePositions = new HashSet<PositionUpdateInfo>();

            var subAccountHelper = new IndexedUpdateHelper<int, ClientSubAccPositionEntity>(SubAccountPositions, 0);

            // A lazy filter that runs as the loop below enumerates.
            listItems = listItems.Where(Core.Helpers.AccountHelper.IsAccountAllowed);

            lock (SubAccountPositions.Locker)
            {
                foreach (var position in listItems.OfType<ClientSubAccPositionEntity>())
                {
                    LogFileManager.AddInfo(position.ToString(),"Income_Position");

                    // Rows with Operation.Custom are ignored entirely.
                    if (position.Operation != Operation.Custom)
                    {
                        if (position.Operation == Operation.Delete)
                        {
                            // Delete removes the stored row, but the trade position is still
                            // recalculated below.
                            subAccountHelper.RemoveValue(position);
                        }
                        else
                        {
                            // Any other operation replaces the stored row with the same id.
                            subAccountHelper.ApplyValueWithReplace(position);
                        }
                        // The resolved pricing id is written back onto the incoming row.
                        var idFi = position.IdFiBalance = GetIdFiBalance(position);
                        if (!_finInfoExt.ContainsKey(idFi))
                        {
                            _finInfoExt[idFi] = DataStorageShared.FinInfoExt[idFi];
                            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, idFi);
                        }

                        // When non-zero, IdObjectOfUchPrice is tracked in the same dictionary and
                        // gets its own quote subscription.
                        idFi = position.IdObjectOfUchPrice;
                        if (idFi != 0 && !_finInfoExt.ContainsKey(idFi))
                        {
                            _finInfoExt[idFi] = DataStorageShared.FinInfoExt[idFi];
                            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, idFi);
                        }

                        // PositionUpdateInfo equality uses all four ids, so several rows for the
                        // same position lead to one recalculation.
                        recalculatePositions.Add(new PositionUpdateInfo(position));
                    }
                }
            }

            lock (Positions.Locker)
            {
                var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);
                // Positions not yet stored are created by GetClientTradePosition and added by
                // ApplyValue.
                foreach (var position in recalculatePositions.Select(pi => pi.GetPosition(GetClientTradePosition)))
                {
                    helper.RemoveValue(position);
                    RecalcTradePositionsOnClientPositions(position);
                    helper.ApplyValue(position);
                    AddToUpdates(position);
                }
            }
            // Wakes the thread so new subscriptions and prices are picked up without waiting out
            // the five-second timeout.
            ForcePositionPriceRecalculation();
        }

        private void OnConnectionManagerClientGT(IEnumerable<IADSerializable> listItems)
        {
            foreach (var balance in listItems.OfType<ClientGTSubAccountEntity>())
            {
                LogFileManager.AddInfo(balance.ToString(), "Income_ClientGT");
            }

            lock (Balances.Locker)
            {
                // Sub-accounts are only queued here. Their balances are rebuilt on the next
                // TryGetChanges.
                _recalcSubAccBalance.UnionWith(listItems.OfType<ClientGTSubAccountEntity>().Select(g => g.IdSubAccount));
            }
        }

        /// <summary>
        /// Re-resolves the pricing id of positions for the changed objects and recalculates only
        /// those whose id moved. The thread is woken only if one did.
        /// </summary>
        private void OnMultiMarketsAssetsUpdated(IEnumerable<int> idObjects)
        {
            var objects = new HashSet<int>(idObjects);
            bool updated = false;
            lock (Positions.Locker)
            {
                var helper = new IndexedUpdateHelper<PositionKey, ClientTradePosition>(Positions, -1);

                var positions = Positions.Values.Where(p => objects.Contains(p.IdObject)).ToList();
                foreach (var position in positions)
                {
                    var idFi = GetIdFiBalance(position);
                    if (idFi != position.IdFiBalance)
                    {
                        updated = true;
                        position.IdFiBalance = idFi;

                        if (!_finInfoExt.ContainsKey(idFi))
                        {
                            _finInfoExt[idFi] = DataStorageShared.FinInfoExt[idFi];
                            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, idFi);
                        }
                        helper.RemoveValue(position);
                        RecalcTradePositionsOnClientPositions(position);
                        helper.ApplyValueWithReplace(position);
                        AddToUpdates(position);
                    }
                }
            }
            if (updated)
                ForcePositionPriceRecalculation();
        }
        #endregion

        #region Structs
        /// <summary>
        /// Identifies a position by object and razdel. IdSubAccount is carried along but ignored by
        /// equality and hashing, so keys (5, 7, 100) and (5, 7, 200) are equal.
        /// </summary>
        public struct PositionKey : IEquatable<PositionKey>
        {
            public readonly int IdObject;
            public readonly int IdRazdel;
            public readonly int IdSubAccount;

            public PositionKey(int idObject, int idRazdel, int idSubAccount = 0)
            {
                IdObject = idObject;
                IdRazdel = idRazdel;
                IdSubAccount = idSubAccount;
            }

            public override int GetHashCode()
            {
                // Hash and equality use the same two fields, so keys that Equals treats as equal
                // also hash alike.
                return IdObject ^ IdRazdel;
            }

            public override bool Equals(object obj)
            {
                var key = (PositionKey) obj;
                return key.IdRazdel == IdRazdel && key.IdObject == IdObject;
            }

            public bool Equals(PositionKey key)
            {
                return key.IdRazdel == IdRazdel && key.IdObject == IdObject;
            }

            public static PositionKey Empty { get; set; }

            /// <summary>
            /// Lets positions and raw rows serve directly as index keys and set entries.
            /// </summary>
            public static implicit operator PositionKey(ClientTradePosition p)
            {
                return new PositionKey(p.IdObject, p.IdRazdel, p.IdSubAccount);
            }

            /// <summary>
            /// Resolves the razdel through GetSubAccountRazdelWithEfrCheck and reads its IdRazdel,
            /// so the razdel must resolve.
            /// </summary>
            public static implicit operator PositionKey(OrderEntity o)
            {
                var razdel = o.IdRazdel.GetSubAccountRazdelWithEfrCheck();
                return new PositionKey(o.IdObject, razdel.IdRazdel, o.IdSubAccount);
            }

            public static implicit operator PositionKey(ClientSubAccPositionEntity p)
            {
                return new PositionKey(p.IdObject, p.IdRazdel, p.IdSubAccount);
            }
        }

        /// <summary>
        /// Identifies a balance by account, sub-account and group. IdSubAccount 0 marks an account
        /// summary.
        /// </summary>
        public struct BalanceKey : IEquatable<BalanceKey>
        {
            public readonly int IdAccount;
            public readonly int IdSubAccount;
            public readonly int IdBalanceGroup;

            public BalanceKey(int idAccount = 0, int idSubAccount = 0, int idBalanceGroup = 0)
            {
                IdAccount = idAccount;
                IdSubAccount = idSubAccount;
                IdBalanceGroup = idBalanceGroup;
            }

            public override int GetHashCode()
            {
                // The group is shifted into the top bits: account 1, sub-account 2 and group 1
                // hash to 0x10000003.
                return IdAccount ^ IdSubAccount ^ (IdBalanceGroup << 28);
            }

            public override bool Equals(object obj)
            {
                var key = (BalanceKey)obj;
                return key.IdBalanceGroup == IdBalanceGroup 
                    && key.IdAccount == IdAccount && key.IdSubAccount == IdSubAccount;
            }

            public bool Equals(BalanceKey key)
            {
                return key.IdBalanceGroup == IdBalanceGroup
                    && key.IdAccount == IdAccount && key.IdSubAccount == IdSubAccount;
            }

            public static implicit operator BalanceKey(ClientSubAccountBalance b)
            {
                // Converts a balance to its key, so balances are stored and found by their own
                // fields.
                return new BalanceKey(b.IdAccount, b.IdSubAccount, (int)b.IdBalanceGroup);
            }
        }

        /// <summary>
        /// Deduplicates incoming rows in OnConnectionManagerPositions. The hash uses two ids and
        /// equality uses all four, which stays consistent because equal values share both hashed
        /// ids.
        /// </summary>
        internal struct PositionUpdateInfo : IEquatable<PositionUpdateInfo>
        {
            public readonly int IdObject;
            public readonly int IdAccount;
            public readonly int IdSubAccount;
            public readonly int IdRazdel;

            public PositionUpdateInfo(ClientSubAccPositionEntity position)
            {
                IdObject = position.IdObject;
                IdAccount = position.IdAccount;
                IdRazdel = position.IdRazdel;
                IdSubAccount = position.IdSubAccount;
            }

            public override int GetHashCode()
            {
                return IdObject ^ IdRazdel;
            }

            public override bool Equals(object obj)
            {
                var key = (PositionUpdateInfo)obj;
                return key.IdObject == IdObject && key.IdRazdel == IdRazdel && key.IdSubAccount == IdSubAccount && key.IdAccount == IdAccount;
            }

            public bool Equals(PositionUpdateInfo key)
            {
                return key.IdObject == IdObject && key.IdRazdel == IdRazdel && key.IdSubAccount == IdSubAccount && key.IdAccount == IdAccount;
            }

            /// <summary>
            /// The argument order object, sub-account, account, razdel matches
            /// GetClientTradePosition(int, int, int, int).
            /// </summary>
            public ClientTradePosition GetPosition(Func<int, int, int, int, ClientTradePosition> positionGetter)
            {
                return positionGetter(IdObject, IdSubAccount, IdAccount, IdRazdel);
            }
        }
        #endregion

        #region Enumerators
        /// <summary>
        /// Values are positions in the constructor's Positions index list and must follow its
        /// order.
        /// </summary>
        public enum PositionsIndexNumber
        {
            Primary = 0,
            IdObject = 1,
            IdSubAccount = 2
        }
        /// <summary>
        /// Position, slot 4, is the unique PositionKey index that
        /// RecalcTradePositionsOnClientPositions reads.
        /// </summary>
        public enum SubAccountPositionsIndexNumber
        {
            Primary = 0,
            IdObject = 1,
            IdRazdel = 2,
            IdSubAccount = 3,
            Position = 4
        }

        /// <summary>
        /// Slot 1 is the filtered IdAccount index, which skips entries with IdSubAccount 0.
        /// </summary>
        public enum BalancesIndexNumber
        {
            Primary = 0,
            IdAccount = 1,
            IdSubAccount = 2
        }
        #endregion

    }
}
