/*
 * Subtracts the period2-bar mean of each bar's median price (high + low) / 2 from the period1-bar
 * mean and writes the difference to the AO series. Both means come from running sums that add the
 * newest median price and drop the one leaving the window. The constructor reads both periods
 * straight from the first two parameters, so fewer than two throws; ChangeParameters and
 * SetRealParameter update them later.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndAwesomeOscillator : IndicatorBase
    {
        protected double period1;
        protected double period2;

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            period1 = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
            period2 = AdsFuncParameter.ExtractDouble(parameters[1], double.NaN, true);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            if (index == 0)
            {
                period1 = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
                return;
            }
            if (index == 1)
            {
                period2 = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
            }
        }

        public IndAwesomeOscillator(params object[] parameters) : base(parameters)
        {
            period1 = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
            period2 = AdsFuncParameter.ExtractDouble(parameters[1], double.NaN, true);
            InputType = DataPointsEnum.Ohlcv;
            Algorithm = "AO";
            Description = "Awesome oscillator";
            DefaultSeries = "AO";
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series,
            DataPointsEnum pointsType, bool all, string where)
        {
            var valuesCount = values.Count;
            var result = 0.0;
            var chartPeriodp = 0.0;
            var chartPeriod = 0.0;
            var chartPeriod1 = 0.0;
            var chartPeriod2 = 0.0;
            var chartPeriodf = 0.0;
            var aoValues = values["AO"];
            var ohlcv = new OhlcvDataPointEntity[series.Count];
            var listATR = new List<double>();
            series.CopyTo(ohlcv, 0);

            // Only period1 is checked against the bar count; period2 only gates its own window and the writes.
            if (aoValues.Count == 0 && period1 < ohlcv.Length)
            {
                aoValues.Clear();

                for (var index = 0; index < ohlcv.Length; index++)
                {
                    chartPeriodf = (ohlcv[index].High + ohlcv[index].Low)/2.0;
                    listATR.Add(chartPeriodf);
                    chartPeriod2 += chartPeriodf;
                    chartPeriod1 += chartPeriodf;

                    // From index period2 on, the oldest price leaves the sum, so the window holds
                    // the last period2 bars. At index period2 it covers bars 1 through period2,
                    // because bar 0 has just been dropped.
                    if (period2 <= index)
                    {
                        chartPeriod2 -= listATR[index - (int) period2];
                        chartPeriodp = chartPeriod2/period2;
                    }
                    if (period1 <= index)
                    {
                        chartPeriod1 -= listATR[index - (int) period1];
                        chartPeriod = chartPeriod1/period1;

                        // Output starts at the larger of the two periods. With period1 5 and
                        // period2 34, the first value lands at index 34 and equals the 5-bar mean
                        // minus the 34-bar mean.
                        if (period2 <= index)
                        {
                            result = chartPeriod - chartPeriodp;
                            aoValues.Add(ohlcv[index].Identity, result);
                        }
                    }
                }
            }
            return 0;
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("AO", new SortedList<long, double>());
            // This series is drawn in Bar style with two colors, where the other indicators here
            // use lines.
            drawing.Add("AO", new AdsSeriesDrawing(true, SeriesStyle.Bar, new object[] {Color.Green, Color.Red}));
        }
    }
}
