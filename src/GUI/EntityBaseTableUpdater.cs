/*
 * Applies a batch of entity add, edit and delete operations to a DataTable, keeping the key map
 * Keys in step with its rows. New rows are filled through ControlTableUpdater and inserted where
 * their key sits in Keys, either in that order or mirrored.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Data;
using System.Linq;

namespace GUI
{
    public class EntityBaseTableUpdater : BaseTableUpdater<EntityBase>, ITableUpdater<EntityBase>
    {
        public EntityBaseTableUpdater(DataTable dt, Func<EntityBase, int> getKey, bool insertToEnd = true, Func<EntityType, bool> isUpdateRequired = null, Func<EntityBase, bool> isUpdateAccepted = null) : base(dt, getKey, insertToEnd, isUpdateRequired, isUpdateAccepted) { }

        public void ApplyUpdates(Type controlType, System.Collections.Generic.IEnumerable<EntityBase> updates, object context = null)
        {
            // Suspends notifications, index upkeep and constraints until EndLoadData below.
            dataTable.BeginLoadData();

            foreach (var item in updates.OfType<EntityBase>())
            {
                int key = GetKey(item);
                int index = Keys.IndexOfKey(key);
                // For an unknown key, only Add or Edit create a row, so a Delete is ignored.
                if (index < 0)
                {
                    switch (item.Operation)
                    {
                        case Operation.Add:
                        case Operation.Edit:
                            var dr = dataTable.NewRow();
                            Keys.Add(key, dr);
                            // Index is re-read after adding because the new key's position decides
                            // where the row goes.
                            index = Keys.IndexOfKey(key);
                            ControlTableUpdater.ApplyUpdates(controlType, dr, new[] { item });
                            // When InsertToEnd is false, the position is mirrored: with 5 keys,
                            // index 1 gives row 3.
                            if (InsertToEnd)
                                dataTable.Rows.InsertAt(dr, index);
                            else
                                dataTable.Rows.InsertAt(dr, Keys.Count - index - 1);
                            break;
                    }
                }
                else
                {
                    switch (item.Operation)
                    {
                        // For a known key, Delete drops both the row and its Keys entry.
                        case Operation.Delete:
                            dataTable.Rows.Remove(Keys.Values[index]);
                            Keys.RemoveAt(index);
                            break;
                        case Operation.Add:
                        case Operation.Edit:
                            ControlTableUpdater.ApplyUpdates(controlType, Keys.Values[index], new[] { item });
                            break;
                    }
                }
            }

            dataTable.EndLoadData();
        }
    }
}
