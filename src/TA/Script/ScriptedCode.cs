/*
 * Base class for loadable trading scripts. It holds a bar time axis (Times) and a current bar
 * position (CurrentIndex), and stores each input stream in a list keyed by
 * DataPoint.SecondsFromDateTime seconds. Candle inputs go in OhlcPoints, and numeric series go in
 * DoublePoints, including one "name.Member" series per OhlcvStreams member of every candle input.
 * Most lookups turn CurrentIndex minus an offset into a bar time, turn that time into a seconds
 * key, and then search the relevant list. Inputs, parameters, series, variables and global
 * variables are bound by reflection to properties of the derived class, so each name passed in
 * must match a property there. A lock object is shared by the parameter and global-variable
 * snapshot methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Threading;

using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;

namespace TA.Script
{
    /// <summary> Основной класс для загружаемых скриптов
    /// </summary>
    public abstract class ScriptedCode : IScriptedCode, IDisposable
    {
        public static readonly string UsersNamespace = "MY";
        public static readonly string TorlafenLabel = "ELTEREX";
        public const string CompilerVersion = "{AC74EA46-E630-4E75-9B75-873E3ABF6D4B}";
        public bool WasCleared; //признак, был ли скрипт уже обсчитан на исторических данных в обработанном диапазоне, если да, то по приходу последнего бара не пересчитываем его, иначе происходит удвоение сделок по последнему бару.

        /// <summary>
        /// Static fields, so one value is shared by every script instance in the process; nothing
        /// in this class assigns them.
        /// </summary>
        public static ExtLineStylesList Line;
        public static ExtPointFigureList Figure;

        /// <summary>
        /// The calculator is built before _LIB because LibStorage receives it. The text properties
        /// start empty rather than null.
        /// </summary>
        protected ScriptedCode()
        {
            Name = "";
            Description = "";
            Author = "";
            // This stores 0, but the HistoryCount getter clamps reads to at least 2000, so a fresh
            // script reports 2000.
            HistoryCount = 0;
            CurrentIndex = 0;
            indicatorCalculator = new IndicatorCalculatorStandart(this);
            _LIB = new LibStorage(indicatorCalculator);
        }

        #region Properties

        public string Name { get; set; }
        public string Description { get; set; }
        public string Author { get; set; }

        /// <summary>
        /// With exactly one input that input is returned, whatever its trading flag. Otherwise the
        /// first one with IsForTrading is returned. Enumerable.First throws
        /// InvalidOperationException when no input qualifies, which includes an empty AllInputs.
        /// </summary>
        public virtual AdsInput Input
        {
            get
            {
                if(AllInputs.Count == 1)
                    return AllInputs.First().Value;
                else
                    return AllInputs.Values.First(i => i.IsForTrading);
            }
            // Assignments are discarded; the value always comes from AllInputs.
            set { }
        }

        //как далеко скрипт "заглядывает" в прошлое (history count)
        private double _historyCount;

        /// <summary>
        /// Reads are clamped to the range 2000..5000. For example, a stored 150 reads as 2000, 3500
        /// reads as 3500 and 8000 reads as 5000. A stored NaN fails both comparisons and is
        /// returned unchanged.
        /// </summary>
        public double HistoryCount
        {
            get
            {
                if(_historyCount < 2000)
                    return 2000;
                if(_historyCount > 5000)
                    return 5000;
                return _historyCount;
            }
            // The raw value is stored unclamped, so a later read still applies the 2000..5000
            // clamp to whatever was last assigned.
            set { SetHistoryCount(value); }
        }

        private void SetHistoryCount(double value)
        {
            _historyCount = value;
        }

        /// <summary>
        /// Truncates the clamped value toward zero, e.g. 2500.9 gives 2500.
        /// </summary>
        public int GetHistoryCount()
        {
            return (int)HistoryCount;
        }

        private IList<DateTime> _Times = new List<DateTime>();
        /// <summary>
        /// The bar time axis that CurrentIndex indexes into. The setter keeps the reference it is
        /// given, so Clear and Dispose act on the caller's list.
        /// </summary>
        public IList<DateTime> Times
        {
            get { return _Times; }
            set { SetTimes(value); }
        }

        private void SetTimes(IList<DateTime> value)
        {
            _Times = value;
        } //требование: длина ряда времени совпадает с длиной ряда цены

        //текущий бар
        private int _CurrentIndex;

        /// <summary>
        /// No range check here; GetTime, GetValue4Doubles and the other readers decide what an
        /// out-of-range bar yields.
        /// </summary>
        public int CurrentIndex
        {
            get { return _CurrentIndex; }
            set { _CurrentIndex = value; }
        }

        /// <summary>
        /// The base versions ignore the stream name and return the single shared index and time
        /// axis; overrides may keep one per stream.
        /// </summary>
        public virtual int GetCurrentIndex(string name)
        {
            return CurrentIndex;
        }

        public virtual IList<DateTime> GetTimes(string name)
        {
            return Times;
        }

        /// <summary>
        /// -1 when Times is empty.
        /// </summary>
        public int MaxIndex
        {
            get { return Times.Count - 1; }
        }

        ///<summary> Время на CurrentIndex
        /// </summary>
        public DateTime CurrentTime
        {
            get { return GetTime(0); }
        }

        ///<summary> Время на CurrentIndex
        /// </summary>
        public DateTime CurrentTimeClose
        {
            get
            {
                return GetTime(0);
            }
        }

        ///<summary> Возвращает время выбранного бара относительно текущего
        ///</summary>
        ///<param name="index">Смещение назад в прошлое (знак не учитывается)</param>
        protected DateTime GetTime(int index)
        {
            // The sign of the offset is dropped, so with CurrentIndex 10 both 3 and -3 select bar
            // 7.
            var i = CurrentIndex - Math.Abs(index);
            // An offset before the first bar or past the end yields DateTime.MinValue instead of
            // throwing; callers treat MinValue as "no bar".
            if(i <= -1 || i >= Times.Count)
                return DateTime.MinValue;
            return Times[i];
        }

        /// <summary>
        /// Returns false when the offset lands before the first bar or the stored time equals
        /// DateTime.MinValue. Only the lower bound is checked before indexing Times.
        /// </summary>
        public bool TryGetTime(int index, out DateTime time)
        {
            time = DateTime.MinValue;
            var i = CurrentIndex - Math.Abs(index);
            if(i >= 0)
                time = Times[i];
            return time != DateTime.MinValue;
        }

        ///<summary> Время выбранного бара без даты
        ///</summary>
        protected TimeSpan BarTime(int index = 0)
        {
            // An out-of-range offset gives MinValue, whose TimeOfDay is TimeSpan.Zero.
            return GetTime(index).TimeOfDay;
        }

        ///<summary> Дата выбранного бара без времени
        ///</summary>
        protected DateTime BarDate(int index = 0)
        {
            // An out-of-range offset gives the date part of DateTime.MinValue.
            return GetTime(index).Date;
        }

        /// <summary>
        /// Named overloads ignore the name and use the shared time axis.
        /// </summary>
        public virtual TimeSpan BarTime(string name, int index = 0)
        {
            return BarTime(index);
        }

        public virtual DateTime BarDate(string name, int index = 0)
        {
            return BarDate(index);
        }

        ///<summary> Возвращает время в формате TimeSpan для поиска интервала при системной бирже
        ///</summary>
        ///<param name="h"> Hour</param>
        ///<param name="m"> Minuts</param>
        ///<param name="s"> Seconds</param>
        public TimeSpan AsTime(int h, int m, int s)
        {
            return new TimeSpan(h, m, s);
        }

        ///<summary> Возвращает дату в формате DateTime для сравнения со входной переменной
        ///</summary>
        public DateTime AsDate(int y, int m, int d)
        {
            return new DateTime(y, m, d, 0, 0, 0);
        }

        /// <summary>
        ///     Имя входного потока, который может использоваться для торговых операций
        /// </summary>
        private string _defaultInput = "";

        public string DefaultInput
        {
            get { return _defaultInput; }
            set { SetDefaultInput(value); }
        }

        /// <summary>
        /// Only a changed name does any work. It caches the candle list of that input, so the name
        /// must already be a key of OhlcPoints or the indexer throws KeyNotFoundException.
        /// </summary>
        private void SetDefaultInput(string value)
        {
            if(_defaultInput != value)
            {
                _defaultInput = value;
                // The cached reference lets GetValue4Candles skip the dictionary search for the
                // default input on every call.
                DefaultOhlcPoints = OhlcPoints[value];
            }
        }

        /// <summary>
        ///     Входные потоки
        ///     Ключом может служить как просто имя входного потока, так и имя с разделителем
        ///     В скрипте всегда приходит только имя входного потока, без разделителя
        /// </summary>
        public Dictionary<string, AdsInput> AllInputs = new Dictionary<string, AdsInput>();

        /// <summary>
        ///     Текущие точки входных потоков для разных инструментов
        /// </summary>
        protected Dictionary<string, SortedList<long, DataPoint>> OhlcPoints = new Dictionary<string, SortedList<long, DataPoint>>();

        /// <summary>
        /// Holds Price inputs under their own name and, for each candle input, one series per
        /// OhlcvStreams member under "name.Member", all keyed by seconds.
        /// </summary>
        protected Dictionary<string, SortedList<long, double>> DoublePoints = new Dictionary<string, SortedList<long, double>>();

        /// <summary> Текущие свечи на выбранном инструменте (закешированная точка для частого прохода, чтобы не искать)
        /// </summary>
        protected SortedList<long, DataPoint> DefaultOhlcPoints;

        /// <summary>
        /// Member names of OhlcvStreams, read once per instance and reused by AddPoint2Input to
        /// split each candle.
        /// </summary>
        private readonly string[] streams = Enum.GetNames(typeof(OhlcvStreams));

        ///<summary> Получить ряд индексов времени
        ///</summary>
        public TimesIndex GetOhlcTimeIndex(string name)
        {
            var keys = OhlcPoints[name].Keys;
            return new TimesIndex(keys.First(), keys.Last());
        }

        public IList<long> GetOhlcvKeys(string name)
        {
            return OhlcPoints[name].Keys;
        }

        /// <summary> Поиск значения в имеющихся входных потоках в соответствии с переданным смещением index (например, text="Volume", index=1)
        /// </summary>
        public virtual double GetValue4Doubles(string name, int index)
        {
            var value = double.NaN;
            var i = CurrentIndex - Math.Abs(index);

            if(i >= 0)
            {
                var key = DataPoint.SecondsFromDateTime(Times[i]);
                // When the name is unknown, the && stops before TryGetValue and value keeps NaN.
                // When the key is missing, TryGetValue writes 0 into value, which is why it is
                // reset to NaN on the next line.
                if(DoublePoints.TryGetValue(name, out var points) && !points.TryGetValue(key, out value))
                    value = double.NaN;
            }
            return value;
        }

        /// <summary> Поиск значения в имеющихся входных потоках в соответствии с переданным смещением index (например, text="Volume", index=1)
        /// </summary>
        public virtual DataPoint GetValue4Candles(string name, int index)
        {
            DataPoint value = null;
            var i = CurrentIndex - Math.Abs(index);

            if(i >= 0)
            {
                // Guards the Times[i] access below when no bar times have been added yet.
                if(Times.Count == 0) return value;
                var key = DataPoint.SecondsFromDateTime(Times[i]);
                SortedList<long, DataPoint> points;

                // The default input uses the list cached by SetDefaultInput instead of a
                // dictionary search.
                if(name == DefaultInput)
                    points = DefaultOhlcPoints;
                else
                    OhlcPoints.TryGetValue(name, out points);

                if(points != null)
                    points.TryGetValue(key, out value);
            }
            return value;
        }

        /// <summary> Получить заранее инициализированный список точек
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SortedList<long, double> GetDoublePoints(string name)
        {
            DoublePoints.TryGetValue(name, out var sortedList);
            return sortedList;
        }

        ///<summary> Добавление входного потока (обязательно использовать в предзагрузке Initialize)
        ///</summary>
        ///<param name="name">Имя переменной ! НЕ на что-либо еще !</param>
        ///<param name="type"> Тип данных, которым присваивается значение</param>
        ///<param name="timeframe">Таймфрейм</param>
        ///<param name="trading">Подходит ли для торговли или только для расчетов</param>
        ///<param name="code">Код инструмента, для которого присваивается значение</param>
        /// param - все параметры кроме "name" - опциональные
        protected virtual AdsInput AddInput(string name, Inputs type, int timeframe = 1, bool trading = true, string code = "")
        {
            AdsInput inp = null;

            var prop = GetType().GetProperty(name);
            if(prop != null) inp = prop.GetValue(this, null) as AdsInput;

            InitializeInput(name, type, timeframe, trading, code, inp);
            return inp;
        }

        /// <summary>
        /// Does nothing for a null input. Otherwise it fills the input's owner, timeframe text and
        /// security id, then registers storage by type: Price inputs get one double series, and any
        /// other type gets a candle list plus one double series per OhlcvStreams member.
        /// </summary>
        protected void InitializeInput(string name, Inputs type, int timeframe, bool trading, string code, AdsInput inp)
        {
            if(inp == null) return;
            inp.Owner = this;
            inp.VirtualTimeframe = timeframe.ToString();

            // The security code is resolved through the ScriptsManager singleton's data storage;
            // an empty code is passed on as is.
            inp.VirtualSecurity = ScriptsManager.Instance.DataStorageAccess.GetIdfiBySecurityCode(code).ToString();

            // Removing before Add lets a script declare the same name again and replace the
            // earlier input instead of hitting the duplicate-key exception of Dictionary.Add.
            if(AllInputs.ContainsKey(name))
                AllInputs.Remove(name);

            AllInputs.Add(name, inp);

            if(type == Inputs.Price)
            {
                // A redeclared Price input starts with a new, empty series.
                if(DoublePoints.ContainsKey(name)) DoublePoints.Remove(name);

                DoublePoints.Add(name, new SortedList<long, double>());
            }
            else //candles
            {
                if(OhlcPoints.ContainsKey(name)) OhlcPoints.Remove(name);

                OhlcPoints.Add(name, new SortedList<long, DataPoint>());

                // For an input "Si" this registers "Si.Open", "Si.Close" and one key for each
                // other OhlcvStreams member, which AddPoint2Input later fills from each candle.
                var names = Enum.GetNames(typeof(OhlcvStreams));
                foreach(var value in names)
                {
                    var nameStream = $"{name}.{value}";
                    if(DoublePoints.ContainsKey(nameStream))
                        DoublePoints.Remove(nameStream);

                    DoublePoints.Add(nameStream, new SortedList<long, double>());
                }

                // The first candle input always becomes the default. A later one replaces it only
                // when trading is true. For example, A(trading false), then B(true), then C(false)
                // leaves B as the default.
                if(OhlcPoints.Count == 1)
                    DefaultInput = name;
                else if(trading)
                    DefaultInput = name;
            }
        }

        /// <summary>
        /// Picks the input the same way as Input and converts it with AdsInput's explicit string
        /// conversion.
        /// </summary>
        protected string TradingName
        {
            get { return (string)(AllInputs.Count == 1 ? AllInputs.Values.First() : AllInputs.Values.First(i => i.IsForTrading)); }
        }

        /// <summary>
        /// Search order: a double series with exactly this name, then the "name.Close" series of a
        /// candle input, then the first indicator whose function-call text begins name. For the
        /// indicator, its calculated stream named mainStream, or the indicator's own MainStream
        /// when mainStream is empty, is returned. Gives null when nothing matches.
        /// </summary>
        protected SortedList<long, double> GetDoubles(string name, string mainStream = null)
        {
            if(!DoublePoints.TryGetValue(name, out var pts))
            {
                if(!DoublePoints.TryGetValue($"{name}.{OhlcvStreams.Close}", out pts))
                {
                    var found = Indicators.FirstOrDefault(x => CheckTwoStrings(x, name));
                    // When an indicator matches, CalculatedPoints is indexed directly, so a
                    // missing stream name throws KeyNotFoundException.
                    return found?.CalculatedPoints[!string.IsNullOrEmpty(mainStream) ? mainStream : found.MainStream];
                }
            }
            return pts;
        }

        /// <summary>
        /// Prefix test: true when second starts with the indicator's function-call text. For first
        /// "abc", the second string "abcd" passes, while "ab" fails on length.
        /// </summary>
        private bool CheckTwoStrings(AdsIndicatorDefinition def, string second)
        {
            string first = def.ToFunctionCall();
            return second.Length >= first.Length && second.Substring(0, first.Length) == first;
        }

        /// <summary>
        /// Returns a new list of every candle stored for the input, oldest first because the source
        /// is sorted by time; null for an unknown name.
        /// </summary>
        protected List<DataPoint> GetCandles(string name, int count)
        {
            List<DataPoint> ret = null;
            if(OhlcPoints.TryGetValue(name, out var points))
                ret = points.Values.ToList();
            return ret;
        }

        /// <summary>
        /// Copies the template's time axis into a new list. The outer dictionaries are new, but
        /// each inner SortedList is the same object the template holds, so points written or
        /// cleared through either script are seen by both.
        /// </summary>
        public void LinkToTemplate(ScriptedCode template)
        {
            if(template != null)
            {
                Times = template.Times != null ? new List<DateTime>(template.Times) : new List<DateTime>();
                DoublePoints = template.DoublePoints != null
                    ? template.DoublePoints.ToDictionary(key => key.Key, val => val.Value)
                    : new Dictionary<string, SortedList<long, double>>();
                OhlcPoints = template.OhlcPoints != null
                    ? template.OhlcPoints.ToDictionary(key => key.Key, val => val.Value)
                    : new Dictionary<string, SortedList<long, DataPoint>>();
                // The cache must be refreshed by hand because DefaultInput itself has not changed,
                // so its setter would not run. DefaultInput must be a key in the template's candle
                // inputs, or this throws KeyNotFoundException.
                DefaultOhlcPoints = OhlcPoints[DefaultInput];
            }
        }

        protected void ClearTimes(DateTime time)
        {
        }

        /// <summary> Добавить время в список отданные вызывающий стороне
        /// </summary>
        protected void Add2Times(DateTime time)
        {
            // Each appended time becomes the next bar index that CurrentIndex and the offset
            // readers address.
            Times.Add(time);
        }

        protected void AddPoint2Input(string name, DateTime time, double value)
        {
            // Converts the time to the same seconds key that every reader uses.
            var seconds = DataPoint.SecondsFromDateTime(time);
            AddPoint2Input(name, seconds, value);
        }

        protected void AddPoint2Input(string name, long seconds, double value)
        {
            // Adds or overwrites the value at that time. The series must have been registered by
            // InitializeInput, or the indexer throws KeyNotFoundException.
            if(!DoublePoints[name].ContainsKey(seconds))
                DoublePoints[name].Add(seconds, value);
            else
                DoublePoints[name][seconds] = value;
        }

        /// <summary> Используется для заполнения входных потоков. Раздельная загрузка OHLCV не поддерживается.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="point"></param>
        protected void AddPoint2Input(string name, OhlcvDataPointEntity point)
        {
            // Overwrites any candle already at that time, then writes each component value, read
            // with point[memberName], into its "name.Member" series. The input must have been
            // declared as candles first.
            OhlcPoints[name][DataPoint.SecondsFromDateTime(point.DateTime)] = point;
            foreach(var value in streams)
            {
                AddPoint2Input($"{name}.{value}", point.DateTime, point[value]);
            }
        }

        /// <summary>
        /// Only the candle list is emptied. The "name.Member" double series keep earlier values
        /// except at the times present in points. Every point must be an OhlcvDataPointEntity; the
        /// as-cast turns any other type into null, which then fails when its time is read.
        /// </summary>
        public void InitInput(string name, List<DataPoint> points)
        {
            OhlcPoints[name].Clear();
            foreach(var point in points)
            {
                AddPoint2Input(name, point as OhlcvDataPointEntity);
            }
        }

        /// <summary>
        /// Replaces the series content with a copy of the given points; the name must already be
        /// registered.
        /// </summary>
        public void InitInput(string name, SortedList<long, double> points)
        {
            DoublePoints[name].Clear();
            foreach(var point in points)
            {
                AddPoint2Input(name, point.Key, point.Value);
            }
        }

        ///<summary> Заполнение полей скрипта на основе выбранного в верхнем окне доп. входного ряда
        ///</summary>
        protected virtual void SetInput(AdsInput sender, AdsInput value)
        {
        }

        #endregion

        #region Parameters

        /// <summary> Список переменных (параметров) ! для оптимизатора, задается пользователем
        /// </summary>
        protected List<AdsFuncParameter> Parameters = new List<AdsFuncParameter>();

        /// <summary>
        /// Rebuilt on every GetParameters call; the reference returned is this field.
        /// </summary>
        private List<AdsFuncParameter> _parameters;

        /// <summary> Используется для потокобезопасного доступа к параметрам (использование - для всех индикаторов скрипта)
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        ///     Получить список параметров для оптимизатора
        /// </summary>
        /// <returns></returns>
        public List<AdsFuncParameter> GetParameters()
        {
            Monitor.Enter(locker);
            try
            {
                _parameters = new List<AdsFuncParameter>();
                var type = GetType();
                try
                {
                    // GetCustomAttributes is called with inherit false, so only attributes
                    // declared directly on the property count.
                    var parameterProperties = (from p in type.GetProperties()
                                               where p.GetCustomAttributes(typeof(ParameterProperty), false).Length > 0
                                               select p).ToList();
                    var parameters = from p in parameterProperties
                                     let param = p.GetValue(this, null) as AdsFuncParameter
                                     select param;

                    foreach(var param in parameters)
                    {
                        _parameters.Add(param);
                    }
                }
                catch(Exception ex)
                {
                    LogFileManager.AddError("ScriptIndicator.GetParameters", ex, "error");
                }
            }
            catch(Exception ex)
            {
                LogFileManager.AddError("ScriptIndicator.GetParameters-2", ex, "error");
            }
            Monitor.Exit(locker);
            return _parameters;
        }

        /// <summary> Устанавливает параметры индикатора полученные от пользователя.
        /// </summary>
        public virtual void SetParameter(AdsFuncParameter param, bool updateIndicators = true)
        {
            var found = Parameters.FirstOrDefault(p => p.parName == param.parName);
            if(found != null)
            {
                if(found != param)
                    found.SetValue(param.parValue, false); // не присваивать целиком значение параметра
                if(updateIndicators == true)
                {
                    foreach(var indName in Indicators)
                    {
                        for(int i = 0; i < indName.IndicatorParameters.Count; i++)
                        {
                            // A match updates three places: the indicator function's real
                            // parameter at position i, the definition's stored parameter, and the
                            // linked parameter object.
                            if(indName.IndicatorParameters[i].HasLink && indName.IndicatorParameters[i].Link._Name == param.parName)
                            {
                                indName.Indicator.SetRealParameter(i, param.parValue);
                                // replace the value for specific indicator, not all like in tws
                                indName.IndicatorParameters[i].parValue = param.parValue;
                                if(indName.IndicatorParameters[i].HasLink)
                                    indName.IndicatorParameters[i].Link.parValue = param.parValue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The property named name must hold an AdsFuncParameter. A direct cast is used, so another
        /// type throws InvalidCastException, and a null value fails when Description is assigned. A
        /// missing property is skipped, but the history count is still raised.
        /// </summary>
        private void BindParameter(string name, enumAllowedTypes type, int histCount, string description = "")
        {
            var prop = GetType().GetProperty(name);
            if(prop != null)
            {
                var param = (AdsFuncParameter)prop.GetValue(this, null);
                param.Description = description;
                param.Owner = this;
                Parameters.Add(param);
            }
            // Math.Max reads the clamped getter, so after the first bind the stored value is at
            // least 2000. For example, a stored 0 with histCount 50 stores 2000, and histCount
            // 7000 stores 7000, which reads back as 5000.
            HistoryCount = Math.Max(HistoryCount, histCount);
        }

        ///<summary>
        /// Добавить числовой параметр, доступный для оптимизатора
        ///</summary>
        protected void AddParameter(string name, double value, double mult = 0)
        {
            BindParameter(name, enumAllowedTypes.Double, (int)(value * mult));
        }

        protected void AddParameter(string name, double value, string description, double mult = 0)
        {
            BindParameter(name, enumAllowedTypes.Double, (int)(value * mult), description);
        }

        ///<summary>
        /// Добавить строковой параметр
        ///</summary>
        protected void AddParameter(string name, string value)
        {
            // String parameters request no history.
            BindParameter(name, enumAllowedTypes.String, 0);
        }

        /// <summary>
        /// Copies value's parValue into sender only when the two carry different parName values;
        /// same-named parameters are left as they are.
        /// </summary>
        protected void SetParameter(AdsFuncParameter sender, AdsFuncParameter value)
        {
            if(sender.parName != value.parName)
                sender.parValue = value.parValue;
        }

        #endregion

        #region Series

        /// <summary> Требуется для отображения в скрипте окна с серии данных
        /// </summary>
        public Dictionary<string, XSeries> Series = new Dictionary<string, XSeries>();

        /// <summary>
        /// A new name-to-colour snapshot is built on every read.
        /// </summary>
        public Dictionary<string, Color> Colors => Series.ToDictionary(x => x.Key, x => x.Value.Color);

        /// <summary> Добавить серию данных [без параметрического задания орда]
        /// </summary>
        protected void AddSeries(string name)
        {
            // The one-argument form registers the series as not visible, with parent
            // AxesKindList.Undefined.
            AddSeries(name, DrawAs.Line, Color.Red, false, AxesKindList.Undefined);
        }

        /// <summary>
        ///     Добавление вспомогательной серии данных, которая изначально скрыта
        ///     (для отображения скрытой серии данных необходимо в коде скрипута установить флажок "Visible = true")
        /// </summary>
        /// <param name="name">имя серии данных</param>
        /// <param name="color">цвет серии данных</param>
        /// <param name="size">размер дополнительной области для отображения серии данных</param>
        protected void AddShadowSeries(string name, DrawAs drawAs, Color color, int size = 30)
        {
            AddSeries(name, drawAs, color, AxisType.Default, true, AxesKindList.New, false, size);
        }

        /// <summary>
        /// The property named name must hold an XSeries, and nothing happens if it does not exist.
        /// ZeroBased is true only for AxisType.ZeroBased. The series is then registered under its
        /// property name.
        /// </summary>
        protected void AddSeries(string name, DrawAs drawAs, Color color, AxisType zeroBased, bool visible, AxesKindList parent, bool newArea, int axisSize)
        {
            var prop = GetType().GetProperty(name);
            if(prop == null)
                return;

            var series = (XSeries)prop.GetValue(this, null);

            series.Owner = this;
            series._PriceStudy = parent;
            series.ZeroBased = zeroBased == AxisType.ZeroBased;
            series.Visible = visible;
            series.NewArea = newArea;
            series.AxisSize = axisSize;

            Series.Add(name, series);
        }

        /// <summary>
        /// Same binding as the overload above without the new-area and axis-size settings.
        /// </summary>
        protected void AddSeries(string name, DrawAs drawAs, Color color, AxisType zeroBased, bool visible = true, AxesKindList parent = AxesKindList.Undefined)
        {
            var prop = GetType().GetProperty(name);
            if(prop != null)
            {
                var series = (XSeries)prop.GetValue(this, null);

                series.Owner = this;
                series._PriceStudy = parent;
                series.ZeroBased = zeroBased == AxisType.ZeroBased;
                series.Visible = visible;

                Series.Add(name, series);
            }
        }

        protected void AddSeries(string name, DrawAs drawAs, Color color, bool visible = true, AxesKindList parent = AxesKindList.Undefined)
        {
            AddSeries(name, drawAs, color, AxisType.Default, visible, parent);
        }

        /// <summary> Проставить значения рассчитанной графической серии
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        protected void SetSeriesValue(string name, double value, int index = 0)
        {
            // Writes through the series indexer at the given offset; an unregistered name is
            // silently ignored.
            if(Series.TryGetValue(name, out var serie))
                serie[index] = value;
        }

        protected void SetSeriesValue(string name, AdsFuncParameter value, int index = 0)
        {
            if(Series.TryGetValue(name, out var serie))
                serie[index] = value.parValue;
        }

        /// <summary>
        /// Maps the offset to a bar time and reads the series point stored at that key.
        /// </summary>
        protected double GetSeriesValue(string name, int index = 0)
        {
            var i = CurrentIndex - Math.Abs(index);
            var value = double.NaN;

            // Returns NaN for the first bar (i equal to 0) and for any offset before it, as well
            // as for an unknown series. If the series exists but has no point at that time,
            // TryGetValue leaves value at 0 rather than NaN.
            if(i > 0)
            {
                var key = DataPoint.SecondsFromDateTime(Times[i]);
                if(Series.TryGetValue(name, out var serie))
                    serie.Points.TryGetValue(key, out value);
            }
            return value;
        }

        protected void SetSeries(XSeries sender, XSeries value)
        {
            // Copies the last value of value into offset 0 of sender; a null sender or the same
            // object does nothing.
            if(sender != null && sender != value)
                sender[0] = value.LastValue;
        }

        #endregion

        #region Draw points algorithms (Points, Figures) -- common to mcode and scripts

        /// <summary>
        /// Per series name, maps a bar's seconds id to the drawing algorithm chosen for that bar.
        /// </summary>
        private readonly Dictionary<string, Dictionary<long, IDrawingPointAlgorithm>> PointsAlgorithms = new Dictionary<string, Dictionary<long, IDrawingPointAlgorithm>>();

        /// <summary>
        /// Must be assigned before CustomDrawPoint is called, since that method uses it without a
        /// null check.
        /// </summary>
        public IDrawingPointAlgorithmFactory DrawingPointAlgorithmFactory { get; set; }

        /// <summary>
        /// The drawing is keyed by the current bar's time, so a second call on the same bar
        /// replaces the first.
        /// </summary>
        public void CustomDrawPoint(XSeries series, DrawPointAs drawAs, params object[] parameters)
        {
            var pointId = DataPoint.SecondsFromDateTime(CurrentTime);

            if(!PointsAlgorithms.TryGetValue(series.Name, out var curSetSeries))
            {
                PointsAlgorithms.Add(series.Name, new Dictionary<long, IDrawingPointAlgorithm>());
                curSetSeries = PointsAlgorithms[series.Name];
            }

            if(curSetSeries != null)
            {
                if(!curSetSeries.ContainsKey(pointId))
                    curSetSeries.Add(pointId, DrawingPointAlgorithmFactory.GetPoint(drawAs, pointId, parameters));
                else
                    curSetSeries[pointId] = DrawingPointAlgorithmFactory.GetPoint(drawAs, pointId, parameters);
            }

            // Once a Point drawing is added the flag stays true; only Clear resets it.
            if(!series.NeedToCorrect)
                series.NeedToCorrect = (drawAs == DrawPointAs.Point);
        }

        public bool HasAnyFigureToDraw(string seriesName)
        {
            // Throws KeyNotFoundException when nothing has been drawn for the series yet.
            // Otherwise returns true only if some stored drawing is a Point.
            return PointsAlgorithms[seriesName].Any(x => x.Value.DrawAs == DrawPointAs.Point);
        }

        public IDrawingPointAlgorithm GetDrawingAlgorithmForPoint(XSeries series, long pointID)
        {
            IDrawingPointAlgorithm point = null;
            if(PointsAlgorithms.TryGetValue(series.Name, out var curSetSeries))
                curSetSeries.TryGetValue(pointID, out point);
            // null when the series or the bar has no drawing.
            return point;
        }

        #endregion

        #region Indicators functions
        /// <summary> Пользовательские индикаторы
        /// </summary>
        private readonly List<AdsIndicatorDefinition> _Indicators = new List<AdsIndicatorDefinition>();

        /// <summary>
        /// Positions in this list are the indices used by CallIndicator, and
        /// AddIndicatorWithCheckParametersCount names each new definition after its position.
        /// </summary>
        public List<AdsIndicatorDefinition> Indicators
        {
            get { return _Indicators; }
        }

        public void AssignIndicator(AdsIndicatorDefinition source)
        {
            // Matching is by ToString text, and each match then holds a reference to the source's
            // CalculatedPoints.
            foreach(var ind in Indicators)
                if(ind.ToString() == source.ToString())
                {
                    ind.CalculatedPoints = source.CalculatedPoints;
                }
        }

        /// <summary>
        /// Parameters are copied by position, up to the smaller of the two counts, so extras are
        /// ignored. An AdsFuncParameter with an empty parName contributes its parValue; any other
        /// object is passed whole to SetValue. The indicator's function parameters are reset even
        /// when no parameters are given.
        /// </summary>
        public void ResetParametersForIndicators(AdsIndicatorDefinition indicator, bool resetParams, params object[] parameters)
        {
            if(parameters != null && parameters.Length > 0)
                for(int i = 0, n = Math.Min(parameters.Length, indicator.IndicatorParameters.Count); i < n; i++) // по кол-во параметров
                {
                    if(parameters[i] is AdsFuncParameter && (parameters[i] as AdsFuncParameter).parName == string.Empty) // были установлены через конструктор AdsFuncParameter
                    {
                        indicator.IndicatorParameters[i].SetValue((parameters[i] as AdsFuncParameter).parValue, false);
                    }
                    else
                    {
                        indicator.IndicatorParameters[i].SetValue(parameters[i], false); //, false - не присваивать целиком значение параметра
                    }
                }
            indicator.ResetIndicatorFunctionParameters(resetParams); // параметры индикатора - всегда установлены при инициализации
        }

        internal void AddIndicatorWithCheckParametersCount(string indicator, string input, bool resetParams, string mainStream, params object[] parameters)
        {
            // The id is the current list size, so the first indicator is "0", which matches the
            // index CallIndicator expects.
            var toAdd = new AdsIndicatorDefinition((Indicators.Count).ToString(), indicator, null, mainStream) { Stream = input };

            // A definition whose Indicator is null is dropped without error.
            if(toAdd.Indicator != null)
            {
                // The counts must match exactly. With 2 expected, passing 1 throws the "not all
                // parameters set" message and passing 3 throws the "extra parameters" message.
                if(toAdd.IndicatorParameters.Count != parameters.Length)
                    throw parameters.Length < toAdd.IndicatorParameters.Count
                        ? new ArgumentException($"У индикатора {indicator} заданы не все параметры")
                        : new ArgumentException($"У индикатора {indicator} заданы лишние параметры");

                ResetParametersForIndicators(toAdd, resetParams, parameters);
                Indicators.Add(toAdd);
            }
        }

        /// <summary>
        /// Works on a clone of the template, so the template's own parameters stay untouched. No
        /// parameter-count check is made here.
        /// </summary>
        protected void AddIndicator(AdsIndicatorDefinition template, params object[] parameters)
        {
            var toAdd = AdsIndicatorDefinition.Clone(template);

            if(toAdd != null && toAdd.Indicator != null)
            {
                ResetParametersForIndicators(toAdd, false, parameters);
                Indicators.Add(toAdd);
            }
        }
        /// <summary>
        /// Вычисляет индикаторы на всем лоадере в одном потоке. Используется для случаев, когда в результатах индикатора обнаруживается null
        /// </summary>
        public bool CalculateIndicators()
        {
            bool result = true;
            try
            {
                foreach(var ind in Indicators)
                    DoAllCalculationOfIndicator(ind);
            }
            catch(Exception ex)
            {
                result = false;
                LogFileManager.AddError("CalculateIndicators", ex, "scripted");
            }
            return result;
        }

        /// <summary>
        /// Parameters are reset and old results cleared before evaluation, so an indicator whose
        /// input is missing or empty ends with no results. Input types other than the two handled
        /// ones are only cleared.
        /// </summary>
        public void DoAllCalculationOfIndicator(AdsIndicatorDefinition ind)
        {
            ind.ResetIndicatorFunctionParametersForOptimization();
            ind.ClearCalculatedPoints();

            switch (ind.Indicator.InputType)
            {
                case DataPointsEnum.DoubleSimplePoint:
                    // The indicator's stream text goes through GetDoubles, so a candle input name
                    // resolves to its "name.Close" series.
                    var points = GetDoubles(ind.Access2Stream.ToString(), ind.MainStream);
                    if (points != null && points.Count > 0)
                    {
                        ind.Indicator.Evaluate(ind.CalculatedPoints, points, ind.Indicator.InputType, false, (int)HistoryCount, "DoAllCalculation");
                    }
                    break;
                case DataPointsEnum.DoubleOhlcvPoint:
                    // Every stored candle of the input is passed on.
                    var pointsOhlcv = GetCandles(ind.Access2Stream.ToString(), (int)HistoryCount);
                    if (pointsOhlcv != null && pointsOhlcv.Count > 0) ind.Indicator.Evaluate(ind.CalculatedPoints, pointsOhlcv,
                        ind.Indicator.InputType, false, "DoAllCalculationOfIndicator");
                    break;
            }
        }

        /// <summary> Вызов индикаторного метода, объявленного в скрипте
        /// (Prototype: CallIndicator(index, shift, streamName)).</summary>
        /// <param name="index"> Ordered number of current indicator</param>
        /// <param name="shift"> Shift of the result (index for the indicator result) in points back in the history </param>
        /// <param name="resultStream">For indicators with a few output streams - name of the result stream</param>
        /// <returns></returns>
        protected double CallIndicator(int index, int shift, string resultStream)
        {
            var res = double.NaN;
            try
            {
                var time = GetTime(shift);
                double v;
                SortedList<string, SortedList<long, double>> dict = Indicators[index].CalculatedPoints;

                // With one output stream, that stream is used and resultStream is ignored. With
                // several, resultStream picks one by name. Missing data leaves NaN.
                if(dict.Count <= 1)
                {
                    if(dict.Count > 0)
                    {
                        if(dict[dict.Keys[0]].TryGetValue(DataPoint.SecondsFromDateTime(time), out v))
                            res = v;
                    }
                }
                else
                {
                    if(dict.TryGetValue(resultStream, out var vals))
                    {
                        if(vals.TryGetValue(DataPoint.SecondsFromDateTime(time), out v))
                            res = v;
                    }
                }
            }
            catch(Exception ex)
            {
                LogFileManager.AddError($"CallIndicator({index}, {shift}, {resultStream})", ex, "scripted");
            }
            return res;
        }
        #endregion

        #region Gui - figures on charts, properties of presets
        /// <summary>
        /// Entries are unique by HashCode; both AddChartIndicator overloads skip duplicates.
        /// </summary>
        private List<IIndicatorToDraw> indicatorsToDraw = new List<IIndicatorToDraw>();

        public MultiDictionary<string, ChartIndicatorProperties> ChartIndicators = new MultiDictionary<string, ChartIndicatorProperties>();

        /// <summary>
        /// True when any parameterized chart indicator has a parameter value equal to the name of a
        /// global double variable. The result is computed once and then kept in
        /// hasIndicatorsWithGlobalVars, so indicators added afterwards are not reconsidered.
        /// </summary>
        public bool HasIndicatorsWithGlobalVars
        {
            get
            {
                if(hasIndicatorsWithGlobalVars.HasValue)
                    return hasIndicatorsWithGlobalVars.Value;

                var gVars = GetGlobalVariables(0);

                var set = new HashSet<string>(gVars.Where(gv => gv.Type == typeof(double)).Select(gv => gv.Name));

                foreach(var indicatorToDraw in indicatorsToDraw)
                {
                    if(indicatorToDraw is IndicatorToDrawParameterized)
                    {
                        var indParameterized = indicatorToDraw as IndicatorToDrawParameterized;
                        var list = indParameterized.Parameters.Values.ToList();

                        if(set.Intersect(list).Count() > 0)
                        {
                            hasIndicatorsWithGlobalVars = true;
                            return true;
                        }
                    }
                }

                hasIndicatorsWithGlobalVars = false;
                return false;
            }
        }

        /// <summary>
        /// The indicator is flagged as based on global variables when any parameter text equals the
        /// name of a global double variable. For example, {"period": "len"} with a double global
        /// named len is flagged.
        /// </summary>
        public void AddChartIndicator(string indName, Dictionary<string, string> parametersFromCode)
        {
            IndicatorToDrawParameterized indToDraw;

            var gVars = GetGlobalVariables(0);

            var set = new HashSet<string>(gVars.Where(gv => gv.Type == typeof(double)).Select(gv => gv.Name));

            if(set.Intersect(parametersFromCode.Values).Count() > 0)
                indToDraw = new IndicatorToDrawParameterized(indName, parametersFromCode, true);
            else
                indToDraw = new IndicatorToDrawParameterized(indName, parametersFromCode, false);

            if(!indicatorsToDraw.Exists(itd => itd.HashCode == indToDraw.HashCode))
                indicatorsToDraw.Add(indToDraw);
        }

        /// <summary>
        /// Numeric parameters are stored as given, with no link to global variables.
        /// </summary>
        public void AddChartIndicator(string indName, Dictionary<string, double> parametersFromCode)
        {
            var indToDraw = new IndicatorToDraw(indName, parametersFromCode);

            if(!indicatorsToDraw.Exists(itd => itd.HashCode == indToDraw.HashCode))
                indicatorsToDraw.Add(indToDraw);
        }

        /// <summary>
        /// A name-to-value map is built from the optimizer parameters and every global double, and
        /// each chart indicator resolves its parameters from it. Indicators that resolve to null
        /// are left out.
        /// </summary>
        public ReadOnlyCollection<IndicatorToDraw> IndicatorsToDraw
        {
            get
            {
                var res = new List<IndicatorToDraw>();

                var dict = Parameters.ToDictionary(key => key.parName, val => val.parValue);
                var gVars = GetGlobalVariables(0);
                foreach(var gv in gVars)
                {
                    if(gv.Type != typeof(double))
                        continue;
                    // Dictionary.Add throws if a global variable shares a name with a parameter.
                    // Double.Parse uses the current culture to read ValueStr.
                    dict.Add(gv.Name, Double.Parse(gv.ValueStr));
                }

                foreach(var indicatorToDraw in indicatorsToDraw)
                {
                    var ind = indicatorToDraw.GetIndicatorToDraw(dict);
                    if(ind != null) res.Add(ind);
                }

                return res.AsReadOnly();
            }
        }

        /// <summary>
        /// Same map and resolution as IndicatorsToDraw, limited to parameterized indicators flagged
        /// as based on global variables.
        /// </summary>
        public ReadOnlyCollection<IndicatorToDraw> IndicatorsToDrawBasedOnGlobalVariables
        {
            get
            {
                var res = new List<IndicatorToDraw>();

                var dict = Parameters.ToDictionary(key => key.parName, val => val.parValue);
                var gVars = GetGlobalVariables(0);
                foreach(var gv in gVars)
                {
                    if(gv.Type != typeof(double))
                        continue;
                    dict.Add(gv.Name, Double.Parse(gv.ValueStr));
                }

                foreach(var indicatorToDraw in indicatorsToDraw)
                {
                    var indToDrawParameterized = indicatorToDraw as IndicatorToDrawParameterized;
                    if(indToDrawParameterized != null && indToDrawParameterized.BasedOnGlobalVariable)
                    {
                        var ind = indicatorToDraw.GetIndicatorToDraw(dict);
                        if(ind != null) res.Add(ind);
                    }
                }

                return res.AsReadOnly();
            }
        }
        #endregion

        #region Global & Local auxilary Variables

        /// <summary> Список дополнительных переменных (для оптимизатора не доступны)
        /// </summary>
        protected Dictionary<string, AdsFuncParameter> Variables = new Dictionary<string, AdsFuncParameter>();

        /// <summary> Global variable save to history
        /// </summary>
        /// <param name="name">Variable name</param>
        /// <param name="type">Variable type, e.g. 'double'</param>
        /// <param name="defaultValue">Value of the variable that was created (For two type: given by user in code inition or int)</param>
        protected void AddGlobalVariable(string name, Type type, object defaultValue = null)
        {
            object defValue = defaultValue;
            if(defaultValue == null && type.GetConstructor(Type.EmptyTypes) != null)
                defValue = Activator.CreateInstance(type);

            AdsProperty property = new AdsProperty(name, type, defValue);
            if(property.Error == null)
            {
                var prop = GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if(prop != null)
                {
                    // For an array type an int default is a length, so typeof(double[]) with 10
                    // assigns a new double[10].
                    if(type.IsArray && defaultValue is int) // special case for arrays: the length is given
                    {
                        prop.SetValue(this, Activator.CreateInstance(type, (int)defaultValue), null);
                    }
                    else if(type.IsGenericType && property.Value != null)
                        prop.SetValue(this, property.Value, null); // special case for Dictionary
                    else if(type.IsGenericType && defaultValue == null)
                        prop.SetValue(this, Activator.CreateInstance(type), null);
                    else if(!type.IsGenericType) prop.SetValue(this, property.Value, null);
                }
            }
        }

        // get Copy
        public List<AdsPropertyStr> GetGlobalVariables(int mtsid)
        {
            Monitor.Enter(locker);
            List<AdsPropertyStr> globalVars = new List<AdsPropertyStr>();
            var type = GetType();
            try
            {
                var globalVariablesProperties =
                    from p in type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
                    where p.GetCustomAttributes(typeof(GlobalVariable), false).Length > 0
                       select p;

                foreach(var propInfo in globalVariablesProperties)
                {
                    var globalVar = new AdsPropertyStr(mtsid, propInfo.Name, propInfo.PropertyType, propInfo.GetValue(this, null));
                    globalVars.Add(globalVar);
                }
            }
            catch(Exception ex)
            {
                LogFileManager.AddError("ScriptIndicator.GetGlobalVariables", ex, "error");
            }
            Monitor.Exit(locker);
            return globalVars;
        }

        //set Copy
        public void SetGlobalVariables(List<AdsPropertyStr> globalVars)
        {
            if(globalVars == null || globalVars.Count == 0)
                return;
            Monitor.Enter(locker);
            Type type = GetType();
            try
            {
                var variables = from p in type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
                                where p.GetCustomAttributes(typeof(GlobalVariable), false).Length > 0
                                select p;

                foreach(var prop in variables.ToList())
                {
                    var val = globalVars.FirstOrDefault(gv => gv.Name == prop.Name);
                    if(val != null)
                    {
                        // Plain types are assigned the stored object directly.
                        if(!prop.PropertyType.IsArray && !prop.PropertyType.IsGenericType)
                        {
                            prop.SetValue(this, val.GetObject(), null);
                        }
                        else if(prop.PropertyType.IsGenericType)
                        {
                            // Generic collections are refilled in place, so the property must
                            // already hold an instance. Clearing first keeps old contents from
                            // surviving the restore.
                            var clear = prop.PropertyType.GetMethod("Clear");
                            clear.Invoke(prop.GetValue(this, null), null);
                            var value = val.GetObject() as System.Collections.IList;

                            // For Dictionary types each stored item must be a DictionaryEntry, and
                            // it is added by key and value.
                            if(prop.PropertyType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) // only Key-Value types
                            {
                                if(value != null)
                                {
                                    var add = prop.PropertyType.GetMethod("Add");
                                    var valueDict = value.GetEnumerator();
                                    while(valueDict.MoveNext())
                                    {
                                        var pair = (System.Collections.DictionaryEntry)valueDict.Current;
                                        add.Invoke(prop.GetValue(this, null), new[] { pair.Key, pair.Value });
                                    }
                                }
                            }
                            else
                            {
                                // Other generic collections receive each element with Insert at
                                // its position, keeping the stored order.
                                var add = prop.PropertyType.GetMethod("Insert");
                                for(int i = 0; i < value.Count; i++)
                                {
                                    add.Invoke(prop.GetValue(this, null), new[] { i, value[i] });
                                }
                            }
                        }
                        else if(prop.PropertyType.IsArray)
                        {
                            // Arrays are rebuilt at the stored length and replace the property
                            // value.
                            System.Collections.IList elements = (System.Collections.IList)val.GetObject();
                            Type elementType =
                                prop.PropertyType.
                                    GetElementType();
                            var array = Array.CreateInstance(elementType, elements.Count);
                            for(int i = 0; i < elements.Count; i++)
                                array.SetValue(elements[i], i);
                            prop.SetValue(this, array, null);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                LogFileManager.AddError("ScriptIndicator.GetGlobalVariables", ex, "error");
            }
            Monitor.Exit(locker);
        }

        /// <summary> Объявление доп. переменной (позволяет задавать константы, доступные скрипту)
        /// </summary>
        /// <param name="name"></param>
        protected void AddVariable(string name, double value, bool asPeriod = true)
        {
            var prop = GetType().GetProperty(name);
            if(prop != null)
            {
                Variables.Add(name, (AdsFuncParameter)prop.GetValue(this, null));
            }
        }

        /// <summary>
        /// Copies only when the two parameters have different names, as SetParameter(sender, value)
        /// does.
        /// </summary>
        protected void SetVariable(AdsFuncParameter sender, AdsFuncParameter value)
        {
            if(sender.parName != value.parName)
                sender.parValue = value.parValue;
        }
        #endregion

        #region Sound/messages engine

        private ISoundManager _soundManager;
        private IMessagesManager _messagesManager;

        /// <summary> Получить объект для воспроизведения звука
        /// </summary>
        public ISoundManager SoundManager
        {
            get { return _soundManager; }
            set { _soundManager = value; }
        }

        /// <summary> Получить объект для сообщений в окне журнала
        /// </summary>
        public IMessagesManager MessagesManager
        {
            get { return _messagesManager; }
            set { _messagesManager = value; }
        }

        protected virtual void ShowMessage(string text, bool popup, ClientMessageFlags type)
        {
            // Each message is stamped with the current bar time, not the wall clock.
            if(_messagesManager != null)
                _messagesManager.ShowMessage(CurrentTime, text, popup, type);
        }

        public void ShowMessage(object message, ClientMessageFlags flag = ClientMessageFlags.Info)
        {
            // For an AdsFuncParameter the text of its RealValue is shown; any other object uses
            // its own ToString. Every message here is sent as a popup.
            var text = message is AdsFuncParameter ? (message as AdsFuncParameter).RealValue.ToString() : message.ToString();
            ShowMessage(text, true, flag);
        }

        public void PlaySound(InnerSystemSounds sound)
        {
            _soundManager.PlaySound(new SoundToPlay { Sound = sound, Time = CurrentTime });
        }
        #endregion

        #region Position
        /// <summary> Предоставляемый класс для работы с сохраненными на диске о наличии позиции
        /// </summary>
        protected IPositionDataAccess PositionData { get; set; }

        public virtual void Setup(IPositionDataAccess positionDataAccess)
        {
            // Every position and trade-status query below falls back to a null position or a
            // default status until this is called.
            PositionData = positionDataAccess;
        }

        /// <summary> Получить актуальную информацию о наличии позиции (возможно возвратит прошлую позицию)
        /// </summary>
        protected CurrentPosition GetPosition()
        {
            if(PositionData != null)
                return PositionData.GetPosition();
            return CurrentPosition.Null;
        }

        protected CurrentPosition GetPosition(AdsInput input, AdsFuncParameter account)
        {
            // The account is passed as the text of the parameter's RealValue.
            if(PositionData != null)
                return PositionData.GetPosition(input.IdFI, account.RealValue.ToString(), false);

            return CurrentPosition.Null;
        }

        protected CurrentPosition GetPosition(AdsInput input, string account)
        {
            if(PositionData != null)
                return PositionData.GetPosition(input.IdFI, account, false);

            return CurrentPosition.Null;
        }

        public TradePeriodType GetTradeStatus(int idFi)
        {
            if(PositionData != null)
                return PositionData.GetTradeStatus(idFi);

            // Without position data the default value of TradePeriodType is returned.
            return default(TradePeriodType);
        }
        #endregion

        #region Ancestor/Descendant functions
        protected TypesList Types = new TypesList();
        protected AxesKind Axes = new AxesKind();
        #endregion

        #region debug
        protected void Debug(params object[] objects)
        {
        }
        #endregion

        #region supporting common

        /// <summary>
        ///     запись произвольного сообщения в файл
        /// </summary>
        /// <param name="text">текст сообщения</param>
        protected void LogData(string text, string file)
        {
            // Goes through the error log writer with no exception, using file as the log target.
            LogFileManager.AddError(text, null, file);
        }

        /// <summary>
        ///     очистка файла
        /// </summary>
        protected void ClearFile(string path)
        {
            try
            {
                // Creates the file if needed and leaves it empty; failures are logged, not thrown.
                File.WriteAllText(path, string.Empty);
            }
            catch(Exception ex)
            {
                LogFileManager.AddError("ClearFile: ", ex, "error");
            }
        }

        /// <summary>
        ///     запись строки в файл
        /// </summary>
        /// <param name="path">путь к файлу</param>
        /// <param name="text">текст</param>
        protected void WriteLine(string path, string text)
        {
            try
            {
                // Appends one line, creating the file if needed; failures are logged, not thrown.
                using(var sw = File.AppendText(path))
                {
                    sw.WriteLine(text);
                }
            }
            catch(Exception ex)
            {
                LogFileManager.AddError("WriteLine: ", ex, "error");
            }
        }

        /// <summary>
        ///     запись в файл
        /// </summary>
        /// <param name="path">путь к файлу</param>
        /// <param name="parameters">параметры</param>
        protected void WriteData(string path, params object[] parameters)
        {
            try
            {
                using(var sw = File.AppendText(path))
                {
                    // Values are joined with Delimiter, so WriteData(path, 1, "a") writes "1", a
                    // tab and "a". Aggregate throws on an empty parameter list and a null element
                    // fails in ToString; both are caught and logged.
                    sw.WriteLine(parameters.Select(x => x.ToString()).Aggregate((a, b) => a + Delimiter + b));
                }
            }
            catch(Exception ex)
            {
                LogFileManager.AddError("WriteData: ", ex, "error");
            }
        }

        public static IList<T> GetSublist<T>(IList<T> list, int count, int backwards = 0)
        {
            // The window of count items ends backwards items before the end. With 10 items, count
            // 3 and backwards 2, shift is 5 and items 5 to 7 are returned. With count 9 the shift
            // is -1 and the result is null.
            var shift = list.Count - (count + Math.Abs(backwards));
            if (shift >= 0)
            {
                return
                    list.Skip(shift).Take(count)
                        .Select(x => (x)).ToList();
            }
            return null;
        }

        /// <summary>
        /// Applies func, for example Enumerable.Max, to the GetSublist window. The result is NaN
        /// for a null list or when the list is too short for the window.
        /// </summary>
        public static double ExtremumValue(IList<double> input, int count, int barsBackward, Func<IEnumerable<double>, double> func)
        {
            if(input == null)
                return double.NaN;

            var qax = GetSublist(input, count, barsBackward);
            if(qax != null)
                return func(qax);
            return double.NaN;
        }

        public static bool IsUpDown(List<double> input, int count, int direction, int barsBackward)
        {
            var values = GetSublist(input, count, barsBackward);
            // True when every step in the window moves in the direction's sign or stays flat. With
            // direction 1, [1,2,2,3] passes and [1,3,2] fails; direction -1 checks for
            // non-increasing values. A window that cannot be formed gives false.
            return (values != null) && (!values.Where((t, i) => i > 0 && ((t - values[i - 1])*direction < 0)).Any());
        }

        public void ClearCalledIndicators()
        {
            // Delegates to the calculator created in the constructor.
            indicatorCalculator.ClearCalledIndicators();
        }

        /// <summary>
        /// Reads one field of the candle at the offset. "Price" is an alias for Close and
        /// "OpenInterest" maps to OpenInt. An unknown stream name, a null stream, a missing candle
        /// or a non-OhlcvDataPointEntity point gives NaN.
        /// </summary>
        public double GetValueFromInputs(string input, string stream, int index)
        {
            var value = double.NaN;
            var point = GetValue4Candles(input, index) as OhlcvDataPointEntity;
            if(point != null && stream != null)
            {
                switch(stream)
                {
                    case "Price":
                    case "Close":
                        value = point.Close;
                        break;
                    case "Open":
                        value = point.Open;
                        break;
                    case "High":
                        value = point.High;
                        break;
                    case "Low":
                        value = point.Low;
                        break;
                    case "Volume":
                        value = point.Volume;
                        break;
                    case "VolumeAsk":
                        value = point.VolumeAsk;
                        break;
                    case "OpenInterest":
                        value = point.OpenInt;
                        break;
                }
            }
            return value;
        }
        #endregion

        #region functions, corresponding to standard indicators

        /// <summary> Indicator result calculation via common method
        /// </summary>
        protected virtual IndicatorResult CustomIndicator(string name, params object[] parameters)
        {
            // This and each named indicator method below pass their arguments unchanged to the
            // calculator created in the constructor.
            return indicatorCalculator.CustomIndicator(name, parameters);
        }

        protected IndicatorResult ADX(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.ADX(input, period, index);
        }

        protected IndicatorResult ATR(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.ATR(input, period, index);
        }

        protected IndicatorResult AO(IInputSeries input, AdsFuncParameter period1, AdsFuncParameter period2,
            int index = 0)
        {
            return indicatorCalculator.AO(input, period1, period2, index);
        }

        protected IndicatorResult BB(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation,
            int index = 0)
        {
            return indicatorCalculator.BB(input, period, deviation, index);
        }

        protected IndicatorResult BOLLINGER(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation,
            int index = 0)
        {
            // BOLLINGER is a second name for the same BB calculation.
            return indicatorCalculator.BB(input, period, deviation, index);
        }

        protected IndicatorResult CCI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.CCI(input, period, index);
        }
        protected IndicatorResult EMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.EMA(input, period, index);
        }

        protected IndicatorResult ENVELOPES(IInputSeries input, AdsFuncParameter period, AdsFuncParameter deviation,
            int index = 0)
        {
            return indicatorCalculator.ENVELOPES(input, period, deviation, index);
        }

        protected IndicatorResult MACD(IInputSeries input, AdsFuncParameter fast, AdsFuncParameter slow,
            AdsFuncParameter signal,
            int index = 0)
        {
            return indicatorCalculator.MACD(input, fast, slow, signal, index);
        }

        protected IndicatorResult MFI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.MFI(input, period, index);
        }

        protected IndicatorResult MOMENTUM(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.MOMENTUM(input, period, index);
        }

        protected IndicatorResult PSAR(IInputSeries input, AdsFuncParameter step, AdsFuncParameter max, int index = 0)
        {
            return indicatorCalculator.PSAR(input, step, max, index);
        }
        protected IndicatorResult ROC(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.ROC(input, period, index);
        }
        protected IndicatorResult RSI(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.RSI(input, period, index);
        }
        protected IndicatorResult SMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.SMA(input, period, index);
        }

        protected IndicatorResult SO(IInputSeries input, AdsFuncParameter k, AdsFuncParameter d, AdsFuncParameter signal,
            int index = 0)
        {
            return indicatorCalculator.SO(input, k, d, signal, index);
        }

        protected IndicatorResult WMA(IInputSeries input, AdsFuncParameter period, int index = 0)
        {
            return indicatorCalculator.WMA(input, period, index);
        }

        protected IndicatorResult VOLUME(IInputSeries input, int index = 0)
        {
            return indicatorCalculator.VOLUME(input, index);
        }

        protected IndicatorResult OPEN_INTEREST(IInputSeries input, int index = 0)
        {
            return indicatorCalculator.OPEN_INTEREST(input, index);
        }

        protected IndicatorResult StrategyLevel(IInputSeries input, AdsFuncParameter level, int index = 0)
        {
            return indicatorCalculator.StrategyLevel(input, level, index);
        }

        protected IndicatorResult StrategyRay(IInputSeries input, AdsFuncParameter startTime, AdsFuncParameter startValue,
            AdsFuncParameter endTime, AdsFuncParameter endValue, int index = 0)
        {
            return indicatorCalculator.StrategyRay(input, startTime, startValue, endTime, endValue, index);
        }
        #endregion
        #region external options to run and initialize

        /// <summary> Заполнение индикаторов и инструментов входными данными
        /// </summary>
        public virtual bool InitializeAndPrepare(SortedList<long, double> pointsSimple, List<DataPoint> pointsCandle, bool inThread)
        {
            // Base implementations of the run stages only report success; a derived class supplies
            // the real work.
            return true;
        }

        /// <summary> Запустить скрипт в обработку
        /// </summary>
        public virtual bool ProcessEvaluation()
        {
            return true;
        }

        /// <summary> Запустить этап инициализации скрипта
        /// </summary>
        public virtual bool ProcessInitialization()
        {
            return true;
        }

        /// <summary> Set parameter value by index from Parameters collection
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public virtual void SetParameter(int index, object value)
        {
            // Indexes at or beyond the Parameters count are ignored; SetValue is told not to
            // replace the parameter wholesale.
            if(Parameters.Count > index)
            {
                Parameters[index].SetValue(value, false);
            }
        }

        public void ParameterWasChanged(AdsFuncParameter parameter)
        {
            // Only parameters with a positive multiplier affect history length. A change
            // recomputes it and passes the clamped integer to any HistoryChanged subscriber.
            if(parameter.multiplier > 0)
            {
                RecalcHistoryCount();
                HistoryChanged?.Invoke((int)HistoryCount);
            }
        }

        /// <summary>
        /// Public delegate invoked with the new history length; null means no one is notified.
        /// </summary>
        public Action<int> HistoryChanged;

        public void RecalcHistoryCount()
        {
            // Replaces the stored value with the largest numeric parameter value times its
            // multiplier, so unlike BindParameter it can lower it. For example, 14×3 and 50×2
            // store 100, which the getter reports as 2000.
            if(Parameters != null && Parameters.Count > 0)
                HistoryCount = Parameters.Max(p => AdsFuncParameter.ExtractDouble(p.RealValue, double.NaN, true) * p.multiplier);
        }

        /// <summary> Разделитель значений при записи данных в файл
        /// </summary>
        protected string Delimiter = "\t";

        /// <summary> Script attributes checking - presence of version label
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public virtual bool CheckCompilerVersion(string version)
        {
            // The base version throws NotImplementedException for any input, so only an override
            // can return a result.
            throw new NotImplementedException("Некорректное значение версии компилятора");
        }

        /// <summary> Script attributes checking - presence of hash class attribute
        /// </summary>
        /// <param name="hash"></param>
        /// <returns></returns>
        public virtual bool CheckScriptHash(string hash)
        {
            // Throws NotImplementedException for any hash; a derived class must override it to
            // return a result.
            throw new NotImplementedException("Некорректное значение хэш-кода");
        }
        /// <summary> Очистить данные скрипта
        /// </summary>
        public void Clear()
        {
            foreach(var pair in OhlcPoints) //входные потоки
            {
                pair.Value.Clear();
            }
            foreach(var pair in DoublePoints)
            {
                pair.Value.Clear();
            }

            // A new list is assigned instead of clearing, so a list handed in earlier through the
            // Times setter keeps its contents.
            Times = new List<DateTime>();

            foreach(var ind in Indicators) //индикаторы
            {
                ind.ClearCalculatedPoints();
            }

            try
            {
                foreach(var pair in Series) //серии данных
                {
                    pair.Value.Clear();
                    pair.Value.NeedToCorrect = false;
                }
            }
            catch(Exception ex)
            {
                LogFileManager.AddError("ScriptedCode.Clear: ", ex, "error");
                // The series error is rethrown after logging, so variables, drawings, CurrentIndex
                // and global variables are then left unreset.
                throw;
            }

            foreach(var pair in Variables) //константы
            {
                // Only double-typed variables return to their default value.
                if(pair.Value._Type == enumAllowedTypes.Double)
                    pair.Value.TrySetValue(pair.Value.DefaultValue);
                //others are not cleared (not usual to change)
            }

            foreach(var point in PointsAlgorithms) //точки значений серии данных
            {
                point.Value.Clear();
            }

            CurrentIndex = 0;

            // Called last so an override sees the already cleared state.
            ReinitGlobalVariables();
        }

        /// <summary>
        /// Переинициализация глобальных переменных при очистке скрипта
        /// </summary>
        protected virtual void ReinitGlobalVariables()
        {
        }

        /// <summary> Объявляет входной поток и доступные потоки (Prototype: AddInput(Name, Type, Timeframe))
        /// </summary>
        public virtual void Initialize() {}

        /// <summary>
        /// Reattaches every registered input to this script as its owner.
        /// </summary>
        public virtual void Prepare()
        {
            foreach(var pair in AllInputs) //входные потоки
            {
                pair.Value.Owner = this;
            }
        }
        #endregion
        /// <summary>
        /// Created in the constructor and shared with LIB; Dispose sets it to null.
        /// </summary>
        protected IIndicatorCalculator indicatorCalculator;
        public LibStorage LIB => _LIB;

        protected LibStorage _LIB;

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        /// <summary>
        /// The disposing flag is not consulted. Times is cleared before being dropped, so a list
        /// assigned through the setter is emptied for its other holders too. The input dictionaries
        /// are emptied and dropped without clearing their inner lists, and after this most members
        /// fail with NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            #region existing fields

            Times?.Clear();
            Times = null;

            AllInputs = null;
            indicatorCalculator = null;

            OhlcPoints?.Clear();
            OhlcPoints = null;

            DoublePoints?.Clear();
            DoublePoints = null;

            #endregion
        }

        /// <summary>
        /// Cache for HasIndicatorsWithGlobalVars; null means the check has not run yet.
        /// </summary>
        private bool? hasIndicatorsWithGlobalVars;
    }
}
