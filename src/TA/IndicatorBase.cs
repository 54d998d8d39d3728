/*
 * Base class that all indicators derive from: it holds the parameter array, the default series
 * name and the input data kind, and offers virtual hooks (SetParameters, InitSeries, Evaluate,
 * ClearPoints) that derived indicators override. Static tables map names to indicator classes and
 * kinds, and GetDefaults supplies each name's typed default parameters and input stream.
 * SerializeToString writes "Algorithm;p1;...;" and DeserializeFromString reverses it: it finds the
 * class by name, parses each field through that name's default parameters, and builds the
 * indicator by reflection. Names not in the class table are looked up as user scripts instead. The
 * comparison helpers match indicators by runtime type, algorithm name and parameter values.
 */
namespace TA
{
    using SELRABEX.Common.DataStructures;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using TA.Script;

    /// <summary>
    /// Базовый класс для всех типов индикаторов.
    /// </summary>
    public class IndicatorBase : IComparable
    {
        /// <summary>
        /// Defaults to Ohlc until a derived constructor or a caller sets InputType; IndFromScript
        /// copies the script's input type here.
        /// </summary>
        private DataPointsEnum _InputType = DataPointsEnum.Ohlc;
        /// <summary>
        /// Parameters holds either raw values or AdsFuncParameter wrappers; SetRealParameter
        /// handles both.
        /// </summary>
        public object[] Parameters;
        /// <summary>
        /// Если нужно построение в существующей панели.
        /// </summary>
        public bool ParentAxis;

        /// <summary>
        /// Поисковый словарь для стандартных индикаторов.
        /// </summary>
        /// <remarks>
        /// Ключ - имя, значение - тип класса.
        /// </remarks>
        public static Dictionary<string, Type> StandardFunctions = new Dictionary<string,Type>()
                                                                       {
                                                                           {"ADX", typeof (IndADX)},
                                                                           { "ATR", typeof(IndAverageTrueRange)},
                                                                           { "AO", typeof(IndAwesomeOscillator)},
                                                                           { "BB", typeof(IndBollinger)},
                                                                           {"CCI", typeof (IndCCI)},
                                                                           { "EMA", typeof(IndEMA) },
                                                                           { "ENVELOPES", typeof(IndEnvelopes) },
                                                                           { "MACD", typeof(IndMACD)},
                                                                           { "MFI", typeof(IndMFI) },
                                                                           { "MOMENTUM", typeof(IndMomentum) },
                                                                           { "ROC", typeof(IndROC) },
                                                                           { "RSI", typeof(IndRSI) },
                                                                           {"SMA", typeof(IndSMA)},
                                                                           {"SO", typeof(IndStochasticOscillator)},
                                                                           { "WMA", typeof(IndWMA)},

                                                                           { "PSAR", typeof(IndParabolicSAR)},

                                                                           { "LIB.TP", typeof(IndTypicalPrice)},
                                                                           { "LIB.MID", typeof(IndMediumPrice)},

                                                                           { "LIB.STD", typeof(IndStandardDeviation)},
                                                                           { "LIB.TR", typeof(IndTrueRange)},
                                                                           { "StrategyLevel", typeof(IndStrategyLevel)},
                                                                           { "StrategyRay", typeof(IndStrategyRay)}
                                                                       };

