/*
 * Base class for compiled scripts that records what a script declares during setup: numeric and
 * text parameters, variables, chart series, data inputs, chart indicator styles and named global
 * variables. The protected Add helpers only append to public collections, which the host can read
 * once ProcessInitialization has run. Subclasses override ProcessInitialization and
 * ProcessEvaluation to call the script's own Initialize or per-tick code first, then return the
 * base result, which is always true. The indicator and strategy subclasses expose Name under their
 * own property names.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using Core;
using TA.Script;

namespace GUI
{
    public class ScriptInitializer : IScriptedCode
    {
        protected TypesList Types = new TypesList();
        protected AxesKind Axes = new AxesKind();
        public List<AdsFuncParameter> Variables = new List<AdsFuncParameter>();
        public List<AdsFuncParameter> Parameters = new List<AdsFuncParameter>();
        public List<XSeries> Series = new List<XSeries>();
        public List<AdsInput> AllInputs = new List<AdsInput>();
        /// <summary>
        /// Keyed by chart indicator alias and filled by the AddChartIndicator overload that takes a
        /// drawing style and colour.
        /// </summary>
        public SELRABEX.Common.Helpers.MultiDictionary<string, ChartIndicatorProperties> ChartIndicators = new SELRABEX.Common.Helpers.MultiDictionary<string, ChartIndicatorProperties>();
        public String Author;
        public String Description;
        /// <summary>
        /// Global variables by name, each holding a type and its current value; AddGlobalVariable
        /// keeps the first entry registered under a name.
        /// </summary>
        public Dictionary<string, AdsProperty> Properties = new Dictionary<string, AdsProperty>();
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Add a global variable that is supposed to carry values from one tick to the next in the Evaluate loop
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        protected void AddGlobalVariable(string name, Type type, object defaultValue = null)
        {
            // Without a default, a type with a public parameterless constructor gets a fresh
            // instance, so List<double> starts as an empty list, while string, which has no such
            // constructor, starts as null.
            object o = defaultValue;
            if (defaultValue == null  && type.GetConstructor(Type.EmptyTypes) != null)
            {
                o = Activator.CreateInstance(type);
            }
            // A repeated name is ignored rather than throwing, so the first type and value
            // registered under it stay in place.
            if (!Properties.ContainsKey(name))
            {
                Properties.Add(name, new AdsProperty(name, type, o));
            }
        }

        protected void AddVariable(string name, double value)
        {
            // Variables are stored like numeric parameters but with a multiplier of 0.0, where
            // AddParameter defaults to 1.0.
            Variables.Add(new AdsFuncParameter(name, enumAllowedTypes.Simple, value, 0.0, null));
        }

        protected void AddParameter(string name, double value, double mult = 1.0)
        {
            Parameters.Add(new AdsFuncParameter(name, enumAllowedTypes.Simple, value, mult, null));
        }

        /// <summary>
        /// Used for strategies
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="description"></param>
        /// <param name="mult"></param>
        protected void AddParameter(string name, double value, string description, double mult = 1.0)
        {
            // Same as the shorter numeric overload, with the description set on the created
            // parameter.
            Parameters.Add(new AdsFuncParameter(name, enumAllowedTypes.Simple, value, mult, null) {Description = description}
                );
        }

        protected void AddParameter(string name, string value)
        {
            // Text-valued parameter, built with the name-and-value constructor instead of the
            // numeric form.
            Parameters.Add(new AdsFuncParameter(name, value));
        }

        protected void AddSeries(string name)
        {
            // With a bool fourth argument this resolves to the overload taking visible, so the
            // series is a visible red line on the price axes with ZeroBased false.
            AddSeries(name, DrawAs.Line, System.Drawing.Color.Red, true, AxesKindList.PriceAxes);
        }

        protected void AddShadowSeries(string name, DrawAs drawAs, System.Drawing.Color color, int size=30)
        {
            // Visible series on a new axis of the given size, 30 by default, with a simple axis
            // and NewArea false.
            AddSeries(name, drawAs, color, AxisType.Simple, true, AxesKindList.NewAxes, false, size);
        }

        protected void AddSeries(string name, DrawAs drawAs, System.Drawing.Color color, AxisType zeroBased, bool visible = true, AxesKindList parent = AxesKindList.PriceAxes)
        {
            // ZeroBased becomes true only for AxisType.ZeroBased; NewArea and AxisSize keep
            // whatever defaults XSeries gives them.
            Series.Add(new XSeries
            {
                Color = color,
                Name = name,
                Style = drawAs,
                Visible = visible,
                ZeroBased = zeroBased == AxisType.ZeroBased,
                _PriceStudy = parent
            });
        }

        protected void AddSeries(string name, DrawAs drawAs, System.Drawing.Color color, AxisType zeroBased, bool visible, AxesKindList parent, bool newArea, int axisSize)
        {
            Series.Add(new XSeries
            {
                Color = color,
                Name = name,
                Style = drawAs,
                Visible = visible,
                ZeroBased = zeroBased == AxisType.ZeroBased,
                _PriceStudy = parent,
                NewArea = newArea,
                AxisSize = axisSize
            });
        }

        protected void AddSeries(string name, DrawAs drawAs, System.Drawing.Color color, bool visible = true, AxesKindList parent = AxesKindList.PriceAxes)
        {
            // Forwards with AxisType.Simple, so series added through this overload are never
            // zero-based.
            AddSeries(name, drawAs, color, AxisType.Simple, visible, parent);
        }

        protected void AddInput(string name, Inputs type, int timeframe = 1, bool trading = true, string code = "")
        {
            // The Inputs value is narrowed to sbyte before becoming a DataPointsEnum, so both
            // enums must share numeric values within the sbyte range; the security code is looked
            // up through ScriptsManager and the returned id is stored as a string.
            AllInputs.Add(new AdsInput { Name = name, Type = (DataPointsEnum)(sbyte)type, Timeframe = timeframe, IsForTrading = trading, VirtualSecurity = ScriptsManager.Instance.GetIdFIBySecurityCode(code).ToString() });
        }

        protected void AddChartIndicator(string alias, DrawAs drawAs, System.Drawing.Color color)
        {
            ChartIndicators.Add(alias, new ChartIndicatorProperties { Color = color, DrawAs = drawAs });
        }

        protected void AddChartIndicator(string indName, System.Collections.Generic.Dictionary<string, string> parametersFromCode)
        {
            
        }

        protected void AddChartIndicator(string indName, System.Collections.Generic.Dictionary<string, double> parametersFromCode)
        {
        }

        /// <summary>
        /// The base hooks do nothing and report true; subclasses run the script code before
        /// returning this value.
        /// </summary>
        public virtual bool ProcessEvaluation()
        {
            return true;
        }

        public virtual bool ProcessInitialization()
        {
            return true;
        }

        #region IScriptedCode

        public bool InitializeAndPrepare(SortedList<Int64, Double> pointsSimple, List<DataPoint> pointsCandle, bool inThread)
        {
            
            return true;
        }

        public IDrawingPointAlgorithmFactory DrawingPointAlgorithmFactory
        {
            get;
            set;
        }

        public bool CheckCompilerVersion(string version)
        {
            return true;
        }

        /// <summary>
        /// Built from the Initialize method alone, an initializer holds no script hash, so it
        /// confirms none.
        /// </summary>
        public bool CheckScriptHash(string hash)
        {
            return false;
        }


        #region IScriptedCode Members

        public ISoundManager SoundManager
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IMessagesManager MessagesManager
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion

        public void Prepare()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IScriptedCode Members


        public List<AdsFuncParameter> GetParameters()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IScriptedCode Members


        public List<AdsPropertyStr> GetGlobalVariables(int mtsid)
        {
            throw new NotImplementedException();
        }

        public void SetGlobalVariables(List<AdsPropertyStr> globalVars)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
