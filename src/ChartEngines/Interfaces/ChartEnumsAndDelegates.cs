// Types that stood only in src/ChartEngines/AcService.cs (an older copy of this part, out of
// the build), moved here where their callers look for them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using SELRABEX.Common.DataStructures;

namespace ChartEngines.Interfaces
{
    /// <summary>
    /// This is the form in which the engine's CopyPrimitive receives a primitive: hit testing by an
    /// int pair or a Point, and Clone, which returns the interface type so the copy needs no cast.
    /// </summary>
    public interface IPrimitiveOfChart
    {
        IAcValueAxis Axis { get; set; }
        void DrawLabel(IGraphics canvas);
        PrimitiveAtMousePosition AtPosition(int x, int y);
        PrimitiveAtMousePosition AtPosition(System.Drawing.Point point);
        IPrimitiveOfChart Clone();
    }

    public delegate int IndexOfColor(Color color);
    /// <summary>
    /// Signature of the engine's GetIndexOfTime hook: the result comes back through ref index and
    /// the bool reports success, so index is meaningful only after true.
    /// </summary>
    public delegate bool IndexOfTime(IAcValueAxis axis, long from, long time, ref int index);
    /// <summary>
    /// default(MouseModes) is 0, which no member names; the real codes run from 10 to 28 and from
    /// 100 to 125 with 112 unused, and the names at the end are aliases sharing those codes.
    /// </summary>
    public enum MouseModes
    {
        mmNormal = 10,
        mmPanelResizing = 11,
        mmDragging = 12,
        mmLeveling = 13,
        mmLevelMoving = 14,
        mmTrending = 15,
        mmText = 16,
        mmTextMoving = 17,
        mmFibonacci = 18,
        mmShape = 19,
        mmChannel = 20,
        mmAndrewsPitchfork = 21,
        mmVertical = 22,
        mmSymbol = 23,
        mmSuperLabel = 24,
        mmScrolling = 25,
        mmZooming = 26,
        mmValueAxisDrag = 27,
        mmPanelMoving = 28,
        Cross = 100,
        HAir = 101,
        Label = 102,
        MoveCyrcle = 103,
        MoveTo = 104,
        DeleteObject = 105,
        ShowObjInfo = 106,
        Symbol = 107,
        mmAxis = 108,
        mmChannelEqual = 109,
        mmChannelLinearRegression = 110,
        mmChart = 111,
        mmDragCursor = 113,
        mmDrawing = 114,
        mmHorizontal = 115,
        mmLabel = 116,
        mmLevel = 117,
        mmLine = 118,
        mmLink = 119,
        mmMoveIt = 120,
        mmNone = 121,
        mmOnLink = 122,
        mmPrimitive = 123,
        mmResizing = 124,
        mmSliderMove = 125,
        // Names the chart window and the primitives use for the modes above.
        Normal = mmNormal,
        Moving = mmNormal,
        None = mmNone,
        ZoomRectMode = mmZooming,
        DrawingTrend = mmTrending,
        mmCreateLine = mmTrending,
        DrawingFibo = mmFibonacci,
        DrawingShape = mmShape,
        DrawingChannel = mmChannel,
        DrawingAndrewPitchfork = mmAndrewsPitchfork,
        DrawingVerticalLine = mmVertical,
        mmVerical = mmVertical,
        DrawingSuperLabel = mmSuperLabel,
        DrawingSymbolOnChart = mmSymbol,
        DrawingText = mmText,
        DrawingHorizLevel = mmLevel
    }
    public delegate void MouseOnCaptionHandler(IChartEngine chart, object series);
    public delegate void MouseOnSystemButtonHandler(IChartEngine chart, IAcPanel panel);
    /// <summary>
    /// With out, each handler must assign done before it returns; when several handlers are
    /// combined, the caller sees the value the last one wrote.
    /// </summary>
    public delegate void OnAggregateRemovingHandler(IAcAggregatedSeries aggregate, out bool done);
    public delegate void OnBackColorChangedHandler(Color color);
    public delegate void OnChartFontChangedHandler(IAcFont font);
    /// <summary>
    /// ref lets a handler read the current value and change it; in a multicast chain each handler
    /// sees what the previous one left.
    /// </summary>
    public delegate void OnChartPreparedHandler(
        IGraphics canvas,
        long from, long to,
        ref bool changed);
    public delegate void OnChartScrolledHandler(int delta, out bool changed);
    public delegate void OnChartZoomRectHandler(DateTime from, DateTime to);
    public delegate void OnDrawingChartHandler(IGraphics Canvas, IChartEngine Chart, out int Points);
    public delegate void OnMouseModeChangedHandler(MouseModes mode);
    public delegate void OnPanelResizedEventHandler(IChartEngine sender, bool IsLoading);
    public delegate void OnPrimitiveAddedHandler(IChartEngine Chart, IAcPrimitive primitive);
    public delegate void OnPrimitiveRemovedHandler(IChartEngine Chart, IAcPrimitive primitive);
    /// <summary>
    /// toSet starts as the caller's value and ends as whatever the last handler left in it;
    /// OnSetMouseModeHandler below works the same way for the mode.
    /// </summary>
    public delegate void OnSetFlagHandler(bool toChange, ref bool toSet);
    public delegate void OnSetMouseModeHandler(MouseModes toChange, ref MouseModes toSet, object additional);
    public delegate void OneOfColorsChangedHandler(object sender, TorlafenColorsCategory category, Color oldColor, Color newColor);
    public delegate int PanelHeightHandler(IAcPanel panel);
    /// <summary>
    /// default(PartsOfPrimitive) is 0, which is Start, not Nowhere, so a field left unset reads as
    /// the start point.
    /// </summary>
    public enum PartsOfPrimitive
    {
        /// <summary>
        /// Nowhere is -1, outside the non-negative values used for real parts.
        /// </summary>
        Nowhere = -1,
        Start = 0,
        Finish = 1,
        Any = 2,
        Extra = 3,
        /// <summary>
        /// SecondPoint, secondPoint and End all equal Finish (1), and the six names after them all
        /// equal Nowhere (-1).
        /// </summary>
        SecondPoint = Finish,
        secondPoint = Finish,
        End = Finish,
        Absent = Nowhere,
        Empty = Nowhere,
        None = Nowhere,
        none = Nowhere,
        NoPart = Nowhere,
        NotInPrimitive = Nowhere,
        /// <summary>
        /// Whole-object parts begin at 100, well clear of the point parts 0 to 3.
        /// </summary>
        WholeLine = 100,
        WholeObject = 101,
        Line = 102,
        Body = 103,
        AllPrimitive = 104,
        Base = 105,
    }
    public enum PointTypes
    {
        /// <summary>
        /// Codes fall into runs: 100 to 108 for the pt kinds, which have short aliases, and 200 to
        /// 209 for further kinds, with single codes 113 and 117 to 119 placed between the runs; no
        /// distinct code repeats.
        /// </summary>
        ptSimple = 100,
        ptCandle = 101,
        ptAll = 102,
        ptMPV = 103,
        ptFI = 104,
        ptBuySell = 105,
        ptAllTrades = 106,
        ptSignal = 107,
        ptOperation = 108,
        Value = ptSimple,
        OHLCV = ptCandle,
        Any = ptAll,
        MPV = ptMPV,
        FI = ptFI,
        BuySell = ptBuySell,
        Bars = 200,
        DayCandles = 201,
        Instrument = 202,
        Mpv = 203,
        News = 204,
        OHLC = 205,
        Profile = 206,
        // Names the chart window (GUI.Charting) uses; the kinds it shares with DataPointsEnum keep its codes.
        // SimpleDots: an indicator's plain values, which the series draws as Any (boxed doubles).
        SimpleDots = Any,
        Copy = 207,
        prsYieldData = 208,
        PriceVolume = 113,
        sdEalier = 117,
        IntraDayAggregates = 118,
        IntraDayAggregatesByCrossRate = 119,
        // Name the script library (GUI.ScriptLibrary) uses for volume points.
        Volume = 209,
    }
    public delegate void PointsHadler(IChartEngine chart);
    /// <summary>
    /// Returns a list of AcPoint for one series on an axis between from and to; flag is an untyped
    /// object passed through.
    /// </summary>
    public delegate List<AcPoint> PointsList(IAcValueAxis axis, IAcSeries series, object flag, long from, long to);
    /// <summary>
    /// Members are single bits that combine with '|'; All covers every bit.
    /// </summary>
    [Flags]
    public enum PrimitiveTypes
    {
        // One bit per kind a value axis keeps primitives under. HorizontalLine and TrendLine name the
        // level and trend kinds with the Alias bit added, so a filter by either name finds them.
        HorizontalLevel = 1,
        Trend = 2,
        Text = 4,
        Fibonacci = 8,
        Shape = 0x10,
        Channel = 0x20,
        Symbol = 0x40,
        SuperLabel = 0x80,
        Vertical = 0x100,
        Andrews = 0x200,
        pyMainTool = 0x400,
        Alias = 0x10000,
        /// <summary>
        /// HorizontalLine is 0x10001 and TrendLine is 0x10002, so a test (kind &amp; filter) != 0
        /// with HorizontalLine as the filter also matches TrendLine, because both carry Alias.
        /// </summary>
        HorizontalLine = HorizontalLevel | Alias,
        TrendLine = Trend | Alias,
        /// <summary>
        /// 0x1FFFF sets bits 0 through 16: every named bit, Alias, and the unnamed bits 0x800
        /// through 0x8000.
        /// </summary>
        All = 0x1FFFF
    }
    public delegate void PrimitiveWasDrawnHandler(IAcPrimitive primitive);
    public delegate Rectangle RectangleValueHandler();
    public delegate long RoundTime(long time);
    public enum SeriesStyle
    {
        /// <summary>
        /// The attributes sit only on the ss names, while later aliases share their numbers; a
        /// lookup that goes by the name ToString returns can land on an alias field that has no
        /// attribute.
        /// </summary>
        [SeriesStyleDescription("Линия (Line)", new PointTypes[] { PointTypes.ptSimple, PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssLine)]
        ssLine = 201,
        [SeriesStyleDescription("Свечи (Candles)", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssCandle)]
        ssCandle = 202,
        [SeriesStyleDescription("Бары (Bars)", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssBar)]
        ssBar = 203,
        [SeriesStyleDescription("Гисторграмма (Histogram)", new PointTypes[] { PointTypes.ptSimple }, SeriesStyle.ssHistogram)]
        ssHistogram = 204,

        [SeriesStyleDescription("Open", new PointTypes[] {PointTypes.ptCandle, PointTypes.ptMPV}, SeriesStyle.ssLineOpen)]
        ssLineOpen = 205,
        [SeriesStyleDescription("High", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssLineHigh)]
        ssLineHigh = 206,
        [SeriesStyleDescription("Low", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssLineLow)]
        ssLineLow = 207,
        /// <summary>
        /// Unlike the other price lines, Close is listed for ptCandle only.
        /// </summary>
        [SeriesStyleDescription("Close", new PointTypes[] { PointTypes.ptCandle }, SeriesStyle.ssLineClose)]
        ssLineClose = 208,
        [SeriesStyleDescription("Hollow candle", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssHollowCandle)]
        ssHollowCandle = 209,

        /// <summary>
        /// ssGradientHistogram and ssCustom carry no SeriesStyleDescription, so nothing can be read
        /// from that attribute for them.
        /// </summary>
        ssGradientHistogram = 210,
        [SeriesStyleDescription("HLC", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssHlcBar)]
        ssHlcBar = 211,
        [SeriesStyleDescription("Histogram Up&Down", new PointTypes[] { PointTypes.ptSimple }, SeriesStyle.ssHistogramUpDown)]
        ssHistogramUpDown = 212,
        [SeriesStyleDescription("Histogram Positive/Negative", new PointTypes[] { PointTypes.ptSimple }, SeriesStyle.ssHistogramPosNeg)]
        ssHistogramPosNeg = 213,
        /// <summary>
        /// An empty PointTypeList lists this style for no point kind.
        /// </summary>
        [SeriesStyleDescription("Lines", new PointTypes[] { }, SeriesStyle.ssMultiLine)]
        ssMultiLine = 214,
        [SeriesStyleDescription("Buy/Sell", new PointTypes[] { PointTypes.ptBuySell }, SeriesStyle.ssBuySell)]
        ssBuySell = 215,

        [SeriesStyleDescription("Кластеры (Clusters)", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssMPV)]
        ssMPV = 230,

        [SeriesStyleDescription("Bid/Ask", new PointTypes[] { PointTypes.ptFI }, SeriesStyle.ssFiBidAsk)]
        ssFiBidAsk = 240,
        [SeriesStyleDescription("SumBid/SumAsk", new PointTypes[] { PointTypes.ptFI }, SeriesStyle.ssFiSumBidAsk)]
        ssFiSumBidAsk = 241,
        [SeriesStyleDescription("NumBid/NumAsk", new PointTypes[] { PointTypes.ptFI }, SeriesStyle.ssFiNumBidAsk)]
        ssFiNumBidAsk = 242,

        [SeriesStyleDescription("Signal", new PointTypes[] { PointTypes.ptSignal }, SeriesStyle.ssSignal)]
        ssSignal = 243,

        [SeriesStyleDescription("Triangle", new PointTypes[] { PointTypes.ptOperation }, SeriesStyle.ssTriangle)]
        ssTriangle = 244,

        ssCustom = 245,
        // Names the engine, indicators and chart window use: the same number where the style is the same,
        Line = ssLine,
        Histogram = ssHistogram,
        Bar_Candle = ssCandle,
        Bar_Bar = ssBar,
        Bar_Open = ssLineOpen,
        Bar_High = ssLineHigh,
        Bar_Low = ssLineLow,
        Bar_Close = ssLineClose,
        Bar_Stock = ssHlcBar,
        BuySell = ssBuySell,
        Bar_MpvProfesional = ssMPV,
        Signal = ssSignal,
        Triangle = ssTriangle,
        Custom = ssCustom,
        Lines = ssMultiLine,
        Bar_FiDiff = ssFiBidAsk,
        Bar_FiNum = ssFiNumBidAsk,
        Bar_FiSum = ssFiSumBidAsk,
        Trade = ssFiBidAsk,
        Trades = ssFiNumBidAsk,
        BidAsk = ssFiSumBidAsk,
        Bar = 300,
        Bar_Area = 301,
        Bar_CandleStick = 302,
        Bar_Contrast = 303,
        Bar_Positive = 304,
        Bar_Step = 305,
        Bars = 306,
        CandleStickHollow = 307,
        CandleSticks = 308,
        CurveLock = 309,
        Heikin_Ashi = 310,
        Hidden = 311,
        Idea = 312,
        Line_Heikin_Ashi = 313,
        Line_Median = 314,
        Map = 315,
        OHLC = 316,
        OnlyClose = 317,
        OnlyOpen = 318,
        Point = 319,
        Renko = 320,
        Stair = 321,
        VolumeBars = ssCandle, // the chart window's default master style: drawn as candles
        ssExtendedLine = 323,
    }

