/*
 * Holds the pens, brushes and settings of one chart data series, and draws its points on an
 * IGraphics canvas in the style chosen by Style. DrawPoint sends each point to a style-specific
 * routine. That routine typically registers prices with the value axis, turns them into pixels
 * with Axis.GetY, stores the point's Center, Area and Direction for hit testing and for the next
 * point's segment, then paints it, clipping to the panel once the axis bounds are corrected.
 * Colour setters rebuild dimmed copies, the linked up and down pens, and brushes, and they raise
 * change events, so colours are changed through the properties rather than the fields. ToString
 * and SetParametersFromString save and restore the properties marked SeriesProperty as
 * semicolon-separated name=value pairs, and the string-parameter constructor applies them before
 * it resolves its panel and axis.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Drawing.Drawing2D;

using ChartEngines.Interfaces;
using ChartEngines.Interfaces.Points;

using System.Globalization;
using System.Reflection;
using System.Linq;

using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using BuySellPoint = ChartEngines.Interfaces.BuySellPoint;

namespace ChartEngines
{
    /// <summary>
    /// A series is bound to one chart for its lifetime, since Chart is readonly, and at any moment
    /// to one panel and at most one axis. Most drawing and scaling members read Axis without a null
    /// check, so a series needs an axis before it is drawn or asked for limits. Both constructors
    /// assign one before they return.
    /// </summary>
    public class AcSeries : IAcSeries
    {
        /// <summary>
        /// The constructor that builds a child series stores the series passed to it here. The
        /// constructor that reads a parameter string sets it to null.
        /// </summary>
        public IAcSeries ParentSeries;
        
        //Размер группировки для Profile Visible Volume
        private int _mpvGroupSize;
        #region Поля для свойств
        private string _seriesName = "";

        #region Упр. цвет, перья
        //  Normal
        private Color _lineColor = Color.Black;
        /// <summary>
        /// Pen for Line style segments, flat candles, candle outlines and one-pixel MPV volume
        /// lines. SetLineColor and SetVirtualLineColorPen replace it with a new Pen, so code that
        /// kept the earlier instance does not see later changes. The LineColorPen setter stores the
        /// caller's instance instead.
        /// </summary>
        private Pen _lineColorPen { get; set; }
        /// <summary>
        /// Dimmed copy of the line pen, made with DimPen at TorlafenChart.DimRate and used wherever
        /// a drawing routine receives visible false. The LineColorPen and VirtualLineColorPen
        /// setters rebuild it from the current line pen.
        /// </summary>
        private Pen _lineColorPenInvisible;
        /// <summary>
        /// Line pen in the form saved to the parameter string (colour, width, style). It is built
        /// with new AcPen from whatever is assigned, and SetLineColor writes later colours into it
        /// so that ToString stays in step.
        /// </summary>
        private AcPen _virtualLineColorPen;
        /// <summary>
        /// Neutral pen. SetLineColor replaces it together with the line pen, and the
        /// NeutralLineColorPen setter replaces it on its own.
        /// </summary>
        private Pen _neutralLineColorPen;
        public SolidBrush NeutralLineBrush;
        /// <summary>
        /// Fill for Bar_Area histograms. Each SetLineColor call recreates it, with its width taken
        /// from Chart.SmallAreaWidth at that moment. The LineColorPen setter does not touch it.
        /// </summary>
        public LinearGradientBrush GradientBrush;
        /// <summary>
        /// Line colour at alpha 160, lighter than LineBrush at 230. MPV profiles paint every volume
        /// level with it except the level at PriceWithMaxVolume, which gets LineBrush.
        /// </summary>
        public SolidBrush LineBrushLight;
        // Positive
        private Color _upColor = Color.Black;
        /// <summary>
        /// Dimmed rising pen for candles drawn with visible false. SetUpColorPen recreates it after
        /// every colour change.
        /// </summary>
        private Pen upColorPenInvisible;
        /// <summary>
        /// Saved description of the rising pen. The setter stores a new AcPen made from the
        /// assigned pen, and SetUpColor writes later colour changes into it.
        /// </summary>
        private IAcPen _virtualUpColorPen;
        /// <summary>
        /// Read-only view of the rising pen. VirtualUpColorPen or SetUpColor creates the pen
        /// object, and later colour changes recolour it in place. A caller holding it therefore
        /// sees colour changes until VirtualUpColorPen creates a new one.
        /// </summary>
        public Pen UpColorPen
        {
            get { return upColorPen; }
        }
        private Pen upColorPen;
        /// <summary>
        /// Fill for rising candle bodies and for up bars in Bar_Step and Bar_Positive histograms.
        /// Colour changes recolour this same instance once it exists.
        /// </summary>
        private SolidBrush upBrush;
        private SolidBrush upBrushInvisible;
        // Negative
        private Color _downColor = Color.Black;
        private IAcPen _virtualDownColorPen;
        /// <summary>
        /// Falling pen. VirtualDownColorPen or SetDownColorPen creates it, and later DownColor
        /// changes recolour it in place.
        /// </summary>
        private Pen downColorPen;
        private Pen downColorPenInvisible;
        /// <summary>
        /// Fill for falling candle bodies and for down bars in Bar_Step and Bar_Positive
        /// histograms.
        /// </summary>
        private SolidBrush downBrush;
        private SolidBrush downBrushInvisible;
        #endregion
        /// <summary>
        /// Backing field for ZeroBased. Both constructors set it to true.
        /// </summary>
        private bool _ZeroBased;
        /// <summary>
        /// Price step used when no aggregate supplies one. MPV code divides by MpvGroupSize *
        /// StepPrice, so the default is a tiny non-zero value rather than zero.
        /// </summary>
        private double stepPrice = 1e-09;
        private SeriesStyle _Style;
        /// <summary>
        /// Selection flag used only when the series has no aggregate with a parent. For child
        /// series, GetIsSelected and SetIsSelected go to the aggregate and this field is not
        /// consulted.
        /// </summary>
        private bool isSelected;
        public Brush SelectedBrush;
        /// <summary>
        /// activeColorPen, activeBrush and outlineColorPen are scratch state shared by the drawing
        /// methods. DrawBodyOfOHLC, DrawPointForBars and DrawPointForHistogramm assign them before
        /// use, so their values between calls carry no meaning.
        /// </summary>
        private Pen activeColorPen;
        private Brush activeBrush;
        private Pen outlineColorPen;

        /// <summary>
        /// Процент объема, который должна занимать ценовая область, построенная на основе объема.
        /// </summary>
        readonly int priceArea = 70;

        /// <summary>
        /// Share of the bar width kept for the small OHLC body to the left of an MPV profile.
        /// Example: a 50 px bar gives (int)(0.16 * 50) = 8 px, and the volume bars begin 8 px right
        /// of the bar's left edge.
        /// </summary>
        readonly double SmallPartOfClasterCandle = 0.16;

        /// <summary>
        /// Buffer reused by DrawTriangle. For each arrow figure, its three points are overwritten
        /// before FillPolygon and DrawPolygon read them.
        /// </summary>
        readonly Point[] TrianglePoints = new Point[3];
        /// <summary>
        /// Path reused by DrawPathForTriangle, which calls Reset before it adds the next triangle.
        /// </summary>
        readonly GraphicsPath graphicsPath = new GraphicsPath();

        #endregion

        /// <summary>
        /// Identifies this series to the chart, its aggregate and its indicators, which use it to
        /// look up points, labels, and per-series pens and brushes.
        /// </summary>
        public int SeriesId { get; set; }

        /// <summary>
        /// Plain name, used by Caption and Label when no aggregate supplies them.
        /// </summary>
        public string SeriesName
        {
            get { return _seriesName; }
            set { _seriesName = value; }
        }


        public object Tag { get; set; }

        #region Поля, инициализируемые при создании серии
        /// <summary>
        /// Set once: the string-parameter constructor takes it as an argument, and the child
        /// constructor takes it from panel.Parent. It supplies the bar width, time-to-pixel
        /// conversion, palette colours, the idea image and hit-area registration.
        /// </summary>
        readonly IChartEngine Chart;
        #endregion

        #region Отображаемая панель
        public IAcPanel Panel
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Panel index kept before a panel is attached. The string-parameter constructor uses it,
        /// possibly loaded from the saved PanelIndex, to look the panel up in chart.ChartPanels.
        /// </summary>
        protected int panelIndex;

        /// <summary>
        /// Once a panel is attached, setting PanelIndex changes only the stored field. The getter
        /// keeps returning the attached panel's index, so the series does not move and the next
        /// ToString writes the panel's index.
        /// </summary>
        [SeriesProperty]
        public int PanelIndex
        {
            get
            {
                // Before a panel is attached, the stored index is used, as read from saved
                // parameters.
                if (Panel == null) 
                    return panelIndex;

                return Panel.PanelIndex;
            }
            set
            {
                panelIndex = value;
            }
        }

        #region Ось

        /// <summary>
        /// Backing field for Axis. Only SetAxis assigns it, which keeps the axis's list of series
        /// in step.
        /// </summary>
        IAcValueAxis _Axis;

        public IAcValueAxis Axis
        {
            get
            {
                return _Axis;
            }
            set
            {
                SetAxis(value);
            }
        }

        /// <summary>
        /// Assigning null detaches the series from its old axis and leaves it with none. Assigning
        /// an axis clears that axis's cached points and registers the series through AddSeries,
        /// even when it is already the current axis.
        /// </summary>
        private void SetAxis(IAcValueAxis value)
        {
            if (Axis != value)
            {
                // Leaves the old axis before switching, so a series belongs to at most one axis.
                if (Axis != null)
                {
                    Axis.RemoveSeries(this);
                }
                _Axis = value;
            }
            if (value != null)
            {
                // Cached points are cleared even when the axis is the same, forcing a rescale.
                value.ClearPoints("SetAxis");
                value.AddSeries(this); // Добавляем серии к оси          
            }
        }

        /// <summary>
        /// Saved as a SeriesProperty. While the saved string is applied in the first constructor no
        /// panel exists yet, so SetAxisIndex keeps the value in axisIndex, and the constructor
        /// resolves it with Panel.GetAxis afterwards.
        /// </summary>
        [SeriesProperty]
        public int AxisIndex
        {
            get
            {
                // Defaults to 1, the same axis the constructors use.
                if (_Axis == null) return 1;
                return _Axis.AxisIndex;
            }
            set
            {
                SetAxisIndex(value);
            }
        }

        /// <summary>
        /// Pending axis index used by the string-parameter constructor. It starts at 1, the value
        /// AxisIndex reports while no axis is set.
        /// </summary>
        int axisIndex = 1;

        /// <summary>
        /// Switches through SetAxis, so the old axis drops the series and the new axis registers
        /// it. Before a panel is attached, only the index is stored.
        /// </summary>
        private void SetAxisIndex(int value)
        {
            // Nothing changes when the current axis already has that index, so that axis keeps its
            // cached points, which SetAxis would otherwise clear.
            if (Axis != null && Axis.AxisIndex == value)
                return;
            if (Panel == null)
            {
                axisIndex = value;
                return;
            }
            // Panel.GetAxis supplies the axis object. The Axis setter then removes the series from
            // the old axis and registers it with the new one.
            Axis = Panel.GetAxis(value);
        }


        #endregion

        #region Агрегированная серия, которой принадлежит эта серия
        /// <summary>
        /// Aggregated series this one belongs to, or null. When it has a parent, selection, caption
        /// and label come from it. Whenever it is set, its price step and profile grouping replace
        /// the series' own values. The string-parameter constructor assigns it before the colours,
        /// and the child constructor after them.
        /// </summary>
        public IAcAggregatedSeries Aggregate { get; set; }
        #endregion

        [EditableProperty("Последнее знач.", "Последнее значение",null, 30, 100, 23)]
        [SeriesProperty]
        public bool ShowLastValue { get; set; }


        /// <summary>
        /// Saved as colour,width,style. Setting it stores a new AcPen made from the value. It then
        /// rebuilds the GDI line pen with the value's width, the dimmed copy and the line brushes,
        /// and copies the dash style and width onto the up and down pens.
        /// </summary>
        [EditableProperty("Линия", "Линия", null, 22, 200, 23)]
        [SeriesProperty]
        public IAcPen VirtualLineColorPen
        {
            get { return GetVirtualLineColorPen(); }
            set { SetVirtualLineColorPen(value); }
        }

        private IAcPen GetVirtualLineColorPen()
        {
            return _virtualLineColorPen;
        }

        public MpvDataPointEntity ProfileValue { get; set; }

        /// <summary>
        /// The change event fires before the update, so handlers see the old line colour and the
        /// new one.
        /// </summary>
        private void SetVirtualLineColorPen(IAcPen value)
        {
            // Handlers receive the old line colour, not the old pen, and run before any field
            // changes.
            if (OneOfColorsChanged != null)
            {
                OneOfColorsChanged(this, TorlafenColorsCategory.Line, _lineColor, value.PenColor);
            }
            // Keeps a copy, so later edits to the caller's pen do not affect this series.
            _virtualLineColorPen = new AcPen((IAcPen)value);
            // The LineColor setter here first replaces the line pen with a 1 px solid pen and
            // updates the stored pen's colour. The next line then rebuilds the pen with the
            // requested width, so these two steps must stay in this order.
            LineColor = value.PenColor;
            this._lineColorPen = new Pen(value.PenColor, value.Width);
            // Init is called on the pen that was passed in, not on the stored AcPen, and it
            // receives the new GDI pen. The dimmed pen below is taken after Init, so it starts
            // from the pen as Init left it.
            value.Init(_lineColorPen);
            // Dimmed copies are used when an element is drawn as not visible.
            _lineColorPenInvisible = _lineColorPen.DimPen(TorlafenChart.DimRate);
            if (LineBrush == null)
            {
                // Alpha 230 for fills and 160 for the lighter profile brush.
                LineBrush = new SolidBrush(Color.FromArgb(230, value.PenColor));
            }
            else
            {
                LineBrush.Color = Color.FromArgb(230, value.PenColor);
            }
            // The dimmed brush is a new object on each change, whereas LineBrush is recoloured in
            // place.
            LineBrushInvisible = LineBrush.DimBrush(TorlafenChart.DimRate) as SolidBrush;
            if (LineBrushLight == null)
            {
                LineBrushLight = new SolidBrush(Color.FromArgb(160, value.PenColor));
            }
            else
            {
                LineBrushLight.Color = Color.FromArgb(160, value.PenColor);
            }
            // Positive/negative indicators size their down pens from the line pen.
            if (Aggregate is IPositiveNegativeIndicator)
            {
                IPositiveNegativeIndicator pn = Aggregate as IPositiveNegativeIndicator;
                pn.UpdateNegativeAndDownWidth(_lineColorPen);

            }
            // Up and down pens follow the line pen's style and width, but not its colour.
            UpdateLinkedPens(_lineColorPen, PenLinks.Style | PenLinks.Width);
        }

        /// <summary>
        /// Stores the given pen and sets NeutralLineBrush to its colour at alpha 230. A null value
        /// throws when its Color is read, after the field has already been set to null.
        /// </summary>
        public Pen NeutralLineColorPen {
            get {
                return _neutralLineColorPen;
            }
            set {
                _neutralLineColorPen = value;
                if (NeutralLineBrush == null) {
                        NeutralLineBrush = new SolidBrush( Color.FromArgb(230,value.Color));
                    } else {
                        NeutralLineBrush.Color = Color.FromArgb(230,value.Color);
                    }
            }
        }

        /// <summary>
        /// Unlike VirtualLineColorPen, the setter stores the caller's own Pen object. It does not
        /// change LineColor, the saved virtual pen or the neutral pen. Later edits the caller makes
        /// to that Pen show up in this series.
        /// </summary>
        public Pen LineColorPen
        {
            get 
            {
                return _lineColorPen; 
            }

            set 
            { 
                _lineColorPen = value;
                _lineColorPenInvisible = this._lineColorPen.DimPen(TorlafenChart.DimRate);
                if (LineBrush == null)
                {
                    LineBrush = new SolidBrush(Color.FromArgb(230, value.Color));
                }
                else
                {
                    LineBrush.Color = Color.FromArgb(230, value.Color);
                }
                LineBrushInvisible = LineBrush.DimBrush(TorlafenChart.DimRate) as SolidBrush;
                if (LineBrushLight == null)
                {
                    LineBrushLight = new SolidBrush(Color.FromArgb(160, value.Color));
                }
                else
                {
                    LineBrushLight.Color = Color.FromArgb(160, value.Color);
                }
                UpdateLinkedPens(value, PenLinks.Style | PenLinks.Width);
            }
        }

        /// <summary>
        /// Callers in this class pass only Style and Width, so the up and down pens keep their own
        /// colours and take the line pen's dash style and width. UpdateLinkedPen skips pens that do
        /// not exist yet.
        /// </summary>
        protected void UpdateLinkedPens(Pen source, PenLinks links)
        {
            UpdateLinkedPen(downColorPen, source, links);
            UpdateLinkedPen(upColorPen, source, links);
        }

        /// <summary>
        /// Copies only the attributes selected in links. A null target or source is left unchanged,
        /// and errors are logged, not thrown.
        /// </summary>
        protected Pen UpdateLinkedPen(Pen target, Pen source, PenLinks links)
        {
            try
            {
                if ((target != null) && (source != null))
                {
                    if (links.HasFlag(PenLinks.Color))
                    {
                        target.Color = source.Color;
                    }
                    if (links.HasFlag(PenLinks.Style))
                    {
                        target.DashStyle = source.DashStyle;
                        // DashPattern is copied only for custom dashes. The other styles define
                        // their own pattern.
                        if (source.DashStyle == DashStyle.Custom)
                        {
                            target.DashPattern = source.DashPattern;
                        }
                    }
                    if (links.HasFlag(PenLinks.Width))
                    {
                        target.Width = source.Width;
                    }
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("UpdateLinkedPen", e, "error");
            }
            // Returns the same target it received, changed in place, or null when target was null.
            return target;
        }


        /// <summary>
        /// Line colour at alpha 230. It fills histogram bars, flat candle bodies, the MPV
        /// maximum-volume level and caption entries. Once it exists, colour setters recolour this
        /// same instance.
        /// </summary>
        public SolidBrush LineBrush { get; set; }

        /// <summary>
        /// Dimmed line brush, replaced by a new object at each line colour change.
        /// </summary>
        public SolidBrush LineBrushInvisible { get; set; }

        /// <summary>
        /// Property-grid entry that reads and writes LineColor. It has no SeriesProperty attribute,
        /// so ToString does not save it.
        /// </summary>
        [EditableProperty("Цвет", "Цвет", null, 22, 200, 23)]
        public Color AcLineColor
        {
            get { return LineColor; }
            set { LineColor = value; }
        }

        public Color LineColor
        {
            get { return _lineColor; }
            set { SetLineColor(value); }
        }

        /// <summary>
        /// Rebuilds the line and neutral pens, LineBrush, LineBrushInvisible, LineBrushLight, the
        /// neutral brush and the gradient brush from a plain colour, then raises
        /// OnLineColorChanged. It does not raise OneOfColorsChanged and does not restyle the up and
        /// down pens.
        /// </summary>
        private void SetLineColor(Color value)
        {
            // Keeps the virtual pen, which is saved to text, in step with the colour.
            if (_virtualLineColorPen != null)
                _virtualLineColorPen.PenColor = value;
            
            _lineColor = value;
            // The line pen is recreated, so width and dash style go back to 1 px solid.
            _lineColorPen = new Pen(value);
            _neutralLineColorPen = new Pen(value);
            if (LineBrush == null)
            {
                LineBrush = new SolidBrush(Color.FromArgb(230, value));
            }
            else
            {
                LineBrush.Color = Color.FromArgb(230, value);
            }
            LineBrushInvisible = LineBrush.DimBrush(TorlafenChart.DimRate) as SolidBrush;
            if (LineBrushLight == null)
            {
                LineBrushLight = new SolidBrush(Color.FromArgb(160, value));
            }
            else
            {
                LineBrushLight.Color = Color.FromArgb(160, value);
            }
            if (NeutralLineBrush == null)
            {
                NeutralLineBrush = new SolidBrush(Color.FromArgb(230, value));
            }
            else
            {
                NeutralLineBrush.Color = Color.FromArgb(230, value);
            }

            // A horizontal gradient from the line colour to white, used as the Bar_Area fill.
            GradientBrush = new LinearGradientBrush(new RectangleF(0, 0, Chart.SmallAreaWidth, 1), value, Color.White,
                LinearGradientMode.Horizontal);

            // Raised only after every resource has been rebuilt, so handlers can read the new pens
            // and brushes.
            if (OnLineColorChanged != null)
                OnLineColorChanged(this, value);
        }

        public event Action<IAcSeries, Color> OnLineColorChanged;

        /// <summary>
        /// Saved as colour,width,style. Setting it creates a new rising pen and then runs the
        /// UpColor setter.
        /// </summary>
        [SeriesProperty]
        public IAcPen VirtualUpColorPen
        {
            get { return _virtualUpColorPen; }
            set { SetVirtualUpColorPen(value); }
        }

        /// <summary>
        /// When a handler is attached, OneOfColorsChanged is raised twice: here for the pen, and
        /// again inside SetUpColor with the previous up colour.
        /// </summary>
        private void SetVirtualUpColorPen(IAcPen value)
        {
            if (OneOfColorsChanged != null)
            {
                // Reports the previous line colour, not the previous up colour, as the old value.
                OneOfColorsChanged(this, TorlafenColorsCategory.BullCandle, _lineColor, value.PenColor);
            }
            _virtualUpColorPen = new AcPen((IAcPen)value);
            Color newColor = (value).PenColor;
            this.upColorPen = new Pen(newColor, value.Width);
            value.Init(upColorPen);
            // The UpColor setter runs after the pen is created, so it recolours the new pen and
            // builds its dimmed copy and brush.
            UpColor = value.PenColor;
        }

        /// <summary>
        /// Creates the rising pen when needed and otherwise recolours the existing object, so
        /// anyone holding UpColorPen keeps a current pen.
        /// </summary>
        private void SetUpColorPen(Color value)
        {
            if (upColorPen == null)
            {
                upColorPen = new Pen(value);
            }
            else
            {
                upColorPen.Color = value;
            }
            // The dimmed pen is recreated after each colour change because it is a separate
            // object.
            upColorPenInvisible = upColorPen.DimPen(TorlafenChart.DimRate);

            // Style and width follow the current line pen, overriding the virtual pen's values.
            UpdateLinkedPen(upColorPen, _lineColorPen, PenLinks.Style | PenLinks.Width);
        }

        public SolidBrush UpBrush
        {
            get { return upBrush; }
            set { SetUpBrush(value); }
        }

        private void SetUpBrush(SolidBrush value)
        {
            upBrush = value;
        }

        /// <summary>
        /// Recolours the existing brush rather than creating one, so holders of UpBrush see the
        /// change. The dimmed copy is a new brush each time.
        /// </summary>
        private void SetUpBrush(Color value)
        {
            if (upBrush == null)
            {
                upBrush = new SolidBrush(value);
            }
            else
            {
                upBrush.Color = value;
            }

            upBrushInvisible = upBrush.DimBrush(TorlafenChart.DimRate) as SolidBrush;
        }

        /// <summary>
        /// Editable in the property grid but not a SeriesProperty. The rising colour is saved only
        /// through VirtualUpColorPen, which SetUpColor keeps in step.
        /// </summary>
        [EditableProperty("Бычья свеча", "Бычья свеча", null, 23, 100, 23)]
        public Color UpColor
        {
            get { return _upColor; }
            set { SetUpColor(value); }
        }

        private void SetUpColor(Color value)
        {

            if (OneOfColorsChanged != null)
            {
                OneOfColorsChanged(this, TorlafenColorsCategory.BullCandle, _upColor, value);
            }
            // Writes the colour into the saved pen so that ToString, which writes
            // VirtualUpColorPen, records it.
            if (_virtualUpColorPen != null)
                _virtualUpColorPen.PenColor = value;

            this._upColor = value;
            // SetUpColorPen below repeats this null check and colour update.
            if (upColorPen == null)
            {
                upColorPen = new Pen(value);
            }
            else
            {
                UpColorPen.Color = value;
            }
            // Builds the dimmed pen, restyles the pen from the line pen, then refreshes both
            // rising brushes.
            SetUpColorPen(value);
            SetUpBrush(value);
        }

        [SeriesProperty]
        public IAcPen VirtualDownColorPen
        {
            get { return _virtualDownColorPen; }
            set { SetVirtualDownColorPen(value); }
        }

        /// <summary>
        /// Mirrors SetVirtualUpColorPen. It stores a new AcPen made from the value, builds a new
        /// falling pen with the value's width, runs Init on it, then runs the DownColor setter,
        /// which raises OneOfColorsChanged a second time.
        /// </summary>
        private void SetVirtualDownColorPen(IAcPen value)
        {
            if (OneOfColorsChanged != null)
            {
                OneOfColorsChanged(this, TorlafenColorsCategory.BearCandle, _lineColor, value.PenColor);
            }
            _virtualDownColorPen = new AcPen((IAcPen)value);
            Color newColor = (value).PenColor;
            this.downColorPen = new Pen(newColor, value.Width);
            // This dimmed copy is taken before Init, then rebuilt in SetDownColorPen through
            // DownColor.
            this.downColorPenInvisible = this.downColorPen.DimPen(TorlafenChart.DimRate);
            value.Init(downColorPen);

            DownColor = value.PenColor;
        }

        public Pen DownColorPen
        {
            get { return downColorPen; }
        }

        /// <summary>
        /// Counterpart of SetUpColorPen for the falling pen: it creates or recolours the pen,
        /// rebuilds the dimmed pen, then takes width and style from the line pen.
        /// </summary>
        private void SetDownColorPen(Color value)
        {
            if (downColorPen == null)
            {
                downColorPen = new Pen(value);
            }
            else
            {
                downColorPen.Color = value;
            }
            downColorPenInvisible = downColorPen.DimPen(TorlafenChart.DimRate);
            
            UpdateLinkedPen(downColorPen, _lineColorPen, PenLinks.Style | PenLinks.Width);

        }

        public SolidBrush DownBrush
        {
            get { return downBrush; }
            set { SetDownBrush(value); }
        }

        private void SetDownBrush(SolidBrush value)
        {
            downBrush = value;
            // A null brush throws here. The up-brush setter does not touch its dimmed copy.
            downBrushInvisible = downBrush.DimBrush(TorlafenChart.DimRate) as SolidBrush;
        }

        /// <summary>
        /// Counterpart of SetUpBrush(Color): it recolours the brush in place and replaces the
        /// dimmed copy.
        /// </summary>
        private void SetDownBrush(Color value)
        {
            if (downBrush == null)
            {
                downBrush = new SolidBrush(value);
            }
            else
            {
                downBrush.Color = value;
            }
            downBrushInvisible = downBrush.DimBrush(TorlafenChart.DimRate) as SolidBrush;
        }


        /// <summary>
        /// Editable but not a SeriesProperty. The falling colour is saved through
        /// VirtualDownColorPen, which SetDownColor keeps in step.
        /// </summary>
        [EditableProperty("Медвежья свеча", "Медвежья свеча", null, 24, 100, 23)]
        public Color DownColor
        {
            get { return _downColor; }
            set { SetDownColor(value); }
        }

        /// <summary>
        /// Raises OneOfColorsChanged with the previous falling colour, updates the saved pen, then
        /// rebuilds the falling pen and brushes. SetDownColorPen creates the pen when it is
        /// missing.
        /// </summary>
        private void SetDownColor(Color value)
        {
            if (OneOfColorsChanged != null)
            {
                OneOfColorsChanged(this, TorlafenColorsCategory.BearCandle, _downColor, value);
            }
            if (_virtualDownColorPen != null)
                _virtualDownColorPen.PenColor = value;
            
            this._downColor = value;
            SetDownColorPen(value);
            SetDownBrush(value);
        }


        /// <summary>
        /// When true, histograms grow from the zero line and zero is added to the axis range.
        /// Otherwise they grow from the bottom of the visible range. Both constructors set it to
        /// true, and it is not a SeriesProperty, so it is not saved.
        /// </summary>
        public bool ZeroBased
        {
            get { return _ZeroBased; }
            set { SetZeroBased(value); }
        }

        private void SetZeroBased(bool value)
        {
            _ZeroBased = value;
        }

        /// <summary>
        /// Drawing-order value of this series: its index in the panel's ZBuffer, mapped through
        /// Axis.RecalZBuffer. A missing axis or panel raises an exception and so yields -100.
        /// </summary>
        public int ZBuffer
        {
            get
            {
                int val = -1;
                try
                {
                    // Returns -1 when the series is not in the panel's Z-order, and -100 on any
                    // error.
                    int index = Axis.Panel.ZBuffer.IndexOfValue(this);
                    if (index >= 0)
                        val = Axis.RecalZBuffer(index);
                }
                catch (Exception e)
                {
                    LogFileManager.AddError("ZBuffer", e, "error");
                    val = -100;
                }
                return val;
            }
        }

        public bool Visible
        {
            get;
            set;
        }

        /// <summary>
        /// Decides which value layout ExctractValues and CheckLimits4Axis expect. Any holds a boxed
        /// double or long, News a DataPoint or IArrowPoint, Instrument an OhlcvDataPointEntity, FI
        /// a FiDataPoint, and Bars an MpvDataPointEntity.
        /// </summary>
        public PointTypes PointType
        {
            get;
            set;
        }

        /// <summary>
        /// Selects the routine DrawPoint calls and the fields CheckLimits4Axis reports. Changing it
        /// neither clears points nor redraws. A saved value is parsed back case-insensitively.
        /// </summary>
        [EditableProperty("Отображение", "Отображение", null, 25, 100, 23)]
        [SeriesProperty]
        public SeriesStyle Style
        {
            get { return _Style; }
            set { SetStyle(value); }
        }

        private void SetStyle(SeriesStyle value)
        {
            _Style = value;
        }

        #region Selection
        // Новый член для организации выбранных (например мышью) серий (ранее было в TorlafenChart)
        public bool IsSelected
        {
            get { return GetIsSelected(); }
            set { SetIsSelected(value); }
        }

        private bool GetIsSelected()
        {
            bool res = isSelected;
            // Child series of an aggregate share its selection state.
            if (Aggregate != null && Aggregate.GetParent() != null)
            {
                res = Aggregate.GetSelected();
            }
            return res;
        }

        /// <summary>
        /// For a child of an aggregate, writes go to the aggregate and the local flag is left as it
        /// was.
        /// </summary>
        private void SetIsSelected(bool Value)
        {
            if (Aggregate != null && Aggregate.GetParent() != null)
            {
                Aggregate.SetSelected(Value);
            }
            else
            {

                isSelected = Value;
            }
        }

        /// <summary>
        /// Both constructors create it from the line colour. SelectedColor changes its colour in
        /// place.
        /// </summary>
        public Pen SelectedPen { get; set; }

        /// <summary>
        /// Frames area with SelectedPen only when the series is selected and the caller passes
        /// selected as true.
        /// </summary>
        public void DrawSelection(IGraphics canvas, bool selected,
            Rectangle area)
        {
            if (IsSelected && selected)
            {
                canvas.DrawRectangle(SelectedPen, area);
            }
        }

        [SeriesProperty]
        public Color SelectedColor
        {
            // Throws while SelectedPen is null, before construction finishes.
            get { return SelectedPen.Color; }
            set { SetSelectedColor(value); }
        }

        /// <summary>
        /// Does nothing while SelectedPen is null.
        /// </summary>
        private void SetSelectedColor(Color Value)
        {
            if (SelectedPen != null)
            {
                SelectedPen.Color = Value;
            }
        }
        #endregion

        public string Caption
        {
            get { return GetCaption(); }
        }

        /// <summary>
        /// News series and child series of an aggregate take the aggregate's caption. Every other
        /// series uses SeriesName.
        /// </summary>
        private string GetCaption()
        {
            if (Aggregate != null)
            {
                // Child and news series take their caption from the aggregate.
                if ((Aggregate.GetParent() != null) || (Aggregate.GetPointType() == PointTypes.News))
                {
                    return Aggregate.GetCaption(true, false);
                }
            }

            return SeriesName;
        }

        public string Label
        {
            get { return GetLabel(); }
        }

        /// <summary>
        /// Child series get a per-series label from the aggregate by SeriesId. Unlike in
        /// GetCaption, News series without a parent use their own name here.
        /// </summary>
        string GetLabel()
        {
            if (Aggregate != null && Aggregate.GetParent() != null)
            {
                return Aggregate.GetLabel(SeriesId);
            }
            return SeriesName;
        }



        public bool ShowInDataWindow { get; set; }

        /// <summary>
        /// Pасширенный MPV: размер бара.
        /// </summary>
        public long MaxVolume4MPV { get; set; }
        public double PriceWithMaxVolume { get; set; }
        /// <summary>
        /// Cached pixel height of one profile level. DrawPointForMpv computes it only while it is
        /// 0, so setting it back to 0 forces a new calculation at the next profile drawn.
        /// </summary>
        public int MpvBarWidth { get; set; }

        /// <summary>
        /// Number of price steps in one profile level. The backing field starts at 0, both
        /// constructors set 10, and a saved positive value replaces that.
        /// </summary>
        [EditableProperty("Группировка", "Группировка", null, 26, 60, 23, true)]
        [SeriesProperty]
        public int MpvGroupSize
        {
            get { return GetMpvGroupSize(); }
            set { SetMpvGroupSize(value); }
        }

        private int GetMpvGroupSize()
        {
            return _mpvGroupSize;
        }

        private void SetMpvGroupSize(int value)
        {
            // Non-positive group sizes are ignored and the previous size is kept.
            _mpvGroupSize = (value > 0) ? value : _mpvGroupSize;
        }


        /// <summary>
        /// ToString reads this getter, so with an aggregate the saved value is the aggregate's
        /// step. Loading it stores that value and derives Decimals from it.
        /// </summary>
        [SeriesProperty]
        public double StepPrice
        {
            // An aggregate's price step overrides the stored one. Decimals still follow only the
            // stored step.
            get { return (Aggregate != null) ? Aggregate.GetPriceStep() : stepPrice; }
            set { SetStepPrice(value); }
        }

        private void SetStepPrice(double value)
        {
            stepPrice = value;
            // Decimals come from the step, so setting StepPrice also updates the axis precision.
            Decimals = TorlafenChart.GetDecimals(value);
        }

        int decimals;

        /// <summary>
        /// Number of decimals for the axis labels and for rounding MPV price keys. While no axis is
        /// set the value is only stored.
        /// </summary>
        [SeriesProperty]
        public int Decimals
        {
            get { return decimals; }
            set
            {
                decimals = value;
                if (Axis != null)
                    Axis.DecimalsCount = value;
            }
        }

        /// <summary>
        /// Converts a value's time and value to screen pixels: the time goes through
        /// Chart.TimeToScreen, and the value goes through Axis.GetY as given, without Factor.
        /// </summary>
        public bool GetScreenPoint(IAcValue value, ref Point point)
        {
            bool res = false;
            int x = 0;
            // Returns false and leaves point unchanged when the time is off screen.
            if (Chart.TimeToScreen(value.TimeInSeconds, ref x))
            {
                point.X = x;
                point.Y = Axis.GetY(value.ValueAsDouble);
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Asks the chart for this series' drawn point at the given time. The chart does the lookup
        /// by SeriesId.
        /// </summary>
        public IAcValue GetPointByTime(long time)
        {
            return Chart.GetDrawOnePoint4Series(this.SeriesId, time);
        }



        /// <summary>
        /// Builds a top-level series from a saved parameter string. The order is fixed: default
        /// colours and pens, then saved parameters, then the panel lookup by panelIndex, then the
        /// axis by axisIndex. Defaults set later would overwrite saved values, and the panel lookup
        /// needs the saved index.
        /// </summary>
        public AcSeries(IChartEngine chart, int id, string name, string parameters, IAcAggregatedSeries aggregate)
        {
            Chart = chart;

            ParentSeries = null;
            SeriesId = id;
            SeriesName = name;
            PointType = PointTypes.Instrument;
            ShowInDataWindow = true;
            Style = SeriesStyle.Bar_Candle;
            // Cleared before Aggregate is assigned, so the write lands on the local flag and not
            // on an aggregate's shared selection.
            IsSelected = false;
            Aggregate = aggregate;
            ShowLastValue = false;

            // Set before the parameters so that a saved positive MpvGroupSize replaces it.
            MpvGroupSize = 10;

            // Setting LineColor first creates the line brushes that the pen setter then only
            // updates.
            LineColor = Chart.ExtGetColor(0);
            // The virtual pen is still null at this point, so a 1 px solid pen in the current
            // colour is always created here. Its OneOfColorsChanged event fires before any handler
            // can be attached.
            if (VirtualLineColorPen == null) VirtualLineColorPen = new AcPen(LineColor, 1, ExtLineStyles.Solid);

            // Palette colour 0 is the default for the line, rising and falling colours alike.
            // Saved colours override it below.
            UpColor = Chart.ExtGetColor(0);
            if (VirtualUpColorPen == null) VirtualUpColorPen = new AcPen(UpColor, 1, ExtLineStyles.Solid);

            DownColor = Chart.ExtGetColor(0);
            if (VirtualDownColorPen == null) VirtualDownColorPen = new AcPen(DownColor, 1, ExtLineStyles.Solid);
            // Saved settings are applied after the default colours, so they override them.
            // panelIndex, used next, can come from the saved string.
            SetParametersFromString(parameters);

            IAcPanel foundPanel;
            // The panel must already exist, or construction fails.
            if (!chart.ChartPanels.TryGetValue(panelIndex, out foundPanel))
            {
                throw new IndexOutOfRangeException("There is no Panel with ID = " + panelIndex.ToString());
            }
            Panel = foundPanel;

            ZeroBased = true;
            // SetAxis already calls AddSeries, so the series is added twice here. Whether the axis
            // removes duplicates cannot be seen from this code.
            Axis = Panel.GetAxis(axisIndex);
            Axis.AddSeries(this);
            // Decimals may have been loaded while no axis existed, so it is pushed to the axis
            // now.
            Axis.DecimalsCount = Decimals;
            // The selection visuals start in the final line colour, including one loaded from the
            // string.
            SelectedBrush = new SolidBrush(LineColor);
            SelectedPen = new Pen(LineColor);
            Visible = true;
        }

        /// <summary>
        /// Builds a child series with an explicit panel, axis, style and point type, and one colour
        /// for the line, rising and falling pens. No parameter string is read, so no saved settings
        /// are restored.
        /// </summary>
        public AcSeries(IAcSeries parentSeries, int id, string name, SeriesStyle style, PointTypes type, IAcPanel panel, IAcValueAxis axis, IAcAggregatedSeries aggregate, Color color)
        {
            // Child series take their chart from the panel and inherit the panel index.
            Chart = panel.Parent;

            ParentSeries = parentSeries;
            SeriesId = id;
            SeriesName = name;
            Panel = panel;
            panelIndex = Panel.PanelIndex;
            // The axis has to be set before the colours, because the Decimals setter writes to
            // Axis.
            Axis = axis;
            PointType = type;
            ShowInDataWindow = true;
            // Aggregate is still null here, so the colour setters skip the positive/negative
            // indicator update in SetVirtualLineColorPen.
            LineColor = color;
            if (VirtualLineColorPen == null)
                VirtualLineColorPen = new AcPen(LineColor, 1, ExtLineStyles.Solid);

            UpColor = color;
            if (VirtualUpColorPen == null)
                VirtualUpColorPen = new AcPen(UpColor, 1, ExtLineStyles.Solid);

            DownColor = color;
            if (VirtualDownColorPen == null)
                VirtualDownColorPen = new AcPen(DownColor, 1, ExtLineStyles.Solid);

            MpvGroupSize = 10;
            Style = style;
            // As in the other constructor, this runs before Aggregate is set, so only the local
            // flag is cleared.
            IsSelected = false;
            // From here on, selection, caption, label and price step may come from the aggregate.
            Aggregate = aggregate;

            SelectedBrush = new SolidBrush(LineColor);
            SelectedPen = new Pen(LineColor);
            ZeroBased = true;
            // Only instrument series show their last value by default.
            ShowLastValue = (type == PointTypes.Instrument);

            Axis.AddSeries(this);
            Visible = true;
        }



        /// <summary>
        /// Draws one FI point as two lines: the bid in the falling colour and the ask in the rising
        /// colour, each joining the previous point's matching position. Points is cleared and
        /// refilled, so afterwards value holds exactly two points.
        /// </summary>
        private void DrawFiPoint(IGraphics canvas, int x, IAcValue value, double bid, double ask, bool first, bool selected)
        {
            value.Points.Clear();

            // The bid is drawn with the down pen and the ask with the up pen. Points[0] and
            // Points[1] must keep that order for the next segment.
            Axis.AddPoint(bid, true, value.Series, value.Factor);
            // AddPoint gets the raw value and the factor separately, while GetY needs the scaled
            // value.
            int y = Axis.GetY((bid) * value.Factor);
            value.Points.Add(new Point(x, y));

            Axis.AddPoint(ask, true, value.Series, value.Factor);
            y = Axis.GetY((ask) * value.Factor);
            value.Points.Add(new Point(x, y));





            // The first visible point has no segment to the left, so it only records its two Y
            // positions for the next point.
            if (value.Previous != null && !first)
            {
                // y holds the ask pixel at this point, so the hit area centres on the ask.
                value.Area = CreatetPointRectangle(x, y);

                canvas.DrawLine(DownColorPen, value.Previous.Points[0], value.Points[0]);
                canvas.DrawLine(UpColorPen, value.Previous.Points[1], value.Points[1]);
                // When selected, small squares mark both the bid end and the ask end.
                if (IsSelected & selected)
                {
                    canvas.DrawRectangle(SelectedPen, value.Points[0].X - 1, value.Points[0].Y - 1, 3, 3);
                    canvas.DrawRectangle(SelectedPen, value.Points[1].X - 1, value.Points[1].Y - 1, 3, 3);
                }
            }
        }

        /// <summary>
        /// Example: with LocationLapse 3 and point (100, 50), the rectangle starts at (98, 48) and
        /// is 4 by 4 pixels.
        /// </summary>
        private static Rectangle CreatetPointRectangle(int x, int y)
        {
            // A hit area of LocationLapse+1 pixels wide, centred on the point.
            return new Rectangle(x - (TorlafenChart.LocationLapse-1), y - (TorlafenChart.LocationLapse-1), TorlafenChart.LocationLapse + 1, TorlafenChart.LocationLapse + 1);
        }


        #region AccureLinePen

        /// <summary>
        /// Returns the pen for one line segment. An explicit pen is returned unchanged. Otherwise
        /// the line pen or its dimmed copy is used, and an IPositiveNegativeIndicator aggregate can
        /// replace it with its down pen for a falling change or its negative pen for a value below
        /// zero.
        /// </summary>
        public Pen AccureLinePen(IAcValue value, Pen pen, bool visible)
        {
            Pen pen2use = pen;
            if (pen2use == null)
            {
                pen2use = visible ? _lineColorPen : _lineColorPenInvisible;
                if (value.Series.Aggregate is IPositiveNegativeIndicator)
                {
                    IPositiveNegativeIndicator pn = value.Series.Aggregate as IPositiveNegativeIndicator;
                    Pen tmpPen = null;
                    // Aggregate here is this series' own aggregate, not value.Series.Aggregate,
                    // which the type test uses.
                    int Sign = Aggregate.GetSignOfChange(value);
                    // When falling-colour is on, the negative colour is ignored even for negative
                    // values.
                    if (pn.DownColor.Checked)
                    {
                        if (Sign < 0)
                        {
                            tmpPen = pn.GetDownPen(SeriesId, visible);
                        }
                    }
                    else if (pn.NegativeColor.Checked && value.Sign < 0)
                    {
                        tmpPen = pn.GetNegativePen(SeriesId, visible);
                    }

                    // A null pen from the indicator keeps the line pen.
                    if (tmpPen != null)
                    {
                        pen2use = tmpPen;
                    }
                }
            }
            return pen2use;
        }
        #endregion

        /// <summary>
        /// Draws the segment from value.Previous.Center to value.Center and returns the previous
        /// centre, which DrawPartOfArea uses as a corner of its fill. Point.Empty means
        /// LinePartIsCorrect rejected the pair and nothing was drawn. The x and y arguments only
        /// place the hit area.
        /// </summary>
        public Point DrawPartOfLine(IGraphics canvas, IAcValue value, int x, int y, bool selected, bool visible, Pen pen2use = null)
        {
            if (!LinePartIsCorrect(value))
                return Point.Empty;
            value.Area = CreatetPointRectangle(x, y);
            Point retVal;
            Pen pen = AccureLinePen(value, pen2use, visible);
            // After the axis bounds are corrected, the line is clipped to the panel so it cannot
            // spill into other panels.
            if (Axis.BoundsCorrected)
            {
                Region old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
                canvas.DrawLine(pen, value.Previous.Center, value.Center);
                retVal = value.Previous.Center;
                if (IsSelected & selected) canvas.DrawRectangle(SelectedPen, value.Area);
                canvas.Clip = old;
            }
            else
            {
                canvas.DrawLine(pen, value.Previous.Center, value.Center);
                retVal = value.Previous.Center;
                if (IsSelected & selected) canvas.DrawRectangle(SelectedPen, value.Area);
            }


            return retVal;
        }

        /// <summary>
        /// Example: a previous centre (120, 40) with a current centre (110, 50) fails because X
        /// decreases. A previous centre at (-5, 40) fails because X is negative.
        /// </summary>
        private static bool LinePartIsCorrect(IAcValue value)
        {
            if (value == null || value.Previous == null)
                return false;
            // Segments are drawn only when both ends have non-negative coordinates and time runs
            // left to right.
            return ((value.Previous.Center.X >= 0) && (value.Previous.Center.Y >= 0)
                    && (value.Previous.Center.X <= value.Center.X) && (value.Center.X >= 0) && (value.Center.Y >= 0));
        }

        /// <summary>
        /// Draws one OHLC field, chosen by style, as a line through the points' Centers. Returns
        /// value when a segment was drawn. The first visible point only stores its Center for the
        /// next one. Non-OHLC values and styles other than the four single-field Bar_ styles return
        /// null.
        /// </summary>
        public IAcValue DrawOneOfOHLC(IGraphics canvas, int x, IAcValue value, SeriesStyle style, bool first, bool selected, bool visible)
        {
            double val1 = double.NaN;
            double prev1 = double.NaN;
            OhlcvDataPointEntity ohlc = value.Value as OhlcvDataPointEntity;
            IAcValue res = null;
            if (ohlc != null)
            {
                switch (style)
                {
                    case SeriesStyle.Bar_Open:
                        // The previous value is cast directly, so a previous point that is not
                        // OHLC throws, and DrawPoint logs it.
                        if (value.Previous != null && !first)
                            prev1 = ((OhlcvDataPointEntity)value.Previous.Value).Open;
                        val1 = ohlc.Open;
                        break;
                    case SeriesStyle.Bar_High:
                        if (value.Previous != null && !first)
                            prev1 = ((OhlcvDataPointEntity)value.Previous.Value).High;
                        val1 = ohlc.High;
                        break;
                    case SeriesStyle.Bar_Low:
                        if (value.Previous != null && !first)
                            prev1 = ((OhlcvDataPointEntity)value.Previous.Value).Low;
                        val1 = ohlc.Low;
                        break;
                    case SeriesStyle.Bar_Close:
                        if (value.Previous != null && !first)
                            prev1 = ((OhlcvDataPointEntity)value.Previous.Value).Close;
                        val1 = ohlc.Close;
                        break;
                }
                // Any other style leaves val1 as NaN, and nothing is drawn or registered.
                if (!double.IsNaN(val1))
                {
                    // Direction is left untouched on the first visible point, where prev1 stays
                    // NaN. Example: a close of 10.5 after 10.2 gives 1.
                    if (!double.IsNaN(prev1))
                        value.Direction = Math.Sign(val1 - prev1);
                    Axis.AddPoint(val1, true, value.Series, value.Factor);

                    int y = Axis.GetY(val1 * value.Factor);
                    value.Center = new Point(x, y);
                    if (value.Previous != null && !first)
                    {
                        DrawPartOfLine(canvas, value, x, y, selected, visible);
                        res = value;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Draws a marker of the given figure at the value's Y, clipped to the panel area. Nothing
        /// is drawn when visible is false. A non-null brush fills the figure before the pen
        /// outlines it.
        /// </summary>
        public void DrawFigure(IGraphics canvas, ExtPointFigure figure, IAcValue value, int x, bool first,
            bool selected, bool visible, Pen pen, Brush brush, params object[] parameters)
        {
            int y = Axis.GetY((value.ValueAsDouble));
            // Pixel limits of the visible range. ymin lies below ymax on screen, so its Y value is
            // larger.
            int ymax = Axis.GetY(Axis.FMax * value.Factor);
            int ymin = Axis.GetY(Axis.FMin * value.Factor);

            if (visible)
            {
                Region old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
                switch (figure)
                {
                    case ExtPointFigure.Rectangle:
                        {
                            // Square with sides of BarWidth, centred on the point. Example:
                            // BarWidth 9 at (100, 50) starts at left 96 and covers x 96 to 104.
                            int w = Chart.BarWidth;
                            int h = Chart.BarWidth;
                            if (brush!=null)  canvas.FillRectangle(brush, x - h / 2, y - w / 2, h, w);
                            canvas.DrawRectangle(pen, x - h / 2, y - w / 2, h, w);
                            break;
                        }
                    case ExtPointFigure.Histogramma:
                        {
                            int v = Axis.GetY(0);
                            int w = Chart.BarWidth;

                            // Не будем ничего рисовать, если два нуля за пределами панели. 
                            // Иначе у нас защиты от вылетов панель светофора при включении чужого инструмента не будет
                            if (Math.Max(y, v) <= ymin & Math.Min(y, v) >= ymax)
                            {
                                // Both ends of the bar lie inside the visible pixel range here. A
                                // bar that crosses either edge is skipped whole rather than cut.
                                if (brush!=null) canvas.FillRectangle(brush, x - w / 2, Math.Min(y, v), w, Math.Abs(y - v));
                                canvas.DrawRectangle(pen, x - w / 2, Math.Min(y, v), w, Math.Abs(y - v));
                            }
                            break;
                        }
                    case ExtPointFigure.Circle:
                        {
                            // The radius is half the bar width, at least 1. Example: BarWidth 9
                            // gives radius 4 and an 8 by 8 ellipse.
                            int w = (int)(Math.Max(Chart.BarWidth / 2, 1));
                            Rectangle elrect = new Rectangle(x - w, y - w, w * 2, w * 2);
                            if (brush != null) canvas.FillEllipse(brush, elrect);
                            canvas.DrawEllipse(pen, elrect);
                            break;
                        }
                    case ExtPointFigure.Arrow_Down:
                    case ExtPointFigure.Arrow_Up:
                    case ExtPointFigure.Arrow_Left:
                    case ExtPointFigure.Arrow_Right:
                        {
                            // Arrows take half the bar width as their size, at least 1 px.
                            DrawTriangle(canvas, figure, pen, brush, x, y, (int)(Math.Max(Chart.BarWidth / 2, 1)));
                            break;
                        }
                }
                canvas.Clip = old;
            }
        }



        void DrawTriangle(IGraphics canvas, ExtPointFigure figure, Pen pen, Brush brush, int x, int y, int r)
        {
            // The cast applies before the multiply, so this is 1 * r, not r√3. It makes sqrt3 - r
            // zero, so each triangle is 2r wide and r high.
            int sqrt3 = (int)Math.Sqrt(3) * r;
            switch (figure)
            {
                case ExtPointFigure.Arrow_Up:
                    // Example for Arrow_Up with r 4 at (100, 50): base corners (96, 46) and (104,
                    // 46), apex (100, 50).
                    TrianglePoints[0].X = x - r;
                    // Arrow_Up puts its apex at y, pointing downward on screen, with the base r
                    // pixels above it.
                    TrianglePoints[0].Y = y - (sqrt3 - r) - r;
                    TrianglePoints[1].X = x + r;
                    TrianglePoints[1].Y = y - (sqrt3 - r) - r;
                    TrianglePoints[2].X = x;
                    TrianglePoints[2].Y = y + r - r;
                    break;
                // Arrow_Down puts its base r pixels below the apex, so it points upward on screen.
                case ExtPointFigure.Arrow_Down:
                    TrianglePoints[0].X = x - r;
                    TrianglePoints[0].Y = y + (sqrt3 - r) + r;
                    TrianglePoints[1].X = x + r;
                    TrianglePoints[1].Y = y + (sqrt3 - r) + r;
                    TrianglePoints[2].X = x;
                    TrianglePoints[2].Y = y - r + r;
                    break;
                // Arrow_Left has its apex at x and its base r pixels to the right. Arrow_Right
                // mirrors it with the base to the left.
                case ExtPointFigure.Arrow_Left:
                    TrianglePoints[0].X = x - r + r;
                    TrianglePoints[0].Y = y;
                    TrianglePoints[1].X = x + (sqrt3 - r) + r;
                    TrianglePoints[1].Y = y - r;
                    TrianglePoints[2].X = x + (sqrt3 - r) + r;
                    TrianglePoints[2].Y = y + r;
                    break;
                case ExtPointFigure.Arrow_Right:
                    TrianglePoints[0].X = x + r - r;
                    TrianglePoints[0].Y = y;
                    TrianglePoints[1].X = x - (sqrt3 - r) - r;
                    TrianglePoints[1].Y = y + r;
                    TrianglePoints[2].X = x - (sqrt3 - r) - r;
                    TrianglePoints[2].Y = y - r;
                    break;
            }

            if (brush!=null) canvas.FillPolygon(brush, TrianglePoints);
            canvas.DrawPolygon(pen, TrianglePoints);
        }

        /// <summary>
        /// Отрисовка свечи.
        /// </summary>
        /// <param name="canvas">Графика</param>
        /// <param name="x">Координата Х</param>
        /// <param name="open">Цена открытия свечи</param>
        /// <param name="close">Цена закрытия свечи</param>
        /// <param name="yOpen">Координата Y для цены открытия</param>
        /// <param name="yClose">Координата Y для цены закрытия</param>
        /// <param name="yHigh">Координата Y для цены High</param>
        /// <param name="yLow">Координата Y для цены Low</param>
        /// <param name="barWidth">Ширина свечи</param>
        /// <param name="wick">Полная отрисовка (false - без теней)</param>
        /// <param name="visible">Элемент видим в параметрах заказов</param>
        /// <param name="outline">Нужен ли контур. Используется только для КСО.</param>
        public void DrawBodyOfOHLC(IGraphics canvas, int x, double open, double close, int yOpen, int yClose, int yHigh, int yLow,
            int barWidth, bool wick, bool visible, bool outline)
        {
            const int contourW = 3; // Минимальная ширина свечи, при которой требуется контур
            int left;

            // Outlines below 3 px width would cover the whole body, so they are dropped.
            if (outline && barWidth < contourW)
            {
                outline = false;
            }

            // Example: x 100 and barWidth 9 give left 96, and the body covers 96 to 104 with x as
            // the middle pixel. With barWidth 8, left is also 96 and x lies right of centre, which
            // is why even widths get a second wick at x - 1.
            left = x - barWidth / 2;

            // The pen and brush depend only on the open/close direction. Equal prices use the
            // neutral line colours.
            if (open > close)
            {
                activeBrush = visible ? DownBrush : downBrushInvisible;
                activeColorPen = visible ? DownColorPen : downColorPenInvisible;
            }
            else
                if (open < close)
                {
                    activeBrush = visible ? UpBrush : upBrushInvisible;
                    activeColorPen = visible ? UpColorPen : upColorPenInvisible;
                }
                else
                {
                    activeBrush = visible ? LineBrush : LineBrushInvisible;
                    activeColorPen = visible ? _lineColorPen : _lineColorPenInvisible;
                }
            // The outline pen is the line pen for every direction, so outlined candles share one
            // border colour.
            outlineColorPen = visible ? _lineColorPen : _lineColorPenInvisible;
            // A flat candle (open equals close on screen) becomes a horizontal line, with at least
            // a 1 px span.
            if (yClose == yOpen)
            {
                // Example: left 96 and barWidth 9 draw from 96 to 104. A barWidth of 1 still draws
                // from left to left + 1.
                canvas.DrawLine(outline ? outlineColorPen : activeColorPen, left, yClose,
                    left + (barWidth > 1 ? barWidth - 1 : 1), yClose);

                if (wick)
                {
                    canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x, yLow, x, yHigh);

                    // An even-width body has no single centre pixel, so the wick is drawn twice,
                    // at x and x-1.
                    if (barWidth % 2 == 0)
                    {
                        canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x - 1, yLow, x - 1, yHigh);
                    }
                }
            }
            else
            {
                if (wick)
                {
                    // Wicks stop one pixel short of the body so they do not overdraw it.
                    if (Math.Min(yLow, yHigh) != Math.Min(yOpen, yClose))
                    {
                        canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x, Math.Min(yLow, yHigh),
                            x, Math.Min(yOpen, yClose) - 1);
                    }

                    if (Math.Max(yLow, yHigh) != Math.Max(yOpen, yClose))
                    {
                        canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x, Math.Max(yLow, yHigh),
                            x, Math.Max(yOpen, yClose) + 1);
                    }

                    if (barWidth % 2 == 0)
                    {
                        if (Math.Min(yLow, yHigh) != Math.Min(yOpen, yClose))
                        {
                            canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x - 1, Math.Min(yLow, yHigh),
                                x - 1, Math.Min(yOpen, yClose) - 1);
                        }

                        if (Math.Max(yLow, yHigh) != Math.Max(yOpen, yClose))
                        {
                            canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x - 1, Math.Max(yLow, yHigh),
                                x - 1, Math.Max(yOpen, yClose) + 1);
                        }
                    }
                }

                // When up and down colours match, rising candles are drawn hollow so direction
                // stays visible.
                if (UpColor == DownColor && (open < close))
                {
                    if (barWidth > 1)
                    {
                        // The width and height lose one pixel because DrawRectangle covers one
                        // pixel more than FillRectangle.
                        canvas.DrawRectangle(outline ? outlineColorPen : activeColorPen,
                            new Rectangle(x - barWidth / 2, Math.Min(yClose, yOpen), barWidth - 1, Math.Abs(yClose - yOpen) + 1));
                    }
                    else
                    {
                        canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x, yClose, x, yOpen);
                    }
                }
                else
                {
                    if (barWidth > 1)
                    {
                        // Example: yOpen 40 and yClose 50 fill 11 rows starting at row 40, so the
                        // pixels for both prices are covered.
                        canvas.FillRectangle(activeBrush, new Rectangle(x - barWidth / 2, Math.Min(yClose, yOpen), barWidth,
                            Math.Abs(yClose - yOpen) + 1));

                        if (outline)
                        {
                            canvas.DrawRectangle(outlineColorPen,
                                new Rectangle(x - barWidth / 2, Math.Min(yClose, yOpen), barWidth - 1, Math.Abs(yClose - yOpen) + 1));
                        }
                    }
                    else
                    {
                        // A one-pixel body is drawn as a vertical line between open and close.
                        canvas.DrawLine(outline ? outlineColorPen : activeColorPen, x, yClose, x, yOpen);
                    }
                }
            }
        }

        /// <summary>
        /// Scales the candle's four prices by factor, converts them to pixels with Axis.GetY, and
        /// passes both the scaled prices and the pixels on. The direction test then compares the
        /// scaled open and close.
        /// </summary>
        public void DrawBodyOfOHLC(IGraphics canvas, int x, ICandlePoint point, double factor, int barWidth,
            bool wick, bool visible, bool outline)
        {
            var open = point.GetOpen() * factor;
            var close = point.GetClose() * factor;
            var high = point.GetHigh() * factor;
            var low = point.GetLow() * factor;

            var yOpen = Axis.GetY(open);
            var yClose = Axis.GetY(close);
            var yLow = Axis.GetY(low);
            var yHigh = Axis.GetY(high);

            DrawBodyOfOHLC(canvas, x, open, close, yOpen, yClose, yHigh, yLow, barWidth, wick, visible, outline);
        }

        /// <summary>
        /// Draws one point in the current Style. It returns value for OHLC single-field lines,
        /// histogram bars and candles when those routines report a drawn element. Line, bar, MPV,
        /// FI, BuySell, Signal, Triangle, Idea, Map and Custom styles return null. Exceptions from
        /// any routine are logged and not rethrown.
        /// </summary>
        public IAcValue DrawPoint(IGraphics canvas, int x, IAcValue value, bool first,
            bool selected, bool visible, int index, int imin, int imax)
        {
            IAcValue res = null;

            // Some styles need the FMax/FMin pixel limits, computed once per point here.
            int ymax = Axis.GetY(Axis.FMax * value.Factor);
            int ymin = Axis.GetY(Axis.FMin * value.Factor);

            try
            {
                switch (Style)
                {
                    case SeriesStyle.Custom:
                        // Custom style leaves drawing to an aggregate that implements
                        // IDrawingForAggregatedSeries. Without one, nothing is drawn.
                        var custom = Aggregate as IDrawingForAggregatedSeries;
                        if (custom != null)
                            custom.DrawCustom(canvas, this, x, value, first, selected, visible, index, imin, imax);
                        break;

                    case SeriesStyle.Line:
                        // DrawLine's result is not kept, so Line style returns null from
                        // DrawPoint.
                        DrawLine(canvas, x, value, first, selected, visible);
                        break;

                    case SeriesStyle.Bar_Open:
                    case SeriesStyle.Bar_High:
                    case SeriesStyle.Bar_Low:
                    case SeriesStyle.Bar_Close:
                        res = DrawOneOfOHLC(canvas, x, value, Style, first, selected, visible);
                        break;

                    case SeriesStyle.Histogram:
                    case SeriesStyle.Bar_Area:
                    case SeriesStyle.Bar_Step:
                    case SeriesStyle.Bar_Positive:
                    case SeriesStyle.Bar_Contrast:
                        DrawPointForHistogramm(canvas, x, value, selected, visible, ref res);
                        break;

                    case SeriesStyle.Bar_Candle:
                    case SeriesStyle.Bar_CandleStick:
                        DrawPointForCandle(canvas, x, value, selected, visible, ref res);
                        break;

                    case SeriesStyle.Bar_Bar:
                    case SeriesStyle.Bar_Stock:
                        DrawPointForBars(canvas, x, value, selected);
                        break;

                    case SeriesStyle.Bar_MpvProfesional:
                        // The arguments go in as (ymin, ymax) to parameters named (ymax, ymin), so
                        // inside DrawPointForMpv ymin holds the top pixel.
                        DrawPointForMpv(canvas, x, value, selected, visible, ymin, ymax);
                        break;
                    case SeriesStyle.Bar_FiDiff:
                    case SeriesStyle.Bar_FiSum:
                    case SeriesStyle.Bar_FiNum:
                        DrawPointForFi(canvas, x, value, first, selected);
                        break;

                    case SeriesStyle.BuySell:
                        DrawPointForBuySell(canvas, x, value);
                        break;

                    case SeriesStyle.Signal:
                        // The order of the pixel bounds is swapped again here to match the
                        // parameter names.
                        DrawPointForSignals(canvas, x, value, ymax, ymin);
                        break;

                    case SeriesStyle.Triangle:
                        DrawPointForTriangls(canvas, x, value);
                        break;

                    case SeriesStyle.Idea:
                        DrawIdea(canvas, x, value);
                        break;

                    // Map style draws nothing per point.
                    case SeriesStyle.Map:
                        break;
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("AcSeries.DrawPoint exception - ", e, "charting");
            }
            return res;
        }

        /// <summary>
        /// Draws the chart's idea image at the idea price, without Factor, and registers the same
        /// rectangle with the chart for hit testing. A missing image or a value that is not an
        /// IdeaPoint draws nothing.
        /// </summary>
        private void DrawIdea(IGraphics canvas, int x, IAcValue value)
        {
            var imageIdea = Chart.IdeaImage;
            if (imageIdea == null)
                return;

            if (!(value.Value is IdeaPoint))
                return;
            var p = value.Value as IdeaPoint;
            var y = Axis.GetY(p.Price);
            // The registered area covers the image, which is drawn 14 px to the left of x.
            var rect = new Rectangle(x - 14, y, 14, 20);
            canvas.DrawImage(imageIdea, x - 14, y);
            Chart.AddObjectWithArea(value, rect, rect.Left);
        }

        /// <summary>
        /// Clips to the panel and draws the buy and sell triangles of an ITrianglePoint. Other
        /// values draw nothing.
        /// </summary>
        private void DrawPointForTriangls(IGraphics canvas, int x, IAcValue value)
        {
            // Each drawing helper clips to the panel only after the axis bounds are corrected, and
            // restores the old clip afterwards.
            Region old = null;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }
            ITrianglePoint p = value.Value as ITrianglePoint;
            if (p != null)
            {
                switch (Style)
                {
                    case SeriesStyle.Triangle:
                        DrawTrianglePoint(canvas, x, p, value);
                        break;
                }
            }
            if (Axis.BoundsCorrected && old != null)
            {
                canvas.Clip = old;
            }
        }

        /// <summary>
        /// Rebuilds the point's hit areas. After Reset, the overload below draws or merges each
        /// price in Prices and adds its rectangle to point.Areas.
        /// </summary>
        private void DrawTrianglePoint(IGraphics canvas, int x, ITrianglePoint point, IAcValue value)
        {
            var list = point.Prices;

            // Clears the point's areas before they are rebuilt from its prices.
            point.Reset();
            foreach (var p in list)
            {
                DrawTrianglePoint(canvas, p.Key, p.Value, x, point.Areas, value);
            }
        }

        /// <summary>
        /// Places one buy or sell triangle. If it overlaps a triangle of the previous point, it
        /// joins that point and nothing is drawn. If it overlaps a triangle already placed for this
        /// point, it shares that rectangle and is not drawn. Otherwise a new triangle is drawn. The
        /// rectangle is then registered with the chart unless the price is already in areas.
        /// </summary>
        private void DrawTrianglePoint(IGraphics canvas, double price, OrderDirection direction, int x, IDictionary<double, Rectangle> areas, IAcValue value)
        {
            bool isBuy = (direction == OrderDirection.Buy);
            // A new brush and pen are created on every call.
            Brush brush = new SolidBrush(isBuy ? UpColor : DownColor);
            Pen linePen = new Pen(Color.FromArgb(255, isBuy ? UpColor : DownColor), 1) { DashStyle = DashStyle.Solid };

            int y1 = Axis.GetY(price);
            // Buy triangles grow 14 px downward from the price, sell triangles 14 px upward.
            int dy = isBuy ? 14 : -14;
            int dx2 = 7;
            // Example: a buy at y1 200 gives the rectangle (x - 7, 200, 14, 14), and a sell gives
            // (x - 7, 186, 14, 14).
            Rectangle newPosition = new Rectangle(x - dx2, Math.Min(y1, y1 + dy), dx2 * 2, Math.Abs(dy));

            bool joint = false;
            if (value.Previous != null)
            {
                ITrianglePoint prevPoint = value.Previous.Value as ITrianglePoint;
                if (prevPoint != null)
                {
                    foreach (var prevRect in prevPoint.Areas)
                    {
                        // Triangles that overlap the previous point's triangles by more than 10%
                        // of the new one's area merge into the earlier one and are not drawn
                        // again.
                        joint = JoinRectangles(newPosition, prevRect.Value, 0.1);
                        if (joint)
                        {
                            // The previous point receives this point and the price, then records
                            // the price against its existing rectangle.
                            prevPoint.Join(value.Value as ITrianglePoint, price);
                            newPosition = prevRect.Value;
                            // Duplicate prices are not added, because Dictionary.Add would throw
                            // on them.
                            if (prevPoint.Areas.ContainsKey(price)) break;
                            prevPoint.Areas.Add(price, newPosition);
                            Chart.AddObjectWithArea(value.Previous, newPosition, newPosition.Left);
                            break;
                        }
                    }
                }
            }

            if (joint)
            {
                return;
            }

            IEnumerable<KeyValuePair<double, Rectangle>> Enumerator = areas;
            // Next, the new triangle is tested against triangles already placed for this point at
            // other prices.
            foreach (var rect in Enumerator)
            {
                joint = JoinRectangles(newPosition, rect.Value, 0.1);
                if (joint)
                {
                    newPosition = rect.Value;
                    break;
                }
            }

            if (!joint)
            {
                DrawPathForTriangle(canvas, x, y1, dx2, dy, brush, linePen);
            }

            // A price already in the dictionary returns early so Add cannot throw. The area is
            // then not registered again either.
            if (areas.ContainsKey(price)) return;
            areas.Add(price, newPosition);
            Chart.AddObjectWithArea(value, newPosition, newPosition.Left);
        }

        /// <summary>
        /// Apex at (x, y1), base at y1 + dy, 2 * dx2 wide. A buy (dy +14) has its base below the
        /// price, so it points up on screen at the price. A sell points down. The path is filled,
        /// then outlined.
        /// </summary>
        void DrawPathForTriangle(IGraphics canvas, int x, int y1, int dx2, int dy, Brush brush, Pen linePen)
        {
            graphicsPath.Reset();
            graphicsPath.AddLine(x, y1, x - dx2, y1 + dy);
            graphicsPath.AddLine(x - dx2, y1 + dy, x + dx2, y1 + dy);
            graphicsPath.AddLine(x, y1, x + dx2, y1 + dy);
            graphicsPath.CloseFigure();
            canvas.FillPath(brush, graphicsPath);
            canvas.DrawPath(linePen, graphicsPath);
        }

        /// <summary>
        /// Clips to the panel and draws an IArrowPoint as a flag. Here ymin is the top pixel and
        /// ymax the bottom pixel of the visible range.
        /// </summary>
        private void DrawPointForSignals(IGraphics canvas, int x, IAcValue value, int ymin, int ymax)
        {
            Region old = null;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }
            IArrowPoint p = value.Value as IArrowPoint;
            if (p != null)
            {
                switch (Style)
                {
                    case SeriesStyle.Signal:
                        DrawArrowPoint(canvas, x, p, ymin, ymax);
                        break;
                }
            }
            if (Axis.BoundsCorrected && old != null)
            {
                canvas.Clip = old;
            }
        }

        /// <summary>
        /// Clips to the panel and passes BuySellPoint values to DrawBuySell.
        /// </summary>
        private void DrawPointForBuySell(IGraphics canvas, int x, IAcValue value)
        {
            Region old = null;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }

            BuySellPoint p = value.Value as BuySellPoint;
            if (p != null)
            {
                switch (Style)
                {
                    case SeriesStyle.BuySell:
                        DrawBuySell(canvas, x, p);
                        break;
                }
            }
            if (Axis.BoundsCorrected && old!=null)
            {
                canvas.Clip = old;
            }
        }

        /// <summary>
        /// Style chooses which bid/ask pair is drawn: prices, counts or sums. Values that are not a
        /// FiDataPoint draw nothing.
        /// </summary>
        private void DrawPointForFi(IGraphics canvas, int x, IAcValue value, bool first, bool selected)
        {
            Region old = null;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }

            if (value.Value is FiDataPoint)
            {
                FiDataPoint p = (FiDataPoint)value.Value;
                double val = 0;
                double val2 = 0;
                switch (Style)
                {
                    case SeriesStyle.Bar_FiDiff:
                        val = p.Bid;
                        val2 = p.Ask;
                        break;
                    case SeriesStyle.Bar_FiNum:
                        val = p.NumBids;
                        val2 = p.NumAsks;
                        break;
                    case SeriesStyle.Bar_FiSum:
                        val = p.SumBids;
                        val2 = p.SumAsks;
                        break;
                }
                DrawFiPoint(canvas, x, value, val, val2, first, selected);
            }
            if (Axis.BoundsCorrected && old!=null)
            {
                canvas.Clip = old;
            }
        }

        /// <summary>
        /// Draws a market profile for one bar. It draws horizontal volume bars per price level,
        /// scaled to the bar width, an optional value area around the average-volume price, and a
        /// narrow OHLC body in the left strip. Narrow bars get only a full-width candle. Here ymin
        /// is the top and ymax the bottom pixel of the visible range.
        /// </summary>
        private void DrawPointForMpv(IGraphics canvas, int x, IAcValue value, bool selected, bool visible, int ymax, int ymin)
        {
            Region old = null;
            bool draw = false;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }
            if (value.Value is MpvDataPointEntity)
            {
                int x1;
                double y1;
                double y2;
                MpvDataPointEntity p = value.Value as MpvDataPointEntity;
                // Points grouped with another size are rebuilt to the series' group size before
                // drawing.
                if (p.GroupSize != MpvGroupSize)
                {
                    p = p.Remake(MpvGroupSize, StepPrice);
                }
                int barWidth = Chart.BarWidth;

                // Wide bars lose about 10% of their width so that neighbouring profiles do not
                // touch.
                if (barWidth - 1 > TorlafenChart.MpvStepWhenChangeToOC)
                {
                    // Example: a 25 px bar loses Math.Round(2.5) = 2 px, because Math.Round rounds
                    // halves to even, leaving 23.
                    barWidth -= (int)Math.Round(barWidth / 10.0);
                }

                // These recompute the parameter limits under their natural names: yMax is the FMax
                // pixel near the top, and yMin the FMin pixel near the bottom.
                int yMax = Axis.GetY(Axis.FMax * value.Factor);
                int yMin = Axis.GetY(Axis.FMin * value.Factor);

                #region Определяем толщину столбиков Порофайла

                // The width is computed only while MpvBarWidth is zero, so later axis changes keep
                // the first width until someone resets it to zero.
                if (MpvBarWidth == 0)
                {
                    // Number of profile groups across the visible range. Example: range 10, group
                    // 10, step 0.01 gives 100 groups.
                    double rate = (Axis.FMax - Axis.FMin) / (MpvGroupSize * StepPrice);
                    if (!rate.IsZero())
                    {
                        // Pixel height per group, capped at the full axis height.
                        MpvBarWidth = Math.Min((int)Math.Floor(Math.Abs(yMax - yMin) / rate), Math.Abs(yMin - yMax));
                    }
                    // Example continued: 300 px of axis over 100 groups gives 3 px, which is odd
                    // and not above 3, so it stays 3. 8 px would become 7 and then 5.
                    if (MpvBarWidth < 1)
                    {
                        MpvBarWidth = 1;
                    }

                    // An odd width keeps each bar centred on its price line, because y - w/2 and y
                    // + w/2 are symmetric.
                    if (MpvBarWidth % 2 == 0)
                    {
                        MpvBarWidth--;
                    }

                    // Wider bars lose two pixels so neighbouring groups leave a gap between them.
                    if (MpvBarWidth > 3)
                    {
                        MpvBarWidth -= 2;
                    }
                }
                #endregion

                // The profile starts after a strip of 16% of the bar width on the left, where the
                // narrow OHLC body is drawn.
                x1 = x - barWidth / 2 + (int)(SmallPartOfClasterCandle * barWidth);
                y1 = Axis.GetY(p.LowPrice * value.Factor);
                y2 = Axis.GetY(p.HighPrice * value.Factor);

                // The point's centre sits midway between the Low and High pixels.
                value.Center = new Point(x, (int)(y1 + y2) / 2);
                // Direction negates the previous point's Direction, or is 1 with no previous
                // point. It does not follow price movement.
                value.Direction = (value.Previous != null) ? (-1 * value.Previous.Direction) : 1;

                if (p.AllVolumes.Count > 0)
                {
                    int widthDelta;

                    // Above this width the full profile is drawn. Below it only a normal candle
                    // with wicks fills the whole bar width.
                    if (barWidth > TorlafenChart.MpvStepWhenChangeToOC)
                    {
                        // min and max start at the opposite edges so that the first level drawn
                        // replaces them.
                        int min = ymax;
                        int max = ymin;
                        int maxOfVol = 0;

                        #region МПВ

                        double CAV = p.AverageVolumePrice;
                        if (CAV > 0)
                        {
                            // Snaps the average-volume price to the nearest group boundary, then
                            // to a whole price step. Example: step 0.01, group 10, CAV 100.037
                            // gives 100.037/0.1 = 1000.37, rounded to 1000, times 0.1 = 100.00.
                            CAV = StepPrice * Math.Round(Math.Round(CAV / (StepPrice * MpvGroupSize)) * (StepPrice * MpvGroupSize) / StepPrice);
                            // Rounding to Decimals makes the key match the AllVolumes keys
                            // exactly; unrounded float products would miss ContainsKey.
                            CAV = Math.Round(CAV, Decimals);
                            p.CAV = CAV;
                            // The value area starts with the volume at CAV's own level, or 0 when
                            // that level has no entry.
                            double squirl = p.AllVolumes.ContainsKey(CAV) ? p.AllVolumes[CAV] : 0;
                            int k = 1;
                            double iDown = CAV;
                            double iUp = CAV;
                            // Grows the value area one group at a time both ways from CAV until it
                            // holds priceArea percent (70%) of the total volume or both edges
                            // leave the Low..High range.
                            while ((squirl / p.TotalVolume < priceArea / 100.0) && ((CAV - StepPrice * MpvGroupSize * k >= p.LowPrice) || (CAV + StepPrice * MpvGroupSize * k <= p.HighPrice)))
                            {
                                // Example: total 1000 with 300 at the CAV level. At k = 1 the
                                // levels below and above add 200 and 250, giving 750, or 75
                                // percent, so the loop stops with VAL and VAH one level from CAV.
                                if (p.AllVolumes.ContainsKey(Math.Round(CAV - StepPrice * MpvGroupSize * k, Decimals)))
                                {
                                    iDown = Math.Round(CAV - StepPrice * MpvGroupSize * k, Decimals);
                                    squirl += p.AllVolumes[iDown];
                                }
                                if (p.AllVolumes.ContainsKey(Math.Round(CAV + StepPrice * MpvGroupSize * k, Decimals)))
                                {
                                    iUp = Math.Round(CAV + StepPrice * MpvGroupSize * k, Decimals);
                                    squirl += p.AllVolumes[iUp];
                                }
                                k++;
                            }
                            // Pixel row of the average-volume price, used for the marker line and
                            // the selection squares.
                            int plusword = Axis.GetY(CAV * value.Factor);
                            int barWidth1 = barWidth;
                            if (MpvSeventyPercents)
                            {
                                canvas.DrawLine(_lineColorPen, x1, plusword, (x + barWidth1 / 2), plusword);
                            }
                            if (IsSelected & selected)
                            {
                                int x1_1 = x1;
                                int x3 = (x + barWidth1 / 2);
                                canvas.DrawRectangle(SelectedPen, x1_1 - 1, plusword - 1, 3, 3);
                                canvas.DrawRectangle(SelectedPen, x3 - 1, plusword - 1, 3, 3);// Сделал квадратиком

                            }
                            // VAL and VAH keep the last group found below and above CAV, so empty
                            // groups do not move the edges.
                            p.VAL = iDown;
                            p.VAH = iUp;
                            y1 = Axis.GetY(iDown * value.Factor);
                            y2 = Axis.GetY(iUp * value.Factor);

                            if (MpvSeventyPercents)
                            {
                                canvas.DrawRectangle(Chart.FontPen, x1, (int)y2, barWidth1 / 2, (int)(y1 - (int)y2));
                            }

                            // The hit area spans half the bar width from x1, and vertically the
                            // value area from VAH down to VAL.
                            value.Area = new Rectangle(x1, (int)y2, barWidth1 / 2, (int)(y1 - (int)y2));
                        }

                        #endregion

                        widthDelta = MpvBarWidth;
                        // Volume per pixel. The largest volume fills the body width left after the
                        // SmallPartOfClasterCandle strip. Example: barWidth 50 leaves 50 - 8 = 42
                        // px.
                        double koef = 1.0 * p.MaxVolume / (barWidth - (int)(SmallPartOfClasterCandle * barWidth));
                        // Each level is a horizontal bar that starts at x1, is vol pixels long and
                        // widthDelta pixels tall, and is centred on the level's price.
                        foreach (var dic in p.AllVolumes)
                        {
                            // The level holding the maximum volume, matched within EqualsTo's
                            // tolerance, gets the stronger LineBrush.
                            Brush b = (dic.Key.EqualsTo(p.PriceWithMaxVolume)) ? LineBrush : LineBrushLight;

                            int y = Axis.GetY(dic.Key * value.Factor);
                            // Example: a maximum volume of 840 over 42 px gives koef 20, so a
                            // level with 400 becomes a 20 px bar.
                            int vol = (int) (dic.Value / koef);
                            if (widthDelta > 1)
                            {
                                // Bars that cross the top or bottom edge are cut down to the part
                                // inside the edge, not drawn past it.
                                if (y - widthDelta / 2 < ymin)
                                {
                                    min = Math.Min(min, ymin);
                                    max = Math.Max(max, ymin + widthDelta - (ymin - (y - widthDelta / 2)));
                                    // Example: with widthDelta 5, a level one pixel below the top
                                    // edge starts at ymin - 1. The bar is then drawn from ymin
                                    // with height 5 - 1 = 4.
                                    canvas.FillRectangle(b, x1, ymin, vol, widthDelta - (ymin - (y - widthDelta / 2)));
                                }
                                else if (y + widthDelta / 2 > ymax)
                                {
                                    min = Math.Min(min, y - widthDelta / 2);
                                    max = Math.Max(max, ymax);
                                    canvas.FillRectangle(b, x1, y - widthDelta / 2, vol, ymax - (y - widthDelta / 2));
                                }
                                else
                                {
                                    min = Math.Min(min, y - widthDelta / 2);
                                    max = Math.Max(max, y + widthDelta / 2);
                                    canvas.FillRectangle(b, x1, y - widthDelta / 2, vol, widthDelta);
                                }
                            }
                            else
                            {
                                // Levels one pixel tall are drawn as a line with the line pen.
                                canvas.DrawLine(LineColorPen, x1, y, x1 + vol, y);
                                min = Math.Min(min, y);
                                max = Math.Max(max, y);
                            }
                            maxOfVol = Math.Max(maxOfVol, vol);
                        }
                        // After the profile, widthDelta becomes the width of the body in the left
                        // strip, 16 percent of the bar.
                        widthDelta = (int)(SmallPartOfClasterCandle * barWidth);
                    }
                    else
                    {
                        // Narrow bar: the candle takes the whole width and gets wicks, since draw
                        // is true.
                        widthDelta = barWidth;
                        draw = true;
                    }

                    // A zero open or close is treated as a missing price, and no body is drawn.
                    if (!p.OpenPrice.IsZero() && !p.ClosePrice.IsZero())
                    {
                        if (p.OpenPrice > p.ClosePrice)
                        {
                            activeColorPen = DownColorPen;
                        }
                        else
                            if (p.OpenPrice < p.ClosePrice)
                            {
                                activeColorPen = UpColorPen;
                            }
                            else
                            {
                                activeColorPen = LineColorPen;
                            }
                        // When the profile is drawn, the body sits in the left strip without
                        // wicks. Otherwise it is centred with wicks.
                        DrawBodyOfOHLC(canvas, draw ? x : x - barWidth / 2, p, value.Factor, widthDelta, draw, visible, DrawOutline);
                    }

                    
                }


            }
            if (Axis.BoundsCorrected && old != null)
            {
                canvas.Clip = old;
            }

        }

        /// <summary>
        /// Draws an OHLC bar: a vertical Low–High line, a close tick to the right and, for Bar_Bar,
        /// an open tick to the left, all in the pen chosen by open versus close. Low and High are
        /// registered with the axis first.
        /// </summary>
        private void DrawPointForBars(IGraphics canvas, int x, IAcValue value, bool selected)
        {
            Region old = null;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }

            // A direct cast: non-OHLC values throw and are logged by DrawPoint.
            OhlcvDataPointEntity p = (OhlcvDataPointEntity)value.Value;

            Axis.AddPoint(p.Low, true, value.Series, value.Factor);
            Axis.AddPoint(p.High, true, value.Series, value.Factor);

            int y1 = Axis.GetY(p.Low * value.Factor);
            int y2 = Axis.GetY(p.High * value.Factor);
            int yo = Axis.GetY(p.Open * value.Factor);
            int yc = Axis.GetY(p.Close * value.Factor);

            value.Center = new Point(x, (y2 + y1) / 2);

            if (p.Open > p.Close)
            {
                activeColorPen = DownColorPen;
            }
            else
                if (p.Open < p.Close)
                {
                    activeColorPen = UpColorPen;
                }
                else
                {
                    activeColorPen = LineColorPen;
                }
            // The hit area is BarWidth wide, centred on x, and runs from the High pixel to the Low
            // pixel.
            value.Area = new Rectangle(x - Chart.BarWidth / 2, Math.Min(y1, y2), Chart.BarWidth, Math.Abs(y1 - y2));
            canvas.DrawLine(activeColorPen, x, y1, x, y2);
            // Bar_Bar draws the open tick on the left. Bar_Stock draws only the close tick.
            if (Style == SeriesStyle.Bar_Bar) canvas.DrawLine(activeColorPen, x - Chart.BarWidth / 2, yo, x, yo);
            canvas.DrawLine(activeColorPen, x, yc, x + Chart.BarWidth / 2, yc);
            // The selection marker is a 3 by 3 square at the High pixel.
            if (IsSelected & selected) canvas.DrawRectangle(SelectedPen, value.Center.X - 1, y2 - 1, 3, 3);
            if (Axis.BoundsCorrected && old != null)
            {
                canvas.Clip = old;
            }
        }

        /// <summary>
        /// Draws a candle with wicks when the value has a positive Low, stores Center, Direction
        /// and Area, and returns the value through ret so that DrawPoint reports it as drawn.
        /// </summary>
        private void DrawPointForCandle(IGraphics canvas, int x, IAcValue value, bool selected, bool visible, ref IAcValue ret)
        {
            Region old = null;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }

            OhlcvDataPointEntity ohlc = value.Value as OhlcvDataPointEntity;

            // Candles with Low of zero or less are treated as empty, neither drawn nor added to
            // the axis.
            if (ohlc != null && ohlc.Low > 0)
            {
                Axis.AddPoint(ohlc.Low, true, value.Series, value.Factor);
                Axis.AddPoint(ohlc.High, true, value.Series, value.Factor);
            }

            if (ohlc != null && ohlc.Low > 0)
            {
                // The Low pixel is clamped to -10000 to keep extreme values inside GDI+'s
                // coordinate range.
                int y1 = Math.Max(-10000, Axis.GetY(ohlc.Low * value.Factor));
                int y2 = Axis.GetY(ohlc.High * value.Factor);

                value.Center = new Point(x, (y2 + y1) / 2);
                // The sign of close minus open, or 0 when they are equal within tolerance.
                value.Direction = (ohlc.Open.EqualsTo(ohlc.Close) ? 0 :
                                (int)((ohlc.Close - ohlc.Open) / Math.Abs(ohlc.Close - ohlc.Open)));
                // Example: BarWidth 9 at x 100, with a High pixel of 40 and a Low pixel of 90,
                // gives (96, 40, 9, 50).
                value.Area = new Rectangle(x - Chart.BarWidth / 2, Math.Min(y1, y2), Chart.BarWidth,
                                           Math.Abs(y1 - y2));
                ret = value;

                DrawBodyOfOHLC(canvas, x, ohlc, value.Factor, Chart.BarWidth, true, visible, DrawOutline);
                if (IsSelected & selected) 
                    canvas.DrawRectangle(SelectedPen, value.Center.X - 1, y2 - 1, 3, 3);
            }

            if (Axis.BoundsCorrected && old != null)
            {
                canvas.Clip = old;
            }
        }

        /// <summary>
        /// Draws one histogram bar between the value and the baseline and picks its brush by style.
        /// ret is set only when the bar has a non-zero width and height.
        /// </summary>
        private void DrawPointForHistogramm(IGraphics canvas, int x, IAcValue value, bool selected, bool visible, ref IAcValue ret)
        {
            Region old = null;
            if (Axis.BoundsCorrected)
            {
                old = canvas.Clip;
                canvas.Clip = new Region(Axis.Panel.Area);
            }

            Axis.AddPoint(value.ValueAsDouble, false, value.Series, value.Factor);

            int y1 = Axis.GetY(value.ValueAsDouble * value.Factor);
            // Zero-based series also add 0 to the axis so that the baseline is part of the range.
            if (ZeroBased)
                Axis.AddPoint(0, false, value.Series, value.Factor);
            if (value.Value is double)
            {
                // Non-double values are cast to long. Any other boxed type throws here, and
                // DrawPoint's catch logs it.
                value.Direction = (value.Previous != null ? Math.Sign((double)value.Value - (double)value.Previous.Value) : 0);
            }
            else
            {
                value.Direction = (value.Previous != null ? Math.Sign((long)value.Value - (long)value.Previous.Value) : 0);
            }

            // A zero-based histogram grows from zero. Otherwise it grows from the bottom of the
            // visible range.
            int y2 = ZeroBased ? Axis.GetY(0) : Axis.GetY(Axis.FMin * value.Factor);
            value.Center = new Point(x, (y1 + y2) / 2);
            // Example: a value pixel of 80, a baseline of 200 and BarWidth 9 at x 100 give (96,
            // 80, 9, 120).
            value.Area = new Rectangle(x - Chart.BarWidth / 2, Math.Min(y1, y2), Chart.BarWidth, Math.Abs(y2 - y1));

            activeBrush = visible ? LineBrush : LineBrushInvisible;
            switch (Style)
            {
                case SeriesStyle.Bar_Area:
                    // The gradient brush spans Chart.SmallAreaWidth as it was when LineColor was
                    // last set.
                    activeBrush = GradientBrush;
                    break;
                // Bar_Step colours by the change against the previous value: lower is falling,
                // equal or higher is rising, and the first point counts as rising. Values that are
                // neither double nor long keep the line brush.
                case SeriesStyle.Bar_Step:
                    if (value.Previous == null)
                    {
                        activeBrush = visible ? UpBrush : upBrushInvisible;
                    }
                    else
                    if (value.Value is double)
                    {
                        if ((double)value.Value < (double)value.Previous.Value)
                        {
                            activeBrush = visible ? DownBrush : downBrushInvisible;
                        }
                        else
                        {
                            activeBrush = visible ? UpBrush : upBrushInvisible;
                        }
                    }
                    else
                        if (value.Value is long)
                        {
                            if ((long)value.Value < (long)value.Previous.Value)
                            {
                                activeBrush = visible ? DownBrush : downBrushInvisible;
                            }
                            else
                            {
                                activeBrush = visible ? UpBrush : upBrushInvisible;
                            }
                        }
                    break;
                // Bar_Positive colours by the sign of the value itself, and zero counts as rising.
                case SeriesStyle.Bar_Positive:
                    if (value.Value is double)
                    {
                        if ((double)value.Value < 0)
                        {
                            activeBrush = visible ? DownBrush : downBrushInvisible;
                        }
                        else
                        {
                            activeBrush = visible ? UpBrush : upBrushInvisible;
                        }
                    }
                    else
                        if (value.Value is long)
                        {
                            if ((long)value.Value < 0)
                            {
                                activeBrush = visible ? DownBrush : downBrushInvisible;
                            }
                            else
                            {
                                activeBrush = visible ? UpBrush : upBrushInvisible;
                            }
                        }
                    break;
                // Histogram and Bar_Contrast land here. An IIndicator aggregate is asked first.
                // Positive/negative colouring is tried only when the aggregate is not an
                // IIndicator.
                default:
                    // Indicator brushes win over positive/negative colouring. A null brush keeps
                    // the line brush.
                    IIndicator ind = Aggregate as IIndicator;
                    if (ind != null)
                    {
                        Brush tmpBrush = ind.GetBrush(value, SeriesId);
                        if (tmpBrush != null)
                            activeBrush = tmpBrush;
                    }
                    else
                    {
                        IPositiveNegativeIndicator pn = Aggregate as IPositiveNegativeIndicator;
                        if (pn != null)
                        {
                            int Sign = Aggregate.GetSignOfChange(value);
                            // When the falling-colour option is on, the negative colour is never
                            // checked.
                            if (pn.DownColor != null && pn.DownColor.Checked)
                            {
                                if (Sign < 0)
                                {
                                    activeBrush = pn.GetDownBrush(SeriesId, visible);
                                }
                            }
                            else
                                if (pn.NegativeColor != null && pn.NegativeColor.Checked && value.Sign < 0)
                                {
                                    activeBrush = pn.GetNegativeBrush(SeriesId, visible);
                                }
                        }
                    }
                    break;
            }

            // Zero-height bars, where the value equals the baseline, are not filled and not
            // returned as drawn.
            if (value.Area.Width > 0 && value.Area.Height > 0)
            {
                canvas.FillRectangle(activeBrush, value.Area);
                ret = value;
            }
            if (IsSelected & selected) canvas.DrawRectangle(SelectedPen, value.Center.X - 1, value.Area.Top - 1, 3, 3);
            if (Axis.BoundsCorrected && old != null)
            {
                canvas.Clip = old;
            }
        }


        /// <summary>
        /// Draws the line segment from the previous point and fills the quadrilateral beneath it
        /// down to a floor. ymin comes from the caller, and the floor is whichever of ymin and the
        /// FMin pixel lies higher on screen.
        /// </summary>
        public void DrawPartOfArea(IGraphics canvas, int x, IAcValue value, bool first, bool selected, bool visible, Pen pen, Brush brush, int ymin)
        {
            double val1 = value.ValueAsDouble;
            int y = Axis.GetY((val1) * value.Factor);
            // The area floor is the axis minimum without Factor, clamped by ymin.
            int zero = Axis.GetY(Axis.FMin);

            Axis.AddPoint(val1, false, value.Series, value.Factor);

            value.Center = new Point(x, y);

            Point DestPoint = DrawPartOfLine(canvas, value, x, y, selected, visible, pen);
            if (DestPoint != Point.Empty)
            {
                // The corners run: this point, the previous point, the floor below the previous
                // point, the floor below this point. Example: ymin 300 and an FMin pixel of 280
                // put the floor at 280.
                var pts = new[]{
                        new Point(x, y),
                        DestPoint,
                        new Point(DestPoint.X, Math.Min(ymin, zero)),
                        new Point(x, Math.Min(ymin, zero))
                        };
                DrawTetragon(canvas, pen, brush, pts, true);
            }
        }

        /// <summary>
        /// points needs four entries when yes is true. The fill covers the whole polygon, but the
        /// outline draws only the top edge and, when yes is true, the bottom edge, not the sides.
        /// </summary>
        public void DrawTetragon(IGraphics canvas, Pen pen, Brush brush, Point[] points, bool yes)
        {
            if (brush != null)
                canvas.FillPolygon(brush, points);
            canvas.DrawLine(pen, points[0], points[1]);
            // yes also draws the bottom edge of the quadrilateral.
            if (yes) canvas.DrawLine(pen, points[2], points[3]);
        }

        /// <summary>
        /// Draws the segment joining the previous point to this one for Line style. Returns value
        /// when a segment was drawn. It returns null for a NaN value, a point that cannot be
        /// placed, the first visible point, or a previous point whose centre is unset.
        /// </summary>
        public IAcValue DrawLine(IGraphics canvas, int x, IAcValue value, bool first,
                                bool selected, bool visible, Pen pen2use=null)
        {
            IAcValue DrawPoint = null;
            double val1 = double.NaN;
            double val2 = double.NaN;
            #region Получение значений и pretend value
            // ExctractValues returns false only for a NaN value of an Any series. val2 then holds
            // the previous value, or stays NaN.
            if (!ExctractValues(value, ref val1, ref val2)) return null;
            #endregion
            #region Pretend y and Point Location
            Point center;
            if (!ExtractPoint(value, x, val1, out center)) return null;
            #endregion




            // The value is registered with the axis before the segment check, so the first visible
            // point is registered too.
            Axis.AddPoint(val1, false, value.Series, value.Factor);
            value.Center = center;
            if (value.Previous != null && !first)
            {
                // Skips previous points whose centre was never set to a real position.
                if (value.Previous.Center.X > int.MinValue && value.Previous.Center.Y > int.MinValue)
                {
                    if (value.Value is double)
                    {
                        value.Direction = Math.Sign(val1 - val2);
                    }
                    else
                    {
                        // Casting to long truncates, so fractional differences between long-valued
                        // points count as zero.
                        value.Direction = Math.Sign((long)val1 - (long)val2);
                    }
                    DrawPartOfLine(canvas, value, x, center.Y, selected, visible,pen2use);
                    DrawPoint = value;
                }
            }
            return DrawPoint;
        }

        /// <summary>
        /// Uses the same value lookup as DrawLine but only stores Center: no drawing, no axis
        /// registration and no Direction.
        /// </summary>
        public void SetPointPosition(IAcValue value, int x)
        {
            double val1 = double.NaN;
            double val2 = double.NaN;
            #region Получение значений и pretend value
            if (!ExctractValues(value, ref val1, ref val2)) return;
            #endregion
            #region Pretend y and Point Location
            Point center;
            if (!ExtractPoint(value, x, val1, out center)) return;
            #endregion

            value.Center = center;
        }

        /// <summary>
        /// Converts a value to a centre point, scaled by Factor. NaN or infinity gives Point.Empty
        /// and false.
        /// </summary>
        bool ExtractPoint(IAcValue value, int x, double dvalue, out Point center)
        {
            if (!double.IsInfinity(dvalue) && !double.IsNaN(dvalue))
            {
                center = new Point(x, Axis.GetY(dvalue * value.Factor));
            }
            else
            {
                center = Point.Empty;
            }
            // Point.Empty doubles as "no point". A real value at screen (0,0) is also reported as
            // missing.
            return (center != Point.Empty);
        }

        /// <summary>
        /// Reads the current and previous values as doubles according to the series' PointType.
        /// dprev keeps its incoming value when there is no previous point.
        /// </summary>
        bool ExctractValues(IAcValue value, ref double dvalue, ref double dprev)
        {
            #region Получение значений и pretend value
            PointTypes type = value.Series.PointType;
            switch (type)
            {
                case PointTypes.Any:
                    {
                        // An Any series must hold boxed doubles. Other types throw an invalid cast
                        // here.
                        if (Double.IsNaN((double)value.Value)) return false;
                        dvalue = (double)value.Value;
                        if (value.Previous != null)
                        {
                            dprev = (double)value.Previous.Value;
                        }
                        break;
                    }
                // News values are read through DataPoint.AsValue.
                case PointTypes.News:
                    {
                        DataPoint val = value.Value as DataPoint;
                        dvalue = val.AsValue;
                        if (value.Previous != null)
                        {
                            val = value.Previous.Value as DataPoint;
                            dprev = val.AsValue;
                        }
                        break;
                    }
            }
            #endregion
            // Point types other than Any and News leave the NaN defaults and still return true.
            return true;
        }

        /// <summary>
        /// Draws an arrow signal: a flag at DrawingPrice in the rising or falling colour, chosen by
        /// point.Up, and a dot at PriceOfTrade when that price is positive. Prices are used without
        /// Factor. ymin is the top and ymax the bottom pixel of the range.
        /// </summary>
        private void DrawArrowPoint(IGraphics canvas, int x, IArrowPoint point, int ymin, int ymax)
        {
            Brush brush = new SolidBrush(point.Up ? UpColor : DownColor);
            Pen linePen = new Pen(Color.FromArgb(255, point.Up ? UpColor : DownColor), 1) { DashStyle = DashStyle.Solid };

            int y1 = Axis.GetY(point.DrawingPrice);
            DrawFlag(canvas, x, y1, Chart.BarWidth, linePen, brush, point, ymin, ymax);
            if (point.PriceOfTrade > 0)
            {
                int y2 = Axis.GetY(point.PriceOfTrade);
                DrawPoint(canvas, x, y2, Chart.BarWidth, brush, ymin, ymax);
            }
        }

        public static bool JoinRectangles(Rectangle rect1, Rectangle rect2, double part)
        {
            Rectangle rectIntersectionStart = Rectangle.Intersect(rect1, rect2);
            // Example: a 14 by 14 rect1 has area 196, so with part 0.1 any overlap above 19.6
            // joins. A 14 by 2 overlap (28) joins, and a 14 by 1 overlap (14) does not.
            double size = rectIntersectionStart.Height*rectIntersectionStart.Width;
            // Overlap is measured against rect1's area only, so the test is not symmetric. Empty
            // rectangles never join.
            return size > rect1.Height*rect1.Width*part;
        }

        static void DrawPoint(IGraphics canvas, int x, int y, int w, Brush brush, int ymin, int ymax)
        {
            // The dot radius is a quarter of the bar width, never less than 2 px.
            int r = w / 4;
            if (r < 2) r = 2;

            // The dot is drawn only when it lies strictly inside the range, with ymin as the top
            // pixel. Example: w 9 gives r 2 and a 4 by 4 ellipse.
            if (Math.Min(y - r, y + r) > ymin & Math.Max(y - r, y + r) < ymax)
            {
                canvas.FillEllipse(brush, new Rectangle(x - r, y - r, 2 * r, 2 * r));
            }
        }

        static void DrawFlag(IGraphics canvas, int x, int y, int w, Pen pen, Brush brush, IArrowPoint point, int ymin, int ymax)
        {
            // Flags are at least 7 px wide so they stay visible on narrow bars.
            if (w < 7) w = 7;
            // Example: w 9 gives r 4. An up flag has ry 4 and reaches 12 px below y on screen, and
            // a down flag reaches 12 px above.
            int r = (int)(w / 2);
            int ry = point.Up ? r : -r;

            // The flag is skipped whole if any part of it, three half-widths tall, would cross the
            // panel bounds.
            if (ymin >= Math.Min(y, y + 3 * ry) || ymax <= Math.Max(y, y + 3 * ry)) return;

            // Even widths shift the apex one pixel left so the flag stays symmetric about the
            // two-pixel-wide centre.
            Point[] points = ((w % 2 == 0) ? EvenFlagPoints(x, y, w, r, ry) : OddFlagPoints(x, y, w, r, ry));
            // Filled flags use the brush and get no outline. Unfilled flags are outlined with the
            // pen only.
            if (point.Filled)
                canvas.FillPolygon(brush, points);
            else
                canvas.DrawPolygon(pen, points);
        }

        /// <summary>
        /// Pentagon with its tip at (x, y). Example: x 100, w 9 and r 4 put the sides at 96 and
        /// 104, symmetric about 100.
        /// </summary>
        static Point[] OddFlagPoints(int x, int y, int w, int r, int ry)
        {
            return new[] {
                                                  new Point(x, y),
                                                  new Point(x - r, y + ry),
                                                  new Point(x - r,  y + 3 * ry),
                                                  new Point(x - r + w - 1,  y + 3 * ry),
                                                  new Point(x - r + w - 1, y + ry),
                                                  new Point(x, y)
                                              };
        }

        /// <summary>
        /// Example: x 100, w 8 and r 4 put the sides at 96 and 103, whose middle falls between 99
        /// and 100, so the tip is split across x - 1 and x.
        /// </summary>
        static Point[] EvenFlagPoints(int x, int y, int w, int r, int ry)
        {
            return new[] {
                                                  new Point(x - 1, y),
                                                  new Point(x - r , y + ry),
                                                  new Point(x - r, y + 3 * ry),
                                                  new Point(x - r + w - 1, y + 3 * ry),
                                                  new Point(x - r + w - 1, y + ry),
                                                  new Point(x, y)
                                              };
        }

        private void DrawBuySell(IGraphics canvas, int x, BuySellPoint p)
        {
            // Price times 1 applies no factor.
            int y = Axis.GetY(p.Price * 1);
        }


        /// <summary>
        /// Builds the saved parameter string by reflection over the public members, so subclasses
        /// that add SeriesProperty properties are saved too. Example output:
        /// ShowLastValue=True;PanelIndex=0. Null values are left out, and values of types not
        /// handled below are written with an empty value. Pair order follows GetMembers, which .NET
        /// does not guarantee.
        /// </summary>
        public override String ToString()
        {
            String res = "";
            Type myType = this.GetType();
            // Only properties marked with SeriesProperty are saved, as Name=value pairs joined by
            // ';'.
            foreach (MemberInfo member in myType.GetMembers())
            {
                if (member.MemberType == MemberTypes.Property)
                {
                    PropertyInfo property = member as PropertyInfo;
                    SeriesProperty[] attrs = (SeriesProperty[])property.GetCustomAttributes(typeof(SeriesProperty), false);
                    SeriesProperty attr = (attrs.Length > 0) ? attrs[0] as SeriesProperty : null;
                    if (attr != null)
                    {
                        object value = property.GetValue(this, null);
                        if (value != null)
                        {
                            String valueString = "";
                            Type t = value.GetType();
                            if (t.IsEnum)
                            {
                                // Enums are saved as their integer values. SetParametersFromString
                                // reads them back through Enum.Parse, which accepts numeric
                                // strings.
                                valueString = ((int)value).ToString();
                            }
                            else if (t == typeof(double))
                            {
                                // Doubles use the invariant culture so that the loader can read
                                // them back whatever the current culture is.
                                valueString = ((double)value).ToString(CultureInfo.InvariantCulture);
                            }
                            // bool, int and string use ToString. bool is written "True"/"False",
                            // which bool.Parse accepts.
                            if (t == typeof(bool) || t == typeof(int) || t == typeof(String))
                            {
                                valueString = value.ToString();
                            }
                            else if (value is Pen)
                            {
                                Pen pen = value as Pen;

                                // The width is truncated to an int. Example: a 1.5 px pen is saved
                                // with width 1.
                                valueString = pen.Color.ToArgb().ToString() + "," + ((int)pen.Width).ToString() + "," + ((int)pen.DashStyle).ToString();
                            }
                            else if (value is Color)
                            {
                                valueString = ((Color)value).ToArgb().ToString();
                            }
                            else if (value is AcPen)
                            {
                                AcPen pen = value as AcPen;
                                // Same colour,width,style layout that the loader expects for
                                // IAcPen properties.
                                valueString = pen.PenColor.ToArgb().ToString() + "," + ((int)pen.Width).ToString() + "," + ((int)pen.Style).ToString();
                            }
                            else if (value is AcColorIndex)
                            {
                                valueString = ((AcColorIndex)value).ToString();
                            }
                            if (res != "")
                            {
                                res += ";";
                            }
                            res += (property.Name + "=" + valueString);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Applies a string made by ToString. parameters must not be null, because the Split before
        /// the loop is outside the try. GetProperty matches names exactly and case-sensitively, so
        /// unknown names are skipped without a log entry, and property types not listed below are
        /// ignored.
        /// </summary>
        public void SetParametersFromString(String parameters)
        {
            // Each name=value pair is applied on its own. A bad pair is logged and skipped, and
            // the rest still load.
            String[] splits = parameters.Split(';');
            Type myType = this.GetType();
            int i = 0;
            foreach (String s in splits)
            {
                try
                {
                    String[] partSplit = s.Split('=');
                    // Values containing '=' or ';' cannot survive this format, so such pairs are
                    // skipped.
                    if (partSplit.Length != 2)
                        continue;
                    PropertyInfo property = myType.GetProperty(partSplit[0]);
                    if (property != null)
                    {
                        Type t = property.PropertyType;
                        if (t == typeof(bool))
                        {
                            // bool.Parse accepts True and False in any case, and ToString writes
                            // them that way.
                            property.SetValue(this, bool.Parse(partSplit[1]), null);
                        }
                        else if (t == typeof(int))
                        {
                            property.SetValue(this, int.Parse(partSplit[1]), null);
                        }
                        else if (t == typeof(double))
                        {
                            property.SetValue(this, double.Parse(partSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture), null);
                        }
                        else if (t == typeof(String))
                        {
                            property.SetValue(this, partSplit[1], null);
                        }
                        else if (t == typeof(Color))
                        {
                            // Colours are ARGB integers, as ToString writes them with ToArgb.
                            property.SetValue(this, Color.FromArgb(int.Parse(partSplit[1])), null);
                        }
                        else if (t == typeof(AcColorIndex))
                        {
                            property.SetValue(this, new AcColorIndex(int.Parse(partSplit[1])), null);
                        }
                        else if (t == typeof(Pen) || typeof(IAcPen).IsAssignableFrom(t))
                        {
                            String[] penSplits = partSplit[1].Split(',');
                            // Pen strings are "colour,width,style". A missing field throws, and
                            // the catch skips the pair.
                            int width = int.Parse(penSplits[1]);
                            if (t == typeof(Pen))
                            {
                                // The dash style is stored as an integer and cast straight to
                                // DashStyle.
                                DashStyle style = (DashStyle)int.Parse(penSplits[2]);
                                Color color = Color.FromArgb(int.Parse(penSplits[0]));
                                Pen pen = new Pen(color, (float)width);
                                // The dash style is set after assignment, so it changes only the
                                // instance now held by the property.
                                property.SetValue(this, pen, null);
                                pen.DashStyle = style;
                            }
                            if (typeof(IAcPen).IsAssignableFrom(t))
                            {
                                ExtLineStyles style = (ExtLineStyles)int.Parse(penSplits[2]);
                                int colorIndex = int.Parse(penSplits[0]);
                                Color color;
                                // Pen colours from 0 to 19 are read as palette indexes, anything
                                // else as ARGB. A saved ARGB that happens to fall in 0..19
                                // therefore loads as a palette colour.
                                if (colorIndex < 20 && colorIndex >= 0)
                                {
                                    // Opaque colours have alpha 255, so their ToArgb value is
                                    // negative (opaque black is -16777216) and takes the ARGB
                                    // branch below.
                                    color = Chart.ExtGetColor(colorIndex);
                                }
                                else
                                {
                                    color = Color.FromArgb(colorIndex);
                                }
                                // The property setter receives this new AcPen, and setters such as
                                // VirtualLineColorPen then build another AcPen from it.
                                IAcPen pen = new AcPen(color, (float)width, style);
                                property.SetValue(this, pen, null);
                            }
                        }
                        else if (t.IsEnum)
                        {
                            // Case-insensitive, and also accepts numeric values as ToString writes
                            // them.
                            property.SetValue(this, Enum.Parse(t, partSplit[1], true), null);
                        }
                    }
                    // i counts only pairs that passed the '=' test and did not throw. The logged
                    // number is therefore how many such pairs came before the failing one, not its
                    // position in the string.
                    i++;
                }
                catch (Exception e)
               {
                    LogFileManager.AddError("SetParameresFromString: " + i.ToString() + ", [" + s + "]", e, "charting");
                    continue;
                }
            }
        }

        /// <summary>
        /// Rebuilds every pen and brush from the current colours. When handlers are attached and a
        /// virtual line pen exists, it raises OneOfColorsChanged three times and OnLineColorChanged
        /// twice.
        /// </summary>
        public void UpdateSkinColors()
        {
            // Re-assigning each colour runs its setter, which rebuilds every pen and brush.
            LineColor = LineColor;
            // This must come after LineColor, which resets the line pen to 1 px solid. Reapplying
            // the saved pen restores its width and style and restyles the up and down pens.
            if (_virtualLineColorPen != null)
                VirtualLineColorPen = _virtualLineColorPen;
            UpColor = UpColor;
            DownColor = DownColor;
        }

        /// <summary>
        /// Reports to the axis the extreme values a point contributes, scaled by its Factor.
        /// PointType picks the value layout and Style picks the fields. Nothing is reported outside
        /// Scaling mode or for unhandled types and styles.
        /// </summary>
        public void CheckLimits4Axis(IAcValue point)
        {
            #region Переделка под независимый скейлинг по входящим сериям
            // Limits are collected only in Scaling mode. Each style adds only the prices it draws.
            if (Axis.Mode == ValueAxisModes.Scaling)
            {
                switch (PointType)
                {

                    case PointTypes.Any:
                        switch (Style)
                        {
                            case SeriesStyle.Line:
                            case SeriesStyle.Bar_Area:
                            case SeriesStyle.Bar_Step:
                            case SeriesStyle.Bar_Positive:
                            case SeriesStyle.Bar_Contrast:
                                {
                                    if (point.Value is double)
                                        Axis.CheckLimits((double)point.Value, point.Factor);
                                    else if (point.Value is long)
                                        Axis.CheckLimits((long)point.Value, point.Factor);
                                    break;
                                }
                                
                        }
                        break;

                    // For Bars series, only MPV profiles with volume data widen the range.
                    case PointTypes.Bars:
                        if (point.Value is MpvDataPointEntity)
                        {
                            MpvDataPointEntity mpv = (MpvDataPointEntity) point.Value;
                            // Example: Low 99.5 and High 101.2 with step 0.1 report 99.4 and
                            // 101.3.
                            if (!mpv.IsEmpty && mpv.AllVolumes.Count > 0)
                            {
                                // Profiles get one price step of margin above and below.
                                Axis.CheckLimits(((MpvDataPointEntity)point.Value).LowPrice - point.Series.StepPrice, point.Factor);
                                Axis.CheckLimits(((MpvDataPointEntity)point.Value).HighPrice + point.Series.StepPrice, point.Factor);
                            }
                        }
                        
                        break;

                    // Instrument values report only the fields their style draws, and the style is
                    // read from point.Series.
                    case PointTypes.Instrument:
                    {
                        if (point.Value is OhlcvDataPointEntity)
                        {
                            var ohlc = point.Value as OhlcvDataPointEntity;
                            if (!ohlc.IsEmpty)
                            {
                                switch (point.Series.Style)
                                {
                                    case SeriesStyle.Bar_Candle:
                                    case SeriesStyle.Bar_Bar:
                                    case SeriesStyle.Bar_CandleStick:
                                    case SeriesStyle.Bar_Stock:
                                        {
                                            Axis.CheckLimits(ohlc.High, point.Factor);
                                            Axis.CheckLimits(ohlc.Low, point.Factor);
                                            break;
                                        }
                                    case SeriesStyle.Bar_Open:
                                        {
                                            Axis.CheckLimits(ohlc.Open, point.Factor);
                                            break;
                                        }
                                    case SeriesStyle.Bar_High:
                                        {
                                            Axis.CheckLimits(ohlc.High, point.Factor);
                                            break;
                                        }
                                    case SeriesStyle.Bar_Low:
                                        {
                                            Axis.CheckLimits(ohlc.Low, point.Factor);
                                            break;
                                        }
                                    case SeriesStyle.Bar_Close:
                                        {
                                            Axis.CheckLimits(ohlc.Close, point.Factor);
                                            break;
                                        }
                                }
                            }
                        }
                        break;
                    }

                    // FI values report both sides of the pair chosen by the style.
                    case PointTypes.FI:
                    {
                        if (point.Value is FiDataPoint)
                        {
                            var ohlc = (FiDataPoint)point.Value;
                            switch (point.Series.Style)
                            {
                                case SeriesStyle.Bar_FiDiff:
                                    {
                                        Axis.CheckLimits(ohlc.Bid, point.Factor);
                                        Axis.CheckLimits(ohlc.Ask, point.Factor);
                                        break;
                                    }
                                case SeriesStyle.Bar_FiNum:
                                    {
                                        Axis.CheckLimits(ohlc.NumBids, point.Factor);
                                        Axis.CheckLimits(ohlc.NumAsks, point.Factor);
                                        break;
                                    }
                                case SeriesStyle.Bar_FiSum:
                                    {
                                        Axis.CheckLimits(ohlc.SumBids, point.Factor);
                                        Axis.CheckLimits(ohlc.SumAsks, point.Factor);
                                        break;
                                    }
                            }
                            
                        }
                        break;
                    }

                    case PointTypes.BuySell:
                    {
                        switch (Style)
                        {
                            case SeriesStyle.BuySell:
                                {
                                    var p = point.Value as BuySellPoint;
                                    if (p != null) Axis.CheckLimits(p.Price, point.Factor);
                                    break;
                                }
                        }
                        break;
                    }

                    case PointTypes.News:
                        switch (Style)
                        {
                            case SeriesStyle.Signal:
                            {
                                var p = point.Value as IArrowPoint;
                                if (p != null)
                                {
                                    Axis.CheckLimits(p.DrawingPrice, point.Factor);
                                }
                                break;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            #endregion

        }

        /// <summary>
        /// Raised with the series, a colour category, the previous colour and the new one, before
        /// the change is applied.
        /// </summary>
        public event OneOfColorsChangedHandler OneOfColorsChanged;

        /// <summary>
        /// Without an aggregate, profile grouping is 1.
        /// </summary>
        public double ProfileGrouping { get { return Aggregate != null ? Aggregate.GetProfileGrouping() : 1; } }

        /// <summary>
        /// When true, DrawPointForMpv draws the average-volume line and the value-area rectangle.
        /// </summary>
        public bool MpvSeventyPercents { get; set; }

        /// <summary>
        /// Passed as outline to DrawBodyOfOHLC for candles and MPV bodies. Bodies narrower than 3
        /// px ignore it.
        /// </summary>
        public bool DrawOutline { get; set; }

        /// <summary>
        /// Appends a suffix naming the OHLC field for single-field styles. Example: caption X with
        /// Bar_Close gives X.Cl. Other styles return the caption unchanged.
        /// </summary>
        public string FormCaption()
        {
            var s = Caption;
            switch (Style)
            {
                case SeriesStyle.Bar_Open:
                    s += ".Op";
                    break;
                case SeriesStyle.Bar_High:
                    s += ".Hi";
                    break;
                case SeriesStyle.Bar_Low:
                    s += ".Lo";
                    break;
                case SeriesStyle.Bar_Close:
                    s += ".Cl";
                    break;
            }
            return s;
        }

        /// <summary>
        /// Добавление текста для серии в словарь подписей
        /// </summary>
        public void AppendCaption(IDictionary<string, TextDefine> texts, Font font)
        {
            // The entry carries the line brush, the given font and the aggregate, and it is keyed
            // by the caption text.
            var newItem = new TextDefine()
            {
                text = FormCaption(),
                brush = LineBrush,
                font = font,
                series = Aggregate
            };

            if (String.IsNullOrEmpty(newItem.text))
                return;

            // The first series with a caption keeps it. Duplicate captions are skipped.
            if (!texts.ContainsKey(newItem.text))
                texts.Add(newItem.text, newItem);

            // Aggregates that also implement IDrawingForAggregatedSeries add extra texts.
            // newItem.series is null when there is no aggregate, so the test fails then.
            if (newItem.series is IAcAggregatedSeries)
            {
                var indicator = newItem.series as IDrawingForAggregatedSeries;
                var listTexts = indicator != null ? indicator.GetTexts() : null;
                if (listTexts != null)
                {
                    // Where runs lazily while texts is being filled, so each item is checked after
                    // the earlier adds, and duplicates inside listTexts are skipped too.
                    foreach (var additionalText in listTexts.Where(x => !texts.ContainsKey(x.text)))
                    {
                        texts.Add(additionalText.text, additionalText);
                    }
                }
            }
        }
    }
}
