/*
 * Keeps an in-memory set of news items keyed by id and a log of id/operation changes that
 * consumers drain. A lazily created singleton subscribes to ConnectionManager news batches and
 * connection-status changes when it is constructed. Until a Clean item arrives, batches are
 * treated as the initial load and stored quietly; after it, updates go through UpdateNews, which
 * raises events. Whenever a batch adds something, storage is trimmed to the configured maximum and
 * the removed ids are logged as deletes. Consumers poll TryGetChanges for the pending log, while
 * GetNews and the indexer read the current set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core.Managers
{
    public class NewsManager
    {
        private static NewsManager _instance;
        public static NewsManager Instance
        {
            get { return _instance ?? (_instance = new NewsManager()); }
        }

        private SpinDictionaryStorage<int, NewsEntity> _news; 
        private SpinListStorage<KeyValuePair<int, Operation>> _updates;

        /// <summary>
        /// Stays false until a Clean item arrives, and goes back to false when the Plaza2
        /// connection becomes UnderConstruction, so batches after a reconnect are treated as an
        /// initial load again.
        /// </summary>
        private volatile bool _isInitFinished;
        /// <summary>
        /// Highest Version among items inserted during the initial load; the live path never
        /// changes it.
        /// </summary>
        private long _version;
        /// <summary>
        /// Shared empty result that TryGetChanges hands out when nothing is drained.
        /// </summary>
        private readonly List<KeyValuePair<int, Operation>> _emptyChanges = new List<KeyValuePair<int, Operation>>(0);
         
        public long Version { get { return _version; } }

        public event Action<NewsEntity> OnNewsBodyUpdate;
        public event Action<NewsEntity> NewsReceived;
        private NewsManager()
        { 
            _news = new SpinDictionaryStorage<int, NewsEntity>(new SortedList<int, NewsEntity>());
            _updates = new SpinListStorage<KeyValuePair<int, Operation>>(new List<KeyValuePair<int, Operation>>());

            ConnectionManager.Instance.NewsUpdate += OnConnectionManagerConnectionNewsUpdate;
            ConnectionManager.Instance.ConnectionStatusChanged += OnConnectionManagerConnectionStatusChanged;
        }
        private void OnConnectionManagerConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            if (type == FrontEndType.Plaza2 && status == ConnectionStatus.UnderConstruction)
            {
                _isInitFinished = false;
                // The change log is swapped for a new storage that is built with the previous one.
                _updates = new SpinListStorage<KeyValuePair<int, Operation>>(new List<KeyValuePair<int, Operation>>(), _updates);
            }
        }

        void OnConnectionManagerConnectionNewsUpdate(IEnumerable<IADSerializable> updatedNews)
        {
            // Midnight of the local current day: an Insert dated 23:59 yesterday is dropped, but a
            // Replace with the same date is kept.
            DateTime threshold = DateTime.Today;
            var hasNewNews = false;

            foreach (NewsEntity newEntity in updatedNews)
            {
                if (newEntity.DtNews < threshold  &&
                    newEntity.Operation != Operation.Clean &&
                    newEntity.Operation != Operation.Replace)
                {
                    continue;
                }

                if (newEntity.Operation == Operation.Clean)
                {
                    // The Clean item only switches to live mode; it is never stored.
                    _isInitFinished = true;
                }
                else if (_isInitFinished)
                {
                    hasNewNews |= UpdateNews(newEntity);
                }
                else
                {
                    // During the initial load, Delete items are ignored.
                    if (newEntity.Operation == Operation.Insert || newEntity.Operation == Operation.Replace)
                    {
                        // A new id is stored without raising NewsReceived, unlike the live path.
                        // An existing id goes to UpdateNews, which only copies the body.
                        var existNews = _news[newEntity.IdNews];
                        if (existNews == null)
                        {
                            _news[newEntity.IdNews] = newEntity;
                            _version = Math.Max(_version, newEntity.Version);
                            _updates.ExecuteWithLock(store => store.Add(new KeyValuePair<int, Operation>(newEntity.IdNews, newEntity.Operation)));
                            hasNewNews = true;
                        }
                        else
                        {
                            hasNewNews |= UpdateNews(newEntity);
                        }
                    }
                }
            }

            if (hasNewNews)
            {
                // Trimming runs only when something was added, and every id that Shrink returns is
                // logged as a Delete.
                var deleted = _news.Shrink(AppConfig.Common.MaximumNewsCount);
                if (deleted != null)
                    _updates.ExecuteWithLock(store => ((List<KeyValuePair<int, Operation>>)store).AddRange(deleted.Select(id => new KeyValuePair<int, Operation>(id, Operation.Delete))));
            }
        }

        private bool UpdateNews(NewsEntity newEntity)
        {
            var oldEntry = _news[newEntity.IdNews];
            UpdateNews(oldEntry, newEntity);
            // Fires for any item that carries a body, a fresh insert included.
            if (newEntity.BodyNews != null && OnNewsBodyUpdate != null)
                OnNewsBodyUpdate.Invoke(newEntity);

            // True whenever the id was absent before the call, including a Delete for an unknown
            // id.
            return oldEntry == null;
        }

        /// <summary>
        /// Drains the log: it copies the pending entries and clears them under the storage's lock.
        /// If TryChangeList returns false, the caller gets the shared empty list.
        /// </summary>
        public bool TryGetChanges(out IEnumerable<KeyValuePair<int, Operation>> changes)
        {
            IList<KeyValuePair<int, Operation>> tchanges = _emptyChanges;
            var res = _updates.TryChangeList(store =>
            {
                tchanges = store.ToList();
                store.Clear();
            });
            changes = tchanges;

            return res;
        }

        /// <summary>
        /// Yields lazily, pairing each stored id with the operation its entity last arrived with.
        /// </summary>
        public IEnumerable<KeyValuePair<int, Operation>> GetNewsUpdates()
        {
            foreach (var newsEntity in _news)
            {
                yield return new KeyValuePair<int, Operation>(newsEntity.IdNews, newsEntity.Operation);
            }
        }
        public IEnumerable<NewsEntity> GetNews()
        {
            return _news.ToList();
        }

        /// <summary>
        /// Asks the Plaza2 front end to subscribe to the NewsDetail flow for a single id.
        /// </summary>
        public void RequestNewsBody(int idNews)
        {
            var subscription = new DataFlowSubscribeEntity
            {
                DataFlowType = EntityType.NewsDetail,
                SubscribeType = SubscribeType.Subscribe,
                FlowKeys = new List<int> { idNews }
            };
            ConnectionManager.Instance.SendPacket(subscription, FrontEndType.Plaza2);
        }
        private void UpdateNews(NewsEntity oldEntity, NewsEntity newEntity)
        {
            switch (newEntity.Operation)
            {
                case Operation.Insert:
                case Operation.Replace:
                    if (oldEntity == null)
                    {
                        _news[newEntity.IdNews] = newEntity;
                        if (NewsReceived != null) NewsReceived.Invoke(newEntity);
                        _updates.ExecuteWithLock(store => store.Add(new KeyValuePair<int, Operation>(newEntity.IdNews, newEntity.Operation)));
                    }
                    else
                    {
                        // For an existing entry only the body changes; no event is raised here and
                        // nothing is logged.
                        oldEntity.BodyNews = newEntity.BodyNews;
                    }
                    break;
                case Operation.Delete:
                    if (oldEntity != null)
                    {
                        _news.Remove(newEntity.IdNews);
                        _updates.ExecuteWithLock(store => store.Add(new KeyValuePair<int, Operation>(newEntity.IdNews, newEntity.Operation)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns null when the key is absent instead of throwing.
        /// </summary>
        public NewsEntity this[int key]
        {
            get
            {
                NewsEntity res = null;
                _news.TryGetValue(key, out res);
                return res;
            }
        }
    }
}
