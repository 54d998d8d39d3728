/*
 * Passes the data row that was selected on to the listener.
 */
namespace GUI
{
    using System.Data;

    public delegate void DataRowSelectedExDelegate(DataRow dr);
}
