using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace ChartEngines.Interfaces
{
    /// <summary>
    /// Shapes available for extended point markers.
    /// </summary>
    public enum ExtPointFigure
    {
        Circle,
        Square,
        HorizontalLine,
        VerticalLine,
        Up,
        Down,
        Left,
        Right,
        Bar,
        Rectangle,
        Histogramma,
        Arrow_Up,
        Arrow_Down,
        Arrow_Left,
        Arrow_Right,
    }

    /// <summary>
    /// Undefined follows the drawable styles and marks no style.
    /// </summary>
    public enum ExtLineStyles
    {
        Solid,
        DashBig,
        DashSmall,
        Dot,
        Undefined,
        DashDot
    }

    public enum HorizontalCursorModes
    {
        None,
        MKT,
        LMT,
        STL1,
        STL2,
        STP,
        Undefined,
        OnPriceConfirmed,
        // Names the chart window (GUI.Charting) uses.
        hcmNo = None,
        hcmShowNearTheClosingPrice = 8,
    }

    /// <summary>
    /// Contract for one chart panel: its series, value axes, primitives, drawing, captions and
    /// config text.
    /// </summary>
    public interface IAcPanel
    {
        IChartEngine Parent { get; set; }
        List<IAcSeries> Series { get; set; }
        /// <summary>
        /// A SortedList, so series are listed in ascending z-index and each z-index holds one
        /// series.
        /// </summary>
        SortedList<int, IAcSeries> ZBuffer { get; set; }
        int Height { get; set; }
        double Scale { get; set; }
        int Top { get; set; }
        int Bottom { get; set; }
        Rectangle Area { get; set; }
        /// <summary>
        /// AreaLeft and AreaRight are the axis strips beside the main Area.
        /// </summary>
        Rectangle AreaLeft { get; set; }
        Rectangle AreaRight { get; set; }
        Color BackgroundColor { get; set; }
        int PanelIndex { get; set; }
        Font Font { get; }
        Brush Brush { get; set; }
        void ChangeZBuffer(IAcSeries series, int zIndex);
        void AddSeries(IAcSeries series);
        
        void RemoveFromZBuffer(IAcSeries series);
        void RemoveSeries(IAcSeries series, bool parent2);
        Rectangle CaptionBounds { get; }
        bool Contains(Point pt);
        bool ContainsY(int y);
        int DeltaSummary { get; }
        int DeltaBottom { get; }
        /// <summary>
        /// Receives the main area and both axis areas to draw into.
        /// </summary>
        void Draw(IGraphics canvas, Rectangle area, Rectangle areaLeft, Rectangle areaRight, Pen pen);
        /// <summary>
        /// last maps an int key to the value drawn on the axes.
        /// </summary>
        int DrawAxes(IGraphics g, SortedList<int, IAcValue> last);
        IAcValueAxis LeftAxis { get; }
        IAcValueAxis RightAxis { get; }
        void DrawCaption(IGraphics canvas, Dictionary<Rectangle, object[]> captions, 
            Dictionary<Rectangle, IAcPanel> buttons, int maxLength);
        void DrawInfoPanel(IGraphics canvas);
        bool IsMaximized { get;  }
        bool ShowInfo { get; set; }
        bool IsMinimized { get; }
        int MinHeight { get; }
        PrimitiveAtMousePosition  GetPrimitiveAtPosition(int x, int y);
        int GetTotalSeries();
        bool IsEmpty();
        int GetOriginalTop();
        string ToConfigString();
        int GetOriginalHeight();
        void SetParametersFromString(string parameters);
        /// <summary>
        /// Добавляет ось в список осей - используется в одновременно панельном и многоосном режиме
        /// </summary>
        /// <param name="isLeft">Признак необходимости добавить ось слева</param>
        /// <param name="visible">Признак необходимости отображать ось</param>
        /// <param name="grid">Признак необходимости отображать сетку</param>
        IAcValueAxis AddAxis(bool isLeft, bool visible, bool grid);
        /// <summary>
        /// Получает шкалу по номеру. В случае, если номер не существует будет возвращено значение null.
        /// </summary>
        /// <param name="index">Номер шкалы</param>
        /// <returns>Инстанс шкалы или null, если такого номера не существует.</returns>
        IAcValueAxis GetAxis(int index);
        void RemoveAxis(IAcValueAxis axis);
        void DrawPrimitives 
            ( IGraphics canvas
            , PrimitiveTypes primitives
            );
        /// <summary>
        /// Fills the caller's result list rather than returning one; T narrows which primitives are
        /// collected.
        /// </summary>
        void GetPrimitives<T>
            ( PrimitiveTypes primitives
            , List<IAcPrimitive> result
            ) where T : IAcPrimitive;
        void ResetAxesToDefault();
        void SetPenGrid(Pen pen);
        void SetAxisPen(Pen pen);
        bool ShowGrid { get; set; }
        int CountSeries(AxisAlignment alignment);
        
        /// <summary>
        /// Получает шкалу, соответствующую положению мыши. В случае, если положение мыши не соответствует расположению ни одной шкалы будет возвращено значение null.
        /// </summary>
        /// <param name="x">Координата мыши по оси X</param>
        /// <param name="y">Координата мыши по оси Y</param>
        /// <param name="onlyX">Признак того, что выбор шкалы основывается исключительно на оси X</param>
        /// <returns>Шкала, соответствующая положению мыши</returns>
        IAcValueAxis GetAxisAtMousePosition(int x, int y, bool onlyX);
        /// <summary>
        /// Получает общее количество шкал для панели
        /// </summary>
        int TotalAxes { get; }

        /// <summary>
        /// Axes and primitives are reached through these members; GetAxis returns null for an
        /// unknown number.
        /// </summary>
        void RecalculateChannels();
        void AppendPrimitives(PrimitiveTypes type, StringBuilder sb);

        void ExtendAxisWithTrends();
        bool HasAxes(bool left);
        IEnumerable<IAcValueAxis> GetAxes();
        int MaxAxisIndex { get; }
    }

    public interface IAcFont
    {
        string FamilyWithSize { get; set; }
        Font Font { get; set; }
        Color Color { get; set; }
        int ColorARGB { get; set; }
        Brush Brush { get; set; }
    }

    /// <summary>
    /// Pen settings kept apart from System.Drawing.Pen. ParseToPen builds a pen from them, and Init
    /// reads them from one.
    /// </summary>
    public interface IAcPen
    {
        Color PenColor { get; set; }
        float Width { get; set; }
        ExtLineStyles Style { get; set; }
        /// <summary>
        /// The overload taking a pen receives an existing pen.
        /// </summary>
        Pen ParseToPen(Pen pen);
        Pen ParseToPen();
        void Init(Pen pen);
    }

    /// <summary>The interface that defines primitive.</summary>
    public interface IAcPrimitive
    {
        IAcValueAxis Axis { get; set; }
        PrimitiveAtMousePosition AtPosition(int x, int y);
        IAcAggregatedSeries Owner { get; set; }
        string ToConfigString(bool addType);
        void DrawLabel(IGraphics canvas);
        PrimitiveTypes PrimitiveType { get; set; }
        Color Color { get; set; }
        DetailedPrimitiveType DetailedPrimitiveType { get; }
    }

    /// <summary>
    /// How Fibonacci ratios are drawn: as levels, a fan or arcs.
    /// </summary>
    public enum FibonacciView
    {
        /// <summary>Уровни</summary>
        fvLevels,
        /// <summary>Веер</summary>
        fvFan,
        /// <summary>Дуга</summary>
        fvArc,
        // Names the engine reads for the chart's views: its retracements (0) are the full set of
        // ratios drawn as level lines, its fan (1) the basic ratios.
        fvFull = fvLevels,
        WithLines = fvLevels,
        fvBasic = fvFan,
    }

    /// <summary>Детализированный тип примитива.</summary>
    public enum DetailedPrimitiveType
    {
        /// <summary>Горизонтальная линия.</summary>
        HorizontalLine,
        /// <summary>Вертикальная линия.</summary>
        VerticalLine,
        /// <summary>Трендовая линия.</summary>
        Trend,
        /// <summary>Луч.</summary>
        Ray,
        /// <summary>Шкала.</summary>
        Range,
        /// <summary>Канал.</summary>
        Channel,
        /// <summary>Регрессионный канал.</summary>
        RegressionChannel,
        /// <summary>Вилы Эндрюса.</summary>
        AndrewsPitchfork,
        /// <summary>Веер Фибоначчи.</summary>
        FibonacciFan,
        /// <summary>Уровни Фибоначчи.</summary>
        FibonacciLevels,
        /// <summary>Текст.</summary>
        Text,
        /// <summary>Надпись.</summary>
        Label,
        /// <summary>Прямоугольник.</summary>
        Rectangle,
        /// <summary>Эллипс.</summary>
        Ellipse,
        /// <summary>Стрелка вверх.</summary>
        ArrowUp,
        /// <summary>Стрелка вниз.</summary>
        ArrowDown,
        /// <summary>Стрелка влево.</summary>
        ArrowLeft,
        /// <summary>Стрелка вправо.</summary>
        ArrowRight,
        /// <summary>Символ.</summary>
        Symbol,
        // Names the primitives use for the kinds above.
        Vertical = VerticalLine,
        TrendSimple = Trend,
        TrendRay = Ray,
        TrendRange = Range,
        dptAndrewsPitchfork = AndrewsPitchfork,
        linearRegressionChannel = RegressionChannel,
        linearRegression = RegressionChannel,
        SuperLabel = Label,
        SymbolUp = ArrowUp,
        SymbolDown = ArrowDown,
        SymbolLeft = ArrowLeft,
        SymbolRight = ArrowRight,
        SymbolCircle = Symbol
    }
}
