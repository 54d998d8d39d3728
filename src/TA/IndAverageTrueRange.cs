/*
 * Computes average true range over Period bars from OHLCV points into the ATR series. The first
 * value is the simple mean of the first Period true ranges. Each later value weights the previous
 * one by (Period - 1) / Period and adds the new true range divided by Period. The work runs only
 * when the ATR series, which InitSeries must create, is empty and there are more bars than Period;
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
    public class IndAverageTrueRange : IndicatorBase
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

        public IndAverageTrueRange(params object[] parameters) : base(parameters)
        {
            InputType = DataPointsEnum.Ohlcv;
            Algorithm = "ATR";
            Description = "Average true range";
            DefaultSeries = "ATR";
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series,
            DataPointsEnum pointsType, bool all, string where)
        {
            var valuesCount = values.Count;
            double hml;
            var result = 0.0;
            var chartPeriod = 0.0;
            var chartPeriodp = 0.0;
            var atrValues = values["ATR"];
            var ohlcv = new OhlcvDataPointEntity[series.Count];
            var listATR = new List<double>();
            series.CopyTo(ohlcv, 0);

            if (atrValues.Count == 0 && Period < ohlcv.Length)
            {
                atrValues.Clear();
                for (var index = 0; index < ohlcv.Length; index++)
                {
                    // The first bar has no previous close, so its true range is high minus low.
                    // Later bars take the largest of high minus low and the gaps from the previous
                    // close to high and to low.
                    if (index == 0)
                        hml = Math.Abs(ohlcv[index].High - ohlcv[index].Low);
                    else
                    {
                        hml = Math.Max(Math.Abs(ohlcv[index].High - ohlcv[index].Low),
                            Math.Max(Math.Abs(ohlcv[index].High - ohlcv[index - 1].Close),
                                Math.Abs(ohlcv[index].Low - ohlcv[index - 1].Close)));
                    }
                    listATR.Add(hml);
                    // With Period 3 and true ranges 2, 4, 6, 3, the seed at index 2 is (2 + 4 + 6)
                    // / 3 = 4. At index 3 it becomes 4 * 2 / 3 + 3 / 3 ≈ 3.667.
                    if (index + 1 == Period)
                    {
                        for (var j = 0; j < Period; j++)
                        {
                            chartPeriod += listATR[j];
                        }
                        chartPeriod = chartPeriod/Period;
                    }
                    if (index + 1 > Period)
                    {
                        chartPeriod = chartPeriodp*(Period - 1)/Period + listATR[index]/Period;
                    }
                    // Values are written from index Period - 1 on, and chartPeriodp carries the
                    // last written value into the next bar's smoothing.
                    if (index + 1 >= Period)
                    {
                        atrValues.Add(ohlcv[index].Identity, chartPeriod);
                        chartPeriodp = chartPeriod;
                    }
                }
            }
            return result;
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("ATR", new SortedList<long, double>());
            drawing.Add("ATR", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
        }
    }
}
