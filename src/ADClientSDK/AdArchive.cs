/*
 * Exposes news, chart archives and personal messages from the terminal by wrapping the
 * SharedConnection singleton. The news and personal-message events subscribe the terminal stream
 * when their first handler is added and unsubscribe it when the last handler is removed. Both
 * kinds also have getters that block on RequestDictionary. Chart archives are requested by id, and
 * their replies are matched back through _requestedArchives. Incoming batches reach each instance
 * through a weakly bound handler on SharedConnection.OnDataListReceived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ADClientSDK;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace ADClientSDK
{

    public class AdArchive : IAdArchive
    {

        private Action<NewsEntity[]> _onNews;
        public event Action<NewsEntity[]> OnNews
        {
            add
            {
                // Only the first handler triggers the terminal stream subscription; later handlers
                // just join the delegate.
                if (_onNews == null)
                    SharedConnection.Instance.SubscribeStream(EntityType.NewsBase);
                _onNews += value;
            }
            remove
            {
                _onNews -= value;
                // The stream is released only once the last handler is gone, so any remaining
                // handlers keep receiving news.
                if (_onNews == null)
                    SharedConnection.Instance.UnsubscribeStream(EntityType.NewsBase);
            }
        }
        /// <summary>
        /// Blocks for up to five seconds inside RequestDictionary and throws if the terminal does
        /// not answer in time.
        /// </summary>
        public NewsEntity[] GetNews()
        {
            return SharedConnection.Instance.RequestDictionary<NewsEntity>(EntityType.NewsBase);
        }
        public void RequestNewsBody(int idNews)
        {
            SharedConnection.Instance.RequestNewsBody(idNews);
        }


        /// <summary>
        /// Request ids still awaiting their chart reply; only the keys matter, and the stored value
        /// is always 0.
        /// </summary>
        private readonly ConcurrentDictionaryEx<int, int> _requestedArchives = new ConcurrentDictionaryEx<int, int>();
        public int RequestChartArchive(CandleType candleType, int idFi, DateTime centerPoint, BaseTimeFrame timeFrame, int days)
        {
            // The lock covers both the request and the registration. The reply handler takes the
            // same lock, so a reply handled on another thread cannot look up the id before it is
            // stored.
            lock (_requestedArchives)
            {
                var idr = SharedConnection.Instance.RequestChartArchive(candleType, idFi, centerPoint, timeFrame, days);
                _requestedArchives[idr] = 0;
                return idr;
            }
        }

        public event Action<ChartArchiveEntity[], int> OnChartArchive;

        
        private Action<ClientPersonalMessageEntity[]> _onClientPersonalMessages;
        public event Action<ClientPersonalMessageEntity[]> OnClientPersonalMessages
        {
            add
            {
                if (_onClientPersonalMessages == null)
                    SharedConnection.Instance.SubscribeStream(EntityType.ClientPersonalMessage);
                _onClientPersonalMessages += value;
            }
            remove
            {
                _onClientPersonalMessages -= value;
                if (_onClientPersonalMessages == null)
                    SharedConnection.Instance.UnsubscribeStream(EntityType.ClientPersonalMessage);
            }
        }
        public ClientPersonalMessageEntity[] GetClientPersonalMessages()
        {
            return SharedConnection.Instance.RequestDictionary<ClientPersonalMessageEntity>(EntityType.ClientPersonalMessage);
        }


        public AdArchive()
        {
            // Only a weak reference goes to the static helper, so the handler it attaches to the
            // shared connection holds no strong reference to this instance.
            SubscribeWeakly(new WeakReference(this));
        }

        /// <summary>
        /// Once the archive has been collected, Target is null and the handler does nothing for it.
        /// </summary>
        private static void SubscribeWeakly(WeakReference weak)
        {
            SharedConnection.Instance.OnDataListReceived += (listEntities, entityType, requestId) =>
            {
                var archive = weak.Target as AdArchive;
                if (archive != null)
                    archive.channelToTerminal_OnDataListReceived(listEntities, entityType, requestId);
            };
        }

        private void channelToTerminal_OnDataListReceived(
            List<IADSerializable> listEntities,
            EntityType entityType,
            uint requestId)
        {
            switch (entityType)
            {
                case EntityType.NewsBase:
                    _onNews?.Invoke(listEntities.OfType<NewsEntity>().ToArray());
                    break;
                case EntityType.ChartArchive:
                    if (OnChartArchive != null && listEntities.Count > 0)
                    {
                        // The first entity's IdRequest tells which request the whole batch
                        // answers. A batch is delivered only if its id is still registered, and
                        // the id is removed before delivery, so a later batch with the same id is
                        // dropped. When OnChartArchive has no handler, nothing is removed.
                        var emptyBarArchive = ((ChartArchiveEntity)listEntities[0]);
                        lock (_requestedArchives)
                        {
                            if (_requestedArchives.ContainsKey(emptyBarArchive.IdRequest))
                            {
                                _requestedArchives.Remove(emptyBarArchive.IdRequest);
                                OnChartArchive(listEntities.OfType<ChartArchiveEntity>().ToArray(), emptyBarArchive.IdRequest);
                            }
                        }
                    }
                    break;

                case EntityType.ClientPersonalMessage:
                    _onClientPersonalMessages?.Invoke(listEntities.OfType<ClientPersonalMessageEntity>().ToArray());
                    break;
            }
        }

        /// <summary>
        /// If the instance is collected while news handlers are still attached, the news stream is
        /// released on the shared connection.
        /// </summary>
        ~AdArchive()
        {
            if (_onNews != null)
                    SharedConnection.Instance.UnsubscribeStream(EntityType.NewsBase);
        }
    }
}