        /// <summary>
        /// Поисковый словарь для стандартных индикаторов.
        /// </summary>
        /// <remarks>
        /// Ключ - имя, значение - тип индикатора.
        /// </remarks>
        public static Dictionary<string, IndicatorsList> StandardIndicatorTypes = new Dictionary<string, IndicatorsList>()
                                                                                      {
                                                                                          { "ADX", IndicatorsList.ilADX},
                                                                                          { "ATR", IndicatorsList.ilATR},
                                                                                          { "AO", IndicatorsList.ilAwesomeOscillator},
                                                                                          { "BB", IndicatorsList.ilBollinger},
                                                                                          { "CCI", IndicatorsList.ilCCI},
                                                                                          { "EMA", IndicatorsList.ilEMA},
                                                                                          { "ENVELOPES", IndicatorsList.ilEnvelopes},
                                                                                          { "MACD", IndicatorsList.ilMACD},
                                                                                          { "MFI", IndicatorsList.ilMFI},
                                                                                          { "MOMENTUM", IndicatorsList.ilMomentum},
                                                                                          { "PSAR", IndicatorsList.ilParabolicSAR},
                                                                                          { "ROC", IndicatorsList.ilROC},
                                                                                          { "RSI", IndicatorsList.ilRSI},
                                                                                          { "SMA", IndicatorsList.ilSMA},
                                                                                          { "SO", IndicatorsList.ilStochasticOscillator},
                                                                                          { "WMA", IndicatorsList.ilWMA},

                                                                                          // предопределенные
                                                                                          { "OPEN", IndicatorsList.ilOpen},
                                                                                          { "HIGH", IndicatorsList.ilHigh},
                                                                                          { "LOW", IndicatorsList.ilLow},
                                                                                          { "CLOSE", IndicatorsList.ilClose},
                                                                                          { "VOLUME", IndicatorsList.ilVolume},
                                                                                          { "OPEN_INTEREST", IndicatorsList.ilOpenInterest},
                                                                                          { "StrategyLevel", IndicatorsList.ilStrategyLevel},
                                                                                          { "StrategyRay", IndicatorsList.ilStrategyRay},
                                                                                      };

        /// <summary>
        /// Every derived constructor passes its arguments through here, so Parameters holds the
        /// caller's array before the derived body runs.
        /// </summary>
        public IndicatorBase(params object[] parameters)
        {
            // SetParameters is virtual, so a derived override runs here before the derived
            // constructor body.
            this.SetParameters(parameters);
            // This runs after SetParameters, so a DefaultSeries set inside a SetParameters
            // override is replaced with an empty string. Derived constructors set it in their own
            // bodies instead, as IndMACD does through SignalPeriod.
            this.DefaultSeries = "";
        }

        /// <summary>
        /// Does no setup: Parameters and DefaultSeries stay null and InputType stays Ohlc.
        /// SerializeToString then throws on the null Parameters, while IsIdentical still works when
        /// the other parameter array is null or empty.
        /// </summary>
        public IndicatorBase(string parameters)
        {
        }
        /// <summary>
        /// Реальные параметры индикатора, которые могут не совпадать с первично назначенными значениями.
        /// </summary>
        public virtual object[] RealParameters
        {
            get
            {
                // Returns the Parameters array itself rather than a copy, so changes made through
                // SetRealParameter show here, and a caller writing into the array changes the
                // indicator.
                return this.Parameters;
            }
        }

        /// <summary>
        /// Назначение значения для параметра индикатора.
        /// </summary>
        /// <param name="index">Номер параметра.</param>
        /// <param name="value">Новое значение параметра.</param>
        public virtual void SetRealParameter(int index, object value)
        {
            // Wrapped parameters are updated in place so the wrapper object is kept; plain values
            // are replaced. The index must be within Parameters.
            AdsFuncParameter parameter = Parameters[index] as AdsFuncParameter;
            if (parameter != null)
            {
                // The wrapper keeps its name and type settings and only its value changes, so
                // serialization and the parameter editor see the new value through the same
                // object.
                parameter.SetValue(value, false);
            }
            else
            {
                // A plain value is overwritten in the shared array, which any caller holding
                // RealParameters also sees.
                Parameters[index] = value;
            }
        }

        /// <summary>
        /// Stores the caller's array reference without copying. IndFromScript overrides this to
        /// read the parameters from the script instead.
        /// </summary>
        public virtual void SetParameters(params object[] parameters)
        {
            this.Parameters = parameters;
        }

        /// <summary>
        /// Same effect as SetParameters in the base; overrides such as the MACD one call this first
        /// and then forward each value to their inner indicators.
        /// </summary>
        public virtual void ChangeParameters(params object[] parameters)
        {
            this.Parameters = parameters;
        }

