/*
 * Keeps a single shared in-memory store of today's news items, fed by the connection layer's news
 * updates, and logs each addition or deletion as an id/operation pair for consumers to drain.
 * Until the InitFinished marker arrives, a batch counts as the initial snapshot and only New items
 * are stored; after it, each item goes through UpdateNews. A reconnect of the news front end
 * clears that flag so a fresh snapshot loads again. After a batch that adds ids, the store is
 * trimmed to the configured maximum and the trimmed ids are logged as deletions. TryGetChanges
 * hands out the log and empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;

namespace Core
{
    public class NewsManager
    {
        /// <summary>
        /// Raised only during snapshot loading, to the largest Version among stored New items; live
        /// updates leave it unchanged.
        /// </summary>
        private long version;

        public long Version
        {
            get { return version; }
        }

        private SpinDictionaryStorage<int, NewsEntity> News =
            new SpinDictionaryStorage<int, NewsEntity>(new SortedList<int, NewsEntity>());

        private SpinListStorage<KeyValuePair<int, Operation>> updates = 
            new SpinListStorage<KeyValuePair<int, Operation>>(new List<KeyValuePair<int, Operation>>());

        public event OnNewsEvent OnNewsBodyUpdate;
        public event OnNewsEvent NewsReceived;

        static NewsManager instance = new NewsManager();

        private readonly List<KeyValuePair<int, Operation>> emptyChanges = new List<KeyValuePair<int, Operation>>(0);

        private NewsManager()
        {
            ConnectionManager.Instance.NewsUpdate += Instance_ConnectionNewsUpdate;
            ConnectionManager.Instance.ConnectionStatusChanged += Instance_ConnectionStatusChanged;
        }

        public static NewsManager Instance { get { return instance; } }

        void Instance_ConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            if (type == FrontEndType.News && status == ConnectionStatus.Connected)
            {
                IsInitFinished = false;
                updates = new SpinListStorage<KeyValuePair<int, Operation>>(new List<KeyValuePair<int, Operation>>(), updates);
            }
        }

        /// <summary>
        /// Splits snapshot loading from live updates: set by the InitFinished marker, cleared when
        /// the news connection reconnects.
        /// </summary>
        private volatile bool IsInitFinished;

        public void Instance_ConnectionNewsUpdate(IEnumerable<IADSerializable> updatedNews)
        {
            DateTime dtRelevantDate = DateTime.Today;
            bool wasChanged = false;

            foreach (var newNews in updatedNews)
            {
                var newEntity = (NewsEntity)newNews;

                // DateTime.Today is midnight, so an item dated yesterday 23:59 is dropped, while
                // the marker always passes whatever its date.
                if (newEntity.DtNews >= dtRelevantDate || newEntity.Operation == Operation.InitFinished)
                {
                    if (newEntity.Operation == Operation.InitFinished)
                    {
                        IsInitFinished = true;
                        continue;
                    }

                    if (IsInitFinished)
                    {
                        // A null here marks an id not yet stored, which UpdateNews and the next
                        // check rely on.
                        var oldEntity = News[newEntity.IdNews];

                        UpdateNews(oldEntity, newEntity);

                        if (newEntity.BodyNews != null && OnNewsBodyUpdate != null)
                            OnNewsBodyUpdate(newEntity);

                        // Only a previously unknown id counts as a change, so body replacements
                        // skip the trim below; a Delete for an unknown id still counts.
                        wasChanged |= oldEntity == null;
                    }
                    else if (newEntity.Operation == Operation.New)
                    {
                        News[newEntity.IdNews] = newEntity;
                        version = Math.Max(version, newEntity.Version);
                        updates.ExecuteWithLock(store => store.Add(new KeyValuePair<int, Operation>(newEntity.IdNews, newEntity.Operation)));
                        wasChanged = true;

                    }
                }
            }

            if (wasChanged)
            {
                // Shrink may return null, so only a non-null result is logged as Delete entries.
                var deleted = News.Shrink((int)AppConfig.Common.MaximumNewsCount);

                if (deleted != null)
                    updates.ExecuteWithLock(store => ((List<KeyValuePair<int, Operation>>)store).AddRange(deleted.Select(id => new KeyValuePair<int, Operation>(id, Operation.Delete))));
            }
        }

        /// <summary>
        /// Delete removes and logs only known ids; New or Update inserts an unknown id, raises
        /// NewsReceived and logs it under its own operation. For a known id only the body is
        /// replaced, and nothing is logged.
        /// </summary>
        void UpdateNews(NewsEntity oldEntity, NewsEntity newEntity)
        {
            switch (newEntity.Operation)
            {
                case Operation.Delete:
                    if (oldEntity != null)
                    {
                        News.Remove(newEntity.IdNews);
                        updates.ExecuteWithLock(store => store.Add(new KeyValuePair<int, Operation>(newEntity.IdNews, newEntity.Operation)));
                    }

                    break;

                case Operation.New:
                case Operation.Update:
                    if (oldEntity == null)
                    {
                        News[newEntity.IdNews] = newEntity;

                        if (NewsReceived != null)
                            NewsReceived(newEntity);

                        updates.ExecuteWithLock(store => store.Add(new KeyValuePair<int, Operation>(newEntity.IdNews, newEntity.Operation)));
                        return;
                    }

                        oldEntity.BodyNews = newEntity.BodyNews;

                    break;
            }
        }

        public bool TryGetChanges(out IEnumerable<KeyValuePair<int, Operation>> changes)
        {
            // Starts as the shared empty list so callers get an empty sequence rather than null
            // when the callback doesn't run.
            IList<KeyValuePair<int, Operation>> tchanges = emptyChanges;
            var result = updates.TryChangeList(store =>
            {
                // The log is copied before clearing, so the returned list isn't emptied by Clear.
                tchanges = store.ToList();
                store.Clear();
            });
            changes = tchanges;
            return result;
        }

        public NewsEntity this[int key]
        {
            get
            {
                // Absent ids yield null rather than throwing.
                NewsEntity result = null;
                News.TryGetValue(key, out result);
                return result;
            }
        }

        /// <summary>
        /// Yields each stored item's id with its last operation, the same pair shape as the change
        /// log.
        /// </summary>
        public IEnumerable<KeyValuePair<int, Operation>> GetNewsUpdates()
        {
            foreach (var news in News)
            {
                yield return new KeyValuePair<int, Operation>(news.IdNews, news.Operation);
            }

        }

        public IEnumerable<NewsEntity> GetNews()
        {
            // Copies into a list so callers don't iterate the live storage.
            return News.ToList();
        }

        /// <summary>
        /// Asks once for a body; it arrives through the news update handler and, after init, raises
        /// OnNewsBodyUpdate.
        /// </summary>
        public static void RequestNewsBody(int IdNews)
        {
            var subscription = new DataFlowSubscribeEntity{DataFlowType = EntityType.NewsBody, SubscribeType = SubscribeType.Once,
                            FlowKeys = new List<int> {IdNews} };

            ConnectionManager.Instance.SendPacket(subscription, FrontEndType.News);
        }
    }
}
