/*
 * Fills the chart's info window for an MPV data point. The series caption goes in the left column
 * first. Then, for each name in _FieldsToShow, the name goes on the left and the point's value on
 * the right, and each row sits one step below the last.
 */
using SELRABEX.Common.DataStructures;
using System.Collections.Generic;
using System.Drawing;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    public class ChartMpvDataPoint : IChartDataPoint
    {
        private readonly MpvDataPointEntity _Point;

        public ChartMpvDataPoint(MpvDataPointEntity point)
        {
            _Point = point;
        }

        /// <summary>
        /// The array order is the row order in the info window, and each entry is used as the key
        /// for the point's indexer.
        /// </summary>
        public static string[] _FieldsToShow = { "Open", "High", "Low", "Close", "POC", "Vpoc", "CAV", "VAL", "VAH" };

        /// <summary>
        /// Both SortedLists are keyed by a row's pixel top, so a top that is already used makes Add
        /// throw. top is moved past every row added: with top 10, delta 12 and padding 2, the
        /// caption lands at 10 and the first two fields at 24 and 38.
        /// </summary>
        public void FillInfoSection(IAcSeries series, SortedList<int, InfoWindowItem> textLeft, SortedList<int, InfoWindowItem> textRight
            , ref int top, int delta, int padding, Brush brush)
        {
            textLeft.Add(top, new InfoWindowItem(series.Caption, brush));
            top += (delta + padding);

            foreach (string field in _FieldsToShow)
            {
                textLeft.Add(top, new InfoWindowItem(field + ": ", brush));
                textRight.Add(top, new InfoWindowItem(_Point[field], brush, true));
                top += (delta + padding);
            }
        }
    }
}
