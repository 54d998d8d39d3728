/*
 * Pairs each named value from a strategy with the value of the same name from a report, then picks
 * which strategy inputs, parameters and global variables should take the report's value.
 * CompareItem holds both sides, and setting either value reruns UpdateState. ReportInitItem keeps
 * only items with CanChange set and looks up the members of its MTSWorker by StrategyName for the
 * items flagged FromReport.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Core.Extensions;

namespace GUI.MAT.CheckForm.InitFromReport
{
    public class CompareItem
    {
        public string CategoryName { get; private set; }
        public ItemType ItemType { get; private set; }

        public CompareItem(ItemType itemType)
        {
            this.ItemType = itemType;
            CategoryName = itemType.GetDescription();
        }

        /// <summary>
        /// The value is assigned last because its setter runs UpdateState, which reads the display
        /// names. Assigning it first would judge the item on the old name. A blank displayName
        /// leaves any earlier one in place.
        /// </summary>
        public void SetStrategyNameValue(string name, string value, string displayName = null)
        {
            StrategyName = name;
            if (!string.IsNullOrWhiteSpace(displayName)) StrategyDisplayName = displayName;
            StrategyValue = value;
        }

        public void SetReportNameValue(string name, string value, string displayName = null)
        {
            ReportName = name;
            if (!string.IsNullOrWhiteSpace(displayName)) ReportDisplayName = displayName;
            ReportValue = value;
        }

        public string StrategyName { get; private set; }
        private string strategyDisplayName;
        /// <summary>
        /// Falls back to StrategyName when no display name was given, so UpdateState sees a name
        /// whenever either one is set.
        /// </summary>
        public string StrategyDisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(strategyDisplayName)) return strategyDisplayName;
                return StrategyName;
            }
            private set
            {
                strategyDisplayName = value;
            }
        }

        public string ReportName { get; private set; }
        private string reportDisplayName;
        public string ReportDisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(reportDisplayName)) return reportDisplayName;
                return ReportName;
            }
            private set
            {
                reportDisplayName = value;
            }
        }

        private string strategyValue;
        public string StrategyValue
        {
            get
            {
                return strategyValue; 
            }
            private set 
            { 
                strategyValue = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Runs on every value assignment. With both sides named, it sets CanChange and FromReport
        /// to true. With only the strategy side named, it clears FromReport. With a blank strategy
        /// side, it changes nothing. CanChange is never cleared here. For example, after only
        /// SetStrategyNameValue, FromReport is false and CanChange keeps its default of false; a
        /// later SetReportNameValue makes both true.
        /// </summary>
        private void UpdateState()
        {
            if (!string.IsNullOrWhiteSpace(StrategyDisplayName))
            {
                if (!string.IsNullOrWhiteSpace(ReportDisplayName))
                {
                    CanChange = true;
                    FromReport = true;
                    return;
                }

                FromReport = false;
            }
        }

        private string reportValue;
        public string ReportValue
        {
            get
            {
                return reportValue; 
            }
            private set 
            { 
                reportValue = value;
                UpdateState();
            }
        }
        public bool FromReport { get; set; }
        public bool CanChange { get; set; }
    }

    public class ReportInitItem
    {
        public MTS.MTSWorker Worker { get; private set; }
        private List<CompareItem> items;

        public bool NeedInit { get; private set; }
        public bool InitCreateDateFromReport { get; set; }

        public bool InitDone { get; private set; }
        internal void SetInitDone()
        {
            InitDone = true;
        }

        public ReportInitItem(MTS.MTSWorker worker, List<CompareItem> items, bool init, bool initCreateDateFromReport)
        {
            this.Worker = worker;
	        // Only items with CanChange set are kept. As UpdateState sets that flag, this means
	        // items where both a strategy name and a report name were given.
	        this.items = items.Where(i => i.CanChange).ToList();
            this.NeedInit = init;
            this.InitCreateDateFromReport = initCreateDateFromReport;
        }

        /// <summary>
        /// Matches worker inputs by StrategyName, not by report name. Items whose FromReport was
        /// cleared after construction are left out.
        /// </summary>
        public IEnumerable<TA.Script.AdsInput> GetInputsToChange()
        {
            var names = new HashSet<string>(items.Where(i => i.ItemType == ItemType.Input && i.FromReport).Select(i => i.StrategyName));
            return Worker.Inputs.Where(i => names.Contains(i.Name));
        }

        public IEnumerable<TA.Script.AdsFuncParameter> GetParametersToChange()
        {
            var names = new HashSet<string>(items.Where(i => i.ItemType == ItemType.Parameter && i.FromReport).Select(i => i.StrategyName));
            return Worker.Parameters.Where(p => names.Contains(p.parName));
        }

        public IEnumerable<TA.Script.AdsPropertyStr> GetGlobalVariablesToChange()
        {
            var names = new HashSet<string>(items.Where(i => i.ItemType == ItemType.GlobalVariable && i.FromReport).Select(i => i.StrategyName));
            return Worker.GetGlobalVars().Where(p => names.Contains(p.Name));
        }
    }
}
