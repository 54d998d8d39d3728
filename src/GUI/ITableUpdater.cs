/*
 * Fills a control's table from items of type T: Load takes a full list and ApplyUpdates takes
 * changes with an optional context. IsUpdateRequired and IsUpdateAccepted are predicates over an
 * entity type and an entity.
 */
namespace GUI
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using SELRABEX.Common.Helpers;

    #endregion

    public interface ITableUpdater<T>
    {
        ADControl Control { get; }

        Func<EntityType, bool> IsUpdateRequired { get; }

        Func<EntityBase, bool> IsUpdateAccepted { get; }

        void Load(Type controlType, IEnumerable<T> dataList);

        void ApplyUpdates(Type controlType, IEnumerable<T> updates, object context = null);
    }
}
