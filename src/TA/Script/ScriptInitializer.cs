/*
 * Collects the metadata that a script declares, for the host to read. Script code derived from
 * this abstract base calls the protected Add helpers, and each helper appends to a public list or
 * dictionary: variables, parameters, series, inputs, chart indicators or global properties.
 * Subclasses fix the script kind and decide what input object AddInput builds.
 * ProcessInitialization and ProcessEvaluation are virtual hooks that return true here. The
 * indicator and strategy initializers override them to run the script's own methods first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;

namespace TA.Script
{
    public abstract class ScriptInitializer : IScriptedCode
    {
        protected TypesList Types = new TypesList();
        protected AxesKind Axes = new AxesKind();

        /// <summary>
        /// Variables and Parameters keep entries in call order, and a repeated name is added again
        /// rather than merged.
        /// </summary>
        public List<AdsFuncParameter> Variables = new List<AdsFuncParameter>();
        public List<AdsFuncParameter> Parameters = new List<AdsFuncParameter>();
        public List<XSeries> Series = new List<XSeries>();
        public List<AdsInput> AllInputs = new List<AdsInput>();
        public MultiDictionary<string, ChartIndicatorProperties> ChartIndicators = new MultiDictionary<string, ChartIndicatorProperties>();
        /// <summary>
        /// Keyed by variable name; AddGlobalVariable keeps only the first registration for a name.
        /// </summary>
        public Dictionary<string, AdsProperty> Properties = new Dictionary<string, AdsProperty>();

        public string Author;

        public string Description;

        public abstract ScriptedCodeType ScriptedCodeType { get; }

        /// <summary>
        /// Implemented per script kind, so the same arguments become an AdsInput for an indicator
        /// or an AdsStrategyInput for a strategy.
        /// </summary>
        protected abstract void AddInput(string name, Inputs type, int timeframe = 1, bool trading = true, string code = "");

        public string Name { get; set; }

        /// <summary>
        /// When no default is given, the value comes from the type's public parameterless
        /// constructor, or is null if there is none. For example, List&lt;int&gt; yields an empty
        /// list, while string stays null.
        /// </summary>
        protected void AddGlobalVariable(string name, Type type, object defaultValue = null)
        {
            var realValue = defaultValue;
            if (defaultValue == null)
            {
                var ci = type.GetConstructor(Type.EmptyTypes);
                realValue = (ci != null) ? Activator.CreateInstance(type) : null;
            }

            // A later call with the same name is ignored, so the first default value stays in
            // place.
            if (!Properties.ContainsKey(name))
                Properties.Add(name, new AdsProperty(name, type, realValue));
        }

        protected void AddVariable(string name, double value)
        {
            Variables.Add(new AdsFuncParameter(name, enumAllowedTypes.Double, value));
        }

        /// <summary>
        /// The numeric overloads tag the parameter as Double and pass mult through unchanged. The
        /// string overload leaves the type to the AdsFuncParameter constructor.
        /// </summary>
        protected void AddParameter(string name, double value, double mult = 1)
        {
            Parameters.Add(new AdsFuncParameter(name, enumAllowedTypes.Double, value, mult));
        }
        protected void AddParameter(string name, double value, string description, double mult = 1)
        {
            Parameters.Add(new AdsFuncParameter(name, enumAllowedTypes.Double, value, mult) { Description = description });
        }
        protected void AddParameter(string name, string value)
        {
            Parameters.Add(new AdsFuncParameter(name, value));
        }

        /// <summary>
        /// Shorthand for a red line on an undefined axis kind, going through the bool overload,
        /// which uses the default axis type.
        /// </summary>
        protected void AddSeries(string name)
        {
            AddSeries(name, DrawAs.Line, Color.Red, false, AxesKindList.Undefined);
        }

        /// <summary>
        /// Shadow series always go to a new axis kind with the default axis type and NewArea false.
        /// The axis size defaults to 30.
        /// </summary>
        protected void AddShadowSeries(string name, DrawAs drawAs, Color color, int size = 30)
        {
            AddSeries(name, drawAs, color, AxisType.Default, true, AxesKindList.New, false, size);
        }

        /// <summary>
        /// The only overload that sets NewArea and AxisSize; series added through the other
        /// overloads keep the XSeries defaults for both. ZeroBased is true only for
        /// AxisType.ZeroBased.
        /// </summary>
        protected void AddSeries(string name, DrawAs drawAs, Color color, AxisType zeroBased, bool visible, AxesKindList parent, bool newArea, int axisSize)
        {
            Series.Add(
                new XSeries()
                {
                    Color = color,
                    Name = name,
                    Style = drawAs,
                    Visible = true,
                    ZeroBased = zeroBased == AxisType.ZeroBased,
                    _PriceStudy = parent,
                    NewArea = newArea,
                    AxisSize = axisSize
                });
        }

        protected void AddSeries(string name, DrawAs drawAs, Color color, AxisType zeroBased, bool visible = true, AxesKindList parent = AxesKindList.Undefined)
        {
            Series.Add(
                new XSeries()
                {
                    Color = color,
                    Name = name,
                    Style = drawAs,
                    Visible = true,
                    ZeroBased = zeroBased == AxisType.ZeroBased,
                    _PriceStudy = parent
                });
        }

        /// <summary>
        /// Delegates with AxisType.Default, so a series added this way is never zero-based.
        /// </summary>
        protected void AddSeries(string name, DrawAs drawAs, Color color, bool visible = true, AxesKindList parent = AxesKindList.Undefined)
        {
            AddSeries(name, drawAs, color, AxisType.Default, visible, parent);
        }

        /// <summary>
        /// Stores only the colour and drawing style, under the given alias.
        /// </summary>
        protected void AddChartIndicator(string alias, DrawAs drawAs, Color color)
        {
            ChartIndicators.Add(alias,
                new ChartIndicatorProperties
                {
                    Color = color,
                    DrawAs = drawAs
                }
            );
        }

        protected void AddChartIndicator(string indName, Dictionary<string, string> parametersFromCode)
        {
        }

        protected void AddChartIndicator(string indName, Dictionary<string, double> parametersFromCode)
        {
        }

        /// <summary>
        /// The base hooks report success; subclasses first run the script's own method and then
        /// return this result.
        /// </summary>
        public virtual bool ProcessEvaluation()
        {
            return true;
        }

        public virtual bool ProcessInitialization()
        {
            return true;
        }

        /// <summary>
        /// Ignores its arguments and reports success.
        /// </summary>
        public bool InitializeAndPrepare(System.Collections.Generic.SortedList<long, double> pointsSimple, List<SELRABEX.Common.DataStructures.DataPoint> pointsCandle, bool inThread)
        {
            return true;
        }

        public IDrawingPointAlgorithmFactory DrawingPointAlgorithmFactory { get;set; }


        /// <summary>
        /// Accepts any version string.
        /// </summary>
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


        public Core.ISoundManager SoundManager
        {
            get
            {
                throw new NotImplementedException();
            }
            set { throw new NotImplementedException(); }
        }

        public Core.IMessagesManager MessagesManager
        {
            get
            {
                throw new NotImplementedException();
            }
            set { throw new NotImplementedException(); }
        }

        public void Prepare()
        {
            throw new NotImplementedException();
        }

        public List<AdsFuncParameter> GetParameters()
        {
            throw new NotImplementedException();
        }

        public List<AdsPropertyStr> GetGlobalVariables(int mtsid)
        {
            throw new NotImplementedException();
        }

        public void SetGlobalVariables(List<AdsPropertyStr> globalVars)
        {
            throw new NotImplementedException();
        }

    }
}
