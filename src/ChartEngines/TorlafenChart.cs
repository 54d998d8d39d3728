using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    public partial class TorlafenChart : UserControl, IChartEngine
    {
        #region - Public Fields -

        #region delegates

        /// <summary>
        /// делегат определения объекта под курсором мыши
        /// </summary>
        #region Func<int,int,object> IsMouseOnObject

        /// <summary>
        /// делегат определения объекта под курсором мыши
        /// </summary>
        public Func<int, int, object> IsMouseOnObject;

        #endregion
        #endregion

        #endregion

        #region - Public Property -

        /// <summary>
        /// текущая ширина доступной области - если не установлена, то this.Width
        /// </summary>
        #region int AllowedWidth

        /// <summary>
        /// текущая ширина доступной области - если не установлена, то this.Width
        /// </summary>
        public int AllowedWidth { get; set; } = -1;

        #endregion

        /// <summary>
        /// размер значка направления трендовой линии
        /// </summary>
        #region SymbolsSize ArrowSize

        /// <summary>
        /// размер значка направления трендовой линии
        /// </summary>
        public SymbolsSize ArrowSize { get; set; } = SymbolsSize.Size100;

        #endregion

        /// <summary>
        /// допускаемое расстояние между метками времени нижней оси
        /// </summary>
        #region int DeltaLabels

        /// <summary>
        /// допускаемое расстояние между метками времени нижней оси
        /// </summary>
        public int DeltaLabels { get; set; } = 300;

        #endregion

        #endregion

        /// <summary>
        /// определить под курсором какая-либо панель и вернуть первую найденную
        /// </summary>
        public IAcPanel GetActivePanel(MouseEventArgs e, bool axis, out bool caption)
        {
            IAcPanel panel = null;
            caption = false;
            // Panels are tested in ChartPanels order and the first one that contains the point
            // wins, so where rectangles overlap the lower key takes priority.
            for (int panelNumber = 0; panelNumber < ChartPanels.Count; panelNumber++)
            {
                IAcPanel tempPanel = ChartPanels.Values[panelNumber];
                // The hit rectangle covers the plot area and the caption. The right axis area is
                // added only when axis is true.
                Rectangle tempRect = Rectangle.Union(tempPanel.Area, tempPanel.CaptionBounds);
                if (axis)
                {
                    tempRect = Rectangle.Union(tempRect, tempPanel.AreaRight);
                }
                if (tempRect.Contains(e.X, e.Y))
                {
                    // Only Y is checked against the caption. X is already inside the union, so a
                    // point level with the caption but beside it still counts as a caption hit.
                    if (e.Y <= tempPanel.CaptionBounds.Bottom && e.Y >= tempPanel.CaptionBounds.Top)
                    {
                        caption = true;
                    }

                    panel = tempPanel;
                    break;
                }
            }

            return panel;
        }

        /// <summary>
        /// определить, не попал ли курсор мыши на ось (если панель развернута - только горизонт. ось)
        /// и вернуть соответствующую ось
        /// </summary>
        public ChartEngines.Interfaces.IAcValueAxis IsMouseOnAxis(MouseEventArgs e, out bool serviceArea)
        {
            serviceArea = false;
            ChartEngines.Interfaces.IAcValueAxis axis = null;
            try
            {
                // With no maximized panel, every panel is searched and the first axis found is
                // returned. A maximized panel is searched alone and only for its horizontal axis
                // (onlyX = true).
                if (MaximizedPanel == null)
                {
                    foreach (KeyValuePair<int, ChartEngines.Interfaces.IAcPanel> panel in ChartPanels)
                    {
                        axis = CheckMouseOnPanelsAxes(panel.Value, e.X, e.Y, false, out serviceArea);
                        if (axis != null)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    axis = CheckMouseOnPanelsAxes(MaximizedPanel, e.X, e.Y, true, out serviceArea);
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("IsMouseOnAxis exception - ", ex, "charting");
            }

            return axis;
        }

        /// <summary>
        /// Проверить - если значение не равно нулю - то попали в область изменения размеров
        /// </summary>
        /// <param name="panel">Панель для проверки</param>
        /// <param name="x">Координата выбора Х</param>
        /// <param name="y">Координата выбора Y</param>
        /// <param name="onlyX">Только по горизонтали</param>
        /// <param name="serviceArea">По зоне определения смотрим</param>
        /// <returns></returns>
        private IAcValueAxis CheckMouseOnPanelsAxes(IAcPanel panel, int x, int y, bool onlyX, out bool serviceArea)
        {
            serviceArea = false;
            IAcValueAxis axis = panel.GetAxisAtMousePosition(x, y, onlyX);
            if (axis != null)
            {
                // serviceArea is true only when the point is inside the axis resize image, so an
                // axis hit outside it returns the axis with serviceArea = false.
                serviceArea = axis.ResizeImageArea.Contains(x, y);
            }
            return axis;
        }

        /// <summary>
        /// Key is an X pixel position; each entry lists the objects with their hit rectangles drawn
        /// at that X. Read by IsMouseOnSeries.
        /// </summary>
        private readonly SortedList<int, List<ObjectWithArea>> AreasWithObjects = new SortedList<int, List<ObjectWithArea>>();

        /// <summary>
        /// определить, не попал ли курсор мыши на область заголовка графика
        /// </summary>
        protected int IsMouseOnPanelCaption(MouseEventArgs e)
        {
            int captionOnPanelIndex = -1;
            try
            {
                // Captions are not hit-tested while a panel is maximized. Then, as on a miss or an
                // error, -1 is returned.
                if (MaximizedPanel == null)
                {
                    foreach (KeyValuePair<int, ChartEngines.Interfaces.IAcPanel> panel in ChartPanels)
                    {
                        if (panel.Value.CaptionBounds.Contains(e.X, e.Y))
                        {
                            // Returns the panel's own PanelIndex, not its position in ChartPanels.
                            captionOnPanelIndex = panel.Value.PanelIndex;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("IsMouseOnPanelCaption exception - ", ex, "charting");
            }

            return captionOnPanelIndex;
        }

        /// <summary>
        /// определить, не попал ли курсор мыши на границу между двумя панелями
        /// </summary>
        protected PanelResizing IsMouseOnDivider(MouseEventArgs e)
        {
            PanelResizing resizing = null;
            int topPanel = -1;
            int bottomPanel = -1;
            try
            {
                // Dividers do not exist while a panel is maximized, so null is returned.
                if (MaximizedPanel == null)
                {
                    for (int panelIndex = 0; panelIndex < ChartPanels.Count; panelIndex++)
                    {
                        IAcPanel panel = ChartPanels.Values[panelIndex];
                        // Panels with zero or negative height are collapsed and can never form a
                        // divider.
                        if (panel.Height > 0)
                        {
                            // The first panel close to the cursor must match with its bottom edge.
                            // Every later candidate must match with its top edge, so a pair is the
                            // lower edge of one panel and the upper edge of the next.
                            int delta = topPanel < 0 ? Math.Abs(e.Y - panel.Bottom) : Math.Abs(e.Y - panel.Top);
                            if (delta < LocationLapse)
                            {
                                if (topPanel < 0)
                                {
                                    topPanel = panel.PanelIndex;
                                }
                                else
                                {
                                    // A third panel matching the same Y ends the scan. The first
                                    // pair found is kept.
                                    if (bottomPanel >= 0)
                                    {
                                        break;
                                    }
                                    bottomPanel = panel.PanelIndex;
                                }
                            }
                        }
                    }

                    // Both panels must be found. Index 0 can only be the top panel, which is why
                    // the test is "> 0". With one match, or none, the result stays null.
                    if (bottomPanel > 0)
                    {
                        resizing = new PanelResizing(topPanel, bottomPanel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("IsMouseOnDivider exception - ", ex, "charting");
            }

            return resizing;
        }

        /// <summary>
        /// Добавить объект с областью, в которой можно его найти при нажатии
        /// </summary>
        /// <param name="obj">объект</param>
        /// <param name="area">область найденного объекта</param>
        /// <param name="key">Ключ для выбираемой области</param>
        public void AddObjectWithArea(object obj, Rectangle area, int key)
        {
            // Objects are bucketed by key, and repeated adds with the same key append to that
            // bucket. Duplicates are kept, so one object can be returned twice.
            if (!AreasWithObjects.ContainsKey(key))
            {
                AreasWithObjects.Add(key, new List<ObjectWithArea>());
            }
            AreasWithObjects[key].Add(new ObjectWithArea(obj, area));
        }

        /// <summary>
        /// определить, не попал ли курсор мыши на какой-либо график
        /// </summary>
        /// <param name="x">положение курсора по x</param>
        /// <param name="y">положение курсора по y</param>
        protected List<IAcValue> IsMouseOnSeries(int x, int y)
        {
            List<IAcValue> values = new List<IAcValue>();
            long pointIndex = -1;
            try
            {
                // Keys are X positions in pixels; only buckets within 10 px either side of the
                // cursor count. For x = 100 that is keys 90 to 110 inclusive.
                List<KeyValuePair<int, List<ObjectWithArea>>> asc = AreasWithObjects.Where(ar => ar.Key <= x + 10 && ar.Key >= x - 10).ToList();
                if (asc.Count > 0)
                {
                    int fart = int.MaxValue;
                    List<ObjectWithArea> ascFound = null;
                    foreach (KeyValuePair<int, List<ObjectWithArea>> pair in asc)
                    {
                        // Strict comparison: when two buckets are equally far, the first one in
                        // ascending key order (the one left of the cursor) is kept. For x = 100
                        // with keys 95 and 105, key 95 wins.
                        if (fart > Math.Abs(pair.Key - x))
                        {
                            ascFound = pair.Value;
                            fart = Math.Abs(pair.Key - x);
                        }
                    }
                    if (ascFound != null)
                    {
                        // Only the nearest bucket is tested against the exact point. Stored
                        // objects that are not IAcValue are added as null entries by the 'as'
                        // cast.
                        values.AddRange(ascFound.Where(ar => ar.Area.Contains(x, y)).Select(ar => ar.Object as IAcValue));
                    }
                }

                // The second lookup maps the pixel to a chart time and looks up the drawing point
                // there. A miss leaves pointIndex at -1 and skips the per-series test.
                int time = GetRealTime(x, BarWidth);
                if (_drawingPoints.TryGetValue(time, out DrawingPoint dp))
                {
                    try
                    {
                        if (dp != null)
                        {
                            pointIndex = dp.PointIndex;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError("1. IsMouseOnSeries exception - ", ex, "charting");
                    }
                }

                if (pointIndex > -1)
                {
                    List<IAcValue> list = GetValuesList(pointIndex, -1);
                    if (list != null)
                    {
                        for (int s = 0; s < list.Count; s++)
                        {
                            IAcValue seriesValue = list[s];
                            // While a panel is maximized, values from series on other panels are
                            // ignored even if their areas contain the point.
                            if (MaximizedPanel == null || seriesValue.Series.Axis.Panel == MaximizedPanel)
                            {
                                ITrianglePoint trianglePoint = seriesValue.Value as ITrianglePoint;
                                if (trianglePoint != null)
                                {
                                    // Triangle points are hit-tested by their arrow areas, not by
                                    // Area. One matching arrow is enough, and the value is added
                                    // only once.
                                    for (int arrowNo = 0; arrowNo < trianglePoint.Areas.Count; arrowNo++)
                                    {
                                        if (trianglePoint.Areas.Values[arrowNo].Contains(x, y))
                                        {
                                            values.Add(seriesValue);
                                            break;
                                        }
                                    }
                                }
                                else if (seriesValue.Area.Contains(x, y))
                                {
                                    values.Add(seriesValue);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("0. IsMouseOnSeries exception - ", ex, "charting");
            }
            return values;
        }


        #region - private & protected fields -

        /// <summary>
        /// шаг вертикальной сетки в пункстах, если 0 - то сетка рисуется по умолчанияю для системы
        /// </summary>
        private int _mpvStandardStep = 50;

        /// <summary>
        /// размер поля, отведенного для отображения времени
        /// </summary>
        private SizeF _timeTextSize = new SizeF(0, 10);
        private readonly Dictionary<Rectangle, object[]> _captionBounds = new Dictionary<Rectangle, object[]>();
        private readonly Dictionary<Rectangle, IAcPanel> _systemButtons = new Dictionary<Rectangle, IAcPanel>();
        private readonly object _drawingLocker = new object();
        private int _availableId = 102;
        private ReaderWriterLockSlim _torlafenLocker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private BaseAction _readyAction = new BaseAction("_a_chart", true, null);
        private readonly int _minHeight = 200;
        /// <summary>
        /// 24 * 60 * 60 = 86400.
        /// </summary>
        private readonly int _secondsInDay = 86400;
        private readonly int _deltaTenthTy = 11;

        private readonly LabelWithPath _leftTimeBound;
        private readonly LabelWithPath _rightTimeBound;
        private bool _crcChanged;
        private ulong _pointsCRC;
        private ulong _chartCRC;
        private ConcurrentDictionary<int, SortedListSafe<int, IAcValue>> _zBufferList;
        private SortedListSafe<int, SortedListSafe<int, IAcValue>> _fifoBufferList;
        private double _useRightPadding;
        private SortedList<int, DrawingPoint> _drawingPoints;
        private SortedList<long, int> _drawingPointsCoordinates;
        private FastGraphics _memGraphics;
        private Graphics _formGraphics;
        private SortedList<int, IAcValue> _lastPoints;
        private DrawingModesControl _modes;
        private Point _lastInfoWindowPosition;
        private GraphicsPath _leftPath;
        private GraphicsPath _leftPathEnding;
        private Rectangle _leftPathBounds;
        private Rectangle _leftPathBoundsOnlyRectangle;
        private GraphicsPath _rightPath;
        private GraphicsPath _rightPathEnding;
        private Rectangle _rightPathBounds;
        private readonly AcSeries _draggingSeries;
        private PanelResizing _resizingPanels;
        private PictureBox _alertPicture;
        private System.Threading.Timer _alertTimer;
        private Point _whereMouseDown;
        private Point _whereMouseUp;
        private int _leftPointIndex;

        /// <summary>
        /// проверка на проигрывание стратегии
        /// </summary>
        public bool Active = true;

        public int RightBoundIndex = -1;

        /// <summary>
        /// Время старта перемещения
        /// </summary>
        public DateTime ScrollingStarted = DateTime.MinValue;

        public readonly int MinimumMpvStep = 1;
        public bool SuspendIndicatrosWhileScroll = true;

        /// <summary>
        /// если в трейдинге для исторического графика, то говорим 10 секунд
        /// </summary>
        public int HistoryCount = 10;

        #endregion

        #region public functions

        /// <summary>
        /// Get TimeAxis ticks function: by default every timeStep-th bar from min to start.
        /// </summary>
        public Func<TorlafenChart, int, int, int, int, long, List<int>> GetTimeAxisTicksDelegate
            = (chart, min, start, tenth, timeStep, leftBound) => Enumerable.Range(min, Math.Max(0, start - min + 1)).Where(i => (i - min) % Math.Max(1, timeStep) == 0).ToList();

        #endregion

        #region - Protected&Private Fields -

        private ChartEngines.Interfaces.SeriesStyle _ohlcSeriesStyle = SeriesStyle.Point;

        /// <summary>
        /// режим, как рисовать горизонтальный курсор. Каждый режим - до следующего
        /// </summary>
        private ChartEngines.Interfaces.HorizontalCursorModes _horizontalCursorMode = HorizontalCursorModes.OnPriceConfirmed;

        /// <summary>
        /// количество значений, отображаемых на экране <c>_countOfPoints</c>
        /// </summary>
        private int _countOfVisiblePoints = -1;

        /// <summary>
        /// шаг для графиков
        /// </summary>
        public int TimeStep { get; set; } = 1;

        private SortedList<long, SortedList<int, IAcValue>> _points { get; set; }//points[Time][seriesIndex]

        /// <summary>
        /// Кисть для индикации удержания потока
        /// </summary>
        private Brush _offlineBrush = new SolidBrush(Color.Red);

        /// <summary>
        /// Перо для индикации удержания потока
        /// </summary>
        private Pen _offlinePen = new Pen(Color.Red);

        /// <summary>
        /// Массив цветов для градиентной закраски
        /// </summary>
        private Color[] _gradientColor = { Color.White, Color.White };
        private int _barWidth = 3;
        private int _ohlcBarWidth = 3;
        private int _mpvBarWidth = 3;
        private int _spacingWidth = 1;
        private int _topImagePanelHeight = 20;
        private int _standardBarWidth = 5;
        private int _standardSpacingWidth = 1;
        private int _rightPadding = 5;

        #region - Grid : stubbs -

        private Pen _penDateGrid = new Pen(Color.White);

        #endregion
        #endregion

        #region - Constructors -

        /// <summary>
        /// конструктор элемента <c>TorlafenChart</c>
        /// <remarks>
        /// Инициализируем компоненты
        /// - массив окон
        /// - массив графиков
        /// - границы графика
        /// </remarks>
        /// </summary>
        public TorlafenChart()
        {
            // Designer components must exist before Initialize builds panels and graphics over
            // them.
            InitializeComponent();
            Initialize();
            BackColor = Color.Black;
            TimeAxisMainGrid = new AcPen(penGridX);
            TimeAxisMajorGrid = new AcPen(penGridX);
            AllowScroll = true;
            _modes = new DrawingModesControl(this);
        }

        /// <summary>
        /// начальная установка коллекций, панелей, перьев и кистей графика
        /// </summary>
        public void Initialize()
        {
            // Collections are recreated from scratch, so calling this again drops all points,
            // panels and series.
            CountOfVisiblePoints = -1;
            ChartingPlotArea = 1;
            BarWidth = 3;
            _points = new SortedList<long, SortedList<int, IAcValue>>();
            _drawingPoints = new SortedList<int, DrawingPoint>();
            _drawingPointsCoordinates = new SortedList<long, int>();
            SmallAreaWidth = 7;
            AllowMouseOnTheBoards = false;
            RightArea = 70;
            TopMargin = 0;
            LeftMargin = 0;
            RightMargin = 0;
            BottomMargin = 0;
            FormatOfLabels = new StringFormat();
            ChartPanels = new SortedList<int, IAcPanel>();
            Series = new ConcurrentDictionary<int, IAcSeries>();

            Pen dividerPen = new Pen(Color.DarkGray) { DashStyle = DashStyle.Dash };
            _leftPanel = new AcPanel(this, BackColor, dividerPen, 0, 0, -1, penGridX);
            _rightPanel = new AcPanel(this, BackColor, dividerPen, 0, 0, -1, penGridX);
            _topPanel = new AcPanel(this, BackColor, dividerPen, 0, 0, -1, penGridX);
            _bottomPanel = new AcPanel(this, BackColor, dividerPen, 0, 0, -1, penGridX);

            // Graphics are taken from the control as it is at this moment.
            _formGraphics = CreateGraphics();
            _lastPoints = new SortedList<int, IAcValue>();
            PenLine = new Pen(Color.Black);
            BrushFont = new SolidBrush(Color.Black);
            _smallBrushFont = new SolidBrush(Color.FromArgb(200, Color.Black));
            PenGridX = new AcGridPen(Color.Black, 1f, ExtLineStyles.DashDot, true);
            PenTimeGrid = new AcGridPen(Color.Black, 1f, ExtLineStyles.DashDot, true);
            MouseMode = MouseModes.Moving;
            _resizingPanels = new PanelResizing();
            _backgroundBrushGradient = null;
            _whereMouseDown = default(Point);
            _whereMouseUp = default(Point);
            SelectedObject = null;
            VerticalLines = new List<AcVerticalLine>();
            AllPrimitives = new ObservableCollection<IAcPrimitive>();
            _zBufferList = new ConcurrentDictionary<int, SortedListSafe<int, IAcValue>>();
            _fifoBufferList = new SortedListSafe<int, SortedListSafe<int, IAcValue>>();
            _compactValues = true;
            _readyAction = new BaseAction("_a_chart", true, null);
            TradingArea = 0;
            InitAlertPicture();
        }
        #endregion

        #region - Private Properties -

        private bool _isAlertEnabled = false;
        public bool DrawLines = false;
        public bool ScrollIsDragged = false;

        #region Offline
        /// <summary>
        /// Проверить - идет поток на компьютере или нет
        /// </summary>
        public CheckIfOnlineHandler CheckIfOnline;
        #endregion

        /// <summary>
        /// Показать в окнах информацию о состоянии графика (бары, визир, меню и тд)
        /// </summary>
        public bool IsAlertEnabled
        {
            get { return _isAlertEnabled; }
            set
            {
                // The picture is toggled only on a real change; assigning the same value twice
                // does nothing.
                if (_isAlertEnabled != value)
                {
                    _isAlertEnabled = value;
                    ToggleAlertPicture();
                }
            }
        }

        /// <summary>
        /// находится ли курсор мыши над областью какой-либо панели
        /// </summary>
        public bool MouseIsOnChartingArea
        {
            get
            {
                // Cursor.Position is in screen coordinates and is converted to this control's client
                // coordinates. The result is compared with the panel areas
                // in that space.
                Point mouseWhere = PointToClient(Cursor.Position);
                return ChartPanels.Values.Any(p => p.Area.Contains(mouseWhere));
            }
        }

        /// <summary>
        /// Перо для отображения линии тенденции времени
        /// </summary>
        #region AcGridPen DateLine

        /// <summary>
        /// Перо для отображения линии тенденции времени
        /// </summary>
        private AcGridPen _dateLine;
        private Pen _penDateLine;

        /// <summary>
        /// Перо для отображения линии тенденции времени
        /// </summary>
        public AcGridPen DateLine
        {
            get
            {
                if (_dateLine == null)
                {
                    // Created on first read with a solid 1 px line in LineColor.
                    _dateLine = new AcGridPen { Visible = true, Pen = new AcPen { PenColor = LineColor, Style = ExtLineStyles.Solid, Width = 1 } };
                }
                return _dateLine;
            }
            set
            {
                // The set value must be non-null with a non-null Pen. The GDI pen is rebuilt from
                // it at once so PenDateLine stays in step.
                _penDateLine = value.Pen.ParseToPen();
                _dateLine = value;
            }
        }

        private Pen PenDateLine
        {
            // Built lazily from DateLine when no pen has been assigned yet, then cached.
            get { return _penDateLine ?? (_penDateLine = DateLine.Pen.ParseToPen()); }
        }

        /// <summary>
        /// Delegate для вызова максимального времени, могущего быть у последней точки данных
        /// </summary>
        public Func<DateTime> GetMaxDateTimeAvailable { get; set; }

        #endregion
        private bool _showInfoOnPanels = false;

        /// <summary>
        /// Показывать информацию на панелях
        /// </summary>
        public bool ShowInfoOnPanels
        {
            get
            {
                return _showInfoOnPanels;
            }
            set
            {
                _showInfoOnPanels = value;
                // The flag is pushed to every existing panel. Panels added later are not updated
                // here.
                foreach (KeyValuePair<int, IAcPanel> p in ChartPanels)
                {
                    p.Value.ShowInfo = value;
                }
            }
        }

        #region Full widget features
        /// <summary>
        /// Привязывать правую границу графика к последней точке
        /// </summary>
        private bool _useRightBound = false;
        public bool UseRightBound
        {
            get
            {
                return _useRightBound;
            }
            set
            {
                if (_useRightBound != value)
                {
                    _useRightBound = value;
                    // The bound is taken from the current point count only when switching on.
                    // Later points do not move it, and with no points it becomes -1.
                    if (value)
                    {
                        RightBoundIndex = PointsCount - 1;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// текущая ширима для закладки информации - каждый раз считаем заново
        /// </summary>
        public int iwPadding
        {
            get
            {
                // 0 when no provider delegate is attached.
                return GetIwPadding?.Invoke() ?? 0;
            }
            set
            {
                SetIwPadding?.Invoke(value);
            }
        }

        public ColorsChangedHandler OnColorsChanged { get; set; }

        /// <summary>
        /// вариант отображения левой границы (номер точки или время события)
        /// </summary>
        public string LeftBoundLabel { get; set; }

        /// <summary>
        /// Льем данные в мега пот данных
        /// </summary>
        public ConcurrentDictionary<int, ChartEngines.Interfaces.IAcSeries> Series { get; set; }//series
        public StringFormat FormatOfLabels { get; set; }//StringFormat для отображения информации
        public int PointsCount { get { return _points == null ? 0 : _points.Count; } }//PointsCount

        /// <summary>
        /// ширина области для изменения размеров
        /// </summary>
        #region SmallAreaWidth
        /// <summary>
        /// ширина области для изменения размеров
        /// </summary>
        public int SmallAreaWidth { get; set; }
        #endregion

        /// <summary>
        /// разрешено ли трейдингу захватывать заголовки графиков
        /// </summary>
        public bool AllowMouseOnTheBoards { get; set; }

        public int TopMargin { get; set; }//TopMargin

        /// <summary>
        /// размер области слева, из которой не выводится график
        /// </summary>
        public int LeftMargin { get; set; }

        /// <summary>
        /// размер правой области, из которой не выводится график
        /// </summary>
        public int RightMargin { get; set; }

        /// <summary>
        /// размер нижней области, из которой не выводится график
        /// </summary>
        public int BottomMargin { get; set; }//BottomMargin

        /// <summary>
        /// необходимое минимальное расстояние между соседними бар-линиями (определяет количество выводимых точек)
        /// по умолчанию = BarWidth + SpacingWidth
        /// </summary>
        #region int Accuracy
        /// <summary>
        /// необходимое минимальное расстояние между соседними бар-линиями (определяет количество выводимых точек)
        /// по умолчанию = BarWidth + SpacingWidth
        /// </summary>
        public int Accuracy
        {
            get
            {
                // With BarWidth 3 and SpacingWidth 1, adjacent bars are 4 px apart.
                return BarWidth + SpacingWidth;
            }
        }
        #endregion

        /// <summary>
        /// номер первой видимой точки в точках графика
        /// </summary>
        #region LeftPoint

        /// <summary>
        /// номер первой видимой точки в точках графика
        /// </summary>
        public int LeftPoint
        {
            get
            {
                int result = -1;
                // _leftPointIndex is a position in _drawingPoints. Beyond the list it gives -1,
                // not an exception.
                if (_drawingPoints.Count > _leftPointIndex)
                    result = _drawingPoints.Keys[_leftPointIndex];
                return result;
            }
        }
        #endregion

        /// <summary>
        /// номер последней видимой точки в точках графика
        /// </summary>
        #region RightPoint

        /// <summary>
        /// номер последней видимой точки в точках графика
        /// </summary>
        public int RightPoint {
            get
            {
                int result = -1;
                // -1 when nothing has been laid out for drawing.
                if (_drawingPoints.Count > 0)
                    result = _drawingPoints.Keys[_drawingPoints.Count - 1];
                return result;
            }
        }
        #endregion

        /// <summary>
        /// определяет поведение курсора при нажатии на нем мышкой
        /// </summary>
        #region Bool ZoomRectMode

        /// <summary>
        /// определяет поведение курсора при нажатии на нем мышкой
        /// (если true - отображается как курсор зуммирования, если false - как UpArrow)
        /// </summary>
        public bool ZoomRectMode
        {
            get { return MouseMode == MouseModes.ZoomRectMode; }
            set
            {
                // The current drawing mode is reset before the mouse mode is switched, on both
                // true and false.
                SetDrawingMode(null, "ZoomRectMode");
                MouseMode = value ? MouseModes.ZoomRectMode : MouseModes.Moving;
            }
        }
        #endregion
        /// <summary>
        /// устанавливкается в трюе, если график активен - заголовок выделяется синим
        /// </summary>
        #region Bool IsActive

        /// <summary>
        /// устанавливкается в трюе, если график активен - заголовок выделяется синим
        /// </summary>
        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        #endregion

        /// <summary>
        /// Отображает ли основной график вертикальные линии сетки
        /// </summary>
        private bool _showGridY;
        public bool ShowGridY
        {
            get
            {
                return _showGridY;
            }
            set
            {
                PenTimeGrid.Visible = value;
                _showGridY = value;
                foreach (KeyValuePair<int, IAcPanel> p in ChartPanels)
                {
                    p.Value.ShowGrid = value;
                }
            }
        }

        private bool _showTimeGrid;

        public bool ShowTimeGrid
        {
            get
            {
                return _showTimeGrid;
            }
            set
            {
                PenGridX.Visible = value;
                _showTimeGrid = value;
            }
        }

        private bool _showDateGrid;

        public bool ShowDateGrid
        {
            get
            {
                return _showDateGrid;
            }
            set
            {
                PenDateGrid.Visible = value;
                _showDateGrid = value;
            }
        }

        /// <summary>
        /// стиль отображения OHLC серии
        /// </summary>
        public SeriesStyle OhlcSeriesStyle
        {
            get { return _ohlcSeriesStyle; }

            set
            {
                _ohlcSeriesStyle = value;

                // Only OHLC series take the new style; other series keep their own.
                foreach (var series in Series)
                {
                    if (series.Value.PointType == PointTypes.OHLC)
                    {
                        series.Value.Style = value;
                    }
                }
            }
        }

        /// <summary>
        /// true, если выполняется перемещение каких-либо объектов трейдинга в данный момент
        /// </summary>
        public bool IsChanging { get; set; }

        /// <summary>
        /// содержит ссылку да коллекцию подписанных окон графика
        /// </summary>
        public SortedList<int, IAcPanel> ChartPanels { get; set; }

        private IAcPanel _leftPanel;
        private IAcPanel _rightPanel;
        private IAcPanel _topPanel;
        private IAcPanel _bottomPanel;

        /// <summary>
        /// текущая высота графика, где отображаются линии и графики, без учета временных интервалов
        /// читать исходя из закладок
        /// </summary>
        #region ChartingHeight

        /// <summary>
        /// текущая высота графика, где отображаются линии и графики, без учета временных интервалов
        /// читать исходя из закладок
        /// </summary>
        private int _chartingHeight;
        public int ChartingHeight
        {
            get
            {
                return ClientRectangle.Height - GetTenthY();
            }
            set
            {
                _chartingHeight = value;
            }
        }
        #endregion                

        private bool _showInfo = false;

        /// <summary>
        /// рисовать или нет информацию о текущих ценах в левом верхнем углу
        /// </summary>
        #region ShowInfo

        /// <summary>
        /// рисовать или нет информацию о текущих ценах в левом верхнем углу
        /// </summary>
        public bool ShowInfo
        {
            get
            {
                return _showInfo;
            }
            set
            {
                if (_showInfo != value)
                {
                    // The handler gets the old value and may change the new one by ref before it
                    // is stored. If the value is now unchanged, the assignment is a no-op.
                    OnSetShowInfo?.Invoke(_showInfo, ref value); 
                    // The cursor position is remembered whenever the flag changes, so the info
                    // window reopens where the mouse was.
                    _lastInfoWindowPosition = Cursor.Position;
                    _showInfo = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// выбранный объект (объект трейдинга на графике)
        /// </summary>
        private object _selectedObject;
        private ChartEngines.Interfaces.AcDrawingMode _drawingMode;
        private ChartEngines.Interfaces.MouseModes _mouseMode;

        public ShowTradingModes ShowTradingObjects { get; set; }

        /// <summary>
        /// развернутая панель
        /// </summary>
        public ChartEngines.Interfaces.IAcPanel MaximizedPanel { get; set; }

        /// <summary>
        /// границы верхней панели
        /// </summary>
        public Rectangle TopPanelBounds
        {
            get
            {
                // An empty rectangle when no provider delegate is attached.
                return GetTopPanelBounds?.Invoke() ?? default(Rectangle);
            }
        }

        /// <summary>
        /// ширина области, в пределах которой определем куда показать информацию о цене в пунктах Mpv
        /// </summary>
        private int _chartingPlotArea;
        private Pen _profilePen;
        private Pen _profilePenLabel;
        private Color _profileColor;
        private Brush _infoRectColor;
        private Brush _brushTimeBorderLabels;
        private Brush _brushInfoLine;
        private Brush _brushFontTimeBorderLabels;
        private Brush _smallBrushFont;

        /// <summary>
        /// ручка, которой рисуем грид
        /// </summary>
        private Pen penGridX;
        public Pen PenLine;
        private Pen penTimeGrid;
        private Brush _activeBackgroundBrush;
        private LinearGradientBrush _backgroundBrushGradient;
        private SolidBrush _backgroundBrush;
        private AcFont _textFont;
        private Font _valueFont;
        private Color _fontColor;

        #region project - bar width depends on Data Timeframe period

        public int MpvStandardStep
        {
            get { return _mpvStandardStep; }
            set
            {
                // Values below MinimumMpvStep (1) are silently ignored, so the step cannot be set
                // to 0 here.
                if (value >= MinimumMpvStep)
                {
                    _mpvStandardStep = value;
                }
            }
        }

        private bool _compactValues;

        /// <summary>
        /// Текущая минимальная ширина - так как выбирается из серии где SeriesType.Mpv, то считаем, что если нет такой серии - ширина ставим 1
        /// </summary>
        public int MinCandleStep
        {
            get
            {
                // MinimumMpvStep is 1, so both branches currently return 1.
                if (HasMPVSeries)
                {
                    return MinimumMpvStep;
                }
                return 1;
            }
        }

        public bool HasMPVSeries
        {
            get
            {
                bool has = false;
                foreach (KeyValuePair<int, IAcSeries> s in Series)
                {
                    if (s.Value.PointType == PointTypes.Mpv)
                    {
                        has = true; break;
                    }
                }
                return has;
            }
        }

        /// <summary>
        /// Количество видимых панелей
        /// </summary>
        public int VisiblePanelsCount
        {
            get
            {
                int count = 0;
                // A height calculator, when set, takes priority. Its result count is used as the
                // number of visible panels.
                if (CalcPanelsHeights != null)
                {
                    count = CalcPanelsHeights().Count;
                }
                else
                {
                    foreach (KeyValuePair<int, ChartEngines.Interfaces.IAcPanel> panel in ChartPanels)
                    {
                        // Without the calculator, a panel counts as visible only if it is at least
                        // as tall as its caption.
                        if (panel.Value.Height >= panel.Value.CaptionBounds.Height)
                        {
                            count++;
                        }
                    }
                }


                return count;
            }
        }

        /// <summary>
        /// расчет высот графиков
        /// </summary>
        public Func<SortedList<int, int>> CalcPanelsHeights;

        public int PanelCounts => ChartPanels.Count;

        public bool HasLeftAxes => GetHasAxes(true);
        public bool HasRightAxes => GetHasAxes(false);

        #endregion

        #endregion

        #region - Project - Labels drawing -

        public ITimeLineFormat TimeLineFormat { get; set; } = new AcTimeLineFormat();

        public ChartEngines.Interfaces.CorrectValueHandler CorrectRight;
        /// <summary>
        ///  параметры линий для времени
        /// </summary>
        public AcPen TimeAxisMainGrid { get; set; }
        public AcPen TimeAxisMajorGrid { get; set; }
        /// <summary>
        /// режим показа прямоугольников по времени и дате
        /// </summary>
        public DateTimeGrid ShowDateTimeGrid { get; set; }
        /// <summary>
        /// получить подстановку для восстановления положения графика
        /// </summary>
        public Image AxisRestoreImage { get; set; }
        #endregion

        #region Left Bound Point

        #region Type Of Removing
        /// <summary>
        /// вернуть или передать точку обрезания слева
        /// </summary>
        public long LeftBound { get; set; }
        #endregion

        #endregion//Left Bound Point

        #region - Project - Horizontal Cursor -

        #region - Public Property -
        /// <summary>
        /// Вычислить текущее значение горизонтального курсора
        /// </summary>
        public Func<double> GetHorizontalCursorValue;
        /// <summary>
        /// Функция для присваивания курсору какого-то значения
        /// </summary>
        public Func<double, bool> SetHorizontalCursorValue;
        /// <summary>
        /// Перо для значка горизонтального курсора на закладке графика
        /// </summary>
        public Func<Pen> GetHorizontalCursorPen;
        /// <summary>
        /// режим, как рисовать горизонтальный курсор. Каждый режим - до следующего
        /// </summary>
        #region HorizontalCursorModes HorizontalCursorMode

        /// <summary>
        /// режим, как рисовать горизонтальный курсор. Каждый режим - до следующего
        /// </summary>
        public ChartEngines.Interfaces.HorizontalCursorModes HorizontalCursorMode
        {
            get { return _horizontalCursorMode; }
            set
            {
                if (value != _horizontalCursorMode)
                {
                    _horizontalCursorMode = value;
                    // Drawing mode is reset only when the mode really changes.
                    ResetDrawingMode("SetHorizontalCursorMode");
                }
            }
        }
        #endregion

        /// <summary>
        /// Функция вызывается из графика
        /// </summary>
        public Func<bool> IsHorizontalCursor;
        /// <summary>
        /// Цена подтверждены в трейдинге
        /// </summary>
        public Action TradingPriceConfirmed;

        #endregion
        #endregion//Project - Horizontal Cursor

        #region Project - Stubbs

        public bool RightDocking { get; set; }
        #region Time Drawers
        /// <summary>
        /// текущий шрифт для текста на осях времени
        /// </summary>
        #region AcFont TimeLineFont

        /// <summary>
        /// текущий шрифт для текста на осях времени
        /// </summary>
        public AcFont TimeLineFont
        {
            get
            {
                if (_timeLineFont == null)
                {
                    _timeLineFont = new AcFont(ChartFont);
                    // The strip under the chart takes the height of this font's labels, as for a font set.
                    _timeTextSize = TextRenderer.MeasureText(DateTime.Now.ToString("HH:mm:ss"), _timeLineFont.Font);
                }
                return _timeLineFont;
            }
            set
            {
                _timeLineFont = value;
                // Label height and width are measured from a sample "HH:mm:ss" string in the new
                // font. The value must be non-null.
                _timeTextSize = TextRenderer.MeasureText(DateTime.Now.ToString("HH:mm:ss"), TimeLineFont.Font);
                if (_timeDrawer == null)
                {
                    // Both drawers are created on first font assignment and then share the same
                    // font and brush. The date drawer is the Major one.
                    _timeDrawer = new TimeLabelDrawer(this);
	            }
                _timeDrawer.Font = value.Font;
                _timeDrawer.Brush = value.Brush;

                if (_dateDrawer == null)
                {
                    _dateDrawer = new TimeLabelDrawer(this) { Major = true };
                }
                _dateDrawer.Font = value.Font;
                _dateDrawer.Brush = value.Brush;
            }
        }
        #endregion

        private AcFont _timeLineFont;
        private TimeLabelDrawer _timeDrawer;
        private TimeLabelDrawer _dateDrawer;
        #endregion

        #region Left Indent
        /// <summary>
        /// истина при скроллинге
        /// </summary>
        public bool ScrollingFinished
        {
            get
            {
                return true;
            }
        }
        #endregion//Left Indent

        #region Chart Scrolling
        /// <summary>
        /// прямоугольник с областью рисования графиков
        /// </summary>
        private Rectangle _areaToDraw;
        public Rectangle TradingAreaBounds;

        /// <summary>
        /// Нет данных, покажем значок внизу
        /// </summary>
        private bool _noAggregates = false;

        /// <summary>
        ///  разрешено ли трейдингу скроллинг графика
        /// </summary>
        public bool AllowScroll { get; set; }

        /// <summary>
        /// область трейдинга
        /// </summary>
        public int TradingArea { get; set; }

        /// <summary>
        /// тип строящейся трендовой линии
        /// </summary>
        public TrendType MakeTrendRay { get; set; }

        /// <summary>
        /// курсор зуммирования
        /// </summary>
        public Cursor CursorZoom { get; set; }
        #endregion

        #region Vertical Lines
        /// <summary>
        /// вертикальные линии рисуемые на графике и передвигающиеся вместе с ним
        /// </summary>
        public List<AcVerticalLine> VerticalLines;
        /// <summary>
        /// рихтовать по экстремуму
        /// </summary>
        public bool LinkToExtremum { get; set; }
        #endregion

        #region infoWindow - coordinates and sizes
        /// <summary>
        /// Учесть при расчете координат левого края информационной панели
        /// </summary>
        public Func<int> GetIwPadding;
        /// <summary>
        /// Изменить величину отступа левого края информационной панели
        /// </summary>
        public Action<int> SetIwPadding;
        /// <summary>
        /// получить ручку для рамки закладки
        /// </summary>
        public Func<Pen> GetIwBorder;
        /// <summary>
        /// установить/заменить/обновить ручку для рамки закладки
        /// </summary>
        public Action<Pen> SetIwBorder;
        /// <summary>
        /// получить кисть для фона закладки
        /// </summary>
        public Func<Brush> GetIwBackground;
        /// <summary>
        /// установить/заменить/обновить кисть для фона закладки
        /// </summary>
        public Action<Brush> SetIwBackground;

        /// <summary>
        /// Метод получения отмасштабированного шрифта
        /// </summary>
        public Func<IAcFont> GetIwSmallValuesFont;
        /// <summary>
        /// Метод установки шрифта
        /// </summary>
        public Action<IAcFont> SetIwSmallValuesFont;
        /// <summary>
        /// Метод  получения заводской версии шрифта
        /// </summary>
        public Func<IAcFont> GetIwValuesFont;
        /// <summary>
        /// Метод установки шрифта
        /// </summary>
        public Action<IAcFont> SetIwValuesFont;
        public Func<IAcFont> GetIwNamesFont;
        public Action<IAcFont> SetIwNamesFont;
        #endregion
        #endregion

        #region Public delegates

        /// <summary>
        /// Предварительная обработка форматирования даты-времени
        /// </summary>
        public Func<DateTime, string, bool, string> CalcFormattedTime;

        /// <summary>
        /// Проверка надобности отрисовки вертикального Cursor
        /// </summary>
        public CheckoutForCancelDelegate<Point> PrepareToDrawInfoCursor;

        /// <summary>
        /// Обработчик события Mouse Move
        /// </summary>
        public Action<MouseEventArgs> ProcessMouseMove;
        /// <summary>
        /// Определить, на каких объектах есть указанная точка
        /// </summary>
        public Func<int, int, IElementOfChart> MouseOnTradingObject;
        /// <summary>
        /// Функция выполнения действия
        /// </summary>
        public Action<Action> DoInvoke;
        /// <summary>
        /// Обработка нажатия левой или правой границы графика
        /// </summary>
        public Action<HorizontalAlignment> OnTimeBoundClicked;

        /// <summary>
        /// Обработка нажатия клавиши на клавиатуре
        /// </summary>
        public DoKeyUpProcessing ProcessOnKeyUp;
        
        /// <summary>
        /// Высоты окон графиков
        /// </summary>
        public ChartEngines.Interfaces.PanelHeightHandler CalculateMaxLengthCaption;
        public ChartEngines.Interfaces.RectangleValueHandler GetTopPanelBounds;

        public Func<Cursor> PanelDraggingCursor;

        /// <summary>
        /// получить цвет по типу
        /// </summary>
        public ChartEngines.Interfaces.ColorByType GetColorByType;
        /// <summary>
        /// получить цвет по индексу
        /// </summary>
        public ChartEngines.Interfaces.ColorByIndex GetColorByIndex { get; set; }
        /// <summary>
        /// получить индекс цвета
        /// </summary>
        public ChartEngines.Interfaces.IndexOfColor GetIndexOfColor;
        /// <summary>
        /// редактировать параметры линии
        /// </summary>
        public ChartEngines.Interfaces.EditSettigs CallEditSettigs;
        #endregion

        #region InfoWindow
        /// <summary>
        /// обновлять ли положение информационного окошка
        /// </summary>
        public bool ShowInfoWindow { get; set; }

        /// <summary>
        /// передаваемый при выводе информационного окошка с подробностями объект
        /// </summary>
        public object AdditionalInfo { get; set; }
        #endregion

        private IContainer components = null;
    }
}
