/*
 * Base class for channel drawing tools. It keeps the display variant, a background colour whose
 * alpha byte doubles as the transparency, and a flag that switches the fill on or off, and it
 * exposes these as editable properties. CreateFromString rebuilds a channel from a '|'-separated
 * string: it reads the shared header, resolves the value axis, then hands the remaining parts to
 * the builder for the chosen variant. That builder creates the channel through the axis and sets
 * its fields afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
namespace ChartEngines
{
  /// <summary>
  /// Base for channel tools. DisplayAs selects the variant, and the background colour and
  /// transparency are stored together in _backColor.
  /// </summary>
  public abstract class AcChannel : AcLinePrimitive, IFigureWithBackgroundAndTransparency
  {
    /// <summary>
    /// Picks the label in ToString, the builder used in CreateFromString, and the variant passed to
    /// MouseDown.
    /// </summary>
    public ChannelView DisplayAs;
    public object Additional;

    /// <summary>
    /// Kept as a plain int; the getter builds a fresh AcColorIndex from it, and the setter keeps
    /// only the incoming ColorIndex.
    /// </summary>
    private int _backColorIndex;
    public AcColorIndex BackColorIndex
    {
      get { return GetBackColorIndex(); }
      set { this.SetBackColorIndex(value); }
    }

    private AcColorIndex GetBackColorIndex()
    {
      return new AcColorIndex(_backColorIndex);
    }
    private void SetBackColorIndex(AcColorIndex value)
    {
      _backColorIndex = value.ColorIndex;
    }

    /// <summary>
    /// Holds RGB and alpha together, so the Transparency property reads and writes this same field.
    /// </summary>
    protected Color _backColor;
    [EditableProperty("Заливка", "Background", null, 13, 160)]
    public AcColorChecked BackColor
    {
      get { return this.GetBackColor(); }
      set { this.SetBackColor(value); }
    }

    /// <summary>
    /// Splits the pair: the colour, including its alpha, goes to _backColor and the check state
    /// goes to useBackground, so assigning BackColor also resets the transparency.
    /// </summary>
    private void SetBackColor(AcColorChecked value)
    {
      _backColor = value.Color;
      this.useBackground = value.Checked;
    }

    private AcColorChecked GetBackColor()
    {
      return new AcColorChecked(useBackground, _backColor);
    }

    [EditableProperty("Прозрачность", "Transparency", null, 14, 210)]
    public AcInterval Transparency
    {
      // Transparency is the alpha byte of the background colour, 0 to 255.
      get { return new AcInterval(_backColor.A, 0, 255); }
      set { SetTransparency(value); }
    }

    /// <summary>
    /// For example, value 128 applied to opaque red (255,255,0,0) yields (128,255,0,0).
    /// </summary>
    private void SetTransparency(AcInterval value)
    {
      // Keeps the RGB values and the background flag; only the alpha changes.
      BackColor = new AcColorChecked(useBackground, Color.FromArgb(value.Value, _backColor.R, _backColor.G, _backColor.B));
    }

    [EditableProperty("Стиль", "Style", null, 10, 210)]
    public IAcPen VirtualPen
    {
      get { return this.GetVirtualPen(); }
      set { this.SetVirtualPen(value); }
    }

    public Pen Pen
    {
      get { return this.GetPen(); }
      set { this.SetPen(value); }
    }

    [EditableProperty("Влево", "Ray left", null, 15, 210)]
    public bool RayLeft { get; set; }

    [EditableProperty("Вправо", "Ray right", null, 16, 210)]
    public bool RayRight { get; set; }

    public virtual void SetPoints(IChartEngine chart, long from, long to)
    {
    }

    /// <summary>
    /// Starts true, and the constructor sets it again through BackColor.
    /// </summary>
    protected bool useBackground = true;
    /// <summary>
    /// The base constructor runs first; BackColor is then set with Checked true, so the fill starts
    /// on and its alpha comes from back.
    /// </summary>
    protected AcChannel(IChartEngine chart, IAcValueAxis axis, Color color, int penWidth, ExtLineStyles penStyle, Color back, ChannelView viewAs)
      : base(chart, axis, color, penWidth, penStyle)
    {
      DisplayAs = viewAs;
      PrimitiveType = PrimitiveTypes.pyMainTool;
      this.BackColor = new AcColorChecked(true, back);
    }
    /// <summary>
    /// Returns null at this level, so callers must handle a null result.
    /// </summary>
    public virtual SortedList<int, AcPoint[]> GetLines(IChartEngine chart, long chartLeft, long chartRight, bool transform)
    {
      return null;
    }

    /// <summary>
    /// A channel exposes two points: index 0 is the start, and any other index returns the last
    /// point.
    /// </summary>
    public override AcPoint GetPoint(int index)
    {
      if (index == 0)
        return base.GetPoint(0);
      else
        return LastPoint;
    }
    /// <summary>
    /// Any other DisplayAs value yields an empty string.
    /// </summary>
    public override string ToString()
    {
      string result = "";
      switch (DisplayAs)
      {
        case ChannelView.channelEqual:
          result = "Канал";
          break;
        case ChannelView.channelLinearRegression:
          result = "Регрессия";
          break;
      }
      return result;
    }
    /// <summary>
    /// Layout after the class digit: part 0 is the view, 1 the panel, 2 the axis index, 3 the pen,
    /// and parts 4 onwards are variant data. The pitchfork branch receives the string before the
    /// class digit is removed. An unlisted view returns null.
    /// </summary>
    public static new AcPrimitive CreateFromString(IChartEngine chart, string parameters, IAcValueAxis axis = null)
    {
      AcChannel result = null;
      // Only the first character is read as the class, so the class values used here must be
      // single digits.
      AcPrimitiveClasses pclass = (AcPrimitiveClasses)Int32.Parse(parameters.Substring(0, 1));
      if (pclass == AcPrimitiveClasses.pcAndrewsPitchfork)
        return AcAndrewsPitchfork.CreateFromString(chart, parameters, axis);
      parameters = parameters.Remove(0, 1);
      string[] pr = parameters.Split('|');
      // Both variants read parts up to index 13, so shorter strings return null.
      if (pr.Length >= 13)
      {
        var chart_ = (ChannelView)int.Parse(pr[0]);
        var panel = int.Parse(pr[1]);
        var axisIndex = int.Parse(pr[2]);
        var pen = AcPen.CreateFromString(chart, pr[3]);
        // Panel and axis index are parsed even when an axis is passed in, so they must still be
        // numeric.
        var iAxis = axis ?? chart.ChartPanels[panel].GetAxis(axisIndex);
        switch (chart_)
        {
          case ChannelView.channelEqual:
            result = CreateChannelEqual(chart, iAxis, pen, pr);
            break;
          case ChannelView.channelLinearRegression:
            result = CreateLinearRegression(chart, iAxis, pen, pr);
            break;
        }
      }
      return result;
    }
    /// <summary>
    /// Reads parts 4 to 13 in order: from, to, stream, method, deviations, the two ray flags, the
    /// background flag, the packed colour and the colour index. The deviations value is parsed with
    /// the invariant culture, so a decimal point is expected.
    /// </summary>
    private static AcChannelLinearRegression CreateLinearRegression(IChartEngine chart, IAcValueAxis ax, AcPen pen, string[] prms)
    {
      Color backColor;
      var from = long.Parse(prms[4]);
      var to = long.Parse(prms[5]);
      var stream = (OhlcStreams)int.Parse(prms[6]);
      var method = (ChannelMethod)int.Parse(prms[7]);
      var deviations = Double.Parse(prms[8], CultureInfo.InvariantCulture);
      var rayLeft = bool.Parse(prms[9]);
      var rayRight = bool.Parse(prms[10]);
      var isBacgroundUsed = bool.Parse(prms[11]);
      // FromArgb(int) unpacks all four bytes, so the saved transparency comes back with the
      // colour.
      backColor = Color.FromArgb(int.Parse(prms[12]));

      int backIndex;
      // On failure TryParse leaves backIndex at 0.
      int.TryParse(prms[13], out backIndex);

      AcChannelLinearRegression result = ax.AddChannel<AcChannelLinearRegression>(pen.ParseToPen(), pen.PenColor, backColor, method);
      result.Color = pen.PenColor;
      // Reapplied after AddChannel so the fill flag from the string replaces the true flag set by
      // the constructor.
      result.BackColor = new AcColorChecked(isBacgroundUsed, backColor);

      // SetPoints runs before Stream and Deviations are assigned, so any work it does uses the
      // values set when the channel was created.
      result.SetPoints(chart, from, to);
      result.Stream = stream;
      result.Deviations = deviations;
      result.RayLeft = rayLeft;
      result.RayRight = rayRight;

      return result;
    }
    private static AcChannel CreateChannelEqual(IChartEngine chart, IAcValueAxis ax, AcPen pen, string[] prms)
    {
      Color backColor;
      // Parts 4 to 7 give two points, each as an integer x followed by a double y parsed with the
      // invariant culture.
      AcPoint point1 = chart.CreatePoint(int.Parse(prms[4]), Double.Parse(prms[5], CultureInfo.InvariantCulture), false);
      AcPoint point2 = chart.CreatePoint(int.Parse(prms[6]), Double.Parse(prms[7], CultureInfo.InvariantCulture), false);

      double distance = Double.Parse(prms[8], CultureInfo.InvariantCulture);
      bool rayLeft = bool.Parse(prms[9]);
      bool rayRight = bool.Parse(prms[10]);

      var isBacgroundUsed = bool.Parse(prms[11]);
      backColor = Color.FromArgb(int.Parse(prms[12]));

      int backIndex;
      int.TryParse(prms[13], out backIndex);

      AcChannelEqual result = ax.AddChannel<AcChannelEqual>(pen.ParseToPen(), pen.PenColor, backColor, point1, point2);
      result.Color = pen.PenColor;
      result.BackColor = new AcColorChecked(isBacgroundUsed, backColor);

      // Distance and the ray flags are not passed to AddChannel, so they are assigned only after
      // the channel exists.
      result.Distance = distance;
      result.RayLeft = rayLeft;
      result.RayRight = rayRight;
      // An optional 15th part holds a flag; older strings without it still load.
      if (prms.Length > 14)
      {
        bool mode = bool.Parse(prms[14]);
      }

      return result;
    }

    /// <summary>
    /// Reports only the start and last points as the bounds.
    /// </summary>
    public override AcPoint[] GetLimits()
    {
      return new[] { StartPoint, LastPoint };
    }

    /// <summary>
    /// Hit-tests through CheckPoint; a miss gives Empty, and a hit pairs this channel with the part
    /// that was hit.
    /// </summary>
    public override PrimitiveAtMousePosition AtPosition(int x, int y)
    {
      PartsOfPrimitive partInPosition = CheckPoint(x, y);
      if (partInPosition == PartsOfPrimitive.NotInPrimitive)
        return PrimitiveAtMousePosition.Empty;
      return new PrimitiveAtMousePosition(this, partInPosition);
    }

    protected override int TotalPoints
    {
      get { return GetPointsCount(); }
    }
    /// <summary>
    /// Forwards the chart mouse mode together with this channel's variant.
    /// </summary>
    public override void MouseDown()
    {
      MouseDown(MouseModes.mmChart, DisplayAs);
    }

  }
}
