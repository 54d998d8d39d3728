/*
 * Contract for a control whose items can be grouped by a chosen parameter, with values listed and
 * items counted per value.
 */
using System.Collections.Generic;
using GUI.MAT;

namespace GUI.Controls
{
    public interface IGrouppable
    {
        object Grouping { get; set; }
        object GroupingValue { get; set; }

        void SelectGroupingParameter(object value);
        /// <summary>
        /// SortedList returns entries ordered by string key.
        /// </summary>
        SortedList< string, object > GetGroupingParameters();
        SortedList< string, object> GetGroupingValues(object parameter);
        object GetActiveGrouping();
        int GetCount4GroupingValue(object grouping, object key);
        void GroupingValueChanging(object grouping, object value, bool final);
        void InitTabbedControl();
    }
}
