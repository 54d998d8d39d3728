/*
 * Computes momentum, the difference between the current value and the value Period points earlier,
 * over a single input series. On the first call, when the MOMENTUM list is empty, it fills the
 * whole history. On later calls it computes only the newest difference and returns it without
 * storing it. The period comes from the first parameter through any of the three parameter
 * setters.
 */
using System.Collections.Generic;

using SELRABEX.Common.DataStructures;
using System.Diagnostics;
using TA.Script;
using System.Drawing;
using ChartEngines.Interfaces;

namespace TA
{
    /// MOMENTUM(period)
    public class IndMomentum : IndicatorBase
    {
        /// <summary>
        /// Distance back in points, truncated to int when indexing; NaN when the parameter cannot
        /// be read.
        /// </summary>
        protected double Period;

        public IndMomentum(params object[] parameters)
            : base(parameters)
        {
            Algorithm = "MOMENTUM";
            Description = "MOMENTUM";
            DefaultSeries = "MOMENTUM";
        } // Momentum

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

        public override double Evaluate(SortedList<string, SortedList<long, double>> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            double momentum = 0.0;
            int count = values["MOMENTUM"].Count;

            Stopwatch sw = new Stopwatch();

            sw.Start();

            // Full history pass: output starts at index Period, the first point that has a partner
            // Period back. For period 3 and values 10, 11, 13, 16, the only stored point is 16 -
            // 10 = 6, under the key of the fourth point.
            if (count == 0)
            {
                int pers = (int)Period;
                for (int i = pers; i < series.Count; i++)
                {
                    values["MOMENTUM"].Add(series.Keys[i], series.Values[i] - series.Values[i - ((int)Period)]);
                    count++;
                }
            }
            else
            {
                // Incremental path: needs at least Period+1 points, otherwise the method returns
                // 0.0. The result goes back to the caller and is not added to the list.
                if ((double)series.Count > Period) momentum = series.Values[series.Count - 1] - series.Values[series.Count - 1 - ((int)Period)];
            }

            sw.Stop();

            return momentum;
        }

        /// <summary>
        /// Must run before Evaluate, which indexes values["MOMENTUM"] directly and throws on a
        /// missing key.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("MOMENTUM", new SortedList<long, double>());
            drawing.Add("MOMENTUM", new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }
    }
}
