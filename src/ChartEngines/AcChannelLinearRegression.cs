/*
 * Draws a linear regression channel between two chosen bar times. SetPoints fetches one price
 * stream over that range, fits a least-squares line y = A*i + B over bar offsets, and measures a
 * channel half-width by the chosen method. GetLines turns the fit into up to three segments
 * (upper, middle and lower) in bar-index coordinates, clipped to the visible area. Draw, the
 * background fill and CheckPoint all work from those same clipped segments. Editing an anchor
 * property only stores a time, so Recalculate or MovePoints must run SetPoints before the fit
 * reflects it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    public class AcChannelLinearRegression : AcChannel
    {
        //регрессия y=a*x+b; x - номера свечек Y-значения цен
        public double Deviation;
        /// <summary>
        /// A and B are the slope and intercept of the fit, with i counted from zero at the first
        /// fetched point, so B is the middle line's value at the left anchor. Deviation above is
        /// the half-width in price units before it is scaled by Deviations.
        /// </summary>
        public double A;
        public double B;

        /// <summary>
        /// Left anchor time in seconds. The LeftPoint setter and SetPoints store it, and
        /// Recalculate uses it as the start of the fitted range.
        /// </summary>
        private long leftPoint;

        [EditableProperty("Точка №1", "Left", null, 1, 150, 23, false, "")]
        public DateTime LeftPoint
        {
            get => GetLeftPoint();
            // Setting only records the new time. The getter keeps reporting the fitted StartPoint
            // until Recalculate or SetPoints runs again.
            set => leftPoint = DataPoint.SecondsFromDateTime(value);
        }

        private DateTime GetLeftPoint()
        {
            return DataPoint.DateTimeFromSeconds(StartPoint.X);
        }

        [EditableProperty("Точка №2", "Right", null, 2, 150, 23, false, "")]
        public DateTime RightPoint
        {
            get => DataPoint.DateTimeFromSeconds(LastPoint.X);
            // As with LeftPoint, the setter writes rightPoint while the getter reads LastPoint, so
            // the two differ until the channel is refitted.
            set => rightPoint = DataPoint.SecondsFromDateTime(value);
        }

        [EditableProperty("Ряд", "Stream", new object[] { OhlcStreams.ohlcAverage, OhlcStreams.ohlcOpen, OhlcStreams.ohlcClose, OhlcStreams.ohlcMedian }, 3, 150, 23, false, "")]
        public OhlcStreams Stream { get; set; }

        [EditableProperty("Метод", "Method", null, 4, 150, 23, false, "")]
        public ChannelMethod Method { get; set; }

        [EditableProperty("Отклонения", "Deviations", null, 5, 50, 23, false, "")]
        public double Deviations { get; set; }

        /// <summary>
        /// Right anchor time in seconds, paired with leftPoint for Recalculate.
        /// </summary>
        private long rightPoint;

        /// <summary>
        /// The chart comes from the axis panel's parent, and the pen width is truncated to int.
        /// extentions[0] must hold a ChannelMethod, otherwise the index or the cast throws.
        /// </summary>
        public AcChannelLinearRegression(AcValueAxis axis, Pen pen, Color color, Color back, params object[] extentions)
            : this
            (
            axis.Panel.Parent,
            axis,
            color,
            (int)pen.Width,
            AcPen.ExtStyleFromPattern(pen),
            back,
            (ChannelMethod)extentions[0]
            )
        {
        }

        public AcChannelLinearRegression(IChartEngine chart, IAcValueAxis axis, Color color, int penWidth,
            ExtLineStyles penStyle, Color back, ChannelMethod method)
            : base(chart, axis, color, penWidth, penStyle, back, ChannelView.channelLinearRegression)
        {
            // Defaults are the median stream and a channel width of one Deviation on each side.
            Stream = OhlcStreams.ohlcMedian;
            Method = method;
            Deviations = 1;
        }

        /// <summary>
        /// Hit-tests the mouse against the middle line first, then key -1, then key 1, and returns
        /// the first part that CheckIndexedPoint reports. With no stored points or no lines it
        /// returns none.
        /// </summary>
        public override PartsOfPrimitive CheckPoint(int x, int y)
        {
            if (PointsCount <= 0)
            {
                return PartsOfPrimitive.none;
            }

            var visibleStart = Chart.GetVisibleStart();
            var visibleEnd = Chart.GetVisibleEnd();

            var lines = GetLines(Chart, visibleStart, visibleEnd, false);
            if (lines == null)
            {
                return PartsOfPrimitive.none;
            }

            AcPoint[] points;
            var sp = StartPoint;
            var ep = LastPoint;
            int index1 = -1, index2 = -1;
            // Anchor times are turned into bar indexes to match the index coordinates of GetLines.
            // If a lookup fails, that anchor keeps its time value.
            if (Chart.TryGetIndexOfTime(Axis, sp.X, ref index1))
            {
                sp.X = index1;
            }
            if (Chart.TryGetIndexOfTime(Axis, ep.X, ref index2))
            {
                ep.X = index2;
            }

            var retVal = PartsOfPrimitive.none;
            if (lines.TryGetValue(0, out points))
            {
                // When an anchor sits on a clipped end of the segment, its Y is taken from that
                // end, so the handle is checked where the line is drawn.
                if (sp.X == points[0].X)
                {
                    sp.Y = points[0].Y;
                }

                if (ep.X == points[1].X)
                {
                    ep.Y = points[1].Y;
                }

                retVal = CheckIndexedPoint(points, sp, ep, Chart, visibleStart, visibleEnd, x, y);
            }
            if (retVal != PartsOfPrimitive.none)
            {
                return retVal;
            }

            if (lines.TryGetValue(-1, out points))
            {
                // The anchors are shifted by Deviation for this side line. An anchor that
                // coincides with a segment end still takes that end's Y below.
                sp.Y += Deviation;
                ep.Y += Deviation;

                if (sp.X == points[0].X)
                {
                    sp.Y = points[0].Y;
                }

                if (ep.X == points[1].X)
                {
                    ep.Y = points[1].Y;
                }

                retVal = CheckIndexedPoint(points, sp, ep, Chart, visibleStart, visibleEnd, x, y);
            }
            if (retVal != PartsOfPrimitive.none)
            {
                return retVal;
            }

            // A missing key 1 means that line was clipped away, so nothing remains to test.
            if (!lines.TryGetValue(1, out points))
            {
                return PartsOfPrimitive.none;
            }

            sp.Y -= Deviation;
            ep.Y -= Deviation;

            if (sp.X == points[0].X)
            {
                sp.Y = points[0].Y;
            }

            if (ep.X == points[1].X)
            {
                ep.Y = points[1].Y;
            }

            retVal = CheckIndexedPoint(points, sp, ep, Chart, visibleStart, visibleEnd, x, y);
            return retVal;
        }

        /// <summary>
        /// Fits the channel to the stream values between from and to, both times in seconds. Both
        /// bounds are stored first. When fewer than two points come back, the method returns early
        /// and keeps the previous fit and points, and Recalculate later retries the same range.
        /// </summary>
        public override void SetPoints(IChartEngine chart, long from, long to)
        {
            leftPoint = from;
            rightPoint = to;

            var points = chart.GetPointsList(Axis, Axis.SeriesList[0], Stream, from, to);

            if (points == null || points.Count <= 1)
            {
                return;
            }
            
            ClearPoints();

            Deviation = 0;

            double averageY = 0;

            double sum_x = 0, sum_y = 0, sum_xy = 0, sum_x2 = 0;
            // Each point is stored under its loop index, and that index is the x of the fit, so x
            // runs from 0 to Count - 1 regardless of gaps in time.
            for (var i = 0; i < points.Count; i++)
            {
                SetPoint(i, points[i]);
                averageY += points[i].Y;
                sum_x += i;
                sum_y += points[i].Y;
                sum_xy += i * points[i].Y;
                sum_x2 += i * i;
            }
            // This is the least-squares slope with numerator and denominator both negated.
            // Example: Y = 1, 3, 5 gives sum_x 3, sum_y 9, sum_xy 13 and sum_x2 5, so A = (27 -
            // 39) / (9 - 15) = 2 and B = (9 - 6) / 3 = 1, the line y = 2i + 1. With two or more
            // points the denominator is nonzero.
            A = (sum_x * sum_y - points.Count * sum_xy) / (sum_x * sum_x - points.Count * sum_x2);
            B = (sum_y - A * sum_x) / points.Count;

            averageY /= points.Count;

            // A method not handled here leaves Deviation at 0, so all three lines coincide.
            switch (Method) 
            {
                case ChannelMethod.cmMax:
                    //максимальное отклонение
                    Deviation = double.MinValue;
                    // Takes the largest absolute distance of any point from the fitted line.
                    // Starting from double.MinValue works because at least two points exist and
                    // each distance is at least 0. For 1, 3, 5 on y = 2i + 1 the result is 0.
                    for (var i = 0; i < points.Count; i++)
                    {
                        Deviation = Math.Max(Deviation, Math.Abs(points[i].Y - (A * i + B)));
                    }
                    break;

                case ChannelMethod.cmStandardDeviation:
                case ChannelMethod.cmStandardError:
                    //стандартное отклонение
                    Deviation = 0;
                    // Spread is measured around the mean of Y, not around the fitted line, using
                    // the n - 1 divisor. For 1, 3, 5 the mean is 3, the squares sum to 4 + 0 + 4 =
                    // 8, 8 / 2 = 4, and the root is 2.
                    for (var i = 0; i < points.Count; i++)
                    {
                        Deviation += (points[i].Y - averageY) * (points[i].Y - averageY);
                    }
                    Deviation /= points.Count - 1;
                    Deviation = Math.Sqrt(Deviation);

                    // Standard error divides the deviation by the root of the count, which gives 2
                    // / sqrt(3), about 1.155, for the example above.
                    if (Method == ChannelMethod.cmStandardError)
                    {
                        Deviation = Math.Sqrt(Deviation * Deviation / points.Count);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns segments keyed 1, 0 and -1 for offsets of +Deviation, 0 and -Deviation, each
        /// scaled by Deviations. A segment is left out when clipping fails or collapses it to one
        /// point, so callers must test for each key. With transform set, X values are converted
        /// from bar indexes back to times.
        /// </summary>
        public override SortedList<int, AcPoint[]> GetLines(IChartEngine chart, long chartLeft, long chartRight, bool transform)
        {
            var result = new SortedList<int, AcPoint[]>();
            if (PointsCount > 1)
            {
                int rightIndex = -1, leftIndex = -1;
                // The left and right visible bar indexes, both resolved relative to chartLeft,
                // bound the clipping rectangle.
                chart.GetIndexOfTime(Axis, chartLeft, chartLeft, ref leftIndex);
                chart.GetIndexOfTime(Axis, chartLeft, chartRight, ref rightIndex);

                var lineAs = new double[] { Deviation, 0, -Deviation };
                var index = 0;
                foreach (var lineAOffset in lineAs) 
                {
                    int leftLineIndex = -1;
                    chart.GetIndexOfTime(Axis, chartLeft, StartPoint.X, ref leftLineIndex);
                    // The ends sit at the anchor bars, with x = 0 at StartPoint and x =
                    // PointsCount - 1 at LastPoint. Example: A = 2, B = 1, three points, Deviation
                    // 2 and Deviations 1 give an upper line from 3 to 7, a middle line from 1 to 5
                    // and a lower line from -1 to 3.
                    var p1 = chart.CreatePoint(leftLineIndex,
                        A * 0 + B + lineAOffset * Deviations, false);
                    int rightLineIndex = -1;
                    chart.GetIndexOfTime(Axis, chartLeft, LastPoint.X, ref rightLineIndex);
                    var p2 = chart.CreatePoint(rightLineIndex,
                        A * (PointsCount - 1) + B + lineAOffset * Deviations, false);

                    // The rectangle spans the visible bars plus the right padding bars, and the
                    // axis range FMin to FMax. A segment is kept only when FindIntercection
                    // succeeds on it with the ray flags, and the resulting ends differ.
                    var chartRect = new AcRect(leftIndex, Axis.FMin, rightIndex + (int)(chart.BarsInRightPadding * chart.UseRightPadding), Axis.FMax);
                    LineEquasion equasion;
                    if (LineRectIntercetion.FindIntercection(ref p1, ref p2, chartRect, RayLeft, RayRight, out equasion) && p1 != p2)
                    {
                        if (transform)
                        {
                            p1.X = chart.GetTimeByIndex(Axis, chartLeft, (int)p1.X);
                            p2.X = chart.GetTimeByIndex(Axis, chartLeft, (int)p2.X);
                        }
                        // 1 - index maps the loop order to keys 1 for the +Deviation offset, 0 for
                        // the middle and -1 for the -Deviation offset.
                        result.Add(1 - index, new AcPoint[] { p1, p2 });
                    }
                    index++;
                }
            }

            return result;
        }

        /// <summary>
        /// Fills wedge-shaped gaps at the band's side bounds. pts holds the four corners of one
        /// band, where pts[0] and pts[3] are the ends of the two lines on one side and pts[1] and
        /// pts[2] the ends on the other. When exactly one end of a pair lies on minX or maxX, a
        /// right triangle is filled from that end, through the corner at its X and the other end's
        /// Y, to the other end.
        /// </summary>
        public void FillIntersections(IGraphics canvas, List<Point> pts, int minX, int maxX)
        {
            if (pts[0].X == minX)
            {
                if(pts[3].X != minX)
                {
                    canvas.FillPolygon(Brush,
                        new[]
                        {
                            pts[0], new Point(pts[0].X, pts[3].Y), pts[3]
                        });
                }
            }
            if (pts[3].X == minX)
            {
                if (pts[0].X != minX)
                {
                    canvas.FillPolygon(Brush,
                        new[]
                        {
                            pts[3], new Point(pts[3].X, pts[0].Y),pts[0]
                        });
                }
            }
            if (pts[0].X == maxX)
            {
                if (pts[3].X != maxX)
                {
                    canvas.FillPolygon(Brush,
                        new[]
                        {
                            pts[0], new Point(pts[0].X, pts[3].Y), pts[3]
                        });
                }
            }
            if (pts[3].X == maxX)
            {
                if (pts[0].X != maxX)
                {
                    canvas.FillPolygon(Brush,
                        new[]
                        {
                            pts[3], new Point(pts[3].X, pts[0].Y),pts[0]
                        });
                }
            }
            if(pts[1].X == maxX)
            {
                if (pts[2].X != maxX)
                {
                    canvas.FillPolygon(Brush,
                        new[]
                        {
                            pts[1],new Point(pts[1].X, pts[2].Y), pts[2]
                        });
                }
            }
            if(pts[2].X == maxX)
            {
                if (pts[1].X != maxX)
                {
                    canvas.FillPolygon(Brush,
                        new[]
                        {
                            pts[2],new Point(pts[2].X, pts[1].Y), pts[1]
                        });
                }
            }
            if (pts[1].X == minX)
            {
                if(pts[2].X != minX)
                {
                    canvas.FillPolygon(Brush,
                        new[]
                        {
                            pts[1],new Point(pts[1].X, pts[2].Y),pts[2]
                        });
                }
            }
            if (pts[2].X == minX)
            {
                if(pts[1].X != minX)
                {
                    canvas.FillPolygon(Brush,
                       new[]
                       {
                            pts[2],new Point(pts[2].X, pts[1].Y),pts[1]
                       });
                }
            }
        }

        /// <summary>
        /// Serialises the channel as a fixed sequence of pipe-separated fields after the base
        /// string and the literal 6. Anchors are written as times, and the back colour as an ARGB
        /// integer. Deviations is written with a '.' decimal separator whatever the current
        /// culture.
        /// </summary>
        public override string ToConfigString(bool addType)
        {
            var result =
                         $"{base.ToConfigString(addType)}" +
                         $"{6}" +
                         $"{(int)DisplayAs}" + "|" +
                         $"{Axis.Panel.PanelIndex}" + "|" +
                         $"{Axis.AxisIndex}" + "|" +
                         $"{VirtualPen}" + "|" +
                         $"{StartPoint.X}" + "|" +
                         $"{LastPoint.X}" + "|" +
                         $"{(int)Stream}" + "|" +
                         $"{(int)Method}" + "|" +
                         $"{Deviations.ToString(new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "." })}" + "|" +
                         $"{RayLeft}" + "|" +
                         $"{RayRight}" + "|" +
                         $"{useBackground}" + "|" +
                         $"{_backColor.ToArgb()}" + "|" +
                         $"{Transparency}";

            return result;
        }

        public override DetailedPrimitiveType DetailedPrimitiveType => DetailedPrimitiveType.linearRegressionChannel;

        /// <summary>
        /// Refits from the stored leftPoint and rightPoint, which is how edits through LeftPoint
        /// and RightPoint take effect.
        /// </summary>
        public override void Recalculate()
        {
            SetPoints(Axis.Panel.Parent, leftPoint, rightPoint);
        }

        /// <summary>
        /// Paints the optional background band and then the lines from one GetLines call,
        /// converting bar indexes to pixels with GetXByIndex and values with Axis.GetY. Lines with
        /// an end whose pixel X comes back as -1 are skipped. Any exception is logged, and nothing
        /// more of this channel is drawn that frame.
        /// </summary>
        public override void Draw(IGraphics canvas)
        {
            var chart = Axis.Panel.Parent;
            var start = chart.GetVisibleStart();
            var end = chart.GetVisibleEnd();

            var pen = VirtualPen.ParseToPen();

            try
            {
                // An existing SolidBrush is recoloured rather than replaced. Any other brush type
                // is swapped for a new SolidBrush in the back colour.
                if (!(Brush is SolidBrush))
                {
                    Brush = new SolidBrush(_backColor);
                }
                else
                {
                    (Brush as SolidBrush).Color = _backColor;
                }

                // Nothing is drawn until the axis range is set and both visible bounds are
                // positive.
                if (Axis.MinMaxInited() && start > 0 && end > 0)
                {
                    var lines = GetLines(chart, start, end, false);

                    var rightXBound = chart.RightPoint;
                    var leftXBound = chart.LeftPoint;

                    if (lines != null && rightXBound > -1 && leftXBound > -1)
                    {
                        int y1, y2, x1, x2;
                        if (useBackground)
                        {
                            //DrawBack
                            var pts = new List<Point>();
                            int i = 0;
                            // With a ray on a side, that bound comes from the chart edge, plus
                            // right padding on the right. Without a ray, it starts at an extreme
                            // value and the loop below narrows it to the outermost drawn line end.
                            rightXBound = RayRight ? rightXBound + (int)(chart.RightPadding * chart.UseRightPadding) : int.MinValue;
                            leftXBound = RayLeft ? leftXBound : int.MaxValue;
                            foreach (var line in lines)
                            {
                                x1 = chart.GetXByIndex((int)line.Value[0].X);
                                x2 = chart.GetXByIndex((int)line.Value[1].X);
                                if (x1 > -1 && x2 > -1)
                                {
                                    if (!RayLeft)
                                    {
                                        leftXBound = Math.Min(leftXBound, x1);
                                    }
                                    if (!RayRight)
                                    {
                                        rightXBound = Math.Max(rightXBound, x2);
                                    }
                                }
                            }
                            // Lines arrive in key order -1, 0, 1. The first drawable line adds its
                            // ends in stored order and the next adds them in reverse, so the four
                            // points outline the band between neighbours. After filling, the
                            // earlier line's two points are removed, and the later line's two
                            // points start the next band. i counts only drawable lines.
                            foreach (var line in lines)
                            {
                                y1 = Axis.GetY(line.Value[0].Y);
                                y2 = Axis.GetY(line.Value[1].Y);
                                x1 = chart.GetXByIndex((int)line.Value[0].X);
                                x2 = chart.GetXByIndex((int)line.Value[1].X);
                                if (x1 > -1 && x2 > -1)
                                {
                                    if (i % 2 == 0)
                                    {
                                        pts.Add(new Point(x1, y1));
                                        pts.Add(new Point(x2, y2));
                                    }
                                    else
                                    {
                                        pts.Add(new Point(x2, y2));
                                        pts.Add(new Point(x1, y1));
                                    }
                                    i++;
                                    if (i > 1)
                                    {
                                        canvas.FillPolygon(Brush, pts.ToArray());
                                        FillIntersections(canvas, pts,leftXBound, rightXBound);
                                        // Count is 4 here, so removing at Count - 3 twice drops
                                        // pts[1] and then pts[0].
                                        pts.RemoveAt(pts.Count - 3);
                                        pts.RemoveAt(pts.Count - 3);
                                    }
                                }
                            }
                        }

                        //DrawLines
                        int cpIndex1 = -1, cpIndex2 = -1;
                        // Anchor bar indexes for the selection handles, resolved relative to the
                        // visible start like the line ends.
                        chart.GetIndexOfTime(Axis, start, StartPoint.X, ref cpIndex1);
                        chart.GetIndexOfTime(Axis, start, LastPoint.X, ref cpIndex2);

                        foreach (var line in lines)
                        {
                            y1 = Axis.GetY(line.Value[0].Y);
                            y2 = Axis.GetY(line.Value[1].Y);
                            x1 = chart.GetXByIndex((int)line.Value[0].X);
                            x2 = chart.GetXByIndex((int)line.Value[1].X);
                            if (x1 > -1 && x2 > -1)
                            {
                                canvas.DrawLine(pen, x1, y1, x2, y2);
                                // Handles are drawn only on the selected middle line.
                                if (IsSelected && line.Key == 0)
                                {
                                    AcPoint p1,p2;
                                    int xTemp = -1, yTemp = -1;
                                    // Ends are ordered by bar index so that p1 is the left one,
                                    // and the pixel coordinates are swapped to match.
                                    if (line.Value[0].X > line.Value[1].X)
                                    {
                                        p1 = line.Value[1];
                                        p2 = line.Value[0];
                                        xTemp = x1; yTemp = y1;
                                        x1 = x2; y1 = y2;
                                        x2 = xTemp; y2 = yTemp;
                                    }
                                    else
                                    {
                                        p1 = line.Value[0];
                                        p2 = line.Value[1];
                                    }
                                    // Equal pixel X would divide by zero, so handles are skipped
                                    // in that case.
                                    if (x1 != x2)
                                    {
                                        var kof = (double)(y2 - y1) / (x2 - x1);
                                        // The pixel intercept is averaged from both ends to spread
                                        // rounding. Each handle is placed on that line at its
                                        // anchor's pixel X, and only when the anchor index lies
                                        // within the clipped segment.
                                        var b = (y1 - kof * x1 + y2 - kof * x2) / 2;
                                        if (cpIndex1 >= p1.X && cpIndex1 <= p2.X)
                                        {
                                            xTemp = chart.GetXByIndex(cpIndex1);
                                            yTemp = (int)Math.Round(kof * xTemp + b);
                                            canvas.DrawRectangle(pen, xTemp - 2, yTemp - 2, 4, 4);
                                        }
                                        if (cpIndex2 >= p1.X && cpIndex2 <= p2.X)
                                        {
                                            xTemp = chart.GetXByIndex(cpIndex2);
                                            yTemp = (int)Math.Round(kof * xTemp + b);
                                            canvas.DrawRectangle(pen, xTemp - 2, yTemp - 2, 4, 4);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                LogFileManager.AddError("AcChannelLinearRegression.Draw", ex, "charting");
            }
        }

        /// <summary>
        /// Rejects a channel whose two anchors fall on the same time. Both getters read the stored
        /// points, not the pending leftPoint and rightPoint.
        /// </summary>
        public override bool IsCorrect()
        {
            return LeftPoint != RightPoint;
        }

        /// <summary>
        /// Index 0 maps to the first stored point and 1 to the last. Any other index returns false
        /// without touching ptScreen.
        /// </summary>
        public override bool GetScreenPointByIndex(int index, ref Point ptScreen)
        {
            if (index == 0)
            {
                return GetScreenPoint(GetPoint(0), ref ptScreen);
            }
            if (index == 1)
            {
                return GetScreenPoint(GetPoint(PointsCount - 1), ref ptScreen);
            }
            return false;
        }

        /// <summary>
        /// Dragging the second point is handled here by setting the moving stage directly, and
        /// every other part goes to the base behaviour.
        /// </summary>
        public override void UpdateDrawingMode(PartsOfPrimitive whatPart, AcDrawingMode mode)
        {
            if (whatPart == PartsOfPrimitive.secondPoint)
            {
                mode.Stage = DrawingModeStages.dmsMovingSecondPoint;
                mode.MovingIndex = (int)whatPart;
            }
            else
            {
                base.UpdateDrawingMode(whatPart, mode);
            }
        }

        /// <summary>
        /// The two dragged X values are sorted, so SetPoints always gets from &lt;= to, whichever
        /// way the user dragged.
        /// </summary>
        public override void MovePoints(AcPoint[] points)
        {
            SetPoints(Chart, Math.Min(points[0].X, points[1].X), Math.Max(points[0].X, points[1].X));
        }

        /// <summary>
        /// Every new drawing starts in the second-point stage, whatever part is under the mouse.
        /// </summary>
        public override AcDrawingMode GetDrawingMode(int x, int y, PrimitiveAtMousePosition primitive)
        {
            return new AcDrawingMode(Chart, Axis, x, y, (int)PartsOfPrimitive.secondPoint, (int)DetailedPrimitiveType.linearRegression, 1);
        }
    }
}
