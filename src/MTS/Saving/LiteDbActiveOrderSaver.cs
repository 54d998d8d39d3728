using SELRABEX.Common.Helpers;
using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MTS.Saving
{
    /// <summary>
    /// Keeps a robot's active orders (its live stop) in a LiteDB file beside its signals, in the
    /// robot's own folder; every save replaces the stored list.
    /// </summary>
    public class LiteDbActiveOrderSaver : IActiveOrderSaver
    {
        public event Action<Exception, string, int> OnSeriousError;

        private const string CollectionNameActiveOrders = "ActiveOrders";

        private readonly string dbFileName;
        private readonly string strategyName;
        private readonly ILogger logger;
        private readonly object dbLocker = new object();
        private Task lastSave = Task.FromResult(true);

        static LiteDbActiveOrderSaver()
        {
            BsonMapper.Global.Entity<ActiveOrderParameters>()
                .Id(o => o.SignalId, false);
        }

        public LiteDbActiveOrderSaver(string strategyName, int mtsId, ILogger logger)
        {
            this.strategyName = strategyName;
            this.logger = logger;
            // each robot of a strategy keeps its own orders, keyed by its own signal numbers
            dbFileName = Path.Combine(ApplicationPaths.Signals, strategyName, mtsId.ToString(), "active_orders.rdb");
        }

        public SignalSaverType SaverType => SignalSaverType.LiteDb;

        private LiteDatabase GetDbConnection()
        {
            // shared, as LiteDB 4 opened a file
            return new LiteDatabase(string.Format("filename={0};connection=shared", dbFileName));
        }

        private void CreateDirectory()
        {
            string dir = Path.GetDirectoryName(dbFileName);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        public List<ActiveOrderParameters> GetAllActiveOrders()
        {
            lock (dbLocker)
            {
                CreateDirectory();
                using (LiteDatabase db = GetDbConnection())
                {
                    return db.GetCollection<ActiveOrderParameters>(CollectionNameActiveOrders).FindAll().ToList();
                }
            }
        }

        /// <summary>
        /// Replaces the stored orders with the given ones (null or empty clears them). With async
        /// the write runs in the background; WaitSaver waits for it.
        /// </summary>
        public void CreateUpdateActiveOrders(List<ActiveOrderParameters> activeOrders, bool async = true)
        {
            Action save = () =>
            {
                lock (dbLocker)
                {
                    CreateDirectory();
                    using (LiteDatabase db = GetDbConnection())
                    {
                        var collection = db.GetCollection<ActiveOrderParameters>(CollectionNameActiveOrders);
                        collection.DeleteAll();
                        if (activeOrders != null && activeOrders.Count > 0)
                            collection.Upsert(activeOrders);
                    }
                }
            };

            if (!async)
            {
                save();
                return;
            }

            lastSave = Task.Factory.StartNew(save);
            lastSave.ContinueWith(tsk =>
            {
                AggregateException ae = tsk.Exception.Flatten();
                string type = string.Format("Не удалось сохранить активные заявки {0}", strategyName);
                logger.LogToMessages(string.Format("Ошибка. {0}.", type));
                logger.LogToFile(string.Format("Ошибка. {0}. {1}", type, ae.InnerException ?? ae), ae.InnerException ?? ae);
                OnSeriousError?.Invoke(ae, type, 0);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public bool ConvertTo(IActiveOrderSaver activeOrderSaver)
        {
            activeOrderSaver.CreateUpdateActiveOrders(GetAllActiveOrders(), false);
            return true;
        }

        public void ClearAllItems()
        {
            lock (dbLocker)
            {
                CreateDirectory();
                using (LiteDatabase db = GetDbConnection())
                {
                    db.DropCollection(CollectionNameActiveOrders);
                }
            }
        }

        /// <summary>
        /// The last background save, started after timeToStart ms at the latest.
        /// </summary>
        public Task WaitSaver(int timeToStart = 0)
        {
            return lastSave;
        }
    }
}
