namespace GUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using SELRABEX.Common.Helpers;

    /// <summary>
    /// Keeps a grid's table in step with a set of entities: one row per key (GetKey), rows in
    /// key order (or reversed when not InsertToEnd). Load fills the table anew; subclasses apply
    /// the updates.
    /// </summary>
    public class BaseTableUpdater<T>
    {
        protected readonly DataTable dataTable;

        /// <summary>
        /// The rows by key, sorted by key.
        /// </summary>
        protected readonly SortedList<int, DataRow> Keys = new SortedList<int, DataRow>();

        protected readonly Func<T, int> GetKey;

        public bool InsertToEnd { get; private set; }

        public Func<EntityType, bool> IsUpdateRequired { get; private set; }

        public Func<EntityBase, bool> IsUpdateAccepted { get; private set; }

        public ADControl Control { get; set; }

        public BaseTableUpdater(DataTable dt, Func<T, int> getKey, bool insertToEnd = true,
            Func<EntityType, bool> isUpdateRequired = null, Func<EntityBase, bool> isUpdateAccepted = null)
        {
            dataTable = dt;
            GetKey = getKey;
            InsertToEnd = insertToEnd;
            IsUpdateRequired = isUpdateRequired ?? (t => true);
            IsUpdateAccepted = isUpdateAccepted ?? (e => true);
        }

        /// <summary>
        /// Replaces the rows with one row per item (the last item of a key wins).
        /// </summary>
        public void Load(Type controlType, IEnumerable<T> dataList)
        {
            dataTable.BeginLoadData();
            try
            {
                dataTable.Rows.Clear();
                Keys.Clear();
                foreach (var item in dataList)
                {
                    int key = GetKey(item);
                    DataRow row;
                    if (!Keys.TryGetValue(key, out row))
                    {
                        row = dataTable.NewRow();
                        Keys.Add(key, row);
                    }
                    ControlTableUpdater.ApplyUpdates(controlType, row, new object[] { item });
                }
                var rows = new List<DataRow>(Keys.Values);
                if (!InsertToEnd)
                    rows.Reverse();
                foreach (var row in rows)
                    dataTable.Rows.Add(row);
            }
            finally
            {
                dataTable.EndLoadData();
            }
        }
    }
}
