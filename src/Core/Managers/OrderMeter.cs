/*
 * Measures how long orders take to pass through their lifecycle and logs each stage to the
 * "ordermeter" log. One Stage per order is kept in a concurrent dictionary keyed by
 * ClientNumEDocument. Handlers subscribed to order, operation and position events stamp the
 * current time on that Stage; apart from Created, each stamp is set only once. A Stage is dropped
 * when its order is rejected, cancelled or deleted. Each log line shows every stamp set so far.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

#pragma warning disable CA1707

namespace Core.Managers
{
    public class OrderMeter : IOrderMeter
    {
        /// <summary>
        /// Timing record for one order; a null stamp means that stage has not happened yet.
        /// </summary>
        class Stage
        {
            public OrderEntity Order { get; set; }
            public DateTime Created { get; set; }
            public DateTime? Accepted { get; set; }
            public DateTime? Updated { get; set; }
            public DateTime? Traded { get; set; }
            public DateTime? PositionReceived { get; set; }
            public DateTime? PositionUpdated { get; set; }

            /// <summary>
            /// Writes the order's ClientOrderNum, the event name and all stamps set so far, so each
            /// line shows the order's progress up to that event.
            /// </summary>
            public void log(string evt)
            {
                var message = $"{Order.ClientOrderNum}: {evt} {string.Join(" ", TimeStamps)}";

                LogFileManager.AddInfo(message, "ordermeter");
            }

            /// <summary>
            /// Yields the stamps in fixed order and skips null ones; e.g. an accepted order that
            /// has not traded yields only Created and Accepted. Traded is labelled "Trade".
            /// </summary>
            private IEnumerable<string> TimeStamps
            {
                get
                {
                    yield return $"Created='{Created:yyyy-MM-dd HH:mm:ss.fff}'";

                    if (Accepted != null)
                        yield return $"Accepted='{Accepted:yyyy-MM-dd HH:mm:ss.fff}'";

                    if (Updated != null)
                        yield return $"Updated='{Updated:yyyy-MM-dd HH:mm:ss.fff}'";

                    if (Traded != null)
                        yield return $"Trade='{Traded:yyyy-MM-dd HH:mm:ss.fff}'";

                    if (PositionReceived != null)
                        yield return $"PositionReceived='{PositionReceived:yyyy-MM-dd HH:mm:ss.fff}'";

                    if (PositionUpdated != null)
                        yield return $"PositionUpdated='{PositionUpdated:yyyy-MM-dd HH:mm:ss.fff}'";
                }
            }
        }

        private readonly ConcurrentDictionary<string, Stage> _stages = new ConcurrentDictionary<string, Stage>();

        private static IOrderMeter _instance;

        /// <summary>
        /// Created lazily on first read; the private constructor subscribes to the managers'
        /// events, so nothing is measured until Instance is first used.
        /// </summary>
        public static IOrderMeter Instance => _instance ?? (_instance = new OrderMeter());

        /// <summary>
        /// Starts tracking; an existing Stage with the same key is replaced, which resets all of
        /// its stamps.
        /// </summary>
        public void OrderCreated(OrderEntity order)
        {
            var stage = new Stage()
            {
                Order = order,
                Created = DateTime.Now
            };

            _stages[order.ClientNumEDocument] = stage;

            stage.log("created");
        }

        public void OrderAccepted(OrderEntity order)
        {
            Stage stage;

            // Orders with no Stage are ignored here and in the other handlers.
            if (!_stages.TryGetValue(order.ClientNumEDocument, out stage))
                return;

            stage.Accepted = DateTime.Now;

            stage.log("accepted");
        }

        public void OrderRejected(OrderEntity order)
        {
            Stage stage;

            if (!_stages.TryGetValue(order.ClientNumEDocument, out stage))
                return;

            stage.log("rejected");

            // Removed after logging so the final line still holds the order's stamps.
            _stages.Remove(order.ClientNumEDocument);
        }

        public void OrderCancelled(OrderEntity order)
        {
            Stage stage;

            if (!_stages.TryGetValue(order.ClientNumEDocument, out stage))
                return;

            stage.log("cancelled");

            _stages.Remove(order.ClientNumEDocument);
        }

        public void OrderUpdated(OrderEntity order)
        {
            Stage stage;

            if (!_stages.TryGetValue(order.ClientNumEDocument, out stage))
                return;

            // Only the first update after acceptance is stamped; updates before acceptance and
            // later ones are ignored.
            if (stage.Updated == null && stage.Accepted != null)
            {
                stage.Updated = DateTime.Now;

                stage.log("updated");
            }
        }

        public void Trade(OperationEntityClient trade)
        {
            Stage stage;

            // Trades are matched by OrderGUID against the ClientNumEDocument key; a null OrderGUID
            // is looked up as an empty string. Only the first trade per order is stamped.
            if (!_stages.TryGetValue(trade.OrderGUID ?? "", out stage) || stage.Traded != null)
                return;

            stage.Traded = DateTime.Now;

            stage.log("trade");
        }

        public void PositionReceived(ClientSubAccPositionEntity position)
        {
            // Stamps every accepted, tracked order on the same object, account, sub-account and
            // razdel that has no received position yet, so one position can stamp several orders.
            // Values is a snapshot, so concurrent adds or removes do not break the loop.
            var stages = _stages.Values
                .Where(
                    stage =>
                        stage.Order.IdObject == position.IdObject &&
                        stage.Order.IdAccount == position.IdAccount &&
                        stage.Order.IdSubAccount == position.IdSubAccount &&
                        stage.Order.IdRazdel == position.IdRazdel &&
                        stage.PositionReceived == null &&
                        stage.Accepted != null);

            foreach (var stage in stages)
            {
                stage.PositionReceived = DateTime.Now;

                stage.log("pos-rcv");
            }
        }

        public void PositionUpdated(ClientTradePosition position)
        {
            // Needs a received position first, so a position change before that is not stamped for
            // the order.
            var stages = _stages.Values
                .Where(
                    stage =>
                        stage.Order.IdObject == position.IdObject &&
                        stage.Order.IdAccount == position.IdAccount &&
                        stage.Order.IdSubAccount == position.IdSubAccount &&
                        stage.Order.IdRazdel == position.IdRazdel &&
                        stage.Accepted != null &&
                        stage.PositionReceived != null &&
                        stage.PositionUpdated == null);

            foreach (var stage in stages)
            {
                stage.PositionUpdated = DateTime.Now;

                stage.log("pos-upd");
            }
        }

        /// <summary>
        /// All handlers below only forward to the public stage methods; order creation has no
        /// subscription here.
        /// </summary>
        private OrderMeter()
        {
            OrdersManager.Instance.LocalOrdersUpdated += OrdersManager_LocalOrdersUpdated;
            OrdersManager.Instance.OrderAccepted += OrdersManager_OrderAccepted;
            OrdersManager.Instance.OrderRejected += OrdersManager_OrderRejected;
            OrdersManager.Instance.OrderCanceled += OrdersManager_OrderCanceled;
            OrdersManager.Instance.OrderDeleted += OrdersManager_OrderDeleted;
            OrdersManager.Instance.OrderUpdatedByIdFI += OrdersManager_OrderUpdatedByIdFI;
            OperationsManager.Instance.OnOperations += OperationsManager_OnOperations;
            PositionManager.Instance.PositionChanged += PositionManager_PositionChanged;
            ConnectionManager.Instance.OnPositions += ConnectionManager_OnPositions;
        }

        private void ConnectionManager_OnPositions(IEnumerable<IADSerializable> positions)
        {
            // Only sub-account position entities count; other serialized objects in the batch are
            // skipped.
            foreach (var position in positions.OfType<ClientSubAccPositionEntity>())
                PositionReceived(position);
        }

        private void PositionManager_PositionChanged(ClientTradePosition position)
        {
            PositionUpdated(position);
        }

        private void OperationsManager_OnOperations(List<OperationEntityClient> operations, bool arg2)
        {
            // Each operation in the batch is handled as a trade; the flag argument is not used.
            operations.ForEach(Trade);
        }

        private void OrdersManager_OrderUpdatedByIdFI(int arg1, string arg2, OrderEntityEx order)
        {
            OrderUpdated(order);
        }

        private void OrdersManager_OrderDeleted(OrderEntityEx order)
        {
            // A deleted order is dropped without a log line, unlike rejection or cancellation.
            _stages.Remove(order.ClientNumEDocument);
        }

        private void OrdersManager_OrderCanceled(OrderEntityEx order)
        {
            OrderCancelled(order);
        }

        private void OrdersManager_OrderRejected(OrderEntityEx order)
        {
            OrderRejected(order);
        }

        private void OrdersManager_OrderAccepted(OrderEntityEx order)
        {
            OrderAccepted(order);
        }

        private void OrdersManager_LocalOrdersUpdated(IEnumerable<OrderEntityEx> orders, bool arg2)
        {
            // Each order in a local update batch counts as an update, so only the first update
            // after acceptance is stamped.
            foreach (var order in orders)
                OrderUpdated(order);
        }
    }
}
