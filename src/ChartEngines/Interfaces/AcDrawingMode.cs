/*
 * Tracks one drawing gesture on a chart: a set of anchor points converted from a pixel position
 * into time and value, then shifted as the mouse moves. The constructor seeds every anchor from
 * the same pixel through SetPoint. SetPoint asks the chart to map x to a time and the axis to map
 * y to a rounded value, and clears Normal when either mapping fails; Normal then decides whether
 * the gesture starts at dmsStarted or dmsUndefined. The three-argument MoveIt later writes shifted
 * copies into movedPoints, measured from selectedPoint, while originalPoints keeps the values
 * SetPoint stored.
 */
using System;
using System.Drawing;

namespace ChartEngines.Interfaces
{
    public class AcDrawingMode
    {
        private readonly IChartEngine Chart;
        public IAcValueAxis Axis;

        private readonly AcPoint[] originalPoints;
        public AcPoint[] OriginalPoints
        {
            get { return originalPoints; }
        }

        /// <summary>
        /// Pixel where the gesture began; MoveIt measures every offset from here and never updates
        /// it.
        /// </summary>
        public Point selectedPoint;

        public Point currentPoint;
        
        /// <summary>
        /// Filled only by the three-argument MoveIt; until then its elements are default AcPoints
        /// with X and Y zero.
        /// </summary>
        public AcPoint[] movedPoints;

        public object Additional;
        
        public int Clicked;

        public double? firstValue;
        
        public DateTime Created;
        
        public DateTime Changed;
        
        public int MovingIndex
        {
            get;
            set;
        }

        private DrawingModeStages _Stage;
        public DrawingModeStages Stage
        {
            get
            {
                return _Stage;
            }
            set
            {
                SetStage(value);
            }
        }
        private void SetStage(DrawingModeStages value)
        {
            if (value != _Stage)
            {
                _Stage = value;
            }
        }

        public bool Normal
        {
            get;
            set;
        }

        /// <summary>
        /// Each SetPoint call first sets Normal back to true, so after the loop Normal reflects
        /// only the last anchor's conversion. With count 0 no SetPoint runs, Normal stays true and
        /// the stage is dmsStarted.
        /// </summary>
        public AcDrawingMode(IChartEngine chart, IAcValueAxis axis, int x, int y, int count, object where, int movingIndex = 1)
        {
            Clicked = 0;
            Normal = true;

            Chart = chart;
            Axis = axis;
            Created = DateTime.Now;
            Changed = Created;
            originalPoints = new AcPoint[count];
            movedPoints = new AcPoint[count];
            for (int I = 0; I < count; I++)
            {
                SetPoint(I, x, y);
            }
            selectedPoint = new Point(x, y);
            currentPoint = new Point(x, y);
            Stage = Normal ? DrawingModeStages.dmsStarted : DrawingModeStages.dmsUndefined;
            MovingIndex = movingIndex;
        }

        /// <summary>
        /// Always records (x, y) as currentPoint. The point is stored only when the chart returns a
        /// time index of zero or more and the axis gives a non-null value; otherwise the slot keeps
        /// its previous content and Normal becomes false. index must be below the count given to
        /// the constructor.
        /// </summary>
        public void SetPoint(int index, int x, int y)
        {
            Changed = DateTime.Now;
            Normal = true;

            int realX = -1;
            long time = -1;
            var accuracy = Chart.Accuracy;
            
            currentPoint.X = x;
            currentPoint.Y = y;

            if (Chart.GetRealTimeExt(x, accuracy, ref time, ref realX) > -1)
            {
                var value = Axis.GetRoundedValue(y);

                if (value != null)
                {
                    SetOriginalPoint(index, Chart.CreatePoint(time, (double)value, false));
                }
                else
                {
                    Normal = false;
                }
            }
            else
            {
                Normal = false;
            }
        }

        /// <summary>
        /// In screen mode it adds the pixel deltas straight onto each stored X and Y: with the
        /// gesture started at (100, 50) and the mouse at (110, 45), dx is 10 and dy is -5, so a
        /// point (300, 40) becomes (310, 35). Otherwise both x positions become times and both y
        /// positions become rounded axis values; each X is remapped through GetTimeByIndex and each
        /// Y is shifted by the value difference. With no movement it returns false without touching
        /// movedPoints.
        /// </summary>
        public bool MoveIt(int x, int y, bool screen)
        {
            Changed = DateTime.Now;
            int dx = x - selectedPoint.X;
            int dy = y - selectedPoint.Y;
            bool retval = false;

            if (dx != 0 || dy != 0)
            {
                int realX1 = -1;
                int realX2 = -1;
                long time1 = -1;
                long time2 = -1;
                var accuracy = Chart.Accuracy;

                if (screen)
                {
                    for (var I = 0; I < originalPoints.Length; ++I)
                    {
                        // Array elements of a struct type are variables, so these assignments
                        // change movedPoints in place.
                        movedPoints[I].X = originalPoints[I].X + dx;
                        movedPoints[I].Y = originalPoints[I].Y + dy;
                        retval = true;
                    }
                }
                else if (Chart.GetRealTimeExt(selectedPoint.X, accuracy, ref time1, ref realX1) > -1 &&
                    Chart.GetRealTimeExt(x, accuracy, ref time2, ref realX2) > -1)
                {
                    var val1 = Axis.GetRoundedValue(selectedPoint.Y);
                    var val2 = Axis.GetRoundedValue(y);

                    if (val1 != null && val2 != null)
                    {
                        var FIndex = -1;
                        // Derives FIndex from the start and current times; if this fails, nothing
                        // moves and the result stays false.
                        var ok = Chart.GetIndexOfTime(Axis, time1, time2, ref FIndex);
                        if (ok)
                        {
                            double diffV = ((double)val2 - (double)val1);
                            for (var I = 0; I < originalPoints.Length; ++I)
                            {
                                var newX = Chart.GetTimeByIndex(Axis, originalPoints[I].X, FIndex);
                                if (newX > -1)
                                {
                                    movedPoints[I].X = newX;
                                    movedPoints[I].Y = originalPoints[I].Y + diffV;
                                    retval = true;
                                }
                                else
                                {
                                    // Points before the failing one keep their new values; the
                                    // false result tells the caller that not every point was
                                    // moved.
                                    retval = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Only records the current pixel and stamps Changed; always returns true and leaves both
        /// point arrays alone.
        /// </summary>
        public bool MoveIt(int x, int y)
        {
            Changed = DateTime.Now;
            currentPoint.X = x;
            currentPoint.Y = y;

            return true;
        }

        public void SetOriginalPoint(int index, AcPoint point)
        {
            originalPoints[index] = point;
        }
    }
}
