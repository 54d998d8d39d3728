/*
 * Builds one CompareItem list that lines up strategy entries with report entries of the same name.
 * Strategy entries are added first. Each report entry then fills in the item whose StrategyName
 * matches it, or adds a report-only item. TComparer takes name and value selectors for any element
 * type; InputsComparer does the same for inputs with formatted values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GUI.MAT.CheckForm.InitFromReport
{
    public class TComparer<T>
    {
        List<CompareItem> compareItems = new List<CompareItem>();

        public TComparer(ItemType itemType, Func<T,string> name, Func<T,string> value, List<T> strategy, List<T> report)
        {   
            foreach (var si  in strategy)
            {
                CompareItem item = new CompareItem(itemType);
                item.SetStrategyNameValue(name(si), value(si));
                compareItems.Add(item);
            }

            foreach (var rInput in report)
            {
                // This is a linear search on strategy name only. If several strategy entries share
                // a name, the first one gets the report side. Report-only items keep a null
                // StrategyName, so a repeated report name adds another item.
                var sInput = compareItems.FirstOrDefault(c => c.StrategyName == name(rInput));
                if (sInput == null)
                {
                    sInput = new CompareItem(itemType);
                    compareItems.Add(sInput);
                }

                sInput.SetReportNameValue(name(rInput), value(rInput));
            }
        }

        internal List<CompareItem> GetResult()
        {
            return compareItems;
        }
    }

    public class InputsComparer
    {
        private const ItemType itemType = ItemType.Input;

        List<CompareItem> compareItems = new List<CompareItem>();

        public InputsComparer(List<TA.Script.AdsInput> strategyInputs, List<TA.Script.AdsInput> reportInputs)
        {   
            foreach (var si  in strategyInputs)
            {
                // For example, a trading input A shows as "A (T)", and its value reads
                // "VirtualSecurity (VirtualTimeframe)".
                var displayName = string.Format("{0}{1}", si.Name, si.IsForTrading ? " (T)" : "");
                CompareItem item = new CompareItem(ItemType.Input);
                item.SetStrategyNameValue(si.Name, si.VirtualSecurity + " (" + si.VirtualTimeframe + ")", displayName);
                compareItems.Add(item);
            }

            foreach (var rInput in reportInputs)
            {
                var displayName = string.Format("{0}{1}", rInput.Name, rInput.IsForTrading ? " (T)" : "");
                var sInput = compareItems.FirstOrDefault(c => c.StrategyName == rInput.Name);
                if (sInput == null)
                {
                    sInput = new CompareItem(ItemType.Input);
                    compareItems.Add(sInput);
                }
                
                // The suffixed text becomes ReportName itself, while the match above uses the
                // plain Name.
                sInput.SetReportNameValue(displayName, rInput.VirtualSecurity + " (" + rInput.VirtualTimeframe + ")");
            }
        }
        
        internal List<CompareItem> GetResult()
        {
            return compareItems;
        }
    }
}
