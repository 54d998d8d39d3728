/*
 * Delegate types the chart engine uses for callbacks, such as color lookup, drawing hooks, caption
 * prefixes and copy or settings requests, plus a color category enum. Several return data through
 * out parameters, so every handler must assign them before returning.
 */
using System;
using System.Drawing;

namespace ChartEngines.Interfaces
{
    public delegate void  DefaultColors(out Color back, out Color font, out Color up, out Color down, out Color vol);
    public delegate Color ColorByIndex(int index);
    public delegate Color ColorByType(Type type);


    /// <summary>
    /// The handler adjusts the caller's value in place through ref.
    /// </summary>
    public delegate void CorrectValueHandler(ref int value);

    public delegate void BeforeDrawChartHandler(IChartEngine chart, AcDrawingMode mode);
    public delegate void AfterDrawChartHandler(IChartEngine chart);
    
    public delegate bool AddPrefixToPanelCaptionHandler(int index, out string text, out Brush brush, out Font font);
	
    public delegate double DifferenceFunction(double val1, double val2);

    public delegate void CopyRequestHandler(object element);
    public delegate bool EditSettigs(object element, Point location);

    public delegate void ColorsChangedHandler(object sender, Color[] newColors);
   
    public delegate bool CheckIfOnlineHandler(out Bitmap image);
    public delegate bool CheckIfNeedPaddingHandler(IAcPanel panel, out int left);

    public delegate void DrawingTradingAreaHandler(IGraphics canvas, Rectangle area, int tenthY);

    /// <summary>
    /// Line, BullCandle and BearCandle are aliases of the first three members. Red follows
    /// BearCandle, so it takes 2 + 1 = 3, the same value as accPrimitive.
    /// </summary>
    public enum TorlafenColorsCategory
    {
        accSeriesLine,
        accSeriesUp,
        accSeriesDown,
        accPrimitive,
        Line = accSeriesLine,
        BullCandle = accSeriesUp,
        BearCandle = accSeriesDown,
        Red,
    }
}
