/*
 * Wraps one indicator instance for editing and script generation. The constructor resolves the
 * name to a built-in indicator type or a user script, fills IndicatorParameters with its defaults,
 * and prepares one CalculatedPoints list per output series. The input series is held as an
 * IConditionable in Access2Stream and is set through SetStream, which matches "Input.Series" text
 * against inputs from the GetAvailableInputs delegate. Parameter values are pushed into Indicator
 * by position through the Reset methods. The text methods render the indicator as a condition
 * part, a function call or a comparison key.
 */
namespace TA.Script
{
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;
    using ChartEngines.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Implements ICustomTypeDescriptor so a property grid lists only DisplayName-tagged properties
    /// plus the indicator parameters, and IConditionable so it can appear in conditions as an
    /// indicator.
    /// </summary>
    public class AdsIndicatorDefinition : ICustomTypeDescriptor, IConditionable
    {
        private string _alias;
        private string _name;
        public IndicatorBase Indicator;
        /// <summary>
        /// Supplies the inputs that SetStream matches names against; when null, SetStream uses a
        /// given stream object or builds a standalone input instead.
        /// </summary>
        public AvailableInputsDelegate GetAvailableInputs;
        public GetVariableByNameDelegate GetVariableByName;
        private AdsInput _inputStream;
        private IConditionable _access2Stream;
        private string resultStream;
        private int barsBackward;
        private enumBoolean showOnChart;
        /// <summary>
        /// Keyed by series name, each value a sorted list of long keys to doubles; the constructor
        /// creates one entry per output series through IndicatorBase.InitCalculatedPoints.
        /// </summary>
        public SortedList<string, SortedList<long, double>> CalculatedPoints;
        /// <summary>
        /// Per-series drawing settings, filled together with CalculatedPoints;
        /// VisualizationToString reads it.
        /// </summary>
        public SortedList<string, AdsSeriesDrawing> WhatSeries2Draw;
        public SortedList<long, double> points;
        public SortedList<long, DataPoint> candles;
        public GetIndicatorsListHandler GetIndicatorsList;
        public IEditorForm Editor;

        public string Alias { get => this._alias; set => this._alias = value; }
        public string Name { get => this._name; set => this._name = value; }
        [Browsable(false)]
        public string Algorithm => this.Indicator == null ? "" : this.Indicator.Algorithm;
        public List<string> Substrings = new List<string>();
        public int firstPlace = int.MaxValue;

        /// <summary>
        /// Raised before Access2Stream changes; a handler that sets cancel to true keeps the
        /// current stream.
        /// </summary>
        public event IndicatorSeriesIsChanging SeriesIsChanging;

        public AdsInput InputStream { get => this._inputStream; set => this._inputStream = value; }

        [DisplayName("Входной ряд")]
        [Description("Имя ряда данных, используемого для расчета индикатора")]
        [Category("Описание")]
        [Editor("TA.InputParameterEditor, GUI", typeof(UITypeEditor))]
        [TypeConverter(typeof(ConditionableConverter))]
        public IConditionable Access2Stream { get => this.GetAccess2Stream(); set => this.SetAccess2Stream(value); }

        private void SetAccess2Stream(IConditionable value)
        {
            bool cancel = false;
            this.SeriesIsChanging?.Invoke(this, value, out cancel);
            if (!cancel)
            {
                this._access2Stream = value;
                // The value is read as an AdsInputStream and its BaseInput becomes InputStream, so
                // both fields change together.
                this.InputStream = (this._access2Stream as AdsInputStream).BaseInput;
            }
        }

        private IConditionable GetAccess2Stream() => this._access2Stream;

        public string Stream
        {
            get => GetStream();
            set => SetStream(value);
        }

        /// <summary>
        /// Returns empty text until an input is assigned; otherwise it returns the stream's
        /// condition-part text, which Clone and the copy constructor pass back into SetStream.
        /// </summary>
        private string GetStream()
        {
            if (InputStream != null)
                return this._access2Stream.GetAsConditionPart();
            return "";
        }

