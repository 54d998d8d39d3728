/*
 * Holds a strategy's saved run settings: limits, history range, costs, inputs, parameters and time
 * management period names. These are written to XML inside TemplatesList and later pushed back
 * onto an MTSWorker by Apply. The copying constructor captures them from any IParametersOfMTS.
 * Name and Test tell which strategy and which kind of worker a template serves. Interface members
 * that only make sense for a running strategy return fixed values or do nothing.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using MTS.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TA.Script;

namespace MTS
{
    public partial class TemplateOfMTS : IParametersOfMTS
    {
        /// <summary>
        /// Copies scalar settings field by field and wraps each input and parameter in a new
        /// AdsInput or AdsFuncParameter. Stop rules, OrderType, ReactionMode and WorkingMode are
        /// not taken from the source.
        /// </summary>
        public TemplateOfMTS(string name, bool test, IParametersOfMTS template) : this()
        {
            Name = name;
            Test = test;
            _LimitType = template.LimitType;
            _MinShort = template.MinShort;
            _MaxLong = template.MaxLong;
            StartCapital = template.StartCapital;
            _HistoryType = template.HistoryType;
            CountedBars = template.CountedBars;
            _HistoryStart = template.HistoryStart;
            _HistoryEnd = template.HistoryEnd;
            _CommissionType = template.CommissionType;
            _Commission = template.Commission;
            RepoCommission = template.RepoCommission;
            _OrderSlippage = template.OrderSlippage;
            SlippageType = template.SlippageType;
            ClosePositionLastBar = template.ClosePositionLastBar;
            FillMarketType = template.FillMarketType;
            ReportType = template.ReportType;

            foreach (var item in template.GetInputs())
            {
                _Inputs.Add(new AdsInput(item));
            }

            foreach (var item in template.GetParameters())
            {
                _Parameters.Add(new AdsFuncParameter(item));
            }

            var timeManList = template.GetTimeManagementListStrings();
            // Only the first string of each entry, the period name, is kept; the rule objects are
            // not. A null list leaves TimeManagementPeriods null, and an entry with no strings
            // makes First throw.
            TimeManagementPeriods = timeManList?.Select(sa => sa.First()).ToArray();
        }

        List<AdsInput> _Inputs = new List<AdsInput>();

        public List<AdsInput> GetInputs()
        {
            return _Inputs;
        }

        /// <summary>
        /// Appends to the existing list instead of replacing it, so each assignment to Inputs adds
        /// items. A null value throws.
        /// </summary>
        protected void SetInputs(List<AdsInput> value)
        {
            foreach (var item in value)
            {
                _Inputs.Add(item);
            }
        }

        /// <summary>
        /// The getter hands out the live list, so a caller that adds to it changes the template.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Input")]
        public List<AdsInput> Inputs
        {
            get { return GetInputs(); }

            set { SetInputs(value); }
        }

        List<AdsFuncParameter> _Parameters = new List<AdsFuncParameter>();

        public List<AdsFuncParameter> GetParameters()
        {
            return _Parameters;
        }

        /// <summary>
        /// Appends like SetInputs. The public SetParameters(List&lt;double&gt;) overload further
        /// down is a separate method with an empty body.
        /// </summary>
        protected void SetParameters(List<AdsFuncParameter> value)
        {
            foreach (var item in value)
            {
                _Parameters.Add(item);
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Parameter")]
        public List<AdsFuncParameter> Parameters
        {
            get { return GetParameters(); }

            set { SetParameters(value); }
        }

        private LimitsControl _LimitType;
        public LimitsControl LimitType { get { return _LimitType; } set { _LimitType = value; } }

        private HistoryTypes _HistoryType;
        public HistoryTypes HistoryType { get { return _HistoryType; } set { _HistoryType = value; } }

        public int CountedBars { get; set; }

        private DateTime _HistoryStart;
        public DateTime HistoryStart { get { return _HistoryStart; } set { _HistoryStart = value; } }

        private DateTime _HistoryEnd;
        public DateTime HistoryEnd { get { return _HistoryEnd; } set { _HistoryEnd = value; } }

        private SlippageTypes _CommissionType;
        public SlippageTypes CommissionType { get { return _CommissionType; } set { _CommissionType = value; } }

        private double _Commission;
        public double Commission { get { return _Commission; } set { _Commission = value; } }

        public double RepoCommission { get; set; }

        private double _OrderSlippage;
        public double OrderSlippage { get { return _OrderSlippage; } set { _OrderSlippage = value; } }

        public OrderType OrderType { get; set; }

        private double _MinShort;
        public double MinShort { get { return _MinShort; } set { _MinShort = value; } }
        private double _MaxLong;
        public double MaxLong { get { return _MaxLong; } set { _MaxLong = value; } }
        public double StartCapital { get; set; }

        public event Action<List<AdsPropertyStr>> SaveGlobalVarsEvent;

        /// <summary>
        /// These three return an empty list, an empty string and zero rather than real globals,
        /// source code or balance.
        /// </summary>
        public List<AdsPropertyStr> GetGlobalVars()
        {
            return new List<AdsPropertyStr>();
        }

        public string GetSourceCode()
        {
            return string.Empty;
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("test")]
        public bool Test { get; set; }

        public double GetBalance()
        {
            return 0.0;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when loading.
        /// </summary>
        public TemplateOfMTS()
        {

        }

        /// <summary>
        /// Matches inputs by Name and parameters by _Name. A parameter with no saved match keeps
        /// its current value, while every input's Apply is called, with null when nothing matches.
        /// The scalar settings are then copied over, and ReportType is set last.
        /// </summary>
        public void Apply(MTSWorker mts, IList<ITimeManagementRule> list)
        {
            foreach (var item in mts.Inputs)
            {
                item.Apply(Inputs.FirstOrDefault(x => x.Name == item.Name));
            }
            foreach (var item in mts.GetParameters())
            {
                var savedParameter = Parameters.FirstOrDefault(x => x._Name == item._Name);
                if (savedParameter != null)
                {
                    item.Value = savedParameter.Value;
                }
            }

            mts.LimitType = LimitType;
            mts.MinShort = MinShort;
            mts.MaxLong = MaxLong;
            mts.HistoryType = HistoryType;
            mts.CountedBars = CountedBars;
            mts.HistoryStart = HistoryStart;
            mts.HistoryEnd = HistoryEnd;
            mts.CommissionType = CommissionType;
            mts.Commission = Commission;
            mts.RepoCommission = RepoCommission;
            mts.OrderSlippage = OrderSlippage;
            mts.SlippageType = SlippageType;

            // A testing worker gets the saved capital, or 1000000 when it is 0; any other worker
            // gets 0. So a saved capital of 50000 applies only when testing.
            if (mts.IsTest)
            {
                mts.StartCapital = StartCapital == 0 ? 1000000 : StartCapital;
            }
            else
            {
                mts.StartCapital = 0;
            }
            mts.ClosePositionLastBar = ClosePositionLastBar;
            mts.SetFillMarketType(FillMarketType);

            // With no saved period names, the worker's current time management is left alone.
            if (TimeManagementPeriods != null && TimeManagementPeriods.Length > 0)
            {
                // Rules are taken from the supplied list by TimeManagementRuleName, in that list's
                // order, and saved names absent from it are dropped. For example, periods [A, C]
                // with a list holding A and B give only A.
                var timeManConfig = list.Where(l => TimeManagementPeriods.Contains(l.TimeManagementRuleName)).ToList();
                mts.SetTimeManagementList(new TimeManagementRulesList(timeManConfig));
            }

            mts.ReportType = ReportType;
        }

        [XmlArray]
        public string[] TimeManagementPeriods { get; set; }

        /// <summary>
        /// Also requires the kind to agree: a template with Test true matches only an
        /// MTSWorkerTesting, and one with Test false matches only other workers.
        /// </summary>
        public bool TemplateByNameAndTest(MTSWorker mts)
        {
            return this.Name == mts.Strategy.StrategyName && (((mts is MTSWorkerTesting) && this.Test) || (!this.Test && !(mts is MTSWorkerTesting)));
        }

        /// <summary>
        /// Ignores Test, so both kinds of template for a strategy match.
        /// </summary>
        public bool TemplateByName(MTSWorker mts)
        {
            return this.Name == mts.Strategy.StrategyName;
        }

        public string GetSlippageString()
        {
            // Example: 0.5 with Percents gives "0.5 %"; any other SlippageType gets the currency
            // suffix.
            return $"{OrderSlippage} {(SlippageType == SlippageTypes.Percents ? "%" : "руб.")}";
        }

        public SlippageTypes SlippageType { get; set; }

        public void SetParameters(List<double> parameters)
        {
        }

        /// <summary>
        /// Marked XmlIgnore, so it is left out of the template file.
        /// </summary>
        [XmlIgnore]
        public System.Collections.ObjectModel.ReadOnlyCollection<IndicatorToDraw> IndicatorsToDraw => null;

        public FillMarketType FillMarketType { get; set; }

        public bool NotifyChat => false;

        public MTSReaction ReactionMode { get; set; }

        public int BarsForLoadOnlyHistory => 0;

        public bool UseEnterMKT => false;

        public bool UseCloseLMT => false;

        public bool OneSignalOnBar { get { return true; } }

        public bool IsDisposed => false;

        public WorkingModes WorkingMode { get; set; }

        public ReportType ReportType { get; set; }

        public bool ClosePositionLastBar { get; set; }
        public string StrategyPseudonym { get { return String.Empty; } }

        public bool ClearQueueOnCancelFilled => false;

        public void SetStartParameters(int longLimit, int shortLimit, double slippage, string pseudonym)
        {
        }

        public void SetCurrentPosition(decimal price, int newCurrentPosition)
        {
        }

        /// <summary>
        /// These are private fields, so XmlSerializer does not write them. A reloaded template has
        /// no stop rules and only the names in TimeManagementPeriods.
        /// </summary>
        private StopRulesList stopRules;
        private TimeManagementRulesList timeManagementList;

        public void SetStopRules(StopRulesList stopRules)
        {
            this.stopRules = stopRules;
        }

        public string GetStopRulesSerialized()
        {
            // Without stop rules, both getters return empty results rather than null.
            return stopRules?.Serialize() ?? string.Empty;
        }

        public List<string[]> GetStopRulesStrings()
        {
            return stopRules?.GetStopRules().Select(r => r.RuleNameDescription()).ToList() ?? new List<string[]>();
        }

        /// <summary>
        /// The template keeps the rules and, for saving, their period names.
        /// </summary>
        public void SetTimeManagementList(TimeManagementRulesList timeManagementList, bool init = false)
        {
            this.timeManagementList = timeManagementList;
            // Passing null clears the period names as well, and an entry with no strings makes
            // First throw.
            TimeManagementPeriods = timeManagementList?.GetTimeManagementRulesStrings().Select(sa => sa.First()).ToArray();
        }

        public string GetTimeManagementListSerialized()
        {
            return timeManagementList?.Serialize() ?? string.Empty;
        }

        /// <summary>
        /// A template loaded from file has only the period names.
        /// </summary>
        public List<string[]> GetTimeManagementListStrings()
        {
            // Example: with no rules and periods [A, B], the result is [[A], [B]], the same shape
            // the copying constructor reads back with First.
            return timeManagementList?.GetTimeManagementRulesStrings()
                ?? TimeManagementPeriods?.Select(p => new[] { p }).ToList()
                ?? new List<string[]>();
        }

        /// <summary>
        /// A template has no trades, so there is nothing to recalculate.
        /// </summary>
        public void ChangeReportTypeAndRecalc(ReportType reportType)
        {
            ReportType = reportType;
        }

        /// <summary>
        /// A template does not run: the message only goes to the log.
        /// </summary>
        public void StopByNonCorrect(bool logAndStop, string msg, bool setError = true)
        {
            // Nothing is logged when logAndStop is false.
            if (logAndStop)
            {
                LogFileManager.AddError($"Template {Name}: {msg}", null, "error");
            }
        }

        /// <summary>
        /// A template has no strategy data window to move.
        /// </summary>
        public bool UpdateStrategyRayStartDate(AdsInput ip, long minPointsDate)
        {
            return false;
        }
    }
}
