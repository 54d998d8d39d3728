/*
 * Computes a money-flow-index series from OHLCV bars in one pass and stores it in the shared
 * points table under the algorithm key. Later calls leave the stored series alone and return zero.
 * The constructor names the algorithm and accepts trades and quotes as input. SetParameters,
 * SetRealParameter and ChangeParameters all read the period from the first parameter. InitSeries
 * must run before Evaluate, because Evaluate looks up the "MFI" list that InitSeries creates.
 */
using System;
using System.Collections.Generic;

using SELRABEX.Common.DataStructures;
using TA.Script;
using System.Drawing;
using ChartEngines.Interfaces;

namespace TA
{
    /// MFI(period)
    public class IndMFI : IndicatorBase
    {
        /// <summary>
        /// Look-back window length in bars. ExtractDouble yields NaN when the parameter cannot be
        /// read, and the value is truncated to int wherever it indexes the bars.
        /// </summary>
        protected double Period;

        public IndMFI(params object[] parameters)
            : base(parameters)
        {
            this.InputType = DataPointsEnum.Trades | DataPointsEnum.Quotes;

            Algorithm = "MFI";
            Description = "Money flow index";
            DefaultSeries = "MFI";
        }

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN);
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            switch (index)
            {
                case 0:
                    Period = AdsFuncParameter.ExtractDouble(value, double.NaN);
                    break;
                default:
                    break;
            }
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN);
        }

        public override double Evaluate(SortedList<string, SortedList<long, double> > values,
            List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
        {
            int historyCount = values.Count;

            double mfi = 0.0;
            double typicalPricePrevious = 0.0;
            double positiveMoneyflow = 0.0;
            double negativeMoneyflow = 0.0;
            double typicalPriceTemp = 0.0;

            SortedList<long, double> points = values[Algorithm];

            // CopyTo into an OhlcvDataPointEntity array needs every DataPoint in the series to be
            // of that type. The copy gives indexed access to High, Low, Close, Volume and
            // Identity.
            var priceSeries = new OhlcvDataPointEntity[series.Count];
            series.CopyTo(priceSeries);

            // Only an empty output list is filled, and only when there are more bars than the
            // period. A filled list is not updated here, and the method returns 0.0 on every path,
            // so the result lives only in points.
            if (points.Count == 0 && Period < priceSeries.Length)
            {
                points.Clear();
                // Output starts at bar Period+1. For period 14 the first value is stored for bar
                // index 15, and the list holds Length-15 entries.
                for (int i = (int)Period + 1; i < priceSeries.Length; i++)
                {
                    typicalPricePrevious = (priceSeries[i].High + priceSeries[i].Low + priceSeries[i].Close) / 3.0;

                    positiveMoneyflow = 0.0;
                    negativeMoneyflow = 0.0;

                    // Walks backwards over the Period preceding bars, comparing each step's
                    // typical price with the one before it. A rise adds the later bar's Volume
                    // times its typical price to the positive sum; a fall adds it to the negative
                    // sum; equal prices add to neither. The running price moves back one bar after
                    // each step.
                    for (int j = 1; j <= Period; j++)
                    {
                        typicalPriceTemp = (priceSeries[i - j].High + priceSeries[i - j].Low + priceSeries[i - j].Close) / 3.0;

                        if (typicalPricePrevious > typicalPriceTemp)
                        {
                            positiveMoneyflow = positiveMoneyflow + priceSeries[i - j + 1].Volume * typicalPricePrevious;
                        }

                        if (typicalPricePrevious < typicalPriceTemp)
                        {
                            negativeMoneyflow = negativeMoneyflow + priceSeries[i - j + 1].Volume * typicalPricePrevious;
                        }

                        typicalPricePrevious = typicalPriceTemp;
                    }

                    // With no negative flow the ratio would divide by zero, so the index is set to
                    // 100. Example: positive 300 and negative 100 give 100 - 100/(1+3) = 75.
                    if (negativeMoneyflow != 0.0)
                    {
                        mfi = (100.0 - (100.0 / (1.0 + (positiveMoneyflow / negativeMoneyflow))));
                    }
                    else
                    {
                        mfi = 100.0;
                    }

                    // Add throws if a bar identity repeats within the series.
                    points.Add(priceSeries[i].Identity, mfi);
                }

            }

            return 0.0;
        }

        /// <summary>
        /// Registers the empty output list and a hidden yellow drawing under the key that Evaluate
        /// reads. Add rejects a duplicate key, so a second call on the same tables throws.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("MFI", new SortedList<long, double>());
            drawing.Add("MFI", new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }
    }
}
