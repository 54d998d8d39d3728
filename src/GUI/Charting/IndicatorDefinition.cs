/*
 * Captures a composite indicator as plain data: its type, mode, panel and axis indices, named
 * string-typed parameters, series settings, colors and nested slave definitions. The
 * ComplexIndicator constructor fills a definition, and AsIndicator and Apply hand it back to the
 * owning ChartingControl. GetParameters turns the definition into a positional argument array for
 * its indicator type, reading each parameter by name through the indexer.
 * IndicatorsDefaults.GetDefaults builds arrays with the same kind of layout from hard-coded values
 * for indicators that have no definition yet. TwoPoints only pairs two data points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TA;
using ChartEngines.Interfaces;
using ChartEngines;
using System.Drawing;
using SELRABEX.Common.Helpers;

namespace GUI.Charting
{
    /// <summary>
    /// Определение индикатора. Используется для сериализации и создания объекта на чарте по этому описанию.
    /// </summary>
    public class IndicatorDefinition
    {
        /// <summary>
        /// Тип индикатора (прайса, нативного, составного)
        /// </summary>
        public IndicatorsList Type { get; set; }

        /// <summary>
        /// Мода графика (который формируется под индикатор)
        /// </summary>
        public string Mode { get; set; }

        /// <summary>
        /// Панель, к которой привязан индикатор
        /// </summary>
        public int PanelIndex { get; set; }

        /// <summary>
        /// Шкала, к которой привязан индикатор
        /// </summary>
        public int AxisIndex { get; set; }

        /// <summary>
        /// Параметры индикатора
        /// </summary>
        public List<ParameterDefinition> Parameters { get; set; }

        /// <summary>
        /// Серии, которые будут добавлены на чарт для отображения индикатора
        /// </summary>
        public string SeriesSettings { get; set; }

        /// <summary>
        /// Цвет для отображения значений ниже нуля
        /// </summary>
        public ChartEngines.Interfaces.AcColorChecked DownColor { get; set; }

        /// <summary>
        /// Цвет для отображения отрицательных значений
        /// </summary>
        public ChartEngines.Interfaces.AcColorChecked NegativeColor { get; set; }

        /// <summary>
        /// Ищет параметр по имени
        /// </summary>
        /// <param name="name">имя параметра</param>
        /// <returns>значение найденного параметра; если параметра с названием name нет, выбрасывается исключение</returns>
        public object GetParameter(string name)
        {
            // Names are compared with ordinal, case-sensitive string equality, and FirstOrDefault
            // takes the earliest entry, so a duplicate name resolves to the first one in the list.
            // The parameterless constructor does not create Parameters, so it must be assigned
            // before any lookup; LINQ throws on a null source.
            var prm = Parameters.FirstOrDefault(p => p.Name == name);
            if (prm != null)
            {
                // GetValue converts the stored string back through the TypeConverter of the
                // recorded type, so the caller gets a typed object such as a double or a Color
                // rather than the raw text.
                return prm.GetValue();
            }

            // A missing name raises an exception instead of returning null, so every name used in
            // GetParameters must be present in Parameters for that indicator type.
            throw new Exception(string.Format("Parameter by name {0} was not found in the IndicatorDefinition object.", name));
        }

        /// <summary>
        /// Возвращает значение параметра по имени
        /// </summary>
        /// <param name="name">Имя параметра</param>
        /// <returns>значение; если параметр не найден, выбрасывается исключение</returns>
        public object this[string name]
        {
            get
            {
                // The indexer is read-only and simply delegates, so it throws the same exception
                // for unknown names; values can only be changed through the Parameters list.
                return GetParameter(name);
            }
        }

        /// <summary>
        /// Описания зависимых индикаторов
        /// </summary>
        public List<IndicatorDefinition> Slaves { get; set; }

        /// <summary>
        /// Конструктор. Создает новое описание индикатора
        /// </summary>
        public IndicatorDefinition()
        {
            // Only Slaves is created here. The ComplexIndicator constructor chains to this one, so
            // the list already exists when it is passed to CopySlaves.
            Slaves = new List<IndicatorDefinition>();
        }

        /// <summary>
        /// Конструктор. Создает новое описание и инициализирует его с помощью реального составного индикатора
        /// </summary>
        /// <param name="indicator">"реальный" индикатор</param>
        public IndicatorDefinition(ComplexIndicator indicator)
            : this()
        {
            Type = indicator.IndicatorType;
            // When the master's aggregate is an AdSeries, additional is stored as its integer
            // value, for example "3". GetParameters later turns this back with int.Parse, but only
            // for AdSeries masters.
            if (indicator.Master.aggreagate is AdSeries)
            {
                Mode = ((int)indicator.Master.additional).ToString();
            }
            else
            {
                // For any other aggregate the ToString text is kept. That text is never parsed
                // back, because GetParameters uses the Value stream for non-AdSeries masters.
                Mode = indicator.Master.additional.ToString();
            }
            PanelIndex = indicator.PanelIndex;
            AxisIndex = indicator.AxisIndex;
            // The parameter list comes from the live indicator, so the parameter names available
            // to GetParameters are whatever GetInnerParameters produced.
            Parameters = indicator.GetInnerParameters();
            SeriesSettings = indicator.GetSeriesAsString();
            // The two colors are copied only for indicators implementing
            // IPositiveNegativeIndicator; for all others NegativeColor and DownColor stay null.
            if (indicator is IPositiveNegativeIndicator)
            {
                NegativeColor = (indicator as IPositiveNegativeIndicator).NegativeColor;
                DownColor = (indicator as IPositiveNegativeIndicator).DownColor;
            }
            // CopySlaves receives this definition's Slaves list, the one created by the chained
            // parameterless constructor.
            indicator.CopySlaves(Slaves);
        }

        /// <summary>
        /// Создает составной индикатор по данным этого описания
        /// </summary>
        /// <returns>объект составного индикатора</returns>
        public ComplexIndicator AsIndicator(AdSeries master)
        {
            // The owner is cast with as, so a master whose OwnerControl is not a ChartingControl
            // passes null as the first argument of BuildIndicator.
            return ChartingControl.BuildIndicator(master.OwnerControl as ChartingControl, master, this);
        }

        /// <summary>
        /// Приметяет настройки к серии
        /// </summary>
        /// <param name="master">серия</param>
        public void Apply(AdSeries master)
        {
            // Unlike AsIndicator, Apply checks the cast and does nothing when the owner is not a
            // ChartingControl.
            var current = master.OwnerControl as ChartingControl;
            if (current != null)
            {
                current.ApplyIndicatorsToMaster(master, this);
            }
        }

        /// <summary>
        /// Возвращает список параметров для конструктора индикатора
        /// </summary>
        /// <param name="master">серия</param>
        /// <returns>список параметров</returns>
        public object[] GetParameters(IAcAggregatedSeries master)
        {
            // args stays null for OBV, Accumulation, Force, Volumes2 and any type with no case, so
            // callers must handle a null result.
            object[] args = null;
            // Value is the stream used for non-AdSeries masters. For an AdSeries master, Mode must
            // hold an integer, for example "3" becomes (OhlcStreams)3. A non-numeric Mode makes
            // int.Parse throw.
            var mode = SELRABEX.Common.DataStructures.OhlcStreams.Value;
            if (master is AdSeries)
            {
                mode = (SELRABEX.Common.DataStructures.OhlcStreams)int.Parse(Mode);
            }
            // Each case lists arguments by position, and that order is the contract with the
            // consumer of this array. The literal 0 fills the slot that the inline notes call
            // output or slave. Only some cases use mode; the others fix the stream to Bar.
            switch (Type)
            {
                case IndicatorsList.Bollinger:
                    // For example, Period 20 and StandardDeviation 2 stored as doubles, with Mode
                    // "3", give { 20.0, 2.0, 0, (OhlcStreams)3 }.
                    args = new object[] { this["Period"], this["StandardDeviation"], 0, mode };// p, st, output, stream 
                    break;
                case IndicatorsList.SAR:
                    args = new object[] { this["Step"], this["Maximum"], 0, mode };// step, max, output, stream 
                    break;
                case IndicatorsList.Envelopes:
                    args = new object[] { this["Period"], this["Deviation"], 0, mode };// p, st, output, stream 
                    break;
                case IndicatorsList.RSI:
                // All seven of these types share the short { Period, 0, mode } layout.
                case IndicatorsList.AC:
                case IndicatorsList.AD:
                case IndicatorsList.MFI:
                case IndicatorsList.OsMA:
                case IndicatorsList.WPR:
                case IndicatorsList.BullsPower:
                    args = new object[] { this["Period"], 0, mode };// period, slave, stream 
                    break;
                case IndicatorsList.DeMarker:
                case IndicatorsList.RVI:
                case IndicatorsList.Stochastic:
                    // The oscillators in this case append the two level parameters after the
                    // stream, with the bottom level before the top level.
                    args = new object[] { this["Period"], 0, mode, this["BottomLine"], this["TopLine"] };// period, slave, stream, levels 
                    break;
                case IndicatorsList.MACD:
                    // MACD takes three periods, then the slave slot and the stream, and puts
                    // Visualisation last.
                    args = new object[] { this["PeriodFast"], this["PeriodSlow"], this["PeriodSignal"], 0, mode, this["Visualisation"] };
                    break;
                case IndicatorsList.Alligator:
                    // Alligator ignores Mode and always uses the Bar stream. It passes its two
                    // color parameters after the stream.
                    args = new object[] { this["Fast"], this["Slow"], 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, this["UpColor"], this["DownColor"] };
                    break;
                case IndicatorsList.ATR:
                    args = new object[] { this["Period"], 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar };// period, slave, stream 
                    break;
                case IndicatorsList.StdDev:
                    {
                        // The stored Visualisation value is unboxed with a direct cast, so its
                        // recorded type must be SeriesStyle or the cast throws.
                        SeriesStyle style = (SeriesStyle)this["Visualisation"];
                        args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, style };// slave, stream, style 
                    }
                    break;
                case IndicatorsList.Volumes:
                    args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, this["AskColor"], this["BidColor"] };// slave, stream, ask color, bid color 
                    break;
                case IndicatorsList.Stochastic2:
                    // Stochastic2 takes three periods, uses the fixed Bar stream and appends the
                    // bottom and top levels.
                    args = new object[] { this["PeriodK"], this["PeriodD"], this["PeriodSignal"], 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, this["BottomLine"], this["TopLine"] };
                    break;
                case IndicatorsList.AskPrice:
                case IndicatorsList.BidPrice:
                case IndicatorsList.Price:
                    // The three price types share one layout: the slave slot, the mode stream,
                    // then the ask and bid color parameters.
                    args = new object[] { 0, mode, this["AskColor"], this["BidColor"] };// slave, stream 
                    break;
                case IndicatorsList.GenericComplex:
                    {
                        // The Slave text may carry a parenthesised suffix. Everything from the
                        // first '(' onward is dropped before parsing, so "2(x)" becomes "2"; text
                        // without '(' is parsed whole.
                        var slaveNo = this["Slave"].ToString();
                        if (slaveNo.IndexOf('(') > -1)
                        {
                            slaveNo = slaveNo.Substring(0, slaveNo.IndexOf('('));
                        }
                        // int.Parse accepts leading and trailing whitespace, so "2 (x)" also
                        // yields 2. Any other non-digit text left before the '(' throws.
                        var slave = int.Parse(slaveNo);
                        // The key "СompositeMethod" begins with a Cyrillic letter С, so it matches
                        // only a parameter stored under that exact spelling.
                        args = new object[] { 0, slave, this["СompositeMethod"], this["Visualisation"] };
                    }
                    break;
                case IndicatorsList.StrategySignal:
                    // Signal indicators take no slave or stream slot, only the source value and
                    // the buy and sell colors.
                    args = new object[] { this["Strategy"], this["BuyColor"], this["SellColor"] };
                    break;
                case IndicatorsList.SubAccountSignal:
                    args = new object[] { this["CodeSubAccount"], this["BuyColor"], this["SellColor"] };
                    break;
                case IndicatorsList.CustomMA:
                    string className = this["ClassName"].ToString();
                    // The Input text is parsed as an int, narrowed to sbyte and then cast to
                    // DataPointsEnum. In the default unchecked context, a value outside the sbyte
                    // range wraps, for example 200 becomes -56.
                    SELRABEX.Common.DataStructures.DataPointsEnum inputPoints = (SELRABEX.Common.DataStructures.DataPointsEnum)(sbyte)int.Parse(this["Input"].ToString());
                    args = new object[] { className, inputPoints };
                    break;
                case IndicatorsList.DrawingMA:
                case IndicatorsList.DrawingEMA:
                    {
                        // DrawingMA and DrawingEMA ignore Mode and pass only the slave slot, the
                        // Bar stream and the Visualisation style.
                        SeriesStyle visStyle = (SeriesStyle)this["Visualisation"];
                        args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, visStyle };
                    }
                    break;
                case IndicatorsList.OBV:
                case IndicatorsList.Accumulation:
                case IndicatorsList.Force:
                case IndicatorsList.Volumes2:
                    // These types deliberately leave args null.
                    break;
            }
            return args;
        }
    }

    /// <summary>
    /// описывает положение 2х точек
    /// </summary>
    public class TwoPoints
    {
        /// <summary>
        /// A plain holder with two public, mutable DataPoint fields; the constructor just stores
        /// both arguments.
        /// </summary>
        public SELRABEX.Common.DataStructures.DataPoint Point1;
        public SELRABEX.Common.DataStructures.DataPoint Point2;

        public TwoPoints(SELRABEX.Common.DataStructures.DataPoint p1, SELRABEX.Common.DataStructures.DataPoint p2)
        {
            Point1 = p1;
            Point2 = p2;
        }
    }

    /// <summary>
    /// Supplies default constructor arguments per indicator type without reading any
    /// IndicatorDefinition. Values are hard-coded, and numeric periods are written as double
    /// literals such as 14d.
    /// </summary>
    public static class IndicatorsDefaults
    {
        /// <summary>
        /// Возвращает массив значений для создаваемого индикатора независимо от текущего состояния ссылки на серию, определившего индикатор
        /// </summary>
        /// <param name="master">серия для создаваемого индикатора</param>
        /// <param name="indicator">тип индикатора</param>
        /// <param name="type">тип создаваемой копии</param>
        /// <returns>массив параметров для копии</returns>
        public static object[] GetDefaults(AdSeries master, IndicatorsList indicator, PointTypes type = PointTypes.Copy)
        {
            // args stays null for CustomMA, GenericComplex and any type with no case.
            object[] args = null;
            switch (indicator)
            {
                case IndicatorsList.RSI:
                case IndicatorsList.AC:
                case IndicatorsList.MFI:
                case IndicatorsList.WPR:
                case IndicatorsList.BullsPower:
                    // The default type, PointTypes.Copy, selects the Close stream; any other
                    // PointTypes value selects Typical. The period defaults to 10.
                    args = new object[] { 10d, 0, type == PointTypes.Copy ? SELRABEX.Common.DataStructures.OhlcStreams.Close : SELRABEX.Common.DataStructures.OhlcStreams.Typical };// period, slave, stream 
                    break;
                case IndicatorsList.ilSMA:
                case IndicatorsList.ilEMA:
                case IndicatorsList.ilWMA:
                case IndicatorsList.ilMomentum:
                case IndicatorsList.ilROC:
                case IndicatorsList.ilCCI:
                    args = new object[] { 14d, 0, type == PointTypes.Copy ? SELRABEX.Common.DataStructures.OhlcStreams.Close : SELRABEX.Common.DataStructures.OhlcStreams.Typical };// period, slave, stream 
                    break;
                case IndicatorsList.ADX:
                case IndicatorsList.ATR:
                    // ADX and ATR always use the Bar stream, whatever the type argument is.
                    args = new object[] { 14d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar };// period, slave, stream 
                    break;
                case IndicatorsList.PriceLevel:
                    {
                        // PriceLevel and BidAskLevels start with zero levels on the Close stream.
                        args = new object[] { 0d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Close };
                    }
                    break;
                case IndicatorsList.BidAskLevels:
                    {
                        args = new object[] { 0d, 0d, 0d, 0d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Close };
                    }
                    break;
                case IndicatorsList.MACD:
                    // The MACD defaults are fast 12, slow 26 and signal 9, drawn as a histogram.
                    // The stream follows the same Copy/Typical choice as above.
                    args = new object[] { 12d, 26d, 9d, 0, type == PointTypes.Copy ? SELRABEX.Common.DataStructures.OhlcStreams.Close : SELRABEX.Common.DataStructures.OhlcStreams.Typical, SeriesStyle.Histogram };// fast, slow, signal, slave, stream, style 
                    break;
                case IndicatorsList.Bollinger:
                    args = new object[] { 20d, 2d, 0, type == PointTypes.Copy ? SELRABEX.Common.DataStructures.OhlcStreams.Close : SELRABEX.Common.DataStructures.OhlcStreams.Typical }; // period, deviation, slave, stream 
                    break;
                case IndicatorsList.ilAwesomeOscillator:
                    args = new object[] { 5d, 34d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar };// period1, period2, slave, stream 
                    break;
                case IndicatorsList.SAR:
                    // The SAR step 0.02 and maximum 0.2 are double literals, matching the numeric
                    // types used by the other cases.
                    args = new object[] { 0.02, 0.2, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar };// step, max, slave, stream 
                    break;
                case IndicatorsList.Envelopes:
                    args = new object[] { 30d, 1.5, 0, type == PointTypes.Copy ? SELRABEX.Common.DataStructures.OhlcStreams.Close : SELRABEX.Common.DataStructures.OhlcStreams.Typical };// period, deviation, slave, stream 
                    break;
                case IndicatorsList.Stochastic2:
                    // Stochastic2 defaults to periods 5, 3 and 3, with gray levels at 20 and 80.
                    // The levels are AcValueWithColor objects rather than bare numbers.
                    args = new object[] { 5d, 3d, 3d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, new AcValueWithColor(20d, System.Drawing.Color.Gray), new AcValueWithColor(80d, System.Drawing.Color.Gray) };// periods, slave, stream, level down, level up 
                    break;
                case IndicatorsList.DeMarker:
                    args = new object[] { 14d, 0, type == PointTypes.Copy ? SELRABEX.Common.DataStructures.OhlcStreams.Close : SELRABEX.Common.DataStructures.OhlcStreams.Typical, new AcValueWithColor(30d, System.Drawing.Color.Gray), new AcValueWithColor(70d, System.Drawing.Color.Gray) };// period, slave, stream, level down, level up 
                    break;
                case IndicatorsList.StdDev:
                case IndicatorsList.DrawingMA:
                case IndicatorsList.DrawingEMA:
                case IndicatorsList.ilBidAskVolume:
                    args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, SeriesStyle.Histogram };// slave, stream, style 
                    break;
                case IndicatorsList.OBV:
                case IndicatorsList.Accumulation:
                case IndicatorsList.Force:
                case IndicatorsList.Volumes2:
                case IndicatorsList.ilOpenInterest:
                    args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, SeriesStyle.Line };// slave, stream, style 
                    break;
                case IndicatorsList.Volumes:
                    // Volumes and Alligator pass their up and down colors as ARGB integers. The
                    // signal cases further down pass Color values directly.
                    args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, System.Drawing.Color.Green.ToArgb(), System.Drawing.Color.Red.ToArgb(), SeriesStyle.Histogram };// slave, stream, upcolor, downcolor, style 
                    break;
                case IndicatorsList.Alligator:
                    args = new object[] { 5d, 34d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, System.Drawing.Color.Green.ToArgb(), System.Drawing.Color.Red.ToArgb(), SeriesStyle.Histogram };// fast, slow, slave, stream, upcolor, downcolor, style 
                    break;
                case IndicatorsList.RVI:
                    args = new object[] { 14d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, new AcValueWithColor(20d, System.Drawing.Color.Gray), new AcValueWithColor(80d, System.Drawing.Color.Gray) };// period, slave, stream, level down, level up 
                    break;
                case IndicatorsList.Stochastic:
                    // Stochastic defaults its levels to -100 and 100, unlike RVI and Stochastic2,
                    // which use 20 and 80.
                    args = new object[] { 14d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar, new AcValueWithColor(-100d, System.Drawing.Color.Gray), new AcValueWithColor(100d, System.Drawing.Color.Gray) }; // period, slave, stream, level down, level up 
                    break;
                case IndicatorsList.AD:
                case IndicatorsList.OsMA:
                    args = new object[] { 14d, 0, SELRABEX.Common.DataStructures.OhlcStreams.Bar };// period, slave, stream 
                    break;
                case IndicatorsList.AskPrice:
                    // The price types put the integers 2 and 3 after the stream, in the slots
                    // their inline note labels ask and bid streams.
                    args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Ask, 2, 3 };// slave, stream, streamask, streambid 
                    break;
                case IndicatorsList.BidPrice:
                    args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Bid, 2, 3 };// slave, stream, streamask, streambid 
                    break;
                case IndicatorsList.Price:
                    args = new object[] { 0, SELRABEX.Common.DataStructures.OhlcStreams.Price, 2, 3 };// slave, stream, streamask, streambid 
                    break;
                case IndicatorsList.SubAccountSignal:
                    // SubAccountSignal starts with an empty sub-account code.
                    args = new object[] { "", Color.Green, Color.Red };
                    break;
                case IndicatorsList.StrategySignal:
                    // Only this case reads master, so here master must be non-null and IdSeries
                    // must parse as an integer, otherwise the call throws. Every other case
                    // ignores master.
                    args = new object[] { int.Parse(master.IdSeries), Color.Green, Color.Red };
                    break;
                case IndicatorsList.CustomMA:
                case IndicatorsList.GenericComplex:
                    break;
            }
            // The caller receives either a fresh array or null, and a null result has to be
            // handled.
            return args;
        }
    }
}
