/*
 * Computes a commodity channel index from OHLCV points into the CCI series. Each bar's typical
 * price (high + low + close) / 3 is compared with its Period-bar mean and scaled by the mean
 * absolute deviation around that mean. The mean comes from a running sum, while the deviation is
 * recomputed over the whole window on every bar. The work runs only while the CCI series is empty
 * and there are more bars than Period; Evaluate always returns 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndCCI : IndicatorBase
    {
        protected double Period;

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            if (index == 0)
            {
                Period = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
            }
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
        }

        public IndCCI(params object[] parameters) : base(parameters)
        {
            InputType = DataPointsEnum.Ohlcv;
            Algorithm = "CCI";
            Description = "Commodity channel index";
            DefaultSeries = "CCI";
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series,
            DataPointsEnum pointsType, bool all, string where)
        {
            var valuesCount = values.Count;
            var chartPeriodp = 0.0;
            var chartPeriod = 0.0;
            var chartPeriodf = 0.0;
            var chartPeriod1 = 0.0;
            var cciValues = values["CCI"];
            var ohlcv = new OhlcvDataPointEntity[series.Count];
            var listATR = new List<double>();
            series.CopyTo(ohlcv, 0);

            if (cciValues.Count == 0 && Period < ohlcv.Length)
            {
                cciValues.Clear();

                for (var index = 0; index < ohlcv.Length; index++)
                {
                    chartPeriod1 = (ohlcv[index].High + ohlcv[index].Low + ohlcv[index].Close)/3.0;
                    listATR.Add(chartPeriod1);
                    // Warm-up bars only build the running sum, and the partial average computed
                    // here is never written.
                    if (index < Period)
                    {
                        chartPeriod += chartPeriod1;
                        chartPeriodf = chartPeriod/(index + 1);
                    }
                    else
                    {
                        // Adding the new price and dropping the one Period bars back keeps the sum
                        // on exactly the last Period prices.
                        chartPeriod += chartPeriod1 - listATR[index - (int) Period];
                        chartPeriodf = chartPeriod/Period;
                        var cci = 0.0;
                        for (var j = 0; j < Period; j++)
                        {
                            cci += Math.Abs(listATR[index - j] - chartPeriodf);
                        }
                        cci = cci/Period;

                        // With Period 3 and typical prices 10, 11, 12, 13, at index 3 the mean is
                        // 12 and the mean deviation is (1 + 0 + 1) / 3 ≈ 0.667. CCI is then (13 -
                        // 12) / (0.015 * 0.667) = 100. Output starts at index Period.
                        chartPeriodp = (listATR[index] - chartPeriodf)/(0.015*cci);
                        cciValues.Add(ohlcv[index].Identity, chartPeriodp);
                    }
                }
            }
            return 0;
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("CCI", new SortedList<long, double>());
            drawing.Add("CCI", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
        }
    }
}
