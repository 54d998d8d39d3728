namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Core.Managers;
    using SELRABEX.Common.DataStructures;

    /// <summary>
    /// The GUI's data pump: every half second it takes the position and balance changes
    /// PositionManager has gathered (TryGetChanges, which also raises BalanceChanged) and hands
    /// them to the positions windows and the client positions of a subscribed instrument to the
    /// windows showing them. Also copies entities into grid rows and gives windows their own
    /// filtered indexes. Other windows' subscriptions are in the other parts of this class.
    /// </summary>
    public partial class Engine
    {
        private static readonly Engine _instance = new Engine();
        private readonly Dictionary<PositionsByMarketBoardControl, int> _clientPositions = new Dictionary<PositionsByMarketBoardControl, int>();
        private readonly List<PositionsControl> _positions = new List<PositionsControl>();
        private readonly object _locker = new object();
        private readonly System.Threading.Timer _timer;

        public static Engine Instance
        {
            get { return _instance; }
        }

        private Engine()
        {
            _timer = new System.Threading.Timer(OnTimer, null, 500, 500);
        }

        /// <summary>
        /// Copies the entity's values into the row's columns of the same names.
        /// </summary>
        public static void UpdateRowFromEntity(DataRow row, object entity)
        {
            ControlTableUpdater.ApplyUpdates(null, row, entity);
        }

        /// <summary>
        /// The window gets the client positions of the instrument now and whenever they change.
        /// </summary>
        public void SubscribeClientPositions(PositionsByMarketBoardControl control, int idObject)
        {
            lock (_locker)
                _clientPositions[control] = idObject;
            SendClientPositions(control, idObject);
        }

        public void UnsubscribeClientPositions(PositionsByMarketBoardControl control, int idObject)
        {
            lock (_locker)
            {
                int subscribed;
                if (_clientPositions.TryGetValue(control, out subscribed) && subscribed == idObject)
                    _clientPositions.Remove(control);
            }
        }

        /// <summary>
        /// The positions window gets the positions that changed.
        /// </summary>
        public void SubscribePositions(PositionsControl control)
        {
            lock (_locker)
                if (!_positions.Contains(control))
                    _positions.Add(control);
        }

        public void UnSubscribePositions(PositionsControl control)
        {
            lock (_locker)
                _positions.Remove(control);
        }

        /// <summary>
        /// The window's own index over the manager's values (added once per name), grouped by the
        /// key given; the window is subscribed to it. Call under the manager's lock.
        /// </summary>
        public IIndexedEnumerable<int, TValue> GetIndex<TKey, TValue>(IndexedListManager<TKey, TValue> manager, FilteredIndexProperties<TValue> properties, Func<TValue, int> keySelector)
        {
            IIndexedEnumerable<int, TValue> index = manager[properties.Name] as IIndexedEnumerable<int, TValue>;
            if (index == null)
            {
                index = new IndexedFilteredList<int, TValue>(properties.Name, keySelector, properties.Filter);
                manager.AddIndex(index);
            }
            manager.SubscribeIndex(index, properties.Subscriber);
            return index;
        }

        private static void SendClientPositions(PositionsByMarketBoardControl control, int idObject)
        {
            List<ClientSubAccPositionEntity> positions;
            lock (PositionManager.Instance.SubAccountPositions.Locker)
                positions = PositionManager.Instance.GetSubAccountPositionsByObject(idObject).ToList();
            ScreenGrid.OnUi(control, () => control.UpdateClientPositions(positions));
        }

        private void OnTimer(object state)
        {
            try
            {
                IEnumerable<PositionManager.PositionKey> positions;
                IEnumerable<PositionManager.BalanceKey> balances;
                if (!PositionManager.Instance.TryGetChanges(out positions, out balances))
                    return;
                var changed = positions.ToList();
                List<PositionsControl> positionWindows;
                lock (_locker)
                    positionWindows = _positions.ToList();
                // a window not yet shown loads all its rows when it is (ReloadPositions); a shown one is
                // always queued onto, as this timer's thread is never its own (Mono's InvokeRequired may
                // say no while the window's handle is being made)
                foreach (var window in positionWindows.Where(w => w.IsHandleCreated))
                {
                    var control = window;
                    control.BeginInvoke(new Action(() => control.UpdatePositions(changed)));
                }
                var objects = new HashSet<int>(changed.Select(p => p.IdObject));
                List<KeyValuePair<PositionsByMarketBoardControl, int>> subscribers;
                lock (_locker)
                    subscribers = _clientPositions.Where(s => objects.Contains(s.Value)).ToList();
                foreach (var subscriber in subscribers)
                    SendClientPositions(subscriber.Key, subscriber.Value);
            }
            catch (Exception e)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("Engine update", e, "error");
            }
        }
    }
}
