/*
 * Builds three bands from a single value series. An IndSMA instance supplies the middle line, and
 * each outer band lies StandardDeviation times the root-mean-square distance of the last Period
 * values from that middle value, above or below it. Period changes are forwarded to the SMA so
 * both keep the same window. Bands are computed only while the Middle series is empty, and
 * Evaluate always returns 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndBollinger : IndicatorBase
    {
        protected double Period;
        protected double StandardDeviation;
        protected IndSMA SMA;
        protected SortedList<long, double> pointsSMA;

        public IndBollinger(params object[] parameters) : base(parameters)
        {
            // TryParse leaves a field at 0 when the text does not parse, and at least two
            // parameters must be passed.
            double.TryParse(parameters[0].ToString(), out Period);
            double.TryParse(parameters[1].ToString(), out StandardDeviation);
            SMA = new IndSMA(new object[] {Period});
            pointsSMA = new SortedList<long, double>();
            Algorithm = "BB";
            Description = "Bollinger bands";
            DefaultSeries = "Middle";
            ParentAxis = true;
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
            // The inner SMA gets the same period, so its entries line up with the window summed
            // below.
            SMA.SetParameters(new object[] {Period});
            StandardDeviation = AdsFuncParameter.ExtractDouble(parameters[1], double.NaN, true);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            if (index == 0)
            {
                Period = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
                SMA.SetRealParameter(index, value);
                return;
            }
            if (index == 1)
            {
                StandardDeviation = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
            }
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            // pointsSMA is reused across calls, so it is emptied before the SMA refills it through
            // the ref argument.
            pointsSMA.Clear();
            var lowerValues = values["Lower"];
            var middleValues = values["Middle"];
            var upperValues = values["Upper"];
            if (middleValues.Count == 0)
            {
                SMA.Evaluate(ref pointsSMA, series, pointsType, all);
                // The first band is at index Period. The offset i + 1 - Period pairs bar i with an
                // SMA entry; for Period 20, bar 20 reads entry 1.
                for (var i = (int) Period; i < series.Count; i++)
                {
                    var avg = pointsSMA.Values[i + 1 - (int) Period];
                    double dSum = 0;

                    for (var k = 0; k < Period; k++)
                    {
                        var close = series.Values[i - k];
                        dSum += (close - avg)*(close - avg);
                    }

                    // For Period 3, closes 1, 2, 3 around 2 give dSum 2 and sqrt(2 / 3) ≈ 0.816.
                    // With StandardDeviation 2, the bands sit about 1.633 from the middle.
                    var dev = StandardDeviation*Math.Sqrt(dSum/Period);

                    var uppers = avg + dev;
                    var lowers = avg - dev;
                    var id = series.Keys[i];
                    middleValues.Add(id, avg);
                    lowerValues.Add(id, lowers);
                    upperValues.Add(id, uppers);
                }
            }
            return 0;
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("Middle", new SortedList<long, double>());
            points.Add("Lower", new SortedList<long, double>());
            points.Add("Upper", new SortedList<long, double>());
            drawing.Add("Middle", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
            drawing.Add("Lower", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
            drawing.Add("Upper", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
        }
    }
}