        /// <summary>
        /// Text like "Data.High" selects the input named Data and its High series, while "Data"
        /// alone uses the input's own name and type. If no input matches, Access2Stream keeps its
        /// old value. Without the delegate, a supplied stream object is used as is; otherwise a new
        /// Closes input named after the whole text is built.
        /// </summary>
        public void SetStream(string value, IConditionable stream = null)
        {
            var inputs = new List<AdsInput>();
            if (this.GetAvailableInputs != null)//из энди
            {
                GetAvailableInputs(inputs);
                AdsInput input = null;
                // Only the first two dot-separated parts are used.
                string[] stream_parts = value.Split('.');
                foreach (AdsInput i in inputs)
                {
                    if (i.Name == stream_parts[0])
                    {
                        input = i;
                        break;
                    }
                }
                if (input != null)
                {
                    if (stream_parts.Length > 1)
                        Access2Stream = new AdsInputStream(input, stream_parts[1]);
                    else
                        Access2Stream = new AdsInputStream(input, input.Name, input.Type);
                }
            }
            else //из алгосборки
            {
                if (stream != null)
                {
                    Access2Stream = stream;
                }
                else
                {
                    Access2Stream = new AdsInputStream(new AdsInput(value, (int)DataPointsEnum.Closes, 0, ""), value);
                }
            }
        }

        /// <summary>
        /// Uses the same matching as the delegate branch, but against a caller-supplied list and
        /// with no fallback, so an unmatched name leaves Access2Stream unchanged.
        /// </summary>
        public void SetStream(string value, List<AdsInput> inputs)
        {
            AdsInput input = null;
            string[] stream_parts = value.Split('.');
            foreach (AdsInput i in inputs)
            {
                if (i.Name == stream_parts[0])
                {
                    input = i;
                    break;
                }
            }
            if (input != null)
            {
                if (stream_parts.Length > 1)
                    Access2Stream = new AdsInputStream(input, stream_parts[1]);
                else
                    Access2Stream = new AdsInputStream(input, input.Name, input.Type);
            }
        }

        [DisplayName("Производный ряд")]
        [Description("Имя ряда данных, получаемого в результате работы алгоритма")]
        [Category("Описание")]
        [TypeConverter(typeof(ResultStreamTypeConverter))]
        public string ResultStream
        {
            get { return this.resultStream; }
            set { SetResultStream(value); }
        }

        private void SetResultStream(string value)
        {
            // Assigns only when the text differs; nothing else is triggered.
            if (value != this.resultStream)
                this.resultStream = value;
        }

        [DisplayName("Смещение")]
        [Description("Количество баров назад")]
        [Category("Описание")]
        public int BarsBackward { get => this.barsBackward; set => this.barsBackward = value; }

