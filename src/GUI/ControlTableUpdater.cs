/*
 * Fills a DataRow from any object by reflection. For each column of the row's table, a cached
 * getter reads the entity's public instance property or field with that column's name. The value
 * is then converted to the column's data type and assigned. Getters are built once per runtime
 * type and column name and shared across threads, and values that cannot be converted are stored
 * as DBNull.
 */
namespace GUI
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;

    /// <summary>
    /// Copies entities into grid table rows: each column of the row's table takes the public
    /// property (or field) of the same name, converted to the column's type; columns the entity
    /// has no member for keep their value.
    /// </summary>
    public static class ControlTableUpdater
    {
        /// <summary>
        /// Null results are cached too, so a column with no matching member is looked up by
        /// reflection only once per type.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, string>, Func<object, object>> Getters =
            new ConcurrentDictionary<Tuple<Type, string>, Func<object, object>>();

        public static void ApplyUpdates<T>(Type controlType, DataRow row, IEnumerable<T> items)
        {
            // Every item writes into the same row in turn, so where several items share a column,
            // the last item's value remains.
            foreach (var item in items)
                ApplyUpdates(controlType, row, (object)item);
        }

        public static void ApplyUpdates(Type controlType, DataRow row, object entity)
        {
            if (entity == null || row == null)
                return;
            Type type = entity.GetType();
            foreach (DataColumn column in row.Table.Columns)
            {
                // The key uses the runtime type rather than T, so derived types get their own
                // getters.
                var getter = Getters.GetOrAdd(Tuple.Create(type, column.ColumnName), key => MakeGetter(key.Item1, key.Item2));
                if (getter == null)
                    continue;
                object value = getter(entity);
                row[column] = ToColumnType(value, column.DataType);
            }
        }

        private static Func<object, object> MakeGetter(Type type, string name)
        {
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            // A readable non-indexer property wins over a field of the same name.
            if (property != null && property.CanRead && property.GetIndexParameters().Length == 0)
                return o => property.GetValue(o, null);
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
                return o => field.GetValue(o);
            return null;
        }

        private static object ToColumnType(object value, Type columnType)
        {
            if (value == null)
                return DBNull.Value;
            if (columnType == typeof(object) || columnType.IsInstanceOfType(value))
                return value;
            if (columnType == typeof(string))
                return value.ToString();
            if (value is IConvertible)
            {
                try
                {
                    // For example, int 2 into an int-backed enum column becomes that enum's value
                    // 2, while "abc" into an Int32 column throws FormatException and is stored as
                    // DBNull.
                    return columnType.IsEnum ? Enum.ToObject(columnType, value) : Convert.ChangeType(value, columnType);
                }
                catch (Exception)
                {
                    return DBNull.Value;
                }
            }
            return DBNull.Value;
        }
    }
}