        /// <summary>
        /// Nothing to release in the base. IndFromScript calls this before it drops its series and
        /// script, and that object cannot be evaluated afterwards.
        /// </summary>
        public virtual void ClearPoints()
        {
        }

        /// <summary>
        /// Base overloads do no work and return 0.0; each indicator overrides only the overload its
        /// callers use. IndMACD, for example, calls the ref overload on its two EMAs and overrides
        /// the named-series overload.
        /// </summary>
        public virtual double Evaluate(ref SortedList<long, double> values, DateTime Time, double Point, DataPointsEnum pointsType, bool all)
        {
            return 0.0;
        }

        public virtual double Evaluate(ref SortedList<long, double> values, SortedList<long, double> series, DataPointsEnum pointsType, bool all)
        {
            return 0.0;
        }

        /// <summary>
        /// The values list is keyed by series name and is expected to hold the lists that
        /// InitSeries created; results are written into those lists, and the return value is
        /// secondary.
        /// </summary>
        public virtual double Evaluate(SortedList<string, SortedList<long, double>> values, SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            return 0.0;
        }

        /// <summary>
        /// Takes raw DataPoint input rather than a timestamp-to-value list; among the classes here,
        /// only IndFromScript overrides it.
        /// </summary>
        public virtual double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
        {
            return 0.0;
        }

        /// <summary>
        /// False by default, so an indicator that does not override this is not drawn for any
        /// stream.
        /// </summary>
        public virtual bool DrawOnChart(string stream)
        {
            return false;
        }

        public DataPointsEnum InputType
        {
            get
            {
                return this._InputType;
            }
            set
            {
                this._InputType = value;
            }
        }

        /// <summary>
        /// MainStream returns this value; GetMainStream does not read it and goes by class name
        /// instead.
        /// </summary>
        public virtual string DefaultSeries { get; set; }

        /// <summary>
        /// Serialization, IsIdentical and CompareTo all read this, so an override changes matching
        /// too; IndFromScript returns the script's indicator name regardless of what was set.
        /// </summary>
        public virtual string Algorithm { get; set; }

        public virtual string Description { get; set; }

        public virtual string SerializeToString()
        {
            // Format is "Algorithm;p1;p2;...;" with a trailing separator. For example, SMA with
            // period 10 gives "SMA;10;". A null parameter throws here.
            string str = this.Algorithm + ";";
            // A null Parameters array, as left by the string constructor, throws here.
            foreach (object parameter in this.Parameters)
            {
                str = str + parameter.ToString() + ";";
            }
            return str;
        }

