/*
 * Turns raw chart point objects into IChartDataPoint wrappers that write rows into a two-column
 * info window. ChartDataPointFactory.Get checks the runtime type of a point and wraps it in the
 * matching class. Each wrapper's FillInfoSection adds a caption item to textLeft and a value item
 * to textRight, both keyed by the vertical position top. Because both lists are SortedList
 * instances keyed by top, adding two rows at the same top makes Add throw ArgumentException.
 * ChartEnumPoint and ChartArrowPoint write one row and leave top unchanged, while ChartFiDataPoint
 * moves top past every row it writes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    static public class ChartDataPointFactory
    {
        /// <summary>
        /// The first matching type wins. A boxed double or long becomes a text point formatted
        /// through the series axis. A null point, or any other type (a boxed int, for example),
        /// returns null.
        /// </summary>
        static public IChartDataPoint Get(object point, IAcSeries series)
        {
            IChartDataPoint result = null;

            if (point != null)
            {
                if (point is MpvDataPointEntity)
                    result = new ChartMpvDataPoint(point as MpvDataPointEntity);
                else if (point is OhlcvDataPointEntity)
                    result = new ChartOhlcvDataPoint(point as OhlcvDataPointEntity);
                else if (point is double)
                    result = new ChartEnumPoint((double)point, series);
                else if (point is long)
                    result = new ChartEnumPoint((long)point, series);
                else if (point is IArrowPoint)
                    result = new ChartArrowPoint(point as IArrowPoint);
                else if (point is FiDataPoint)
                    result = new ChartFiDataPoint(point as FiDataPoint);
            }

            return result;
        }
    }

    public class ChartEnumPoint : IChartDataPoint
    {
        readonly string _Point;
        public ChartEnumPoint(double value, IAcSeries series)
        {
            // When the axis allows only positive values, the magnitude is formatted, so -2.5 is
            // shown as the axis format of 2.5.
            _Point = series.Axis.OnlyPositive ? series.Axis.FormatValue(Math.Abs(value)) : series.Axis.FormatValue(value);
        }

        public ChartEnumPoint(long value, IAcSeries series)
        {
            // Long values skip the axis formatter and use ToString in the current culture.
            // Math.Abs throws OverflowException for long.MinValue.
            _Point = series.Axis.OnlyPositive ? Math.Abs(value).ToString() : value.ToString();
        }

        public void FillInfoSection(
            IAcSeries series, SortedList<int, InfoWindowItem> textLeft, SortedList<int, InfoWindowItem> textRight, 
            ref int top, int delta, int padding, Brush brush)
        {
            // Writes the series item on the left and the preformatted text on the right at the
            // same top, and does not advance top.
            textLeft.Add(top, new InfoWindowItem(series)); 
            textRight.Add(top, new InfoWindowItem(_Point, brush)); 
        }
    }

    public class ChartArrowPoint : IChartDataPoint
    {
        readonly IArrowPoint _Point;
        public ChartArrowPoint(IArrowPoint point)
        {
            _Point = point;
        }

        public void FillInfoSection(
            IAcSeries series, SortedList<int, InfoWindowItem> textLeft, SortedList<int, InfoWindowItem> textRight,
            ref int top, int delta, int padding, Brush brush)
        {
            // The caption is painted with UpBrush when the point is up and with DownBrush
            // otherwise. The price on the right uses the brush the caller passed in.
            textLeft.Add(top, new InfoWindowItem(series.Caption, _Point.Up ? series.UpBrush : series.DownBrush));
            textRight.Add(top, new InfoWindowItem(_Point.PriceOfTrade, brush, true));
        }
    }

    public class ChartFiDataPoint : IChartDataPoint
    {
        readonly FiDataPoint _Point;
        public ChartFiDataPoint(FiDataPoint point)
        {
            _Point = point;
        }

        public void FillInfoSection(
            IAcSeries series, SortedList<int, InfoWindowItem> textLeft, SortedList<int, InfoWindowItem> textRight, 
            ref int top, int delta, int padding, Brush brush)
        {
            // Each row moves top down by delta plus padding. For example, with top 10, delta 14
            // and padding 2, the caption goes at 10 and the two Trade rows at 26 and 42, leaving
            // top at 58.
            textLeft.Add(top, new InfoWindowItem(series.Caption, brush));
            top += delta + padding;

            // A style not listed here writes only the caption row, with top advanced once.
            switch (series.Style)
            {
                case SeriesStyle.Trade:
                    textLeft.Add(top, new InfoWindowItem("Bid: ", brush));
                    textRight.Add(top, new InfoWindowItem(_Point.Bid, brush, true));
                    top += delta + padding;
                    textLeft.Add(top, new InfoWindowItem("Ask: ", brush));
                    textRight.Add(top, new InfoWindowItem(_Point.Ask, brush, true));
                    top += delta + padding;
                    break;
                case SeriesStyle.Trades:
                    textLeft.Add(top, new InfoWindowItem("Number of bids: ", brush));
                    // The counts are cast to double so they go through the double overload of the
                    // value item.
                    textRight.Add(top, new InfoWindowItem((double)_Point.NumBids, brush, true));
                    top += delta + padding;
                    textLeft.Add(top, new InfoWindowItem("Number of asks: ", brush));
                    textRight.Add(top, new InfoWindowItem((double)_Point.NumAsks, brush, true));
                    top += delta + padding;
                    break;
                case SeriesStyle.BidAsk:
                    textLeft.Add(top, new InfoWindowItem("Summary bid: ", brush));
                    textRight.Add(top, new InfoWindowItem((double)_Point.SumBids, brush, true));
                    top += delta + padding;
                    textLeft.Add(top, new InfoWindowItem("Summary ask: ", brush));
                    textRight.Add(top, new InfoWindowItem((double)_Point.SumAsks, brush, true));
                    top += delta + padding;
                    break;
            }
        }
    }
}