        [DisplayName("Показывать на графике")]
        [Description("Показывать на графике")]
        [Category("Описание")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [Browsable(false)]
        public enumBoolean ShowOnChart { get => this.showOnChart; set => this.showOnChart = value; }

        public FuncParametersCollection IndicatorParameters { get; set; }

        /// <summary>
        /// Pushes each IndicatorParameters entry into Indicator by index, so both must share the
        /// same order and Indicator must accept at least Count parameters. Script indicators
        /// receive the whole parameter plus the reset flag; the others get only RealValue, and
        /// resetParams has no effect for them.
        /// </summary>
        public void ResetIndicatorFunctionParameters(bool resetParams)
        {
            for (int i = 0; i < this.IndicatorParameters.Count; i++)
            {
                var realValue = IndicatorParameters[i].RealValue;
                if (Indicator is IndFromScript indFromScript)
                    indFromScript.SetRealParameterWithReset(i, resetParams, IndicatorParameters[i]);
                else
                    this.Indicator.SetRealParameter(i, realValue);
            }
        }

        /// <summary>
        /// Same positional push, but with each parameter's testing value and without the
        /// script-specific path.
        /// </summary>
        public void ResetIndicatorFunctionParametersForOptimization()
        {
            for (int i = 0; i < this.IndicatorParameters.Count; i++)
            {
                var realValue = IndicatorParameters[i].GetRealValueForTesting();
                this.Indicator.SetRealParameter(i, realValue);
            }
        }

        public AdsFuncParameter this[string name]
        {
            get => GetParameterByName(name);
            set => SetParameterByName(name, value);
        }

        /// <summary>
        /// Copies only parValue into the first parameter with that name; the passed object is not
        /// stored, and an unknown name is ignored.
        /// </summary>
        private void SetParameterByName(string name, AdsFuncParameter value)
        {
            foreach (AdsFuncParameter param in this.IndicatorParameters)
            {
                if (param.parName == name)
                {
                    param.parValue = value.parValue; return;
                }
            }
        }

        /// <summary>
        /// Returns the first parameter whose parName matches, or null when none does.
        /// </summary>
        public AdsFuncParameter GetParameterByName(string name)
        {
            AdsFuncParameter foundParameter = null;
            foreach (AdsFuncParameter param in this.IndicatorParameters)
            {
                if (param.parName == name)
                {
                    foundParameter = param; break;
                }
            }

            return foundParameter;
        }


        public string MainStream { get; private set; }

        /// <summary>
        /// Resolution order is a built-in type by name, then the given script, then a user script
        /// looked up by name with the users namespace prefix removed. A script that fails to build,
        /// or a name found nowhere, throws NotImplementedException.
        /// </summary>
        public AdsIndicatorDefinition(string alias, string name, TorlafenScript users = null, string mainStream = null)
        {
            this.Alias = alias;
            this.Name = name;
            this.IndicatorParameters = new FuncParametersCollection();
            this.CalculatedPoints = new SortedList<string, SortedList<long, double>>();
            this.WhatSeries2Draw = new SortedList<string, AdsSeriesDrawing>();
            this.points = new SortedList<long, double>();
            this.candles = new SortedList<long, DataPoint>();

            Type indType = null;
            if (!IndicatorBase.GetTypeByName(name, out indType))
            {
                if (users == null)
                {
                    users = ScriptsManager.Instance.GetCustomIndicatorByName(name.Replace(ScriptedCode.UsersNamespace + ".", ""));
                }

                if (users != null)
                {
                    var scr = users.Build();
                    if (scr != null)
                    {
                        // The script is prepared before its parameters are read, and those
                        // parameters become IndicatorParameters.
                        scr.Prepare();
                        this.IndicatorParameters.Add(scr.GetParameters());
                        this.Indicator = new IndFromScript(scr);
                    }
                    else
                    {
                        throw (new NotImplementedException(string.Format("Не удалось создать Индикатор {0}.", name)));
                    }
                }
                else
                {
                    throw (new NotImplementedException(string.Format("Индикатор {0} не найден.", name)));
                }
            }
            else
            {
                var stream = OhlcStreams.Closes;
                this.IndicatorParameters.Clear();
                // GetDefaults fills IndicatorParameters and the default input series, and the
                // parameter values become constructor arguments in order. For example, defaults 14
                // and 2 give Activator.CreateInstance(indType, 14, 2).
                if (IndicatorBase.GetDefaults(name, out stream, this.IndicatorParameters))
                {
                    object[] arr = new object[this.IndicatorParameters.Count];
                    for (int i = 0; i < this.IndicatorParameters.Count; i++)
                        arr[i] = this.IndicatorParameters[i].parValue;

                    this.Indicator = Activator.CreateInstance(indType, arr) as IndicatorBase;

                    // Only IndAsIs receives the default series from GetDefaults.
                    if (this.Indicator is IndAsIs)
                        (this.Indicator as IndAsIs).Stream = stream;
                }
            }
            IndicatorBase.InitCalculatedPoints(this.Indicator, CalculatedPoints, WhatSeries2Draw);
            // An explicit mainStream wins. An empty indicator MainStream falls back to the first
            // series key in sorted order, and ResultStream starts as that series.
            MainStream = !string.IsNullOrEmpty(mainStream) ? mainStream : Indicator.MainStream;
            if (MainStream == "")
            {
                MainStream = CalculatedPoints.Keys[0];
            }
            this.ResultStream = MainStream;
        }

        /// <summary>
        /// Chains to the basic constructor, so the delegates are attached only after the indicator
        /// and parameters exist; Stream is not set here.
        /// </summary>
        public AdsIndicatorDefinition(string alias, string name, AvailableInputsDelegate getInputs, IEditorForm editor, GetVariableByNameDelegate getVariableByName)
            : this(alias, name)
        {
            this.GetAvailableInputs = getInputs;
            this.Editor = editor;
            this.GetVariableByName = getVariableByName;
        }

        /// <summary>
        /// Uses the script's namespaced name as both alias and name, and passes the script itself
        /// so no lookup by name is needed.
        /// </summary>
        public AdsIndicatorDefinition(TorlafenScript usersInd, IEditorForm editor = null)
            : this(usersInd.NameWithNamespace, usersInd.NameWithNamespace, usersInd)
        {
            this.Editor = editor;
        }

        /// <summary>
        /// Builds a fresh indicator from the source's alias and name, then copies its settings.
        /// GetAvailableInputs is copied before Stream so the source's stream text is resolved
        /// against the same inputs; without the delegate, a new Closes input named after that text
        /// would be built.
        /// </summary>
        public AdsIndicatorDefinition(AdsIndicatorDefinition ind)
            : this(ind.Alias, ind.Name)
        {
            this.GetAvailableInputs = ind.GetAvailableInputs;
            this.Editor = ind.Editor;
            this.GetVariableByName = ind.GetVariableByName;
            this.Stream = ind.Stream;
            this.ResultStream = ind.ResultStream;
            this.BarsBackward = ind.BarsBackward;
            if (ind.Indicator.RealParameters != null)
            {
                for (int i = 0; i < ind.Indicator.RealParameters.Length; i++)
                {
                    this.Indicator.SetRealParameter(i, ind.Indicator.RealParameters[i]);
                }
            }

            // Each parameter is recreated through the AdsFuncParameter copy constructor, so this
            // instance gets its own parameter objects.
            for (int j = 0; j < ind.IndicatorParameters.Count; j++)
            {
                this.IndicatorParameters[j] = new AdsFuncParameter(ind.IndicatorParameters[j]);
            }
            this.Editor = ind.Editor;
        }

        /// <summary>
        /// Shared by all instances, so Clone calls run one at a time.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Unlike the copy constructor, this passes the template's Access2Stream object to
        /// SetStream, so without an inputs delegate the same stream object is reused rather than
        /// rebuilt. Any exception is logged, and the partly built copy, or null if construction
        /// failed, is returned.
        /// </summary>
        public static AdsIndicatorDefinition Clone(AdsIndicatorDefinition template)
        {
            AdsIndicatorDefinition ind = null;
            Monitor.Enter(locker);

            try
            {
                ind = new AdsIndicatorDefinition(template.Alias, template.Name);
                ind.GetAvailableInputs = template.GetAvailableInputs;
                ind.Editor = template.Editor;
                ind.GetVariableByName = template.GetVariableByName;
                ind.SetStream(template.Stream, template.Access2Stream);
                ind.ResultStream = template.ResultStream;
                ind.BarsBackward = template.BarsBackward;

                if (ind != null && ind.Indicator != null)
                {
                    if (template.Indicator.RealParameters != null)
                    {
                        for (int i = 0; i < template.Indicator.RealParameters.Length; i++)
                        {
                            // AdsFuncParameter values are recreated from name, type, value and
                            // multiplier so the copy does not share them; any other values are
                            // passed through unchanged.
                            var var = template.Indicator.RealParameters[i] as AdsFuncParameter;
                            if (var != null)
                                ind.Indicator.SetRealParameter(i, new AdsFuncParameter(var.parName, var.parType, var.parValue, var.multiplier));
                            else
                                ind.Indicator.SetRealParameter(i, template.Indicator.RealParameters[i]);
                        }

                    }
                    for (int i = 0; i < template.IndicatorParameters.Count; i++)
                    {
                        // IndicatorParameters take the template's testing values, which are again
                        // recreated when they are AdsFuncParameter objects.
                        var var = template.IndicatorParameters[i].GetRealValueForTesting() as AdsFuncParameter;
                        if (var != null)
                            ind.IndicatorParameters[i].SetValue(new AdsFuncParameter(var.parName, var.parType, var.parValue, var.multiplier), false);
                        else
                            ind.IndicatorParameters[i].SetValue(template.IndicatorParameters[i], false);
                    }
                }

            }
            catch (Exception ex)
            {
                LogFileManager.AddError("AdsIndicatorDefinition.Clone", ex, "error");
            }

            // Also reached after the catch, so the lock is released when an error is handled.
            Monitor.Exit(locker);

            return ind;
        }

        /// <summary>
        /// Returns true when the indicator types, stream text, parameter counts and full ToString
        /// text all match. ToString includes Alias, so identical indicators under different aliases
        /// compare unequal. Any exception, such as from a null argument, is logged and yields
        /// false.
        /// </summary>
        public bool IsEqual(AdsIndicatorDefinition ind)
        {
            bool res = false;

            try
            {
                res = this.Indicator.GetType() == ind.Indicator.GetType()
                    && ind.Stream == this.Stream
                    && ind.Indicator.RealParameters.Length == this.Indicator.RealParameters.Length
                    && this.ToString() == ind.ToString()
                    ;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("AdsIndicatorDefinition.IsEqual", ex, "error");
            }

            return res;
        }

        /// <summary>
        /// Produces the quoted alias, name and stream, then a quoted list of parameter values
        /// joined by '|', then the same values joined by commas. For example, alias 1, name SMA,
        /// stream Closes and parameters 14 and 2 give "1","SMA","Closes","14|2",14,2.
        /// </summary>
        public override string ToString()
        {
            var sb = "\"" + this.Alias + "\",\"" + this.Name + "\",\"" + this.Stream + "\"";

            var sbRTS = "\"";

            var sbvalues = "";
            // The loop counts Indicator.RealParameters but prefers the matching
            // IndicatorParameters value, falling back to the real parameter when that entry is
            // null.
            for (int i = 0; i < this.Indicator.RealParameters.Length; i++)
                if (this.IndicatorParameters[i] != null)
                {
                    if (i > 0)
                    {
                        sbvalues += "," + this.IndicatorParameters[i].parValue.ToString();
                        sbRTS += "|" + this.IndicatorParameters[i].parValue.ToString();
                    }
                    else
                    {
                        sbvalues += this.IndicatorParameters[i].parValue.ToString();
                        sbRTS += this.IndicatorParameters[i].parValue.ToString();
                    }
                }
                else if (i > 0)
                {
                    sbvalues += "," + this.Indicator.RealParameters[i]?.ToString();
                    sbRTS += "," + this.Indicator.RealParameters[i]?.ToString();
                }
                else
                {
                    sbvalues += this.Indicator.RealParameters[i].ToString();
                    sbRTS += this.Indicator.RealParameters[i].ToString();
                }

            sbRTS += "\"";
            return sb + "," + sbRTS + "," + sbvalues;
        }

        /// <summary>
        /// Builds a comma-joined key of name, stream and each parameter's _Value; LookForIndicator
        /// compares indicators by this key.
        /// </summary>
        public static string MakeToString(string name, string stream, FuncParametersCollection funcParameters)
        {
            string sb = name + "," + stream;
            for (int i = 0; i < funcParameters.Count; i++)
                sb += "," + funcParameters[i]._Value;
            return sb;
        }

        /// <summary>
        /// For each positional parameter, uses the matching funcParameters _Value when one is
        /// present, otherwise the object's text; a non-null funcParameters needs at least as many
        /// entries as parameters.
        /// </summary>
        public static string MakeToString(string alias, string name, string stream, object[] parameters, FuncParametersCollection funcParameters)
        {
            string sb = alias + "," + name + "," + stream;
            for (int i = 0; i < parameters.Length; i++)
                if (funcParameters != null && funcParameters[i] != null)
                    sb += "," + funcParameters[i]._Value;
                else
                    sb += "," + parameters[i]?.ToString();
            return sb;
        }

        /// <summary>
        /// Same as above, but with ready-made text overrides.
        /// </summary>
        public static string MakeToString(string alias, string name, string stream, object[] parameters, string[] funcParameters)
        {
            string sb = alias + "," + name + "," + stream;
            for (int i = 0; i < parameters.Length; i++)
                if (funcParameters != null && funcParameters[i] != null)
                    sb += "," + funcParameters[i];
                else
                    sb += "," + parameters[i]?.ToString();
            return sb;
        }

        /// <summary>
        /// The alias is empty, so the text starts with a comma.
        /// </summary>
        public string ToNormalString() => MakeToString("", Name, Stream, this.Indicator.RealParameters, IndicatorParameters);

        public AttributeCollection GetAttributes() => null;

        public string GetClassName() => TypeDescriptor.GetClassName(this, true);

        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);