    /// <summary>
    /// Values are implicit, from svRectangle 0 to svPoligon 3, so the default is svRectangle;
    /// Rectangle and Ellipse are aliases for 0 and 1.
    /// </summary>
    public enum ShapeView
    {
        svRectangle,
        svEllipse,
        svTriangle,
        svPoligon,
        Rectangle = svRectangle,
        Ellipse = svEllipse,
    }
    /// <summary>
    /// Only Small, Medium and Large carry the two description attributes; Size100 (103) has none,
    /// Middle and ssMedium share 101, Big shares 102, and the default 0 is not a named size.
    /// </summary>
    public enum SymbolsSize
    {
        [Description("Маленький")]
        [EnumDescription("Маленький", SymbolsSize.Small)]
        Small = 100,
        [Description("Средний")]
        [EnumDescription("Средний", SymbolsSize.Medium)]
        Medium = 101,
        [Description("Большой")]
        [EnumDescription("Большой", SymbolsSize.Large)]
        Large = 102,
        Middle = Medium,
        ssMedium = Medium,
        Big = Large,
        Size100 = 103,
    }
    /// <summary>
    /// Signature of the engine's GetTimeByIndex hook; it returns the time directly, with no bool or
    /// ref, so the returned value is its only result.
    /// </summary>
    public delegate long TimeByIndex(IAcValueAxis axis, long from, int index);
    /// <summary>
    /// Values are implicit from 0 to 6, so Trend is the default, and a TrendType that was never
    /// assigned reads as Trend.
    /// </summary>
    public enum TrendType
    {
        Trend,
        Ray,
        Range,
        Unknown,
        Simple,
        LeftRightRay,
        FiboRange,
    }
}
