/*
 * Draws and hit-tests an Andrews pitchfork built from three chart points, which are kept in the
 * base class's indexed point list. Recalculate derives MiddlePoint, the midpoint between the
 * second and third points snapped to a whole bar. Draw and CheckPoint both do nothing until that
 * point exists, and Draw calls Recalculate itself when it is empty. Drawing works in screen
 * pixels: a median ray runs from the first point through the midpoint of the other two, two
 * parallel rays pass through the second and third points, and a segment joins those two points.
 * ToConfigString and CreateFromString write and read the same pipe-separated field order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using ChartEngines.Interfaces;
namespace ChartEngines
{
  public class AcAndrewsPitchfork : AcLinePrimitive
  {
    /// <summary>
    /// Stays empty until Recalculate succeeds, and CheckPoint and Draw both gate all their output
    /// on it.
    /// </summary>
    protected AcPoint MiddlePoint;
    /// <summary>
    /// A1 and B1 are the slope and intercept of the line through the second and third points, with
    /// X measured in bars from the first point. A2 and B2 are the same for the line from the first
    /// point to MiddlePoint.
    /// </summary>
    private double A1;
    private double B1;
    private double A2;
    private double B2;

    [EditableProperty("Точка №1", "First", null, 7, 210)]
    public AcPoint FirstPoint
    {
      get { return GetPoint(0); }
      set { this.SetPoint(0, value); }
    }

    /// <summary>
    /// Stores points through DoSetIndexedPoint, so the FirstPoint, SecondPoint and ThirdPoint
    /// properties map to slots 0, 1 and 2.
    /// </summary>
    public override void SetPoint(int index, AcPoint point)
    {
      this.DoSetIndexedPoint(index, point);
    }

    [EditableProperty("Стиль", "Style", null, 10, 210)]
    public IAcPen VirtualPen
    {
      get { return this.GetVirtualPen(); }
      set { this.SetVirtualPen(value); }
    }

    [EditableProperty("Точка №2", "Second", null, 8, 210)]
    public AcPoint SecondPoint
    {
      get { return GetPoint(1); }
      set { SetPoint(1, value); }
    }

    [EditableProperty("Точка №3", "Third", null, 9, 210)]
    public AcPoint ThirdPoint
    {
      get { return GetPoint(2); }
      set { SetPoint(2, value); }
    }

    public AcAndrewsPitchfork(IChartEngine chart, IAcValueAxis axis, AcPoint[] points, Color color, int penWidth, ExtLineStyles penStyle)
      : base(chart, axis, color, penWidth, penStyle)
    {
      PrimitiveType = PrimitiveTypes.pyMainTool;
      SetPoints(points);
    }

    public void SetPoints(AcPoint[] points)
    {
      // Old points are cleared first, so an array shorter than three leaves the fork incomplete
      // and Recalculate leaves MiddlePoint empty.
      ClearPoints();
      for (int i = 0; i < points.Length; i++)
        SetPoint(i, points[i]);
    }

    /// <summary>
    /// Rebuilds MiddlePoint from the three points, using bar indices relative to the first point,
    /// which is bar 0.
    /// </summary>
    public override void Recalculate()
    {
      var leftIndex = 0;
      var rightIndex = -1;
      var middleIndex = -1;
      // Reset first so that every early return leaves no stale midpoint.
      MiddlePoint = AcPoint.Empty;

      if (PointsCount != 3)
        return;

      // rightIndex becomes the second point's bar offset from the first point and middleIndex the
      // third point's offset; if either lookup fails, no midpoint is made.
      if (!
        Axis.Panel.Parent.GetIndexOfTime(Axis, FirstPoint.X, GetPointByIndex(1).X, ref rightIndex) ||
        !Axis.Panel.Parent.GetIndexOfTime(Axis, FirstPoint.X, LastPoint.X, ref middleIndex)
      )
        return;

      var f_FirstY = StartPoint.Y;
      var f_SecondY = GetPointByIndex(1).Y;
      var f_ThirdY = LastPoint.Y;

      var f_Y = f_SecondY + (f_ThirdY - f_SecondY) / 2;

      // General case: distinct bars and distinct prices, so the line between the two points has a
      // finite, nonzero slope.
      if (rightIndex != middleIndex && f_SecondY != f_ThirdY)
      {
        A1 = (f_SecondY - f_ThirdY) / (rightIndex - middleIndex);
        // Averages the intercepts computed from each point, which are equal for an exact line.
        B1 = (f_ThirdY - A1 * middleIndex + f_SecondY - A1 * rightIndex) / 2;

        // Solves for the bar where the line reaches the average price, rounds it to a whole bar,
        // then recomputes the price on the line at that bar. Example: second point at bar 4 with
        // price 10 and third at bar 8 with price 20 give A1 = 2.5, B1 = 0, f_Y = 15, bar 6 and
        // price 15.
        var middleIndex1 = (int)Math.Round((f_Y - B1) / A1);
        f_Y = A1 * middleIndex1 + B1;

        var f_MiddleTime = Axis.Panel.Parent.GetTimeByIndex(Axis, StartPoint.X, middleIndex1);
        // A non-positive time means the bar could not be mapped back to a time, so MiddlePoint
        // stays empty.
        if (f_MiddleTime > 0)
        {
          MiddlePoint = Chart.CreatePoint(f_MiddleTime, f_Y,false);

          A2 = (f_FirstY - f_Y) / (leftIndex - middleIndex1);
          B2 = (f_Y - A2 * middleIndex1 + f_FirstY - A2 * leftIndex) / 2;
        }
      }
      else
      {
        // When both points sit on one bar, the midpoint takes the second point's time and the
        // average price.
        if (rightIndex == middleIndex)
        {
          MiddlePoint = Chart.CreatePoint(GetPointByIndex(1).X, f_Y, false);
        }
        else
        {
          // When the prices are equal, the midpoint sits at the rounded halfway bar at that shared
          // price; bars 3 and 8 give 3 + 5/2 = 5.5, which rounds to 6.
          var middleIndex1 = (int)Math.Round(rightIndex + (middleIndex - rightIndex) / 2d);
          var middleTime = Axis.Panel.Parent.GetTimeByIndex(Axis, StartPoint.X, middleIndex1);
          if (middleTime > 0)
          {
            MiddlePoint = Chart.CreatePoint(middleTime, GetPointByIndex(1).Y, false);
          }
        }
      }
    }

    /// <summary>
    /// Hit-tests the median first and then the line through the second and third points. Both ends
    /// of each line are converted to bar indices inside a rectangle that spans the visible bars and
    /// the axis value range.
    /// </summary>
    public override PartsOfPrimitive CheckPoint(int x, int y)
    {
      PartsOfPrimitive result = PartsOfPrimitive.NotInPrimitive;

      if (PointsCount != 3 || MiddlePoint.IsEmpty)
        return result;

      var leftPoint = -1;
      var rightPoint = -1;
      if ((!Chart.TryGetIndexOfTime(Axis, Chart.GetVisibleStart(), ref leftPoint)) ||
        (!Chart.TryGetIndexOfTime(Axis, Chart.GetVisibleEnd(), ref rightPoint))
      )
        return result;

      var firstScreenPoint = new Point();
      var secondScreenPoint = new Point();
      var thirdScreenPoint = new Point();

      var firstInChart = Chart.TryConvertAcPoint2ScreenPoint(Axis, FirstPoint, ref firstScreenPoint);
      var secondInChart = Chart.TryConvertAcPoint2ScreenPoint(Axis, SecondPoint, ref secondScreenPoint);
      var thirdInChart = Chart.TryConvertAcPoint2ScreenPoint(Axis, ThirdPoint, ref thirdScreenPoint);

      var chartRect = new AcRect(leftPoint, Axis.FMin, rightPoint, Axis.FMax);

      AcPoint[] apts;
      LineEquasion eq;

      AcPoint iPoint = FirstPoint;
      AcPoint iRefPoint = MiddlePoint;
      var isAsc = iPoint.X > iRefPoint.X;
      var isDesc = iPoint.X < iRefPoint.X;
      Point[] screenPoints = null;
      var index1 = -1;
      var index2 = -1;
      if (Chart.TryGetIndexOfTime(Axis, iPoint.X, ref index1) && Chart.TryGetIndexOfTime(Axis, iRefPoint.X, ref index2))
      {
        iPoint.X = index1;
        iRefPoint.X = index2;
        screenPoints = GetLine(Chart, chartRect, ref iPoint, ref iRefPoint, isAsc, isDesc, rightPoint, out apts, out eq);
      }

      if (screenPoints != null)
      {
        // Only the first point acts as a handle on the median, and only when it converts to a
        // screen position.
        Point? refPoint = firstInChart ? (Point?)firstScreenPoint : null;
        result = CheckPoint(screenPoints, refPoint, null, x, y);
        // Any hit on the median, whether on the line or on the handle, is reported as the whole
        // primitive.
        if (result != PartsOfPrimitive.NotInPrimitive)
          result = PartsOfPrimitive.AllPrimitive;
      }

      // The second line is tried only when the median missed. It passes the third point's bar
      // index where the median passed the right visible bar.
      if (result == PartsOfPrimitive.NotInPrimitive)
      {
        iPoint = SecondPoint;
        iRefPoint = ThirdPoint;
        isAsc = iPoint.X > iRefPoint.X;
        isDesc = iPoint.X < iRefPoint.X;
        if (Chart.TryGetIndexOfTime(Axis, iPoint.X, ref index1) && Chart.TryGetIndexOfTime(Axis, iRefPoint.X, ref index2))
        {
          iPoint.X = index1;
          iRefPoint.X = index2;
          screenPoints = GetLine(Chart, chartRect, ref iPoint, ref iRefPoint, isAsc, isDesc, index2, out apts, out eq);
        }

        if (screenPoints != null)
        {
          var p1 = secondInChart ? (Point?)secondScreenPoint : null;
          var p2 = thirdInChart ? (Point?)thirdScreenPoint : null;
          result = CheckPoint(screenPoints, p1, p2, x, y);
          // Results up to SecondPoint move one step up the PartsOfPrimitive values, so this line's
          // two handles report as the pitchfork's second and third points; anything beyond
          // SecondPoint becomes the whole primitive.
          if (result > PartsOfPrimitive.SecondPoint)
            result = PartsOfPrimitive.AllPrimitive;
          else if (result != PartsOfPrimitive.NotInPrimitive)
            result = result + 1;
        }
      }
      return result;
    }

    public override void Draw(IGraphics canvas)
    {
      if (MiddlePoint == AcPoint.Empty)
      {
        Recalculate();
        if (MiddlePoint == AcPoint.Empty)
          return;
      }

      IChartEngine parent = Axis.Panel.Parent;
      // Видимость/ левая и правая вид
      var visibleStart = parent.GetVisibleStart();
      var visibleEnd = parent.GetVisibleEnd();
      var pen = VirtualPen.ParseToPen();

      var left = visibleStart;
      // Draws only when the axis has a usable value range and both visible bounds are positive.
      if ((Axis.MinMaxInited()) && (Axis.FMax > double.MinValue) && (Axis.FMin < double.MaxValue) && (visibleStart > 0) && (visibleEnd > 0))
      {
        if (PointsCount == 3 && !MiddlePoint.IsEmpty)
        {
          var i1 = -1;
          var i2 = -1;

          parent.GetIndexOfTime(Axis, left, visibleStart, ref i1);
          parent.GetIndexOfTime(Axis, left, visibleEnd, ref i2);

          // The right edge is widened by BarsInRightPadding times UseRightPadding, so the rays can
          // reach into the padding area.
          var chartRect = new AcRect(i1, Axis.FMin, i2 + (int)(parent.BarsInRightPadding * parent.UseRightPadding), Axis.FMax);

          var points = new[] {
            StartPoint,
            SecondPoint,
            ThirdPoint,
          };

          var i = -1;
          // Replaces each point's time with its bar index counted from the visible start, which is
          // the form IndexedPoint2ScreenPoint takes.
          for (int x = 0; x < points.Length; x++)
          {
            parent.GetIndexOfTime(Axis, left, points[x].X, ref i);
            points[x].X = i;
          }

          Point p;
          Point p1;
          Point p2;
          parent.IndexedPoint2ScreenPoint(Axis, (int)points[0].X, points[0].Y, out p2);
          parent.IndexedPoint2ScreenPoint(Axis, (int)points[1].X, points[1].Y, out p1);
          parent.IndexedPoint2ScreenPoint(Axis, (int)points[2].X, points[2].Y, out p);

          // The median's target is recomputed as the pixel midpoint of the second and third screen
          // points, so the drawn fork does not use the bar-snapped MiddlePoint.
          var middleX = (p1.X + p.X) / 2;
          var middleY = (p1.Y + p.Y) / 2;

          var eq = new LineEquasion(p2, new Point(middleX, middleY));
          // Parallels to the median through the second and third points form the outer tines.
          var p1Eq = eq.Parallel(p1, 0);
          var pEq = eq.Parallel(p, 0);

          DrawLine(canvas, parent, chartRect, pen, eq, p2);
          DrawLine(canvas, parent, chartRect, pen, p1Eq, p1);
          DrawLine(canvas, parent, chartRect, pen, pEq, p);
          canvas.DrawLine(pen, p1, p);

          // Selection handles are 4-pixel squares centred on the midpoint and on each of the three
          // points.
          if (IsSelected)
          {
            canvas.DrawRectangle(pen, middleX - 2, middleY - 2, 4, 4);
            canvas.DrawRectangle(pen, p2.X - 2, p2.Y - 2, 4, 4);
            canvas.DrawRectangle(pen, p1.X - 2, p1.Y - 2, 4, 4);
            canvas.DrawRectangle(pen, p.X - 2, p.Y - 2, 4, 4);
          }
        }
        else
        {
          // Without a complete fork, a selected primitive shows handles only for the points that
          // convert to the screen.
          if (IsSelected)
          {
            var points = GetVisiblePoints(parent, visibleStart, visibleEnd);
            foreach (var point in points)
            {
              var screenPoint = new Point();
              if (TorlafenChart.AcPoint2ScreenPoint(parent, Axis, point, ref screenPoint))
                canvas.DrawRectangle(pen, screenPoint.X - 2, screenPoint.Y - 2, 4, 4);
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws a ray from the given point to the chart edge in the equation's direction. A
    /// non-vertical ray starts at the point, clamped to the chart's left or right edge, runs to the
    /// opposite edge, and takes its Y values from the equation. A vertical ray runs from the point
    /// to the screen Y of chartRect's top or bottom. If no direction flag matches, the coordinates
    /// stay -1.
    /// </summary>
    private void DrawLine(IGraphics canvas, IChartEngine chart, AcRect chartRect, Pen pen, LineEquasion eq, Point point)
    {
      int fromX = -1;
      int toX = -1;
      int fromY = -1;
      int toY = -1;
      if ((eq.LineState & LineDirection.Vertical) == 0)
      {
        if ((eq.LineState & LineDirection.LeftToRight) != 0)
        {
          fromX = chart.LeftPoint < point.X ? point.X : chart.LeftPoint;
          toX = chart.RightPoint;
        }
        else if ((eq.LineState & LineDirection.RightToLeft) != 0)
        {
          fromX = chart.RightPoint > point.X ? point.X : chart.RightPoint;
          toX = chart.LeftPoint;
        }
        eq.GetY(fromX, ref fromY);
        eq.GetY(toX, ref toY);
      }
      else
      {
        if ((eq.LineState & LineDirection.DownToUp) != 0)
        {
          fromX = point.X;
          fromY = point.Y;
          toX = point.X;
          toY = Axis.GetY(chartRect.Top);
        }
        else if ((eq.LineState & LineDirection.UpToDown) != 0)
        {
          fromX = point.X;
          fromY = point.Y;
          toX = point.X;
          toY = Axis.GetY(chartRect.Bottom);
        }
      }

      canvas.DrawLine(pen, fromX, fromY, toX, toY);
    }

    /// <summary>
    /// Writes the base config, then the class id, panel index, axis index, pen and the three
    /// points, with each field after the class id followed by '|'.
    /// </summary>
    public override string ToConfigString(bool addType)
    {
      return base.ToConfigString(addType) +
        ((int)AcPrimitiveClasses.pcAndrewsPitchfork).ToString() +
        Axis.Panel.PanelIndex.ToString() + "|" +
        Axis.AxisIndex.ToString() + "|" +
        VirtualPen + "|" +
        FirstPoint + "|" +
        SecondPoint + "|" +
        ThirdPoint + "|";
    }

    public override DetailedPrimitiveType DetailedPrimitiveType
    {
      get
      {
        return DetailedPrimitiveType.dptAndrewsPitchfork;
      }
    }

    public override string ToString()
    {
      return "Эндрюс";
    }

    /// <summary>
    /// Drops the first character, then needs exactly ten '|' pieces: panel, axis, pen, three
    /// time/price pairs, and the empty piece after the trailing '|'. Times parse as integers and
    /// prices with the invariant culture. Any other piece count returns null.
    /// </summary>
    public static AcPrimitive CreateFromString(IChartEngine chart, string parameters, IAcValueAxis axis = null)
    {
      AcAndrewsPitchfork result = null;
      parameters = parameters.Remove(0, 1);
      string[] pr = parameters.Split('|');
      if (pr.Length == 10)
      {
        var panel = int.Parse(pr[0]);
        var axisIndex = int.Parse(pr[1]);
        var pen = AcPen.CreateFromString(chart, pr[2]);
        var point1 = chart.CreatePoint(int.Parse(pr[3]), Double.Parse(pr[4], CultureInfo.InvariantCulture), false);
        var point2 = chart.CreatePoint(int.Parse(pr[5]), Double.Parse(pr[6], CultureInfo.InvariantCulture), false);
        var point3 = chart.CreatePoint(int.Parse(pr[7]), Double.Parse(pr[8], CultureInfo.InvariantCulture), false);
        // An axis passed in by the caller overrides the stored panel and axis indices.
        var iAxis = axis ?? chart.ChartPanels[panel].GetAxis(axisIndex);
        result = iAxis.AddAndrewsPitchfork(pen.ParseToPen(), new AcPoint[] { point1, point2, point3 }, pen.PenColor) as AcAndrewsPitchfork;
        result.Color = pen.PenColor;
      }
      if (result != null)
        result.Recalculate();
      return result;
    }

    protected override int TotalPoints
    {
      get { return 3; }
    }

    /// <summary>
    /// The fork is valid only when no two of its three points coincide.
    /// </summary>
    public override bool IsCorrect()
    {
      return StartPoint != SecondPoint && StartPoint != ThirdPoint && SecondPoint != ThirdPoint;
    }

    /// <summary>
    /// Returns the bounding box as two points: the earliest time with the highest price, and the
    /// latest time with the lowest price.
    /// </summary>
    public override AcPoint[] GetLimits()
    {
      var from = Math.Min(Math.Min(StartPoint.X, SecondPoint.X), ThirdPoint.X);
      var to = Math.Max(Math.Max(StartPoint.X, SecondPoint.X), ThirdPoint.X);
      var min = Math.Min(Math.Min(StartPoint.Y, SecondPoint.Y), ThirdPoint.Y);
      var max = Math.Max(Math.Max(StartPoint.Y, SecondPoint.Y), ThirdPoint.Y);
      return new[] { Chart.CreatePoint(from, max, false), Chart.CreatePoint(to, min, false) };
    }

    public override PrimitiveAtMousePosition AtPosition(int x, int y)
    {
      PartsOfPrimitive partInPosition = CheckPoint(x, y);
      if (partInPosition == PartsOfPrimitive.NotInPrimitive)
        return PrimitiveAtMousePosition.Empty;
      return new PrimitiveAtMousePosition(this, partInPosition);
    }

    /// <summary>
    /// Starts primitive mouse mode with no specific part given.
    /// </summary>
    public override void MouseDown()
    {
      MouseDown(MouseModes.mmPrimitive, null);
    }
  }
}
