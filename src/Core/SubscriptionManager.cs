/*
 * Counts the terminal's data-flow subscriptions by flow and key, so that only the first subscriber
 * sends a subscribe request and only the last one to leave sends an unsubscribe. GetEntityType
 * maps screen filters to flows and GetFrontEnd maps each flow to the front end that serves it;
 * Send builds the request from both. Locking the dictionary guards the count table, and requests
 * go out only after that lock is released. When a front end reaches Authorized, every held key it
 * serves is subscribed again and no count changes.
 */
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    /// <summary>
    /// Data-flow subscriptions of the whole terminal, counted per flow and key: the first
    /// subscriber sends the subscribe request, the last one to leave the unsubscribe. All held
    /// subscriptions are sent again when their front end is authorized anew.
    /// </summary>
    public class SubscriptionManager
    {
        private static readonly SubscriptionManager _instance = new SubscriptionManager();
        /// <summary>
        /// Unsubscribe removes an entry once its ReferenceCount reaches zero, so the keys held are
        /// exactly the flows currently subscribed.
        /// </summary>
        private readonly Dictionary<SubscriptionKey, Subscription> _subscriptions = new Dictionary<SubscriptionKey, Subscription>();

        private SubscriptionManager()
        {
            ConnectionManager.Instance.ConnectionStatusChanged += OnConnectionStatusChanged;
        }

        public static SubscriptionManager Instance
        {
            get { return _instance; }
        }

        public MostRecentUsedSymbols MostRecentUsedSymbols { get; } = new MostRecentUsedSymbols();

        public SymbolLists SymbolLists { get; } = new SymbolLists();

        /// <summary>
        /// Flow that a screen filter subscribes to.
        /// </summary>
        public static EntityType GetEntityType(SubscribeFilterType filter)
        {
            // Filters without a case fall back to FinInfoEntity. The two trade filters share
            // AllTradeEntity and the two balance filters share ClientSubAccPosition, so each pair
            // counts against the same subscription for an instrument.
            switch (filter)
            {
                case SubscribeFilterType.Queue:
                    return EntityType.OrderBookEntity;
                case SubscribeFilterType.MarketTrades:
                case SubscribeFilterType.MarketTradesWithInits:
                    return EntityType.AllTradeEntity;
                case SubscribeFilterType.News:
                    return EntityType.NewsBrief;
                case SubscribeFilterType.FinInfoExt:
                    return EntityType.FinInfoExt;
                case SubscribeFilterType.Balance:
                case SubscribeFilterType.PositionBalance:
                    return EntityType.ClientSubAccPosition;
                default:
                    return EntityType.FinInfoEntity;
            }
        }

        /// <summary>
        /// Front end that serves a flow: exchange data from the info front end, the rest from the
        /// trading one.
        /// </summary>
        public static FrontEndType GetFrontEnd(EntityType flow)
        {
            // Flows without a case, such as ReadyRobot, TorlafenScriptEntity and
            // ClientSubAccPosition, go to the Core front end.
            switch (flow)
            {
                case EntityType.OrderBookEntity:
                case EntityType.AllTradeEntity:
                case EntityType.FinInfoEntity:
                case EntityType.FinInfoExt:
                    return FrontEndType.Info;
                case EntityType.NewsBrief:
                    return FrontEndType.News;
                default:
                    return FrontEndType.Core;
            }
        }

        public void SubscribeStream(SubscribeFilterType filter, int idFi)
        {
            Subscribe(GetEntityType(filter), idFi);
        }

        public void UnSubscribeStream(SubscribeFilterType filter, int idFi)
        {
            Unsubscribe(GetEntityType(filter), idFi);
        }

        public void Subscribe(EntityType flow, int flowKey)
        {
            var key = new SubscriptionKey(flow, flowKey);
            bool first;
            lock (_subscriptions)
            {
                Subscription subscription;
                // The value that Add returns is stored back, so the count changes only through
                // this assignment.
                first = !_subscriptions.TryGetValue(key, out subscription);
                _subscriptions[key] = first ? new Subscription(key) : subscription.Add();
            }
            // The request is sent outside the lock, and later subscribers of the same key send
            // nothing; two screens subscribing to OrderBookEntity for one instrument produce one
            // subscribe request.
            if (first)
                Send(key, SubscribeType.Subscribe);
        }

        public void Unsubscribe(EntityType flow, int flowKey)
        {
            var key = new SubscriptionKey(flow, flowKey);
            lock (_subscriptions)
            {
                Subscription subscription;
                // Unsubscribing a key that has no entry is a no-op and sends nothing.
                if (!_subscriptions.TryGetValue(key, out subscription))
                    return;
                // The result of Release is stored back while references remain; otherwise the
                // entry is dropped and the unsubscribe request goes out.
                subscription = subscription.Release();
                if (subscription.ReferenceCount > 0)
                {
                    _subscriptions[key] = subscription;
                    return;
                }
                _subscriptions.Remove(key);
            }
            Send(key, SubscribeType.Unsubscribe);
        }

        /// <summary>
        /// Flows that have no key use 0, which Send turns into an empty key list.
        /// </summary>
        public void SubscribeNews() { Subscribe(EntityType.NewsBrief, 0); }
        public void UnsubscribeNews() { Unsubscribe(EntityType.NewsBrief, 0); }
        public void SubscribeReadyRobots() { Subscribe(EntityType.ReadyRobot, 0); }
        public void UnsubscribeReadyRobots() { Unsubscribe(EntityType.ReadyRobot, 0); }
        public void SubscribeTorlafenScript() { Subscribe(EntityType.TorlafenScriptEntity, 0); }
        public void UnsubscribeTorlafenScript() { Unsubscribe(EntityType.TorlafenScriptEntity, 0); }

        private static bool Send(SubscriptionKey key, SubscribeType type)
        {
            // FlowKey 0 is sent as an empty FlowKeys list rather than as a list holding 0; any
            // other key goes as a one-element list.
            var request = new DataFlowSubscribeEntity
            {
                DataFlowType = key.EntityType,
                SubscribeType = type,
                FlowKeys = key.FlowKey == 0 ? new List<int>() : new List<int> { key.FlowKey }
            };
            return ConnectionManager.Instance.SendPacket(request, GetFrontEnd(key.EntityType));
        }

        private void OnConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            // Only a change to Authorized re-sends, and the type argument limits it to the keys
            // whose flow that front end serves.
            if (status != ConnectionStatus.Authorized)
                return;
            List<SubscriptionKey> keys;
            // The keys are copied under the lock and sent after it, and the counts stay as they
            // are.
            lock (_subscriptions)
                keys = _subscriptions.Keys.Where(k => GetFrontEnd(k.EntityType) == type).ToList();
            foreach (var key in keys)
                Send(key, SubscribeType.Subscribe);
        }
    }
}
