/*
 * Keeps one archive connection per data aggregator in a static concurrent map and routes archive
 * traffic through the Smart front end held by ConnectionManager. Requests go out via SendRequest;
 * replies arrive through the static HandlePacket(s) methods, which pass each packet to every
 * registered connection so each raises its own events. Front-end status changes and restriction
 * updates together decide when ArchiveConnected fires.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.DataAggregation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Core.Archive
{
    internal class LegacyArchiveServerConnection : IArchiveServerConnection
    {
        /// <summary>
        /// Set once the RestrictionsSet handler is attached, so later status changes never attach
        /// it twice.
        /// </summary>
        private bool _SubscribedOnFE;
        private readonly IDataAggregator _aggregator;
        private static readonly ConcurrentDictionary<IDataAggregator, LegacyArchiveServerConnection> _connections = new ConcurrentDictionary<IDataAggregator, LegacyArchiveServerConnection>();

        /// <summary>
        /// Получает ограничения варианта торговли.
        /// </summary>
        public ClientRestrictions Restrictions
        {
            get
            {
                var restr = FrontEndConnection?.Restrictions;
                // Yields the WebPlatform restrictions of the Smart front end, or null when the
                // front end, its restrictions, the WebPlatform entry or that entry's value is
                // absent.
                if (restr != null && restr.TryGetValue(EntityType.WebPlatform, out var delay))
                    return delay?.Restrictions;
                return null;
            }
        }

        /// <summary>
        /// Получает идентификатор запроса.
        /// </summary>
        public int GetRequestId()
        {
            // Request ids come straight from the aggregator's HistoryId.
            return _aggregator.HistoryId;
        }

        /// <summary>
        /// Отправляет запрос.
        /// </summary>
        /// <param name="packet">Пакет запроса в архив</param>
        public ArchiveError SendRequest(ArchiveRequestEntity packet)
        {
            var fe = FrontEndConnection;
            // Nothing is sent unless the Smart front end exists and reports Connected.
            if (fe == null || fe.Status != ConnectionStatus.Connected)
                return ArchiveError.ConnectionError;

            fe.SendPacketToFrontEnd(packet);

            return ArchiveError.NoError;
        }

        /// <summary>
        /// Событие получения серии.
        /// </summary>
        public event ArchivePeriodHandler ResponseReceived;
        /// <summary>
        /// Событие получения ошибки.
        /// </summary>
        public event ArchiveErrorHandler ErrorReceived;
        /// <summary>
        /// Событие подключения к серверу.
        /// </summary>
        public event ArchiveConnectionHandler ArchiveConnected;

        private void Handle(IEnumerable<ChartArchiveEntity> list)
        {
            ResponseReceived?.Invoke(list);
        }

        private void Handle(ClientMessageEntity entity)
        {
            // Only ArchiveRequestError messages count; the request id is the first object parsed
            // as int, so an Objects[0] of "42" raises ErrorReceived(42, RequestError), while an
            // empty list or unparsable value is dropped silently.
            if (entity.MessageId != Messages.ArchiveRequestError)
                return;
            var handler = ErrorReceived;
            if (handler == null)
                return;
            if (entity.Objects.Count < 1)
                return;
            int id;
            if (!int.TryParse(entity.Objects[0].ToString(), out id))
                return;
            handler(id, ArchiveError.RequestError);
        }

        private void Handle(LimitsOverflowEntity entity)
        {
            var handler = ErrorReceived;
            if (handler == null)
                return;
            foreach (var p in entity.FlowKeys)
            {
                // Every flow key in the overflow packet is reported as its own OverflowError.
                handler(p, ArchiveError.OverflowError);
            }
        }

        private LegacyArchiveServerConnection(IDataAggregator aggregator)
        {
            if (aggregator == null) throw new ArgumentNullException(nameof(aggregator));
            _aggregator = aggregator;
            ConnectionManager.Instance.ConnectionStatusChanged += FrontEndConnection_ConnectionStatusChanged;
        }

        private void FrontEndConnection_ConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            if (type != FrontEndType.Smart)
                return;
            // A disconnect is reported at once; a connect is not, since ArchiveConnected(true)
            // waits for RestrictionsSet.
            if (status != ConnectionStatus.Connected)
            {
                ArchiveConnected?.Invoke(false);                
            }
            if (_SubscribedOnFE)
                return;
            // Attached on the first Smart status change of any kind.
            FrontEndConnection.RestrictionsSet += FrontEndConnection_RestrictionsSet;
            _SubscribedOnFE = true;
        }

        private void FrontEndConnection_RestrictionsSet(FrontEndType type)
        {
            if (type != FrontEndType.Smart)
                return;
            // Reports true only if the front end is still Connected when restrictions arrive.
            ArchiveConnected?.Invoke(FrontEndConnection.Status == ConnectionStatus.Connected);
        }

        private static FrontEndConnection FrontEndConnection
        {
            get
            {
                FrontEndConnection fe;
                // Looked up on every access, so a replaced or removed front end is seen at once.
                if (!ConnectionManager.Instance.FrontEnds.TryGetValue(FrontEndType.Smart, out fe))
                    return null;
                return fe;
            }
        }

        public static void HandlePackets(IEnumerable<ChartArchiveEntity> list)
        {
            // Each registered connection receives the same list.
            foreach (var p in _connections.Values)
            {
                p.Handle(list);
            }
        }

        public static void HandlePacket(ClientMessageEntity entity)
        {
            foreach (var p in _connections.Values)
            {
                p.Handle(entity);
            }
        }

        public static void HandlePacket(LimitsOverflowEntity entity)
        {
            foreach (var p in _connections.Values)
            {
                p.Handle(entity);
            }
        }

        public static LegacyArchiveServerConnection GetOrCreateConnection(IDataAggregator aggregator)
        {
            LegacyArchiveServerConnection connection;
            if (_connections.TryGetValue(aggregator, out connection))
                return connection;
            connection = new LegacyArchiveServerConnection(aggregator);
            // Two racing callers may both construct; the one whose TryAdd fails returns the stored
            // instance, so all callers share one connection per aggregator.
            return _connections.TryAdd(aggregator, connection) ? connection : _connections[aggregator];
        }
    }
}
