// Types that stood only in 022_ChartEngines/src/AcService.cs (an older copy of this part, out of
// the build), moved here where their callers look for them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using SELRABEX.Common.DataStructures;

namespace ChartEngines.Interfaces
{
    public enum AcValueAxisModes
    {
        [EnumDescription("Автоматическая", AcValueAxisModes.vamAutomatic)]
        vamAutomatic,
        [EnumDescription("Ручная", AcValueAxisModes.vamManual)]
        vamManual
    }

    public interface IPrimitiveOfChart
    {
        IAcValueAxis Axis { get; set; }
        void DrawLabel(IGraphics canvas);
        PrimitiveAtMousePosition AtPosition(int x, int y);
        PrimitiveAtMousePosition AtPosition(System.Drawing.Point point);
        IPrimitiveOfChart Clone();
    }

    public delegate int IndexOfColor(Color color);
    public delegate bool IndexOfTime(IAcValueAxis axis, long from, long time, ref int index);
    public delegate int IntValueHandler();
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
    }
    public delegate void MouseOnCaptionHandler(IChartEngine chart, object series);
    public delegate void MouseOnSystemButtonHandler(IChartEngine chart, IAcPanel panel);
    public delegate void OnAggregateRemovingHandler(IAcAggregatedSeries aggregate, out bool done);
    public delegate void OnBackColorChangedHandler(Color color);
    public delegate void OnChartFontChangedHandler(IAcFont font);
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
    public delegate void OnPrimitiveChangedHandler(IAcPrimitive primitive);
    public delegate void OnPrimitiveRemovedHandler(IChartEngine Chart, IAcPrimitive primitive);
    public delegate void OnSetFlagHandler(bool toChange, ref bool toSet);
    public delegate void OnSetMouseModeHandler(MouseModes toChange, ref MouseModes toSet, object additional);
    public delegate void OneOfColorsChangedHandler(object sender, TorlafenColorsCategory category, Color oldColor, Color newColor);
    public delegate int PanelHeightHandler(IAcPanel panel);
    public enum PartsOfPrimitive
    {
        /// <summary>
        /// Nowhere is -1, outside the non-negative values used for real parts.
        /// </summary>
        Nowhere = -1,
        Start = 0,
        Finish = 1,
        Any = 2,
        Extra = 3
    }
    public enum PointTypes
    {
        ptSimple = 100,
        ptCandle = 101,
        ptAll = 102,
        ptMPV = 103,
        ptFI = 104,
        ptBuySell = 105,
        ptAllTrades = 106,
        ptSignal = 107,
        ptOperation = 108
    }
    public delegate void PointsHadler(IChartEngine chart);
    public delegate List<AcPoint> PointsList(IAcValueAxis axis, IAcSeries series, object flag, long from, long to);
    /// <summary>
    /// Members are single bits that combine with '|'. Any is zero and sets no bit, so a flag test
    /// against it is always true.
    /// </summary>
    [Flags]
    public enum PrimitiveTypes
    {
        Any = 0,
        HorizontalLine = 1,
        TrendLine = 2,
        Label = 4,
        Fibonacci = 8,
        Shape = 0x10,
        Channel = 0x20,
        Symbol = 0x40,
        SuperLabel = 0x80,
        VerticalLine = 0x100
    }
    public delegate void PrimitiveWasDrawnHandler(IAcPrimitive primitive);
    public delegate Rectangle RectangleValueHandler();
    public delegate long RoundTime(long time);
    public enum SeriesStyle
    {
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

        ssCustom = 245
    }

    public enum ShapeView
    {
        svRectangle,
        svEllipse,
        svTriangle,
        svPoligon
    }
    public delegate List<Color> SkinColors();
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
        Large = 102
    }
    public delegate long TimeByIndex(IAcValueAxis axis, long from, int index);
    public enum TrendType
    {
        Trend,
        Ray,
        Range,
        Unknown
    }
}
