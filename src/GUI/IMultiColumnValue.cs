/*
 * Lets a value expose itself as a list of column values.
 */
namespace GUI
{
    using System.Collections.Generic;

    public interface IMultiColumnValue
    {
        IList<ColumnValue> GetColumns();
    }
}
