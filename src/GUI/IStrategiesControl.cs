/*
 * Describes a control showing strategies in a DataTable, filled by UpdateData from MTSItem objects
 * and refreshed by RefreshControl.
 */
namespace GUI
{
    using System.Collections.Generic;
    using System.Data;

    using TA.Script;

    public interface IStrategiesControl
    {
        DataTable Table { get; }

        void UpdateData(IEnumerable<MTSItem> strategies);

        void RefreshControl();
    }
}
