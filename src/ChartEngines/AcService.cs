/*
 * Supporting types for a chart engine: small value holders that write themselves to short text and
 * parse it back, the chart value node AcValue, and the enums and delegate signatures the rest of
 * the engine shares. AcValue links samples into a doubly linked list and draws their axis labels.
 * To draw a label, AcValue.DrawLabel clears a buffer from the caller, lets
 * AcValueHelper.GetLastPoints fill it according to the series point type and style, and draws the
 * first entry through the series axis. For candle series, a profile label from the series
 * aggregate is drawn first. AcPoint stores time as seconds through the DataPoint conversions, and
 * SeriesStyleDescription attributes tie each series style to the point types it accepts.
 */
namespace ChartEngines
{
  using System;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Windows.Forms;
  using System.ComponentModel.Design;
    using SELRABEX.Common.DataStructures;

    /// <summary>
    /// Pairs a checked flag with a color and writes both as the text "flag,argb", which TryParse
    /// reads back.
    /// </summary>
    public class AcColorChecked
    {
        public bool Checked { get; set; }
        public Color Color { get; set; }

        /// <summary>
        /// Writes the flag and then the signed ARGB integer; for example, checked Color.Red gives
        /// "True,-65536", since red's ARGB is 0xFFFF0000.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1}", 
                                 Checked,
                                 Color.ToArgb());
        }

        public AcColorChecked() { }

        public AcColorChecked(bool check, Color color)
        {
            Checked = check;
            Color = color;
        }

        /// <summary>
        /// The text must not be null. The method returns false, with result null, unless there are
        /// exactly two comma-separated items, a bool followed by an int. "True,-65536" yields a
        /// checked opaque red, while "True" or "True,x,1" fail.
        /// </summary>
        public static bool TryParse(string text, out AcColorChecked result)
        {
            bool parsed = false;
            result = null;
            string[] items = text.Split(',');
            if (items.Length == 2)
            {
                bool check;
                int color;
                if (bool.TryParse(items[0], out check) &&
                    int.TryParse(items[1], out color))
                {
                    // Color.FromArgb(int) takes alpha from the top byte, so the alpha that
                    // ToString wrote is restored as well.
                    Color cc = Color.FromArgb(color);
                    result = new AcColorChecked(check, cc);
                    parsed = true;
                }
            }
            return parsed;
        }
    }  

    /// <summary>
    /// Extension helpers that choose which numbers of a data point are shown as axis labels, based
    /// on the series point type and style.
    /// </summary>
    public static class AcValueHelper
    {
        /// <summary>
        /// Appends to list the values to label for point: candle and FI series choose by style, and
        /// other point types add the single AsValue. The list is not cleared here, so a caller that
        /// reuses it must clear it first.
        /// </summary>
        public static void GetLastPoints(
            this DataPoint point,
            AcSeries series,
            List<double> list)
        {
            switch (series.PointType)
            {
                // The cast uses as, which yields null for any other type, so candle series are
                // expected to hold OhlcvDataPointEntity points and FI series FiDataPoint points.
                case PointTypes.ptCandle:
                    FillLastPoints(
                        point as OhlcvDataPointEntity,
                        series.Style,
                        list);
                    break;
                case PointTypes.ptFI:
                    FillLastPoints(
                        point as FiDataPoint,
                        series.Style,
                        list);
                    break;
                default:
                    list.Add(point.AsValue);
                    break;
            }
        }

        /// <summary>
        /// Close-based styles add the close price, and each single-price line style adds its
        /// matching price. Histogram styles, and any style not named here such as ssLine or ssMPV,
        /// add nothing; the list then stays empty and AcValue.DrawLabel draws no label.
        /// </summary>
        public static void FillLastPoints(
            this OhlcvDataPointEntity point,
            SeriesStyle style,
            List<double> list)
        {
            switch (style)
            {
                case SeriesStyle.ssCandle:
                case SeriesStyle.ssBar:
                case SeriesStyle.ssLineClose:
                case SeriesStyle.ssHollowCandle:
                case SeriesStyle.ssHlcBar:
                    list.Add(point.GetClose());
                    break;
                case SeriesStyle.ssLineOpen:
                    list.Add(point.GetOpen());
                    break;
                case SeriesStyle.ssLineHigh:
                    list.Add(point.GetHigh());
                    break;
                case SeriesStyle.ssLineLow:
                    list.Add(point.GetLow());
                    break;
                case SeriesStyle.ssHistogram:
                case SeriesStyle.ssGradientHistogram:
                    break;
            }
        }
        /// <summary>
        /// Each FI style adds a pair in bid-then-ask order, so a caller that reads only the first
        /// entry gets the bid side. Other styles add nothing.
        /// </summary>
        public static void FillLastPoints(
            this FiDataPoint point,
            SeriesStyle style,
            List<double> list)
        {
            switch (style)
            {
                case SeriesStyle.ssFiBidAsk:
                    list.Add(point.Bid);
                    list.Add(point.Ask);
                    break;
                case SeriesStyle.ssFiSumBidAsk:
                    list.Add(point.SumBids);
                    list.Add(point.SumAsks);
                    break;
                case SeriesStyle.ssFiNumBidAsk:
                    list.Add(point.NumBids);
                    list.Add(point.NumAsks);
                    break;
            }
        }

        /// <summary>
        /// Draws the value label on the series axis. For candle series whose aggregate supplies a
        /// profile label, that label is drawn first in the same area with its own background. The
        /// value label, with backBrush, is then drawn over it.
        /// </summary>
        public static void DrawLabel(
            this DataPoint point,
            AcSeries series,
            FastGraphics canvas, 
            Rectangle area, 
            Brush backBrush, 
            double val,
            Font font, 
            Brush fontBrush, 
            string format)
        {
            Brush profileBack;
            double profileValue;
            if (series.PointType == PointTypes.ptCandle &&
                series.Aggregate != null &&
                series.Aggregate.GetProfileLabel(out profileValue, out profileBack))
            {
               series.Axis.DrawLabel(canvas, area, profileBack, profileValue, font, fontBrush, format);
            }
            series.Axis.DrawLabel(canvas, area, backBrush, val, font, fontBrush, format);
        }
    }

  /// <summary>
  /// Attribute placed on SeriesStyle members that carries the display text and the point types
  /// allowed to use the style; ToString returns Text.
  /// </summary>
  public class SeriesStyleDescription : Attribute
  {
      public string Text;
      public PointTypes[] PointTypeList;
      private SeriesStyle _Style;
      public SeriesStyle Style
      {
          get { return _Style; }
          set { SetStyle(value); }
      }
      /// <summary>
      /// Assigns only when the value differs, which gives the same result as a plain assignment.
      /// </summary>
      private void SetStyle(SeriesStyle value)
      {
          if (value != _Style)
          {
              _Style = value;
          }
      }
      public SeriesStyleDescription(string text, PointTypes[] tp, SeriesStyle style)
      {
          Text = text;
          PointTypeList = tp;
          Style = style;
      }
      public override string ToString()
      {
          return Text;
      }

  }

  /// <summary>
  /// One chart sample: its raw value, time, scale factor and screen geometry, linked to its
  /// neighbours through Previous and Next.
  /// </summary>
  public class AcValue
    {
        /// <summary>
        /// Holds a double, a long or a DataPoint; ValueAsDouble and Sign handle only these types.
        /// </summary>
        private object _value;

        public object Value
        {
            get { return GetValue(); }
            set { _value = value; }
        }
        private object GetValue()
        {
            return _value;
        }
        public AcSeries Series;
        public Rectangle Area;
        private System.Drawing.Point _center;
        public System.Drawing.Point Center
        {
            get { return _center; }
            set { SetCenter(value); }
        }
        private void SetCenter(System.Drawing.Point value)
        {
            _center = value;
        }
        public List<System.Drawing.Point> Points;
        public int Direction;

        private AcValue _Previous;
        public AcValue Next;
        private DateTime _Time;
        /// <summary>
        /// Multiplier that ValueAsDouble applies to double and long values; Sign ignores it.
        /// </summary>
        public double Factor;
        public double ValueAsDouble
        {
            get { return GetValueAsDouble(); }
        }
        /// <summary>
        /// Converts the raw value and scales it: a long 12345 with Factor 0.01 gives 123.45. Any
        /// other type, DataPoint included, gives NaN, which is why data points are labelled through
        /// GetLastPoints instead.
        /// </summary>
        private double GetValueAsDouble()
        {
            if (Value is double)
                return (double)Value * Factor;
            if (Value is long)
                return (long)Value * Factor;
            return double.NaN;
        }
        public int Sign
        {
            get { return GetSign(); }
        }
        /// <summary>
        /// Sign of the unscaled value, using AsValue for data points. A value that is not a double,
        /// a DataPoint or a long fails the final cast to long.
        /// </summary>
        private int GetSign()
        {
            return (int)Math.Sign(
                Value is double ? (double)Value :
                Value is DataPoint ? (Value as DataPoint).AsValue :
                (long)Value);
        }
        public AcValue Previous
        {
            get { return _Previous; }
            set { SetPrevious(value); }
        }
        private void SetPrevious(AcValue value)
        {
            _Previous = value;
        }

        public DateTime Time
        {
            get { return _Time; }
            set { SetTime(value); }
        }
        /// <summary>
        /// Keeps TimeInSeconds in step with Time; setting TimeInSeconds directly does not update
        /// Time.
        /// </summary>
        private void SetTime(DateTime value)
        {
            _Time = value;
            TimeInSeconds = DataPoint.SecondsFromDateTime(value);
        }

        public long TimeInSeconds { get; set; }

        /// <summary>
        /// Base constructor used by the other two. Here Center stays at (0,0) and both links stay
        /// null.
        /// </summary>
        public AcValue(
            AcSeries series,
            object value,
            DateTime time,
            double factor)
        {
            this.Value = value;
            this.Series = series;
            this.Time = time;
            this.Points = new List<Point>();
            this.Factor = factor;
        }
        /// <summary>
        /// Builds an unlinked value that has a known screen area.
        /// </summary>
        public AcValue(
            AcSeries series,
            object value,
            Rectangle area,
            DateTime time,
            double factor)
            : this(series, value, time, factor)
        {
            this.Area = area;
            Previous = null;
            Next = null;
            Direction = 0;
        }
        /// <summary>
        /// Appends to a chain: when previous is given, it gets this as its Next, replacing any
        /// earlier Next. Building values in time order this way forms the doubly linked list that
        /// Shift walks.
        /// </summary>
        public AcValue(AcSeries series,
                       object value,
                       AcValue previous,
                       DateTime time,
                       double factor)
            : this(series, value, time, factor)
        {
            Previous = previous;
            Area = new Rectangle();
            // Center starts at Int32.MinValue on both axes, unlike the (0,0) the other
            // constructors leave.
            _center = new Point(
                Int32.MinValue,
                Int32.MinValue);
            if (Previous != null)
            {
                Previous.Next = this;
            }
        }

        /// <summary>
        /// Walks |delta| links, forward through Next for a positive delta and back through Previous
        /// for a negative one; delta 0 returns this. If the chain ends before the walk completes,
        /// the result is null; for example, Shift(3) on a value with only two successors.
        /// </summary>
        public AcValue Shift(int delta)
        {
            AcValue result = this;
            int i = 0;
            AcValue next;
            while (result != null && i < Math.Abs(delta))
            {
                next = delta > 0 ? result.Next : result.Previous;
                result = next;
                i++;
            }
            // True only when the loop stopped on a null link, so the result in that case is null.
            if (i < Math.Abs(delta))
                result = null;
            return result;
        }

        public override string ToString()
        {
            // Value must not be null here, since ToString is called on it.
            return string.Format("{0};{1}", Time, Value.ToString());
        }

        /// <summary>
        /// Draws the label for the value parameter, not for this instance. LValue is a reused
        /// buffer that is cleared first, and for data points only its first entry is drawn. FI
        /// pairs therefore show the bid side, and histogram styles draw nothing. Other values are
        /// drawn from ValueAsDouble with a null format.
        /// </summary>
        public void DrawLabel(FastGraphics canvas,
                              Rectangle area,
                              AcValue value,
                              Font font,
                              List<double> LValue,
                              string format)
        {
            var brush = value.Series.LineBrush;
            LValue.Clear();
            DataPoint point = value.Value as DataPoint;
            if(point != null)
            {
                AcValueHelper.GetLastPoints(point, 
                                     value.Series,
                                     LValue);
                if (LValue.Count > 0)
                AcValueHelper.DrawLabel(point,
                                 value.Series,
                                 canvas,
                                 area,
                                 brush,
                                 LValue[0],
                                 font,
                                 value.Series.Panel.Brush,
                                 format);
            }
            else
                value.Series.Axis.DrawLabel(
                    canvas,
                    area,
                    brush,
                    value.ValueAsDouble,
                    font,
                    value.Series.Panel.Brush,
                    null);
        }
    }

    /// <summary>
    /// A double paired with an allowed flag, written as "value;flag" in the invariant culture so
    /// that the decimal separator does not depend on the current locale.
    /// </summary>
    public class AcValueWithCheck
    {
        private double _value;
        public double Value
        {
            get { return GetValue(); }
            set { _value = value; }
        }
        private double GetValue()
        {
            return _value;
        }
        public bool Allowed { get; set; }

        /// <summary>
        /// When the value is not allowed it is ignored and 1.0 is returned: (2.5, false) gives 1.0,
        /// while (2.5, true) gives 2.5.
        /// </summary>
        public double AsDouble
        {
            get { return Allowed ? _value : 1.0; }
        }

        public AcValueWithCheck() { }

        public AcValueWithCheck(double value, bool allowed)
        {
            this.Value = value;
            this.Allowed = allowed;
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" + Allowed.ToString();
        }

        /// <summary>
        /// Splits on ';' and needs exactly two items. "2.5;True" parses, while "2,5;True" fails,
        /// because NumberStyles.Float in the invariant culture accepts no comma. The text must not
        /// be null.
        /// </summary>
        public static bool TryParse(string text, out AcValueWithCheck value)
        {
            bool result = false;
            value = null;
            string[] items = text.Split(';');
            if (items.Length == 2)
            {
                double val;
                bool check;
                if (double.TryParse(items[0],
                        System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out val) &&
                    bool.TryParse(items[1], out check))
                {
                    value = new AcValueWithCheck(val, check);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles nulls: two nulls are equal and one null is not. Otherwise both Value and Allowed
        /// must match, so (2.5, false) and (3.0, false) differ even though both give AsDouble 1.0.
        /// The casts to object keep the null checks from calling this operator again.
        /// </summary>
        public static bool operator == (AcValueWithCheck val1, AcValueWithCheck val2)
        {
            if ((object)val1 == null)
                return (object)val2 == null;
            else
                return (object)val2 != null && 
                    val1.Value == val2.Value && 
                    val1.Allowed == val2.Allowed;
        }

        public static bool operator != (AcValueWithCheck val1, AcValueWithCheck val2)
        {
            return !(val1 == val2);
        }

        public override bool Equals(object obj)
        {
            return obj is AcValueWithCheck && this == (AcValueWithCheck)obj;
        }

        /// <summary>
        /// Combines the same two fields that == compares, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ Allowed.GetHashCode();
        }
    }

    /// <summary>
    /// A chart coordinate: X is a time in seconds as produced by DataPoint.SecondsFromDateTime and
    /// Y is the value, plus flags and a callback for the latest available time.
    /// </summary>
    public struct AcPoint
    {
        public long X;
        public double Y;
        public bool artificial;
        public bool IsEmpty;

        /// <summary>
        /// All fields take their defaults, with X and Y at 0, except IsEmpty, which is set.
        /// </summary>
        public static AcPoint Empty
        {
            get
            {
                var result = new AcPoint();
                result.IsEmpty = true;
                return result;
            }
        }

        /// <summary>
        /// Every point built through this constructor, and the others that chain to it, has IsEmpty
        /// false.
        /// </summary>
        public AcPoint(long x, double y,
                       Func<DateTime> getMaxDateTimeAvailable,
                       bool art = false)
        {
            X = x;
            Y = y;
            artificial = art;
            IsEmpty = false;
            GetMaxDateTimeAvailable = getMaxDateTimeAvailable;
        }

        public AcPoint(System.DateTime x, double y, Func<DateTime> getMaxDateTimeAvailable)
            : this(
            SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(
            x), y,
            getMaxDateTimeAvailable, false)
        {}
        /// <summary>
        /// Copies X, Y, artificial and the callback but not IsEmpty, so a copy of Empty is a
        /// non-empty point at (0, 0).
        /// </summary>
        public AcPoint(AcPoint original)
            : this(original.X, original.Y, original.GetMaxDateTimeAvailable, original.artificial)
        {}

        public System.DateTime TimeValue
        {
            get
            {
                return SELRABEX.Common.DataStructures.DataPoint.DateTimeFromSeconds(X);
            }
            set
            {
                X = SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(value);
            }
        }

        public override string ToString()
        {
            return string.Format(
                "{0}|{1}",
                X,
                Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Compares only X and Y and ignores artificial, IsEmpty and the callback, so AcPoint.Empty
        /// equals a real point at X 0, Y 0.
        /// </summary>
        public static bool operator ==(AcPoint value1, AcPoint value2)
        {
            return (value1.X == value2.X) && (value1.Y == value2.Y);
        }
        public static bool operator !=(AcPoint value1, AcPoint value2)
        {
            return (value1.X != value2.X) || (value1.Y != value2.Y);
        }
        public override bool Equals(Object obj)
        {
            return base.Equals(obj);
        }
        /// <summary>
        /// Combines the same two fields that == compares.
        /// </summary>
        public override int GetHashCode()
        {
            return (X.GetHashCode() ^ Y.GetHashCode());
        }


        /// <summary>
        /// Supplies MaxDateTimeAvailable; when it is null, no limit applies.
        /// </summary>
        public Func<DateTime> GetMaxDateTimeAvailable;

        /// <summary>
        /// Falls back to DateTime.MaxValue when no callback is set.
        /// </summary>
        public DateTime MaxDateTimeAvailable
        {
            get
            {
                if(GetMaxDateTimeAvailable == null)
                    return DateTime.MaxValue;
                return GetMaxDateTimeAvailable();
            }
        }
    }

    /// <summary>
    /// Result of hit-testing a chart primitive: which primitive was hit, which of its parts, and
    /// which value axis it uses.
    /// </summary>
    public class PrimitiveAtMousePosition
    {
        public IPrimitiveOfChart Primitive{ get; private set; }
        public PartsOfPrimitive Parameter { get; private set; }
        public AcValueAxis Axis { get; set; }

        /// <summary>
        /// primitive must not be null, since its Axis is read. With this constructor, Parameter
        /// keeps its default 0, which is PartsOfPrimitive.Start and not Nowhere.
        /// </summary>
        public PrimitiveAtMousePosition(
            IPrimitiveOfChart primitive)
        {
            this.Primitive = primitive;
            this.Axis = primitive.Axis;
        }
        public PrimitiveAtMousePosition(
            IPrimitiveOfChart primitive,
            PartsOfPrimitive parameter)
            : this(primitive)
        {
            this.Parameter = parameter;
        }

        /// <summary>
        /// Used only for the shared Empty instance, with no primitive and the part Nowhere.
        /// </summary>
        private PrimitiveAtMousePosition()
        {
            Primitive = null;
            Parameter = PartsOfPrimitive.Nowhere;
        }
        /// <summary>
        /// A single instance is shared by all callers, so its settable Axis is shared as well.
        /// </summary>
        static readonly PrimitiveAtMousePosition _Empty = new PrimitiveAtMousePosition();
        public static PrimitiveAtMousePosition Empty
        {
            get { return _Empty; }
        }

        /// <summary>
        /// Emptiness depends only on Primitive, so an instance that has a primitive but the part
        /// Nowhere is not empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return Primitive == null;
            }
        }
    }

    public enum AcValueAxisModes
    {
        [EnumDescription("Автоматическая", AcValueAxisModes.vamAutomatic)]
        vamAutomatic,
        [EnumDescription("Ручная", AcValueAxisModes.vamManual)]
        vamManual
    }

    /// <summary>
    /// Returns whether a prefix applies for the panel at index, passing its text, brush and font
    /// out.
    /// </summary>
    public delegate bool AddPrefixToPanelCaptionHandler(
        int index, out string text,
        out Brush brush, out Font font);
    public delegate void AfterDrawChartHandler(TorlafenChart chart);
    public enum TorlafenColorsCategory
    {
        accSeriesLine,
        accSeriesUp,
        accSeriesDown,
        accPrimitive
    }
    public delegate void BeforeDrawChartHandler(TorlafenChart chart, AcDrawingMode mode);
    public enum ChartingSymbols
    {
        [Description("Стрелка вверх")]
        [EnumDescription("Стрелка вверх", ChartingSymbols.ArrowUp)]
        ArrowUp = 100,
        [Description("Стрелка вниз")]
        [EnumDescription("Стрелка вниз", ChartingSymbols.ArrowDown)]
        ArrowDown = 101,
        [Description("Стрелка влево")]
        [EnumDescription("Стрелка влево", ChartingSymbols.ArrowLeft)]
        ArrowLeft = 102,
        [Description("Стрелка вправо")]
        [EnumDescription("Стрелка вправо", ChartingSymbols.ArrowRight)]
        ArrowRight = 103
    }
    /// <summary>
    /// Returns whether padding is needed, passing the left padding out.
    /// </summary>
    public delegate bool CheckIfNeedPaddingHandler(AcPanel panel, out int left);
    public delegate bool CheckIfOnlineHandler(out Bitmap image);
    public delegate Color ColorByIndex(int index);
    public delegate Color ColorByType(Type type);
    public delegate void ColorsChangedHandler(object sender, Color[] newColors);
    public delegate void CopyRequestHandler(object element);
    /// <summary>
    /// The handler can change the value in place through ref.
    /// </summary>
    public delegate void CorrectValueHandler(ref int value);
    public delegate void DefaultColors(
        out Color back,
        out Color font,
        out Color up,
        out Color down,
        out Color vol);
    public delegate double DifferenceFunction(double val1, double val2);
    /// <summary>
    /// Stages carry fixed numbers from 0, so a default-initialized field reads as dmsUndefined.
    /// </summary>
    public enum DrawingModeStages
    {
        dmsUndefined = 0,
        dmsStarted = 1,
        dmsDrawing = 2,
        dmsFinished = 3,
        dmsObjectMoving = 4,
        dmsPointMoving = 5,
        dmsNarrowing = 6
    }
    public delegate void DrawingTradingAreaHandler(FastGraphics canvas, Rectangle area, int tenthY);
    public delegate bool EditSettigs(object element, Point location);
    public enum ExtLineStyles
    {
        Solid,
        DashBig,
        DashSmall,
        Dot,
        Undefined
    }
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
        Bar
    }
    public enum FibonacciView
    {
        fvLevels,
        fvFan,
        fvArc
    }
    public interface IAcAggregatedSeries
    {
        bool GetSelected();
        void SetSelected(bool Value);
        string GetCaption(bool brackets, bool include);
        string GetLabel(int id);
        LinkedList<int> GetAllSeries();
        object GetParent();
        void ParametersChanged();
        Pen GetPen(object sender);
        AcPen GetVirtualPen();
        bool Is2Draw(bool scrolling);
        string[] GetPropertiesToExclude();
        double GetPriceStep();
        List<TextDefine> GetTexts();
        int GetProfileGrouping();
        bool GetProfileLabel(out double value, out Brush back);
        int GetSignOfChange(AcValue value);
        PointTypes GetPointType();
        void MouseButtonUp(MouseEventArgs e);
        void MouseButtonDown(AcValue value, MouseEventArgs e);
        void DrawCustom(FastGraphics canvas,
                        AcSeries series,
                        int x,
                        AcValue value,
                        bool first,
                        bool selected,
                        bool visible,
                        int index,
                        int imin,
                        int imax);
    }
    public interface IPrimitiveOfChart
    {
        AcValueAxis Axis { get; set; }
        void DrawLabel(FastGraphics canvas);
        PrimitiveAtMousePosition AtPosition(int x, int y);
        PrimitiveAtMousePosition AtPosition(System.Drawing.Point point);
        IPrimitiveOfChart Clone();
    }

    public delegate int IndexOfColor(Color color);
    /// <summary>
    /// Returns whether an index was found and writes it through ref index.
    /// </summary>
    public delegate bool IndexOfTime(AcValueAxis axis, long from, long time, ref int index);
    public delegate int IntValueHandler();
    /// <summary>
    /// Values start at 10, so a default-initialized field holds none of the named modes.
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
    }
    public delegate void MouseOnCaptionHandler(TorlafenChart chart, object series);
    public delegate void MouseOnSystemButtonHandler(TorlafenChart chart, AcPanel panel);
    /// <summary>
    /// The handler reports through done whether the removal was carried out.
    /// </summary>
    public delegate void OnAggregateRemovingHandler(IAcAggregatedSeries aggregate, out bool done);
    public delegate void OnBackColorChangedHandler(Color color);
    public delegate void OnChartFontChangedHandler(AcFont font);
    /// <summary>
    /// Handlers can set changed through ref to report that preparing the chart altered something.
    /// </summary>
    public delegate void OnChartPreparedHandler(
        FastGraphics canvas,
        long from, long to,
        ref bool changed);
    /// <summary>
    /// The handler reports through changed whether the scroll by delta changed the view.
    /// </summary>
    public delegate void OnChartScrolledHandler(int delta, out bool changed);
    public delegate void OnChartZoomRectHandler(DateTime from, DateTime to);
    public delegate void OnDrawingChartHandler(FastGraphics Canvas, TorlafenChart Chart, out int Points);
    public delegate void OnMouseModeChangedHandler(MouseModes mode);
    public delegate void OnPanelResizedEventHandler(TorlafenChart sender, bool IsLoading);
    public delegate void OnPrimitiveAddedHandler(TorlafenChart Chart, AcPrimitive primitive);
    public delegate void OnPrimitiveChangedHandler(AcPrimitive primitive);
    public delegate void OnPrimitiveRemovedHandler(TorlafenChart Chart, AcPrimitive primitive);
    /// <summary>
    /// The handler can overwrite toSet through ref.
    /// </summary>
    public delegate void OnSetFlagHandler(bool toChange, ref bool toSet);
    /// <summary>
    /// The handler receives the requested mode and can replace the mode actually set through ref
    /// toSet.
    /// </summary>
    public delegate void OnSetMouseModeHandler(MouseModes toChange, ref MouseModes toSet, object additional);
    public delegate void OneOfColorsChangedHandler(object sender, TorlafenColorsCategory category, Color oldColor, Color newColor);
    public delegate int PanelHeightHandler(AcPanel panel);
    /// <summary>
    /// Nowhere is -1, so the default value 0 means Start.
    /// </summary>
    public enum PartsOfPrimitive
    {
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
    public delegate void PointsHadler(TorlafenChart chart);
    public delegate List<AcPoint> PointsList(AcValueAxis axis, AcSeries series, object flag, long from, long to);
    /// <summary>
    /// Flag values can be combined with |; for example, TrendLine|Label is 6. Any is 0 and sets no
    /// bit, so HasFlag(Any) is true for every value.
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
    public delegate void PrimitiveWasDrawnHandler(AcPrimitive primitive);
    public delegate Rectangle RectangleValueHandler();
    public delegate long RoundTime(long time);
    /// <summary>
    /// Each style with an attribute lists the point types it accepts: ssLine accepts simple, candle
    /// and MPV points, while ssLineClose accepts only candles. ssGradientHistogram and ssCustom
    /// carry no attribute, and the list for ssMultiLine is empty.
    /// </summary>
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
        [SeriesStyleDescription("Close", new PointTypes[] { PointTypes.ptCandle }, SeriesStyle.ssLineClose)]
        ssLineClose = 208,
        [SeriesStyleDescription("Hollow candle", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssHollowCandle)]
        ssHollowCandle = 209,

        ssGradientHistogram = 210,
        [SeriesStyleDescription("HLC", new PointTypes[] { PointTypes.ptCandle, PointTypes.ptMPV }, SeriesStyle.ssHlcBar)]
        ssHlcBar = 211,
        [SeriesStyleDescription("Histogram Up&Down", new PointTypes[] { PointTypes.ptSimple }, SeriesStyle.ssHistogramUpDown)]
        ssHistogramUpDown = 212,
        [SeriesStyleDescription("Histogram Positive/Negative", new PointTypes[] { PointTypes.ptSimple }, SeriesStyle.ssHistogramPosNeg)]
        ssHistogramPosNeg = 213,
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
    /// <summary>
    /// Sizes start at 100, so a default-initialized field holds none of the named sizes.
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
        Large = 102
    }
    public delegate long TimeByIndex(AcValueAxis axis, long from, int index);
    public enum TrendType
    {
        Trend,
        Ray,
        Range,
        Unknown
    }
}