        public TypeConverter GetConverter() => null;

        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);

        public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);

        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);

        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);

        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);

        /// <summary>
        /// Ignores the attribute filter and returns the same list as GetProperties().
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) => GetProperties();

        /// <summary>
        /// Keeps only reflected properties that carry a DisplayNameAttribute, then adds one
        /// descriptor per indicator parameter, so the parameters appear beside Access2Stream,
        /// ResultStream and BarsBackward.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection descriptors = new PropertyDescriptorCollection(null);
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, null, true);
            foreach (PropertyDescriptor pd in properties)
            {
                // Get the attributes for this property.
                bool success = false;
                foreach (Attribute atr in pd.Attributes)
                {
                    if (atr is DisplayNameAttribute)
                    {
                        success = true;
                        break;
                    }
                }

                if (success)
                    descriptors.Add(pd);
            }
            foreach (AdsFuncParameter prop in this.IndicatorParameters)
            {
                PropertyDescriptor pd = new FuncParameterPropertyDescriptor(prop);
                descriptors.Add(pd);
            }
            return descriptors;
        }

        public object GetPropertyOwner(PropertyDescriptor pd) => this;

        /// <summary>
        /// Builds Name(Stream, parameters) and appends how the result is read. Named access is used
        /// when ResultStream differs from Algorithm or there are several series. For
        /// IndicatorResult the suffix is ["Series"] or nothing; otherwise it is .GetValue("Series",
        /// BarsBackward), or [BarsBackward] for a single default series with a non-zero offset,
        /// e.g. SMA(Closes, ...)[2].
        /// </summary>
        public string GetAsConditionPart(Type type = null)
        {
            string s = $"{Name}({Stream}{((IndicatorParameters.Count > 0) ? ", " + IndicatorParameters : "")})";

            string r = "";

            if (type == typeof(IndicatorResult))
            {
                if (ResultStream != Algorithm || CalculatedPoints.Count > 1)
                    r = $"[\"{ResultStream}\"]";
                else
                    r = "";
            }
            else
            {
                if (ResultStream != Algorithm || CalculatedPoints.Count > 1)
                    r = $@".GetValue(""{ResultStream}"", {BarsBackward})";
                else
                    r = BarsBackward != 0 ? $"[{BarsBackward}]" : "";
            }
            return s + r;
        }

        /// <summary>
        /// Same call text with no result suffix; script indicator names get the users namespace
        /// prefix unless they already contain it.
        /// </summary>
        public string ToFunctionCall()
        { 
            var funcName = Name;
            if (Indicator is IndFromScript && !funcName.Contains(ScriptedCode.UsersNamespace + "."))
                funcName = ScriptedCode.UsersNamespace + "." + funcName;
            return $"{funcName}({Stream}{((IndicatorParameters.Count > 0) ? ", " + IndicatorParameters : "")})";
        }

        /// <summary>
        /// Finds the first parameter linked to a variable named param.parName and reports that
        /// parameter's value type; type stays null when no parameter is linked.
        /// </summary>
        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            bool contains = false;
            type = null;
            foreach (AdsFuncParameter e in IndicatorParameters)
            {
                if (e.HasLink && e.Link._Name == param.parName)
                {
                    contains = true;
                    type = e.GetTypeOfValue();
                    break;
                }
            }
            return contains;
        }

        public void SetInputStream(string input) => Stream = input;

        /// <summary>
        /// Empties each series list in place, so any holder of a list reference sees it emptied.
        /// </summary>
        public void ClearCalculatedPoints()
        {
            foreach (var kvp in CalculatedPoints)
            {
                kvp.Value.Clear();
            }
        }

        /// <summary>
        /// Replaces each series list with a new empty one and keeps the keys; lists handed out
        /// earlier keep their data.
        /// </summary>
        public void ReassignCalculatedPoints()
        {
            for (int i = 0; i < this.CalculatedPoints.Count; i++)
                this.CalculatedPoints[this.CalculatedPoints.Keys[i]] = new SortedList<long, double>();
        }

        /// <summary>
        /// Deduplicates against a shared list by name, stream and parameter values. A match gives
        /// this instance that entry's alias; otherwise the alias becomes the list's current count
        /// and this instance is appended, so a list of 3 gives alias 3. The result is always true.
        /// </summary>
        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            var ind = MakeToString(Name, Access2Stream.ToString(), IndicatorParameters);
            bool find = false;
            foreach (AdsIndicatorDefinition i in indicators)
            {
                if (MakeToString(i.Name, i.Access2Stream.ToString(), i.IndicatorParameters) == ind)
                {
                    this.Alias = i.Alias;
                    find = true;
                    break;
                }
            }

            if (!find)
            {
                this.Alias = indicators.Count.ToString();
                indicators.Add(this);
            }
            return true;
        }

        [Browsable(false)]
        public string ID => Alias;

        /// <summary>
        /// Two definitions count as the same when their Algorithm text matches, whatever their
        /// stream or parameters.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        {
            return value is AdsIndicatorDefinition && (value as AdsIndicatorDefinition).Algorithm == Algorithm;
        }

        [Browsable(false)]
        public enumGroupsOfConditions Group { get => enumGroupsOfConditions.Indicators; set { } }

        /// <summary>
        /// Empty unless ShowOnChart is True; otherwise it returns key=drawing pairs joined by
        /// semicolons, such as A=x;B=y.
        /// </summary>
        public object VisualizationToString()
        {
            string s = "";
            if (ShowOnChart == enumBoolean.True)
            { // Добавляем в визуализацию информацию о рядах, которые отображаются на графике
                foreach (KeyValuePair<string, AdsSeriesDrawing> pair in WhatSeries2Draw)
                {
                    if (s != "")
                        s += ";";
                    s += $"{pair.Key}={pair.Value}";
                }
            }

            return s;
        }
    }
}