        /// <summary>
        /// Returns null when a user script fails to build or when GetDefaults does not know a name
        /// found in StandardFunctions. For example, "MACD;12;26;9;" splits into five fields, fields
        /// 1 to 3 are parsed through the Fast, Slow and Signal defaults, and IndMACD is created
        /// with those three values.
        /// </summary>
        public static IndicatorBase DeserializeFromString(string parameters)
        {
            // Stays null on every path that neither builds a script nor creates a standard type.
            IndicatorBase indicator = null;
            Type type;
            // A fresh collection is needed on each call because GetDefaults appends to it.
            FuncParametersCollection defaultParameters = new FuncParametersCollection();
            // The split keeps the trailing empty field after the last ';', and fields are read by
            // position.
            string[] strArray = parameters.Split(new char[] { ';' });
            // Overwritten by GetDefaults through its out parameter; only IndAsIs replaces it again
            // from the stored string.
            OhlcStreams fi = OhlcStreams.CLOSE;
            // An empty input string gives an empty name, which is not in StandardFunctions and so
            // goes to the script lookup.
            string algorithm = strArray[0];
            // Names missing from StandardFunctions are treated as user scripts. An unknown script
            // throws, but a script that fails to build returns null.
            if (!GetTypeByName(algorithm, out type))
            {
                // Stored names may carry the user-script namespace prefix, while the script
                // manager is searched by the short name.
                string nameTorlafen = algorithm.Replace(ScriptedCode.UsersNamespace + ".", "");
                TorlafenScript scr = ScriptsManager.Instance.GetCustomIndicatorByName(nameTorlafen);
                if (scr != null)
                {
                    // A script that fails to build leaves indicator null, and no exception is
                    // raised for that case.
                    IScriptedCode code = scr.Build();
                    if (code != null)
                    {
                        indicator = new IndFromScript(code);
                    }
                }
                else
                {
                    // The message names the missing indicator; it is thrown only when no script
                    // with that short name exists.
                    throw new NotImplementedException(string.Format("Индикатор {0} не найден.", algorithm));
                }
            }
            else if (GetDefaults(algorithm, out fi, defaultParameters))
            {
                // Field 0 holds the algorithm name, so parameter values normally start at field 1.
                int index = 1;
                // For IndAsIs the stream number comes first, so parameter values start one field
                // later, at index 2.
                if (type == typeof(IndAsIs))
                {
                    // int.Parse throws on a non-numeric stream field.
                    fi = (OhlcStreams) int.Parse(strArray[index]);
                    index = 2;
                }
                // The argument count comes from the defaults and not from the string, so extra
                // stored fields are ignored; "RSI;14;7;" reads only the 14.
                object[] objArray = new object[defaultParameters.Count];
                for (int i = 0; i < defaultParameters.Count; i++)
                {
                    // Each stored field is parsed through the default parameter's type; with fewer
                    // fields than defaults, the index runs past the array and throws.
                    defaultParameters[i].SetValue(strArray[i + index], false);
                    // parValue is the value after SetValue parsed the text, so the constructor
                    // receives the parameter's declared type rather than the raw string.
                    objArray[i] = defaultParameters[i].parValue;
                }
                // Activator throws if the type has no constructor matching these arguments; the
                // "as" cast gives null for a type that is not an IndicatorBase.
                indicator = Activator.CreateInstance(type, objArray) as IndicatorBase;
                // The stream is set after construction because the IndAsIs constructor receives
                // only the parsed parameter values.
                if (indicator is IndAsIs)
                {
                    (indicator as IndAsIs).Stream = fi;
                }
            }
            return indicator;
        }

        /// <summary>
        /// Dictionary lookup is exact and case-sensitive, so "sma" is not found and
        /// DeserializeFromString treats it as a script name.
        /// </summary>
        public static bool GetTypeByName(string name, out Type type)
        {
            return StandardFunctions.TryGetValue(name, out type);
        }

        /// <summary>
        /// выделение типа из строки.
        /// </summary>
        /// <param name="name">Строковый идентификатор типа.</param>
        /// <param name="type">Тип.</param>
        /// <param name="script">Ссылка на скрипт.</param>
        /// <returns>Есть ли по строковому выражению класс.</returns>
        public static bool GetIndicatorTypeByName(string name, out IndicatorsList type, out TorlafenScript script)
        {
            // Standard names are checked before scripts, so a script named like a standard
            // indicator is never found by this method.
            bool nFound = StandardIndicatorTypes.TryGetValue(name, out type);
            // Stays null for standard names; callers get a script only when type is
            // ilFromUserScript.
            script = null;
            if (!nFound)
            {
                // The namespace prefix is removed here just as DeserializeFromString does, so both
                // lookups accept qualified names.
                script = ScriptsManager.Instance.GetCustomIndicatorByName(name.Replace(ScriptedCode.UsersNamespace + ".", ""));
                nFound = script != null;
                if (nFound)
                {
                    // Only set when a script exists; for a name that is unknown everywhere, type
                    // keeps the default TryGetValue gave it and false is returned.
                    type = IndicatorsList.ilFromUserScript;
                }
            }
            return nFound;
        }

