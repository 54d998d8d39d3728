/*
 * Computes the rate of change, in percent, between each value and the value Period points earlier.
 * An empty ROC list is filled for the whole series in one pass. Otherwise only the newest value is
 * computed and returned, not stored. Each of the three setters reads the period from the first
 * parameter.
 */
using System.Collections.Generic;
using System.Drawing;

using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    /// ROC(period)
    public class IndROC : IndicatorBase
    {
        /// <summary>
        /// Distance back in points, truncated to int when indexing; NaN when the parameter cannot
        /// be read.
        /// </summary>
        protected double Period;

        public IndROC(params object[] parameters)
            : base(parameters)
        {
            Algorithm = "ROC";
            Description = "Rate of change";
            DefaultSeries = "ROC";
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
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            double roc = 0.0;

            int count = values["ROC"].Count;


            if (count == 0)
            {
                // Values are stored from index Period onward. Example: period 2 and values 50, 60,
                // 55 give 100*(55-50)/50 = 10 at the third key.
                int pers = (int)Period;
                for (int i = pers; i < series.Count; i++)
                {
                    // The division is in double, so a zero base value gives an infinite or NaN
                    // entry rather than an exception.
                    values["ROC"].Add(series.Keys[i], 100.0 * ((series.Values[i] - series.Values[i - ((int)Period)]) /
                        series.Values[i - ((int)Period)]));
                    count++;
                }
            }
            else
            {
                // Needs more than Period points, otherwise it returns 0.0. The value computed here
                // is not added to the list.
                if (series.Count > Period)
                {
                    roc = 100.0 * ((series.Values[series.Count - 1] - series.Values[series.Count - 1 - ((int)Period)]) /
                           series.Values[series.Count - 1 - ((int)Period)]);
                }
            }

            return roc;
        }

        /// <summary>
        /// Must run before Evaluate, which indexes values["ROC"] directly.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("ROC", new SortedList<long, double>());
            drawing.Add("ROC", new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }
    }
}
