/*
 * Bundles a list of chart data points with its period, point type and string id, and can summarize
 * them in one line.
 */
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace GUI.Charting
{
    public class PointWithPeriod
    {
        public int Period;
        public DataPointsEnum PointType;
        public List<DataPoint> Points;
        public string Id;

        /// <summary>
        /// Stores the integer id in string form, as the other constructor does.
        /// </summary>
        public PointWithPeriod(int id, int period, DataPointsEnum pointType, List<DataPoint> points)
        {
            Id = id.ToString();
            Period = period;
            PointType = pointType;
            Points = points;
        }

        public PointWithPeriod(string id, int period, DataPointsEnum pointType, List<DataPoint> points)
        {
            Id = id;
            Period = period;
            PointType = pointType;
            Points = points;
        }

        /// <summary>
        /// Shows the last point and the count; throws if Points is empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}[{4}]", Id, Period, PointType, Points.Last(), Points.Count);
        }
    }
}
