/*
 * Computes a relative strength index over a single value series, smoothing gains and losses as
 * (previous*(Period-1)+new)/Period. Two Evaluate overloads share the same arithmetic: one writes
 * into a list passed by reference, the other into the first list of the shared table. Both fill
 * only an empty list, need more than two input points, and return the last computed value. The
 * period comes from the first parameter.
 */
using System.Drawing;
using System.Collections.Generic;

using SELRABEX.Common.DataStructures;
using TA.Script;
using ChartEngines.Interfaces;

namespace TA
{
    public class IndRSI : IndicatorBase
    {
        /// <summary>
        /// Smoothing length. NaN when the parameter cannot be read, which makes every average NaN.
        /// </summary>
        protected double Period;

        public IndRSI(params object[]
    parameters)
            : base(parameters)
        {
            Algorithm = "RSI";
            Description = "Relative strength index";
            DefaultSeries = "RSI";
        } //constructor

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

        public override double Evaluate(ref SortedList<long, double> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all)
        {
            // Running smoothed gain and loss. Both start at zero rather than at a seeded average,
            // so the earliest values depend heavily on the first few moves.
            double dAve = 0.0;
            double dAveN = 0.0;

            int count = values.Count;
            double rsi = 0.0;


            if (count == 0 && series.Count > 2)
            {
                // The first difference runs from index 1 to index 2. The point at index 0 is not
                // used, and output starts at index 2.
                double prev = series.Values[1];

                for (int i = 2; i < series.Count; i++)
                {
                    double u = 0.0;
                    double d = 0.0;
                    double cur = series.Values[i];
                    double di = cur - prev;

                    prev = cur;

                    // A rise goes into u; a fall goes into d as a positive amount; no change
                    // leaves both at zero.
                    if (di > 0.0) u = di;
                    else d = -di;

                    // Example with Period 14: a previous gain average of 1.0 and a rise of 2.0
                    // give (1.0*13 + 2.0)/14 ≈ 1.071.
                    double ave = (dAve * (Period - 1.0) + u) / Period;
                    double aveN = (dAveN * (Period - 1.0) + d) / Period;

                    dAve = ave;
                    dAveN = aveN;

                    // When the loss average is zero the stored value is 0, so a series that has
                    // only risen so far is stored as 0.
                    if (aveN == 0.0) rsi = 0.0;
                    else
                        rsi = 100.0 - (100.0 / (1.0 + (ave / aveN)));

                    values.Add(series.Keys[i], rsi);
                    count++;
                }
            }
            return rsi;
        } //Evaluate

        public override double Evaluate(SortedList<string, SortedList<long, double> > values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            double dAve = 0.0;
            double dAveN = 0.0;

            double rsi = 0;

            // Takes the first list in the table by key order, whatever its name.
            var points = values.Values[0];
            int count = points.Count;

            if (count == 0 && series.Count > 2)
            {
                // Same walk as the ref overload: index 0 is skipped and output begins at index 2.
                double prev = series.Values[1];

                int start = 2;
                for (int i = start; i < series.Count; i++)
                {
                    double u = 0.0;
                    double d = 0.0;
                    double cur = series.Values[i];
                    double di = cur - prev;
                    prev = cur;

                    if (di > 0.0)
                        u = di;
                    else
                        d = -di;

                    double ave = (dAve * (Period - 1.0) + u) / Period;
                    double aveN = (dAveN * (Period - 1.0) + d) / Period;

                    dAve = ave;
                    dAveN = aveN;

                    if (aveN == 0.0)
                        rsi = 0.0;
                    else
                        rsi = 100.0 - (100.0 / (1.0 + (ave / aveN)));

                    points.Add(series.Keys[i], rsi);
                    count++;
                }
            }

            return rsi;

        }

        /// <summary>
        /// Registers the RSI output list and a hidden yellow drawing. A repeated call on the same
        /// tables throws on the duplicate key.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("RSI", new SortedList<long, double>());
            drawing.Add("RSI", new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }
    }
}
