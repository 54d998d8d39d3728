namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Core.Managers;
    using SELRABEX.Common.DataStructures;

    /// <summary>
    /// The positions windows' part of the data pump: the positions PositionManager reports changed
    /// go to the subscribed windows every half second; windows get their filtered indexes of a
    /// manager's values here.
    /// </summary>
    public partial class Engine
    {
        private readonly List<PositionsControl> _positionsControls = new List<PositionsControl>();
        private readonly HashSet<ClientTradePosition> _changedPositions = new HashSet<ClientTradePosition>();
        private System.Threading.Timer _positionsTimer;

        public void SubscribePositions(PositionsControl control)
        {
            lock (_positionsControls)
            {
                if (!_positionsControls.Contains(control))
                    _positionsControls.Add(control);
                if (_positionsTimer == null)
                {
                    PositionManager.Instance.PositionChanged += OnPositionChanged;
                    _positionsTimer = new System.Threading.Timer(OnPositionsTimer, null, 500, 500);
                }
            }
        }

        public void UnSubscribePositions(PositionsControl control)
        {
            lock (_positionsControls)
                _positionsControls.Remove(control);
        }

        private void OnPositionChanged(ClientTradePosition position)
        {
            lock (_changedPositions)
                _changedPositions.Add(position);
        }

        private void OnPositionsTimer(object state)
        {
            try
            {
                List<ClientTradePosition> changed;
                lock (_changedPositions)
                {
                    if (_changedPositions.Count == 0)
                        return;
                    changed = _changedPositions.ToList();
                    _changedPositions.Clear();
                }
                List<PositionsControl> controls;
                lock (_positionsControls)
                    controls = _positionsControls.ToList();
                foreach (var control in controls.Where(c => c.IsHandleCreated && !c.IsDisposed))
                {
                    var target = control;
                    target.BeginInvoke((MethodInvoker)(() =>
                    {
                        if (target.IsDisposed)
                            return;
                        foreach (var position in changed)
                            target.UpdatePosition(position);
                    }));
                }
            }
            catch (Exception e)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("Engine positions update", e, "error");
            }
        }

        /// <summary>
        /// The manager's index of that name, made (grouping the values the filter takes by the
        /// key) and added to the manager when it is not there yet. The caller holds the
        /// manager's lock.
        /// </summary>
        public IIndexedEnumerable<int, T> GetIndex<TKey, T>(IndexedListManager<TKey, T> collection, FilteredIndexProperties<T> properties, Func<T, int> keySelector)
        {
            var index = (IIndex<T>)collection[properties.Name] as IIndexedEnumerable<int, T>;
            if (index == null)
            {
                index = new IndexedFilteredList<int, T>(properties.Name, keySelector, properties.Filter);
                collection.AddIndex(index);
            }
            return index;
        }
    }
}
