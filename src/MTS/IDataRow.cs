/*
 * Contract for objects that write their own values into a DataRow.
 */
using System.Data;

namespace MTS
{
    public interface IDataRow
    {
        void PopulateRow(DataRow row);
    }
}
