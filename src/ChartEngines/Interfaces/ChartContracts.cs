/*
 * Contracts that tie the chart parts together. IChartEngine is the engine as panels, series and
 * primitives reach it, and IGraphics is the drawing surface that FastGraphics implements by
 * forwarding to GDI+. IAcSeries and IAcValue describe a series and its drawn points, and
 * IAcValueAxis holds a panel's value scale, its series and its primitives. During a frame one
 * IGraphics is handed down from axis (Draw) to series (DrawPoint) to value (DrawLabel). Conversion
 * members on the engine and the axis turn time, index and value into screen x and y. Many engine
 * hooks are settable delegate properties rather than events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using SELRABEX.Common.DataStructures;
using ChartEngines;

namespace ChartEngines.Interfaces
{
    /// <summary>
    /// The chart engine as panels, series, primitives and the caller's hooks see it.
    /// </summary>
    public interface IChartEngine
    {
        int RightPadding { get; set; }
        int GetXByIndex(int index);
        int DeltaLabels { get; set; }
        int Accuracy { get; }
        void AddObjectWithArea(object obj, Rectangle area, int key);
        /// <summary>
        /// Hooks like this are plain get/set properties of delegate type, not events: assigning
        /// replaces the previous handler, += on the property builds a multicast, and an unset hook
        /// reads null, so a caller invoking one must test for null first.
        /// </summary>
        AddPrefixToPanelCaptionHandler AddPrefixToPanelCaption { get; set; }
        IAcPrimitive AddVertical(DateTime time, Color color, Pen pen);
        /// <summary>
        /// ObservableCollection raises CollectionChanged on every add, remove or replace, so
        /// listeners can follow the primitives without polling; because the setter can swap in a
        /// whole new collection, listeners left on the old one hear nothing more.
        /// </summary>
        ObservableCollection<IAcPrimitive> AllPrimitives { get; set; }
        Image AxisRestoreImage { get; set; }
        Brush BackgroundBrush { get; }
        int BarWidth { get; set; }
        int BarsInRightPadding { get; }
        /// <summary>
        /// SortedList keeps panels in ascending order of their int key, and its Add throws on a
        /// duplicate key, so each panel needs a distinct key.
        /// </summary>
        SortedList<int, IAcPanel> ChartPanels { get; set; }
        CheckIfNeedPaddingHandler CheckIfNeedPadding { get; set; }
        void CopyPrimitive(MouseModes mode, IPrimitiveOfChart primitive);
        AcPoint CreatePoint(long x, double y, bool artificial);
        AcPoint CreatePoint(DateTime x, double y, bool artificial);
        Color ExtGetColor(int index);
        Color FontColor { get; set; }
        Pen FontPen { get; set; }
        StringFormat FormatOfLabels { get; set; }
        string FormatTime(long time);
        string FormatTime(DateTime time);
        ChartEngines.Interfaces.ColorByIndex GetColorByIndex { get; set; }
        IAcValue GetDrawOnePoint4Series(int seriesId, long time);
        IndexOfTime GetIndexOfTime { get; set; }
        /// <summary>
        /// The two SortedList&lt;int, string&gt; arguments are objects owned by the caller, so the
        /// method can add lines to them and the caller reads the result afterwards; the int keys
        /// set the order of those lines.
        /// </summary>
        bool GetInfo4Panel(IAcPanel panel, SortedList<int, string> textLeft, SortedList<int, string> textRight, int startTop, Font textFont, Font smallTextFont, Font namesFont, int padding);
        Func<DateTime> GetMaxDateTimeAvailable { get; set; }
        int GetPanelHeight(IAcPanel panel);
        int GetPanelTop(IAcPanel panel);
        PointsList GetPointsList { get; set; }
        /// <summary>
        /// Returns a long and also writes through both ref parameters; because they are ref, not
        /// out, the caller must initialise time and ix, and any one the method leaves alone comes
        /// back unchanged. The second overload also takes an accuracy argument.
        /// </summary>
        long GetRealTimeExt(int X, ref long time, ref int ix);
        long GetRealTimeExt(int X, int accuracy, ref long time, ref int ix);
        RoundTime GetRoundTime { get; set; }
        SolidBrush GetSolidBrush(Color color);
        TimeByIndex GetTimeByIndex { get; set; }
        long GetVisibleEnd();
        long GetVisibleStart();
        Color GradientColorBottom { get; set; }
        Color GradientColorTop { get; set; }
        bool HasLeftAxes { get; }
        bool HasRightAxes { get; }
        Image IdeaImage { get; set; }
        /// <summary>
        /// The out parameter forces every implementation to assign screen on every path, including
        /// when it returns false; contrast TryConvertAcPoint2ScreenPoint, whose ref parameter keeps
        /// the caller's value if it is not written.
        /// </summary>
        bool IndexedPoint2ScreenPoint(IAcValueAxis axis, int index, double value, out Point screen);
        Pen IwBorder { get; }
        int LeftPoint { get; }
        TrendType MakeTrendRay { get; set; }
        Image MaximizeBitmap { get; set; }
        ChartEngines.Interfaces.IAcPanel MaximizedPanel { get; set; }
        Image MinimizeBitmap { get; set; }
        ColorsChangedHandler OnColorsChanged { get; set; }
        void OnPrimitiveWasDrawn(IAcPrimitive primitive);
        Pen PenDivider { get; set; }
        bool PointToExtremum(IAcValueAxis axis, ref AcPoint pt);
        Point PointToScreen(Point p);
        int RightArea { get; set; }
        int RightPoint { get; }
        /// <summary>
        /// ConcurrentDictionary allows series to be added, removed or read from several threads
        /// without an outside lock; enumerating it does not throw when entries change meanwhile,
        /// but the enumeration may or may not include those changes.
        /// </summary>
        ConcurrentDictionary<int, ChartEngines.Interfaces.IAcSeries> Series { get; set; }
        void SetMouseMode(MouseModes mode, object parameter);
        bool ShowGridY { get; set; }
        int SmallAreaWidth { get; set; }
        /// <summary>
        /// TimeToScreen and TryGetIndexOfTime report success with the bool and pass the result
        /// through ref, so after a false return the caller's starting value stays unless the
        /// implementation overwrote it.
        /// </summary>
        bool TimeToScreen(long time, ref int x);
        Rectangle TopPanelBounds { get; }
        bool TryConvertAcPoint2ScreenPoint(IAcValueAxis axis, AcPoint point, ref Point screen);
        bool TryGetIndexOfTime(IAcValueAxis axis, long time, ref int index);
        double UseRightPadding { get; set; }
        Font ValueFont { get; set; }
        int Width { get; set; }
        Brush iwBackground { get; }
        IAcFont iwNamesFont { get; }
        int iwPadding { get; set; }
        IAcFont iwSmallValuesFont { get; }
        IAcFont iwValuesFont { get; }

    }

    /// <summary>
    /// Canvas the chart draws on: the GDI+ calls the engine uses.
    /// </summary>
    public interface IGraphics
    {
        /// <summary>
        /// Each member matches a System.Drawing.Graphics overload in name and parameters, so
        /// FastGraphics implements it by forwarding one to one; a member added here needs a
        /// matching forwarder there.
        /// </summary>
        void DrawLine(Pen pen, int x1, int y1, int x2, int y2);
        void DrawLine(Pen pen, float x1, float y1, float x2, float y2);
        void DrawLine(Pen pen, Point pt1, Point pt2);
        void DrawLine(Pen pen, PointF pt1, PointF pt2);
        void DrawLines(Pen pen, Point[] points);
        void DrawRectangle(Pen pen, Rectangle rect);
        void DrawRectangle(Pen pen, int x, int y, int width, int height);
        void DrawRectangle(Pen pen, float x, float y, float width, float height);
        SizeF MeasureString(string text, Font font);
        SizeF MeasureString(string text, Font font, int width);
        SizeF MeasureString(string text, Font font, SizeF layoutArea);
        SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat);
        SizeF MeasureString(string text, Font font, int width, StringFormat format);
        SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat);
        void DrawString(string s, Font font, Brush brush, float x, float y);
        void DrawString(string s, Font font, Brush brush, PointF point);
        void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle);
        void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format);
        void DrawString(string s, Font font, Brush brush, PointF point, StringFormat format);
        void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format);
        void DrawImage(Image image, Point point);
        void DrawImage(Image image, PointF point);
        void DrawImage(Image image, int x, int y);
        void DrawImage(Image image, float x, float y);
        void DrawImage(Image image, Rectangle rect);
        void DrawImage(Image image, RectangleF rect);
        void DrawImage(Image image, int x, int y, int width, int height);
        void DrawImage(Image image, float x, float y, float width, float height);
        void DrawImage(Image image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit);
        void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttr);
        void DrawImageUnscaled(Image image, int x, int y);
        void FillRectangle(Brush brush, Rectangle rect);
        void FillRectangle(Brush brush, RectangleF rect);
        void FillRectangle(Brush brush, int x, int y, int width, int height);
        void FillRectangle(Brush brush, float x, float y, float width, float height);
        void FillPolygon(Brush brush, Point[] points);
        void FillPolygon(Brush brush, PointF[] points);
        void DrawPolygon(Pen pen, Point[] points);
        void DrawPolygon(Pen pen, PointF[] points);
        void FillPath(Brush brush, GraphicsPath path);
        void DrawPath(Pen pen, GraphicsPath path);
        void FillEllipse(Brush brush, Rectangle rect);
        void FillEllipse(Brush brush, int x, int y, int width, int height);
        void FillEllipse(Brush brush, float x, float y, float width, float height);
        void DrawEllipse(Pen pen, Rectangle rect);
        void DrawEllipse(Pen pen, int x, int y, int width, int height);
        void DrawEllipse(Pen pen, float x, float y, float width, float height);
        /// <summary>
        /// SetClip, ResetClip, Clip and the four mode properties are the only members that change
        /// the surface's state; all the others draw or measure using the current state.
        /// </summary>
        void SetClip(Rectangle rect);
        void ResetClip();
        Region Clip { get; set; }
        SmoothingMode SmoothingMode { get; set; }
        PixelOffsetMode PixelOffsetMode { get; set; }
        InterpolationMode InterpolationMode { get; set; }
        TextRenderingHint TextRenderingHint { get; set; }
    }

    public interface IAcSeries
    {
        bool ShowLastValue { get; set; }
        int Decimals { get; set; }
        int ZBuffer { get; }
        int PanelIndex { get; set; }
        /// <summary>
        /// Aggregate, Axis and Panel can all be set, so a series can be reassigned by plain
        /// assignment; the contract itself does not keep them consistent with the axis's
        /// SeriesList.
        /// </summary>
        IAcAggregatedSeries Aggregate { get; set; }
        IAcValueAxis Axis { get; set; }
        string Caption { get; }
        SolidBrush DownBrush { get; set; }
        /// <summary>
        /// Gets the canvas, the screen x, the value to draw, three state flags, the point's index
        /// and the imin..imax range, and returns an IAcValue to the caller instead of nothing.
        /// </summary>
        IAcValue DrawPoint(IGraphics canvas, int x, IAcValue value, bool first, bool selected, bool visible, int index, int imin, int imax);
        string Label { get; }
        SolidBrush LineBrush { get; set; }
        IAcPanel Panel { get; set; }
        PointTypes PointType { get; set; }
        double ProfileGrouping { get; }
        MpvDataPointEntity ProfileValue { get; set; }
        int SeriesId { get; set; }
        bool ShowInDataWindow { get; set; }
        double StepPrice { get; set; }
        SeriesStyle Style { get; set; }
        SolidBrush UpBrush { get; set; }
        bool Visible { get; set; }
        Color UpColor { get; set; }
        Color DownColor { get; set; }
        Color LineColor { get; set; }

    }

    public interface IAcValue
    {
        void DrawLabel(IGraphics canvas, Rectangle area, IAcValue value, Font font, List<double> LValue, string format);
        IAcValue Shift(int delta);
        Rectangle Area { get; set; }
        Point Center { get; set; }
        int Direction { get; set; }
        double Factor { get; set; }
        /// <summary>
        /// Next and Previous let values link in both directions; both can be set, so code that
        /// links values has to set both sides itself.
        /// </summary>
        IAcValue Next { get; set; }
        List<Point> Points { get; set; }
        IAcValue Previous { get; set; }
        IAcSeries Series { get; set; }
        int Sign { get; }
        System.DateTime Time { get; set; }
        long TimeInSeconds { get; set; }
        /// <summary>
        /// Value is typed object, so value-type payloads are boxed; ValueAsDouble gives the numeric
        /// form without the caller unboxing.
        /// </summary>
        object Value { get; set; }
        double ValueAsDouble { get; }

    }

    public interface IAcValueAxis
    {
        /// <summary>
        /// An optional value such as format = null is taken from the interface whenever a call goes
        /// through IAcValueAxis, whatever default the implementing class declares; the same holds
        /// for useOwnersPen and owned below.
        /// </summary>
        void DrawLabel(IGraphics canvas, Rectangle area, Brush backBrush, double val, Font font, Brush fontBrush, string format = null);
        bool OnlyPositive { get; set; }
        void AddPrimitive(IAcPrimitive primitive);
        bool RemovePrimitive(IAcPrimitive primitive);
        IAcPrimitive AddAndrewsPitchfork(Pen pen, AcPoint[] points, Color color);
        /// <summary>
        /// T is constrained to IAcPrimitive, so the caller picks the channel type and gets it back
        /// typed; extra arguments travel in the params array.
        /// </summary>
        T AddChannel<T>(Pen pen, Color color, Color back, params object[] extentions) where T: IAcPrimitive;
        IAcPrimitive AddFibonacciLine(List<double> fibonacci, List<double> lines, AcPoint start, AcPoint last, Pen pen, FibonacciView viewas, Color color);
        IAcPrimitive AddLevel(double value, Pen pen, IAcAggregatedSeries owner, Color color, bool useOwnersPen = true);
        IAcPrimitive AddLevel(IAcPrimitive level);
        void AddPoint(double value, bool isMain, IAcSeries series, double factor);
        void AddSeries(IAcSeries series);
        IAcPrimitive AddShape(AcPoint start, AcPoint last, Pen pen, AcColorChecked back, ShapeView viewas, Color color);
        IAcPrimitive AddSuperLabel(AcPoint start, AcPoint last, Pen pen, Color color, bool fill);
        IAcPrimitive AddSymbol(Color color, long x, double y, ChartingSymbols symbol, SymbolsSize size, bool fill);
        IAcPrimitive AddText(Font font, Color color, long x, double y, string text, bool screen);
        IAcPrimitive AddTrend(Color color, Pen pen, AcPoint from, AcPoint to, bool left, bool right, TrendType trendType);
        IAcPrimitive AddTrend(IAcPrimitive trend);
        int AxisIndex { get; set; }
        bool BoundsCorrected { get; }
        void CheckLimits(double value, double factor);
        void ClearPoints(object where);
        bool CompactValues { get; set; }
        int DecimalsCount { get; set; }
        int Draw(IGraphics canvas, Rectangle area, SortedList<int, IAcValue> last, Rectangle serviceArea);
        double FMax { get; set; }
        double FMin { get; set; }
        Font Font { get; }
        string Format { get; set; }
        string FormatValue(double val, string format = null);
        /// <summary>
        /// filter is a PrimitiveTypes flag set, so one call can ask for several kinds at once, for
        /// example Trend | Text.
        /// </summary>
        List<T> GetPrimitives<T>(PrimitiveTypes filter, bool owned = true) where T : IAcPrimitive;
        double? GetRoundedValue(int y);
        /// <summary>
        /// Both return double?, so the axis can answer with no value, and callers must check
        /// HasValue before use.
        /// </summary>
        double? GetValue(int y);
        int GetY(double value);
        bool IsLeft { get; set; }
        AcValueWithCheck LowBound { get; set; }
        bool MinInited();
        bool MinMaxInited();
        ValueAxisModes Mode { get; set; }
        bool MoveIt(double delta);
        /// <summary>
        /// Unlike the engine's delegate properties, this is an event: outside code can only add or
        /// remove handlers, never replace or invoke them.
        /// </summary>
        event Action<IAcPrimitive> OnPrimitiveWasDrawn;
        IAcPanel Panel { get; set; }
        Pen Pen { get; set; }
        Pen PenLine { get; set; }
        /// <summary>
        /// A Dictionary finds an entry only by the exact key, so HorizontalLine (0x10001) and
        /// HorizontalLevel (1) are separate keys here.
        /// </summary>
        Dictionary<PrimitiveTypes, List<IAcPrimitive>> PrimitivesStorage { get; set; }
        int RecalZBuffer(int idx);
        void RemoveSeries(IAcSeries series, bool parent2);
        void RemoveSeries(IAcSeries series);
        Rectangle ResizeImageArea { get; set; }
        List<IAcSeries> SeriesList { get; set; }
        Rectangle ServiceArea { get; set; }
        void SetParameresFromString(string parameters);
        bool ShowGrid { get; set; }
        AcValueWithCheck UpperBound { get; set; }
        bool Visible { get; set; }

    }
}
