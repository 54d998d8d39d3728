/*
 * Fills the info window for an OHLCV data point. The layout is the same as for the MPV point, but
 * the left-hand labels come from the dictionary values, while the dictionary keys select which
 * values are read from the point.
 */
using SELRABEX.Common.DataStructures;
using System.Collections.Generic;
using System.Drawing;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    public class ChartOhlcvDataPoint : IChartDataPoint
    {
        private readonly OhlcvDataPointEntity _Point;

        public ChartOhlcvDataPoint(OhlcvDataPointEntity point)
        {
            _Point = point;
        }

        /// <summary>
        /// Each key is the field name passed to the point's indexer, and its value is the label
        /// shown to the user.
        /// </summary>
        public static Dictionary<string, string> _FieldsToShow = new Dictionary<string, string>
                                         {
                                             {"Open","открытие"},
                                             {"High","макс."},
                                             {"Low","мин."},
                                             {"Close", "закрытие"}
                                         };

        /// <summary>
        /// With these four entries, the method adds five left rows and four right rows, and moves
        /// top down by five times (delta + padding). The caption row has no right-hand entry.
        /// </summary>
        public void FillInfoSection(IAcSeries series, SortedList<int, InfoWindowItem> textLeft, SortedList<int, InfoWindowItem> textRight
            , ref int top, int delta, int padding, Brush brush)
        {
            textLeft.Add(top, new InfoWindowItem(series.Caption, brush));
            top += (delta + padding);

            foreach (var field in _FieldsToShow)
            {
                textLeft.Add(top, new InfoWindowItem(field.Value, brush));
                // This passes false as the third argument, where the MPV point passes true for the
                // same right-hand column.
                textRight.Add(top, new InfoWindowItem(_Point[field.Key], brush, false));
                top += (delta + padding);

            }
        }
    }
}
