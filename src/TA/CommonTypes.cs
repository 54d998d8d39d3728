/*
 * Declares shared types for the technical-analysis and script code: indicator kinds with short
 * names, descriptions and parameter lists attached through IndicatorAttribute, drawing and axis
 * options, order and alert actions with display texts and groups, and contracts for drawing
 * points, script libraries and editor forms. Several enums give one number more than one name, so
 * Enum.ToString or Enum.GetName on such a value may return any of the names, and attribute reads
 * that go through that name depend on which name comes back. No state is shared here; the only
 * code with a body is the attribute's constructor and getter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SELRABEX.Common.DataStructures;

namespace TA
{
    /// <summary>
    /// Each EnumDescriptionAttribute on AvailableActions puts the action in one of these groups;
    /// only Stop, ShowMessage and PlaySound are placed in Alerts.
    /// </summary>
    public enum enumActionGroups { Orders, Alerts };

    //------------------------------------------------
    public enum SignalStreams { DrawDown, ProfitLoss };
    //------------------------------------------------

    public delegate double CompiledFunction(params double[] x);

    /// <summary>
    /// The numeric values may be stored or exchanged, so keep existing numbers unchanged when
    /// adding members.
    /// </summary>
    public enum IndicatorsList
    {
        /// <summary>
        /// Has no IndicatorAttribute, so an attribute lookup on this value finds none, unlike the
        /// named indicators that follow from 10001.
        /// </summary>
        ilUnknown = 10000,
        /// <summary>
        /// The third argument lists parameter numbers: one entry here, three (0, 1, 2) for MACD and
        /// SO, two (0, 1) for BB and Env.
        /// </summary>
        [Indicator("SMA", "Moving Average", new int[] { 0 })]
        ilSMA = 10001,
        [Indicator("EMA", "Exponential Moving Average", new int[] { 0 })]
        ilEMA = 10002,
        [Indicator("MACD", "Moving Average Convergence Divergence.", new int[] { 0, 1, 2 })]
        ilMACD = 10003,
        [Indicator("BB", "Bollinger Bands", new int[] { 0, 1 })]
        ilBollinger = 10004,
        [Indicator("SO", "Stochastic Oscillator", new int[] { 0, 1, 2 })]
        ilStochasticOscillator = 10005,
        [Indicator("RSI", "Relative Strenght Index", new int[] { 0 })]
        ilRSI = 10006,
        /// <summary>
        /// Passes null rather than an empty array, so code reading parameters must test for null
        /// before using Length or indexing.
        /// </summary>
        [Indicator("Vol", "Volume", null)]
        ilVolume = 10007,
        [Indicator("MFI", "Money Flow Index", new int[] { 0 })]
        ilMFI = 10008,
        [Indicator("OI", "Open Interest", null)]
        ilOpenInterest = 10009,
        [Indicator("Env", "Envelops", new int[] { 0, 1 })]
        ilEnvelopes = 10010,
        [Indicator("CCI", "Commodity Channel Index", new int[] { 0 })]
        ilCCI = 10011,
        /// <summary>
        /// Unlike the other entries, these parameter numbers are not indices starting from zero.
        /// </summary>
        [Indicator("AO", "Awesome Oscillator", new int[] { 34, 5 })]
        ilAwesomeOscillator = 10012,
        [Indicator("ADX", "Average Directional Movement Index", new int[] { 0 })]
        ilADX = 10013,
        [Indicator("MOM", "Momentum", new int[] { 0 })]
        ilMomentum = 10014,
        [Indicator("ATR", "Average True Range", new int[] { 0 })]
        ilATR = 10015,
        [Indicator("ROC", "Price Range Of Change", new int[] { 0 })]
        ilROC = 10016,
        [Indicator("Vol B/A", "Volume Bid/Ask", new int[] { 0 })]
        ilBidAskVolume = 10017,
        /// <summary>
        /// The four financial-information entries from 10018 to 10021 all declare no parameter
        /// list.
        /// </summary>
        [Indicator("FI", "Financial Information", null)]
        ilFinInfo = 10018,
        [Indicator("FI B/A", "Financial Information Bid/Ask", null)]
        ilFiBA = 10019,
        [Indicator("FI Num B/A", "Financial Information Num Bid/Ask", null)]
        ilFiNumBA = 10020,
        [Indicator("FI Sum B/A", "Financial Information Sum Bid/Ask", null)]
        ilFiSumBA = 10021,
        /// <summary>
        /// The same number is also reachable through the FromUserScript alias further down.
        /// </summary>
        [Indicator("User's", "User's", null)]
        ilFromUserScript = 10022,
        [Indicator("V.P.", "Volume Profile", null)]
        ilVolumeProfile = 10023,
        /// <summary>
        /// The attribute names and member names do not match here and on the next member. Anything
        /// read through the attribute gets the name shown in it.
        /// </summary>
        [Indicator("Diff", "Difference", null)]
        ilParabolicSAR = 10024,
        /// <summary>
        /// Values jump from 10024 to 10030; no member of the enum uses 10025 to 10029.
        /// </summary>
        [Indicator("ParabolicSAR", "ParabolicSAR", null)]
        ilComposite = 10030,

        /// <summary>
        /// The four price fields 10031 to 10034 are contiguous and declare no parameters.
        /// </summary>
        [Indicator("Open", "Open", null)]
        ilOpen = 10031,
        [Indicator("High", "High", null)]
        ilHigh = 10032,
        [Indicator("Low", "Low", null)]
        ilLow = 10033,
        [Indicator("Close", "Close", null)]
        ilClose = 10034,

        /// <summary>
        /// Continues without a gap from the price fields, up to 10038; none of these four declares
        /// parameters.
        /// </summary>
        [Indicator("Signals", "Signals", null)]
        ilSignals = 10035,
        [Indicator("Operations", "Operations", null)]
        ilOperations = 10036,
        [Indicator("DD", "DD", null)]
        ilDrawDown = 10037,
        [Indicator("Profit", "Profit", null)]
        ilProfitLoss = 10038,

        /// <summary>
        /// Starts a separate block at 10100, well above the last value of the block before it.
        /// </summary>
        [Indicator("WMA", "Weighted Moving Average", new int[] { 0 })]
        ilWMA = 10100,

        /// <summary>
        /// Level and ray share the one-parameter list used by the moving averages.
        /// </summary>
        [Indicator("StrategyLevel", "Strategy Level", new int[] { 0 })]
        ilStrategyLevel = 10101,
        [Indicator("StrategyRay", "Strategy Ray", new int[] { 0 })]
        ilStrategyRay = 10102,

        [Indicator("Idea", "Idea", null)]
        ilIdea = 10103,

        // Names the chart window (GUI) uses: the same numbers where TA has the indicator, since
        // ToolBarAction values are cast to IndicatorsList; the others follow from 10200.
        MACD = ilMACD,
        /// <summary>
        /// The aliases carry no IndicatorAttribute, so when a name lookup returns an alias rather
        /// than the il member, an attribute read by that name finds nothing.
        /// </summary>
        Bollinger = ilBollinger,
        Stochastic = ilStochasticOscillator,
        RSI = ilRSI,
        Volumes = ilVolume,
        MFI = ilMFI,
        Envelopes = ilEnvelopes,
        ADX = ilADX,
        ATR = ilATR,
        FromUserScript = ilFromUserScript,
        /// <summary>
        /// Takes 10024, whose attribute is named Diff; CompositeIndicator on the next line takes
        /// 10030, whose attribute is named ParabolicSAR.
        /// </summary>
        SAR = ilParabolicSAR,
        CompositeIndicator = ilComposite,
        /// <summary>
        /// Opens a block running without gaps from 10200 to 10224, above every il value, so none of
        /// these 25 names shares a number with another member.
        /// </summary>
        AC = 10200,
        AD = 10201,
        Accumulation = 10202,
        Alligator = 10203,
        AskPrice = 10204,
        BidAskLevels = 10205,
        BidPrice = 10206,
        BullsPower = 10207,
        CustomMA = 10208,
        DeMarker = 10209,
        DrawingEMA = 10210,
        DrawingMA = 10211,
        Force = 10212,
        GenericComplex = 10213,
        OBV = 10214,
        OsMA = 10215,
        Price = 10216,
        PriceLevel = 10217,
        RVI = 10218,
        StdDev = 10219,
        Stochastic2 = 10220,
        StrategySignal = 10221,
        SubAccountSignal = 10222,
        Volumes2 = 10223,
        WPR = 10224,
    }

    /// <summary>
    /// Its parameters field may be null when an indicator declares no parameter list.
    /// </summary>
    public class IndicatorAttribute : Attribute
    {
        /// <summary>
        /// The short label, the first constructor argument, such as "SMA" or "Vol B/A".
        /// </summary>
        public string name;
        public string description;
        /// <summary>
        /// Stores the array reference passed to the constructor as is; for AO it holds 34 and 5
        /// rather than indices.
        /// </summary>
        public int[] parameters;
        /// <summary>
        /// Only copies the three arguments into the public fields; it checks none of them, so null
        /// for the parameter list is kept.
        /// </summary>
        public IndicatorAttribute(string name, string description, int[] parameters)
        {
            this.name = name;
            this.description = description;
            this.parameters = parameters;

        }

        /// <summary>
        /// Returns only the description; name and parameters are read straight from the public
        /// fields.
        /// </summary>
        public string GetDescription()
        {
            return description;
        }
    }

    /// <summary>
    /// Lets callers ask whether an existing indicator matches a given algorithm name, input name
    /// and parameter array.
    /// </summary>
    public interface IBaseIndicator
    {
        bool IsIdentical(string algorithm, string input, object[] parameters);
    }

    public enum IndicatorLocated
    {
        /// <summary>
        /// The first member, so it is 0 and the value of an unset field.
        /// </summary>
        No,
        OnlyName,
        DifferentValues,
        Equal,
        /// <summary>
        /// Shares value 0 with No, so once assigned the two cannot be told apart, and comparisons
        /// against either give the same result.
        /// </summary>
        Different = No
    }
}

namespace TA.Script
{
    public enum AxesKindList
    {
        /// <summary>
        /// Being 0, this is what an uninitialised AxesKindList field holds.
        /// </summary>
        Undefined, ///< Not-defined. Default value.
        New, ///< Create new axes.
        Parent, ///< Inherites the axes of the parent.
        ByOwner ///< Takes the axes kind of the owning script indicator.
    }

    public enum AxisType
    {
        Default, // только PA.
        /// <summary>
        /// Is 1; Default is 0 and so is what an unset AxisType field holds.
        /// </summary>
        ZeroBased,
    }

    /// <summary>
    /// The numeric values are tied to the shapes named in the comments, so they must not be
    /// renumbered.
    /// </summary>
    public enum DrawAs
    {
        /// <summary>
        /// Every member has an explicit non-zero value, so default(DrawAs), which is 0, matches
        /// none of them.
        /// </summary>
        Line = 201, // see TDataLineParameters.Shape in Chartfx6.bpl
        Histogram = 204, // see TDataImpulsParameters.DataShape in Chartfx6.bpl
        Lines = 214, // several lines (SeriesStyle.ssMultiLine)
        Custom = 245 // see TDataParameters.DataShape in Chartfx6.bpl
    }
    /// <summary>
    /// Numbered from 0 in order, so Line is the default; this is the type that
    /// IDrawingPointAlgorithm.DrawAs and the factory below use to choose a point's shape.
    /// </summary>
    public enum DrawPointAs
    {
        Line,
        Point,
        Candle,
        Custom,
        TrendLine,
        HorizontalLine,
        Area,
        Hidden,
        VerticalLine,
        Histogram
    }

    /// <summary>
    /// Receives the bar time, direction, price and instrument id (idfi) for the order to be
    /// created.
    /// </summary>
    public delegate void CreateOrderHandler(object sender, DateTime time, OrderDirection direction, double price, int idfi);

    /// <summary>
    /// The Description text holds the operator symbol for each condition.
    /// </summary>
    public enum AdsCondictions { [Description("==")]condEqual, [Description(">")]condGreater, [Description(">=")]condGreaterOrEqual, [Description("<")]condLesser, [Description("<=")]condLesserOrEqual, [Description("!=")]condNotEqual };

    /// <summary>
    /// otLimit is 0 and is therefore the default order type.
    /// </summary>
    public enum AdsOrderTypes { [Description("Limit")]otLimit, [Description("Market")]otMarket }

    /// <summary>
    /// The 22 members from EnterLong to ChangePosition take values 0 to 21 from their order alone,
    /// and explicit numbering resumes at 22 further down, so inserting or reordering any of them
    /// shifts later values and can make them collide with 22 onwards.
    /// </summary>
    public enum AvailableActions
    {
        /// <summary>
        /// Each action carries a display text and a group. The Description value is the name used
        /// for the action.
        /// </summary>
        [EnumDescriptionAttribute("Открыть длинную позицию", enumActionGroups.Orders)]
        [Description("EnterLong")]
        EnterLong,
        /// <summary>
        /// Implicit value 1; CloseLong's aliases ExitLong and SellExit further down point back to
        /// it.
        /// </summary>
        [EnumDescriptionAttribute("Закрыть длинную позицию", enumActionGroups.Orders)]
        [Description("CloseLong")]
        CloseLong,

        /// <summary>
        /// Implicit value 2, aliased below by Sell, SellLong and SellShort.
        /// </summary>
        [EnumDescriptionAttribute("Открыть короткую позицию", enumActionGroups.Orders)]
        [Description("EnterShort")]
        EnterShort,
        [EnumDescriptionAttribute("Закрыть короткую позицию", enumActionGroups.Orders)]
        [Description("CloseShort")]
        CloseShort,

        [EnumDescriptionAttribute("Закрыть открытую позицию", enumActionGroups.Orders)]
        [Description("ClosePosition")]
        ClosePosition,

        /// <summary>
        /// Implicit value 5, aliased below as ExitStop.
        /// </summary>
        [EnumDescriptionAttribute("Стоп", enumActionGroups.Orders)]
        [Description("StopLoss")]
        StopLoss,
        [EnumDescriptionAttribute("Трейлинг стоп", enumActionGroups.Orders)]
        [Description("TrailingStopLoss")]
        TrailingStopLoss,
        [EnumDescriptionAttribute("Отмена стопа", enumActionGroups.Orders)]
        [Description("CancelStopLoss")]
        CancelStopLoss,

        /// <summary>
        /// The first of the three members placed in the Alerts group.
        /// </summary>
        [EnumDescriptionAttribute("Завершить работу", enumActionGroups.Alerts)]
        [Description("Stop")]
        Stop,
        /// <summary>
        /// The Description string differs from the member name.
        /// </summary>
        [EnumDescriptionAttribute("Задать начальное значение", enumActionGroups.Orders)]
        [Description("InitializationDone")]
        Initialization,
        [EnumDescriptionAttribute("Показать сообщение", enumActionGroups.Alerts)]
        [Description("ShowMessage")]
        ShowMessage,
        [EnumDescriptionAttribute("Выдать звуковой сигнал", enumActionGroups.Alerts)]
        [Description("PlaySound")]
        PlaySound,

        /// <summary>
        /// Implicit value 12, aliased below as StopLossTakeProfit.
        /// </summary>
        [EnumDescriptionAttribute("Стоп-маркет + Тейк-профит", enumActionGroups.Orders)]
        [Description("BreakingStop")]
        BreakingStop,

        /// <summary>
        /// Limit and stop entry variants take 13 to 16 in this order.
        /// </summary>
        [EnumDescriptionAttribute("Открыть длинную позицию (LMT)", enumActionGroups.Orders)]
        [Description("EnterLongLimit")]
        EnterLongLimit,
        [EnumDescriptionAttribute("Открыть короткую позицию (LMT)", enumActionGroups.Orders)]
        [Description("EnterShortLimit")]
        EnterShortLimit,

        [EnumDescriptionAttribute("Открыть длинную позицию (STP)", enumActionGroups.Orders)]
        [Description("EnterLongStop")]
        EnterLongStop,
        [EnumDescriptionAttribute("Открыть короткую позицию (STP)", enumActionGroups.Orders)]
        [Description("EnterShortStop")]
        EnterShortStop,

        /// <summary>
        /// Values 17 and 18; they are aliased below by ExitLongLimit, SellExitLMT, ExitShortLimit
        /// and BuyExitLMT.
        /// </summary>
        [EnumDescriptionAttribute("Закрыть длинную позицию (LMT)", enumActionGroups.Orders)]
        [Description("CloseLongLimit")]
        CloseLongLimit,
        [EnumDescriptionAttribute("Закрыть короткую позицию (LMT)", enumActionGroups.Orders)]
        [Description("CloseShortLimit")]
        CloseShortLimit,

        /// <summary>
        /// Values 19 and 20 for the two reversals; ReverseShortLong and ReverseLongShort map onto
        /// them.
        /// </summary>
        [EnumDescriptionAttribute("Реверс в длинную позицию", enumActionGroups.Orders)]
        [Description("ReverseToLong")]
        ReverseToLong, //Buying to open long position, based on closing long and shorting. Sum to buy depends of profit.

        [EnumDescriptionAttribute("Реверс в короткую позицию", enumActionGroups.Orders)]
        [Description("ReverseToShort")]
        ReverseToShort, //Shorting to open short position, based on closing short and buying. Sum to sell depends of profit.

        /// <summary>
        /// The Description string differs from the member name here too.
        /// </summary>
        [EnumDescriptionAttribute("Изменить текущую позицию", enumActionGroups.Orders)]
        [Description("ChangePositionDone")]
        ChangePosition,

        // Names the signal processor (MTS) uses for the same actions, with the same texts.
        [EnumDescriptionAttribute("Открыть длинную позицию", enumActionGroups.Orders)] [Description("EnterLong")] Buy = EnterLong,
        /// <summary>
        /// BuyLong and, on the next line, BuyShort both equal EnterLong, as Buy does, so all three
        /// are the same action.
        /// </summary>
        [EnumDescriptionAttribute("Открыть длинную позицию", enumActionGroups.Orders)] [Description("EnterLong")] BuyLong = EnterLong,
        [EnumDescriptionAttribute("Открыть длинную позицию", enumActionGroups.Orders)] [Description("EnterLong")] BuyShort = EnterLong,
        /// <summary>
        /// Sell, SellLong and SellShort all equal EnterShort, value 2.
        /// </summary>
        [EnumDescriptionAttribute("Открыть короткую позицию", enumActionGroups.Orders)] [Description("EnterShort")] Sell = EnterShort,
        [EnumDescriptionAttribute("Открыть короткую позицию", enumActionGroups.Orders)] [Description("EnterShort")] SellLong = EnterShort,
        [EnumDescriptionAttribute("Открыть короткую позицию", enumActionGroups.Orders)] [Description("EnterShort")] SellShort = EnterShort,
        [EnumDescriptionAttribute("Открыть длинную позицию (STP)", enumActionGroups.Orders)] [Description("EnterLongStop")] BuyStop = EnterLongStop,
        [EnumDescriptionAttribute("Открыть короткую позицию (STP)", enumActionGroups.Orders)] [Description("EnterShortStop")] SellStop = EnterShortStop,
        [EnumDescriptionAttribute("Открыть длинную позицию (LMT)", enumActionGroups.Orders)] [Description("EnterLongLimit")] LimitOpenBuy = EnterLongLimit,
        [EnumDescriptionAttribute("Открыть короткую позицию (LMT)", enumActionGroups.Orders)] [Description("EnterShortLimit")] LimitOpenSell = EnterShortLimit,
        [EnumDescriptionAttribute("Закрыть длинную позицию", enumActionGroups.Orders)] [Description("CloseLong")] ExitLong = CloseLong,
        /// <summary>
        /// SellExit equals CloseLong, value 1, the same as ExitLong.
        /// </summary>
        [EnumDescriptionAttribute("Закрыть длинную позицию", enumActionGroups.Orders)] [Description("CloseLong")] SellExit = CloseLong,
        [EnumDescriptionAttribute("Закрыть длинную позицию (LMT)", enumActionGroups.Orders)] [Description("CloseLongLimit")] ExitLongLimit = CloseLongLimit,
        [EnumDescriptionAttribute("Закрыть длинную позицию (LMT)", enumActionGroups.Orders)] [Description("CloseLongLimit")] SellExitLMT = CloseLongLimit,
        [EnumDescriptionAttribute("Закрыть короткую позицию", enumActionGroups.Orders)] [Description("CloseShort")] ExitShort = CloseShort,
        /// <summary>
        /// BuyExit equals CloseShort, value 3, the same as ExitShort.
        /// </summary>
        [EnumDescriptionAttribute("Закрыть короткую позицию", enumActionGroups.Orders)] [Description("CloseShort")] BuyExit = CloseShort,
        [EnumDescriptionAttribute("Закрыть короткую позицию (LMT)", enumActionGroups.Orders)] [Description("CloseShortLimit")] ExitShortLimit = CloseShortLimit,
        [EnumDescriptionAttribute("Закрыть короткую позицию (LMT)", enumActionGroups.Orders)] [Description("CloseShortLimit")] BuyExitLMT = CloseShortLimit,
        [EnumDescriptionAttribute("Закрыть открытую позицию", enumActionGroups.Orders)] [Description("ClosePosition")] ExitLongShort = ClosePosition,
        /// <summary>
        /// Equal to ClosePosition, value 4, so it is handled as the same action wherever values are
        /// compared.
        /// </summary>
        [EnumDescriptionAttribute("Закрыть открытую позицию", enumActionGroups.Orders)] [Description("ClosePosition")] ClosePositionAndCancelOrders = ClosePosition,
        [EnumDescriptionAttribute("Стоп", enumActionGroups.Orders)] [Description("StopLoss")] ExitStop = StopLoss,
        [EnumDescriptionAttribute("Трейлинг стоп", enumActionGroups.Orders)] [Description("TrailingStopLoss")] TrailingStop = TrailingStopLoss,
        [EnumDescriptionAttribute("Стоп-маркет + Тейк-профит", enumActionGroups.Orders)] [Description("BreakingStop")] StopLossTakeProfit = BreakingStop,
        [EnumDescriptionAttribute("Реверс в длинную позицию", enumActionGroups.Orders)] [Description("ReverseToLong")] ReverseShortLong = ReverseToLong,
        [EnumDescriptionAttribute("Реверс в короткую позицию", enumActionGroups.Orders)] [Description("ReverseToShort")] ReverseLongShort = ReverseToShort,
        /// <summary>
        /// Initialize equals Initialization, value 9, and repeats its Description
        /// "InitializationDone".
        /// </summary>
        [EnumDescriptionAttribute("Задать начальное значение", enumActionGroups.Orders)] [Description("InitializationDone")] Initialize = Initialization,
        [EnumDescriptionAttribute("Изменить текущую позицию", enumActionGroups.Orders)] [Description("ChangePositionDone")] ChangeCurrentPosition = ChangePosition,
        // Actions only the signal processor has.
        [EnumDescriptionAttribute("Открыть длинную позицию (динамический STP)", enumActionGroups.Orders)] [Description("BuyStopDynamic")] BuyStopDynamic = 22,
        [EnumDescriptionAttribute("Открыть короткую позицию (динамический STP)", enumActionGroups.Orders)] [Description("SellStopDynamic")] SellStopDynamic = 23,
        [EnumDescriptionAttribute("Стоп (акции)", enumActionGroups.Orders)] [Description("ExitStock")] ExitStock = 24,
        [EnumDescriptionAttribute("Стоп (фьючерсы)", enumActionGroups.Orders)] [Description("ExitFuture")] ExitFuture = 25,
        /// <summary>
        /// Value 26; like the other explicit members here it has no alias of its own.
        /// </summary>
        [EnumDescriptionAttribute("Стоп-лимит", enumActionGroups.Orders)] [Description("StopLimit")] StopLimit = 26,
        [EnumDescriptionAttribute("Реверс в длинную позицию (LMT)", enumActionGroups.Orders)] [Description("ReversShortLongLimit")] ReversShortLongLimit = 27,
        [EnumDescriptionAttribute("Реверс в длинную позицию (STP)", enumActionGroups.Orders)] [Description("ReversShortLongStop")] ReversShortLongStop = 28,
        [EnumDescriptionAttribute("Перевести в стоп", enumActionGroups.Orders)] [Description("ConvertToStop")] ConvertToStop = 29,
        [EnumDescriptionAttribute("Перевести в рыночную", enumActionGroups.Orders)] [Description("ConvertToMarket")] ConvertToMarket = 30,
        [EnumDescriptionAttribute("Открыть группу стопов", enumActionGroups.Orders)] [Description("OpenStopGroupFirst")] OpenStopGroupFirst = 31,
        [EnumDescriptionAttribute("Изменить цену группы стопов", enumActionGroups.Orders)] [Description("ChangeStopGroupPrice")] ChangeStopGroupPrice = 32,
        /// <summary>
        /// 33 is the highest action value in the enum.
        /// </summary>
        [EnumDescriptionAttribute("Закрыть позицию (LMT)", enumActionGroups.Orders)] [Description("LimitClose")] LimitClose = 33
    }

    public interface IIndicatorToDraw
    {
        /// <summary>
        /// Builds the drawing description from parameter values looked up by parameter name.
        /// </summary>
        IndicatorToDraw GetIndicatorToDraw(Dictionary<string, double> paramValues);
        string HashCode { get; }
    }

    public interface IInputSeries
    {
        string Name { get; }
    }

    public delegate List<AdsIndicatorDefinition> GetIndicatorsListHandler();

    /// <summary>
    /// Has the same signature as IObjectWithParameters.GetVariableByName, so that method can be
    /// passed as this delegate.
    /// </summary>
    public delegate AdsFuncParameter GetVariableByNameDelegate(string name);

    public interface IObjectWithParameters
    {
        AdsFuncParameter GetVariableByName(string name);
    }

    /// <summary>
    /// Bars is 0 and Dates is 1; the upper-case names add no values of their own.
    /// </summary>
    public enum HistoryTypes
    {
        [Description("Бары")]
        Bars,
        [Description("Даты")]
        Dates,
        [Description("Бары")] BARS = Bars,
        [Description("Даты")] DATES = Dates,
        /// <summary>
        /// Gets 2, the number after Dates, so the enum has three distinct values in all.
        /// </summary>
        [Description("С фиксированной даты")] FromDateFixed = 2
    }

    public interface IPositionChangeMode
    {
        /// <summary>
        /// ChangeMode can be set, while AllowPartial can only be read through this interface.
        /// </summary>
        PositionChangeMode ChangeMode { get; set; }
        bool AllowPartial { get; }
    }

    public interface IScriptItem
    {
        string Name { get; set; }
    }

    /// <summary>
    /// Groups and developers are addressed by string name; GetGroups and GetDevelopers return
    /// SortedList instances, which keep their entries ordered by key.
    /// </summary>
    public interface IScriptLibrary
    {
        void RemoveGroup(ScriptItem item, string group);

        void AddGroup(ScriptItem item, string group);

        SortedList<string, object> GetGroups(bool p);
        SortedList<string, object> GetDevelopers(bool p);

        /// <summary>
        /// Counts the items filed under the named group; GetCountByDeveloper does the same per
        /// developer.
        /// </summary>
        int GetCountByGroup(string group);
        int GetCountByDeveloper(string developer);
        IEnumerable<string> GroupNames { get;  }
    }

    

    public delegate void AvailableInputsDelegate(List<AdsInput> inputs);
	/// <summary>
	/// Maps an integer timeframe to the text shown for it.
	/// </summary>
	public delegate string GetTimeframeNameDelegate(int timeframe);

    /// <summary>
    /// Returns an editor form chosen by the name of the value's type.
    /// </summary>
    public delegate IEditorForm GetValueEditorFor(string typeName);
    public delegate System.Windows.Forms.Form GetValueEditorHandler();
    public delegate object GetValueEditorValueHandler();

    /// <summary>
    /// Identifies a drawn point by PointID and links it to a series by name. Init sets the id and
    /// takes extra arguments that depend on the algorithm.
    /// </summary>
    public interface IDrawingPointAlgorithm
    {
        string LinkedSeriesName { get; set; }
        DrawPointAs DrawAs { get; set; }
        long PointID { get; set; }
        void Init(long pointID, params object[] parameters);
    }

    public interface IDrawingPointAlgorithmFactory
    {
        /// <summary>
        /// Takes the drawing kind together with the same id and extra arguments that Init accepts.
        /// </summary>
        IDrawingPointAlgorithm GetPoint(DrawPointAs drawAs, long pointID, params object[] parameters);
    }
}