        /// <summary>
        /// Accepts more names than StandardFunctions holds, such as MA, BOLLINGER, STOCHASTIC,
        /// PARABOLICSAR and the stream-only names, so this method alone does not make a name
        /// deserializable.
        /// </summary>
        public static bool GetDefaults(string name, out OhlcStreams stream, FuncParametersCollection parameters)
        {
            bool result = false;
            stream = OhlcStreams.CLOSE;
            if (name != null)
            {
                // Sets the default parameter list and input stream for each known name; several
                // aliases share one case. Parameters are appended, so the collection should be
                // empty on entry. Unknown names return false with the stream left at CLOSE.
                switch (name)
                {
                    case "MA":
                    case "SMA":
                    case "EMA":
                    case "WMA":
                    case "MOMENTUM":
                    case "ROC":
                    case "LIB.STD":
                        result = true;
                        // The order and count of parameters added here must match the constructor
                        // of the class chosen for the name, because DeserializeFromString passes
                        // them by position.
                        parameters.Add(new AdsFuncParameter("Period", enumAllowedTypes.Double, 10.0, 1f, null));
                        stream = OhlcStreams.CLOSE;
                        break;

                    case "StrategyLevel":
                        result = true;
                        // StrategyLevel takes one value, the level, with a default of 0.
                        parameters.Add(new AdsFuncParameter("Level", enumAllowedTypes.Double, 0.0f, 1f, null));
                        stream = OhlcStreams.CLOSE;
                        break;

                    case "StrategyRay":
                        result = true;
                        // The four ray values are added in start-time, start-value, end-time,
                        // end-value order, which is the order the serialized fields are read in.
                        parameters.Add(new AdsFuncParameter("StartTime", enumAllowedTypes.Double, 0.0f, 1f, null));
                        parameters.Add(new AdsFuncParameter("StartValue", enumAllowedTypes.Double, 0.0f, 1f, null));
                        parameters.Add(new AdsFuncParameter("EndTime", enumAllowedTypes.Double, 0.0f, 1f, null));
                        parameters.Add(new AdsFuncParameter("EndValue", enumAllowedTypes.Double, 0.0f, 1f, null));
                        stream = OhlcStreams.CLOSE;
                        break;

                    case "MACD":
                        // Order is fast, slow, signal, matching the IndMACD constructor, which
                        // reads parameters[0], [1] and [2] in that order.
                        parameters.Add(new AdsFuncParameter("Fast", enumAllowedTypes.Double, 12.0, 0f, null));
                        parameters.Add(new AdsFuncParameter("Slow", enumAllowedTypes.Double, 26.0, 1f, null));
                        parameters.Add(new AdsFuncParameter("Signal", enumAllowedTypes.Double, 9.0, 0f, null));
                        result = true;
                        stream = OhlcStreams.CLOSE;
                        break;

                    case "BOLLINGER":
                    case "BB":
                        parameters.Add(new AdsFuncParameter("Period", enumAllowedTypes.Double, 20.0, 1f, null));
                        parameters.Add(new AdsFuncParameter("Deviation", enumAllowedTypes.Double, 2.0, 0f, null));
                        result = true;
                        stream = OhlcStreams.CLOSE;
                        break;

                    case "ENVELOPES":
                        parameters.Add(new AdsFuncParameter("Period", enumAllowedTypes.Double, 30.0, 1f, null));
                        parameters.Add(new AdsFuncParameter("Deviation", enumAllowedTypes.Double, 1.5, 0f, null));
                        result = true;
                        stream = OhlcStreams.CLOSE;
                        break;

                    case "STOCHASTIC":
                    case "SO":
                        // Three values in K, D, Signal order; this group of indicators reads the
                        // full price structure rather than the close.
                        parameters.Add(new AdsFuncParameter("K", enumAllowedTypes.Double, 5.0, 0f, null));
                        parameters.Add(new AdsFuncParameter("D", enumAllowedTypes.Double, 3.0, 0f, null));
                        parameters.Add(new AdsFuncParameter("Signal", enumAllowedTypes.Double, 12.0, 0f, null));
                        result = true;
                        stream = OhlcStreams.BID_ASK_VOLUME_STRUCT;
                        break;

                    case "PARABOLICSAR":
                    case "PSAR":
                        parameters.Add(new AdsFuncParameter("Step", enumAllowedTypes.Double, 0.02, 0f, null));
                        parameters.Add(new AdsFuncParameter("Maximum", enumAllowedTypes.Double, 0.2, 0f, null));
                        result = true;
                        stream = OhlcStreams.BID_ASK_VOLUME_STRUCT;
                        break;

                    case "RSI":
                        parameters.Add(new AdsFuncParameter("Period", enumAllowedTypes.Double, 14.0, 1f, null));
                        result = true;
                        stream = OhlcStreams.CLOSE;
                        break;

                    // Stream-only names add no parameters, so the collection stays empty and only
                    // the stream is set.
                    case "VOLUME":
                        result = true;
                        stream = OhlcStreams.VOLUME;
                        break;

                    case "OPEN_INTEREST":
                        result = true;
                        stream = OhlcStreams.OPEN_INTEREST;
                        break;

                    case "OPEN":
                        result = true;
                        stream = OhlcStreams.OPEN;
                        break;

                    case "HIGH":
                        result = true;
                        stream = OhlcStreams.HIGH;
                        break;

                    case "LOW":
                        result = true;
                        stream = OhlcStreams.LOW;
                        break;

                    case "CLOSE":
                    case "PRICE":
                        result = true;
                        stream = OhlcStreams.CLOSE;
                        break;

                    case "BID_ASK_VOLUME":
                        result = true;
                        stream = OhlcStreams.BID_ASK_VOLUME_STRUCT;
                        break;

                    case "AO":
                        parameters.Add(new AdsFuncParameter("Fast", enumAllowedTypes.Double, 5.0, 1f, null));
                        parameters.Add(new AdsFuncParameter("Slow", enumAllowedTypes.Double, 34.0, 1f, null));
                        result = true;
                        stream = OhlcStreams.BID_ASK_VOLUME_STRUCT;
                        break;

                    case "MFI":
                    case "CCI":
                    case "ADX":
                    case "ATR":
                        parameters.Add(new AdsFuncParameter("Period", enumAllowedTypes.Double, 14.0, 1f, null));
                        result = true;
                        stream = OhlcStreams.BID_ASK_VOLUME_STRUCT;
                        break;

                    case "FI_BA":
                        result = true;
                        stream = OhlcStreams.FiBidOrderValue;
                        break;

                    case "FI_NUM_BA":
                        result = true;
                        stream = OhlcStreams.FiBidOrderLotStructure;
                        break;

                    case "FI_SUM_BA":
                        result = true;
                        stream = OhlcStreams.FiBidOrderSizeStructure;
                        break;

                    case "LIB.TR":
                    case "LIB.MID":
                    case "LIB.TP":
                        result = true;
                        stream = OhlcStreams.BID_ASK_VOLUME_STRUCT;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// The caller supplies the two lists; overrides such as the MACD one use Add, so a series
        /// name already present throws.
        /// </summary>
        public static void InitCalculatedPoints(IndicatorBase indicator, SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            indicator.InitSeries(points, drawing);
        }

        /// <summary>
        /// The base adds nothing, so an indicator without an override gets no output series.
        /// </summary>
        public virtual void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
        }

        /// <summary>
        /// Works from the type alone, so it can be called without reading DefaultSeries; for
        /// IndMACD both give "Histogram".
        /// </summary>
        public static string GetMainStream(IndicatorBase indicator)
        {
            string str = "";
            // The switch is by class name, so a renamed or derived class falls through to an empty
            // string. Bollinger, Envelopes and scripts also give empty.
            switch (indicator.GetType().Name)
            {
                case "IndADX":
                    return "ADX";

                case "IndAverageTrueRange":
                    return "ATR";

                case "IndAwesomeOscillator":
                    return "AO";

                case "IndBollinger":
                    return "";

                case "IndCCI":
                    return "CCI";

                case "IndEMA":
                    return "EMA";

                case "IndEnvelopes":
                    return "";

                case "IndMACD":
                    return IndMACD.SeriesHistogram;

                case "IndMFI":
                    return "MFI";

                case "IndMomentum":
                    return "MOMENTUM";

                case "IndROC":
                    return "ROC";

                case "IndRSI":
                    return "RSI";

                case "IndSMA":
                    return "SMA";

                case "IndStochasticOscillator":
                    return "Signal";

                case "IndWMA":
                    return "WMA";

                case "IndParabolicSAR":
                    return "PSAR";

                case "IndStrategyLevel":
                    return "StrategyLevel";

                case "IndStrategyRay":
                    return "StrategyRay";

                case "IndFromScript":
                    return "";
            }
            return str;
        }

        /// <summary>
        /// The runtime types must be identical, so a derived class never compares equal to its base
        /// even with the same parameters.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            IndicatorBase other = obj as IndicatorBase;
            // Any other type, including null, sorts as -1, and a differing serialization gives 1.
            // This is an equality test and not an ordering, so sorting by it is not consistent.
            if ((other == null) || (other.GetType() != this.GetType()))
            {
                return -1;
            }
            if (other.SerializeToString() == this.SerializeToString())
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// The parameters argument must be the full serialized form including the trailing ';', for
        /// example "SMA;10;", or the result is 1.
        /// </summary>
        public virtual int CompareTo(Type type, string parameters)
        {
            if (type != this.GetType())
            {
                return -1;
            }
            if (parameters == this.SerializeToString())
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Сравнить (идентичный ли) из базы с новым индикатором
        /// </summary>
        /// <param name="algorithm">Метод в строковом представлении.</param>
        /// <param name="parameters">Коллекция параметров</param>
        /// <returns>Стандартный результат из IndicatorLocated.</returns>
        public virtual IndicatorLocated IsIdentical(string algorithm, object[] parameters)
        {
            // The comparison is case-sensitive and goes through the virtual Algorithm, so for
            // IndFromScript the script's name is compared. "SMA" against "EMA" returns Different.
            IndicatorLocated located = string.Compare(algorithm, this.Algorithm) != 0 ? IndicatorLocated.Different : IndicatorLocated.OnlyName;
            if (located == IndicatorLocated.OnlyName)
            {
                // Parameter count mismatch returns OnlyName. When this.Parameters is null but the
                // other array is non-empty, reading Length throws.
                if (((this.Parameters != null) || ((parameters != null) && (parameters.Length != 0))) && (this.Parameters.Length != parameters.Length))
                {
                    return located;
                }
                // Equal is assumed from here and lowered only when a value differs.
                located = IndicatorLocated.Equal;
                // When both arrays are null, or this one is null and the other is empty, the loop
                // is skipped and the result stays Equal.
                if (this.Parameters != null)
                {
                    for (int i = 0; i < this.Parameters.Length; i++)
                    {
                        // Values are compared numerically after conversion to double, so "10" and
                        // 10.0 count as equal. A value that does not convert gives NaN, and NaN
                        // never equals NaN, which yields DifferentValues.
                        string str = parameters[i].ToString();
                        // Lengths are already known to match here; for example, stored [10.0]
                        // against ["10"] stays Equal, while against [14] it gives DifferentValues.
                        if (AdsFuncParameter.ConvertDouble(this.Parameters[i], double.NaN, true) != AdsFuncParameter.ConvertDouble(parameters[i], double.NaN, true))
                        {
                            located = IndicatorLocated.DifferentValues;
                            break;
                        }
                    }
                }
            }
            return located;
        }

        /// <summary>
        /// Reads the instance's DefaultSeries, unlike the static GetMainStream, which goes by class
        /// name; the two can differ for indicators not listed in that switch.
        /// </summary>
        public virtual string MainStream
        {
            get
            {
                return this.DefaultSeries;
            }
        }

        /// <summary>
        /// Uses commas with no trailing separator, unlike SerializeToString. An empty array returns
        /// the input alone, and a null array throws.
        /// </summary>
        public static string InputAndParametersToString(string input, object[] parameters)
        {
            StringBuilder builder = new StringBuilder(input);
            // For example, input "CLOSE" with parameters 12, 26 and 9 gives "CLOSE,12,26,9".
            for (int i = 0; i < parameters.Length; i++)
            {
                // Each value is formatted by AdsFuncParameter.ConvertToString, so wrapped and
                // plain parameters both give their value text.
                builder.Append("," + AdsFuncParameter.ConvertToString(parameters[i]));
            }
            return builder.ToString();
        }
    }
}
