/*
 * Collects the values a data point contributes for its series style and appends them to a caller's
 * list. GetLastPoints dispatches on the runtime type: OHLCV entities yield one price chosen by
 * style, FiDataPoint yields a pair such as bid and ask, and any other point adds its AsValue.
 */
using System.Collections.Generic;
using ChartEngines;
using SELRABEX.Common.DataStructures;

namespace ChartEngines.Interfaces
{
    public static class AcValueHelper
    {
        /// <summary>
        /// Checks for an OHLCV entity first, then FiDataPoint; only the fallback ignores the style.
        /// The list is appended to and never cleared, so repeated calls accumulate.
        /// </summary>
        public static void GetLastPoints(this DataPoint point, IAcSeries series, List<double> list)
        {
            var ept = point as OhlcvDataPointEntity;
            if (ept != null)
            {
                FillLastPoints(ept, series.Style, list);
                return;
            }
            var fipt = point as FiDataPoint;
            if (fipt != null)
            {
                FillLastPoints(fipt, series.Style, list);
                return;
            }
            list.Add(point.AsValue);
        }

        public static void FillLastPoints(this OhlcvDataPointEntity point, SeriesStyle style,
            List<double> list)
        {
            // Candle, bar, close-line, hollow-candle and HLC styles all use the close; the other
            // line styles pick their own price. A style not listed adds nothing.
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
            }
        }
        
        public static void FillLastPoints(this FiDataPoint point, SeriesStyle style,
            List<double> list)
        {
            // Each listed style adds two values, bid-side first. Any other style adds nothing, so
            // the list grows by zero or two.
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
    }
}
