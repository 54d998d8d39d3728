/*
 * Computes a simple moving average over a single value series, drawn on the parent axis. Both
 * Evaluate overloads fill an empty output list once, storing nothing for the first Period-1
 * points. On later calls they compute the newest average from the last stored value and return it
 * without storing it. After the first window, each average is rolled forward by adding the new
 * value and dropping the one Period points back, rather than summing the window again.
 */
using System.Collections.Generic;
using System.Drawing;

using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndSMA : IndicatorBase
    {
        /// <summary>
        /// Window length. It is compared as a double against i+1 and truncated to int when
        /// indexing.
        /// </summary>
        protected double Period;

        public IndSMA(params object[] parameters)
            : base(parameters)
        {
            Algorithm = "SMA";
            Description = "Moving average";
            DefaultSeries = "SMA";
            ParentAxis = true;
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

        public override double Evaluate(ref SortedList<long, double> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all)
        {
            double result = 0.0;

            int count = values.Count;
            double prev = 0.0;

            // Before index Period-1 the window is incomplete, so nothing is stored for those
            // points.
            if (count == 0)
            {
                for (int i = 0; i < series.Count; i++)
                {
                    if (i + 1 < Period)
                    {
                        result = 0.0;
                    }
                    else
                    {
                        // The first full window is summed directly. result is still 0.0 at this
                        // point, so the sum starts clean. Example: period 3 and values 2, 4, 6
                        // give 4.
                        if (i + 1 == Period)
                        {
                            for (int j = 0; j < Period; j++)
                            {
                                result += series.Values[j];
                            }

                            result /= Period;
                        }
                        // Rolling update. Continuing the example, a next value of 9 gives 4 -
                        // (2-9)/3 = 6.33, the mean of 4, 6 and 9.
                        if (i + 1 > Period)
                        {
                            result = prev - ((series.Values[i - ((int)Period)] - series.Values[i])) / Period;
                        }

                        values.Add(series.Keys[i], result);
                        count++;
                        prev = result;
                    }
                }
            }
            else
            {
                // The incremental path expects the stored list to end at the previous point and
                // the series to hold more than Period points.
                result = values.Values[values.Count - 1] - ((series.Values[series.Count - 1 - ((int)Period)] -
                         series.Values[series.Count - 1])) / Period;
            }

            return result;
        } //Evaluate

        public override double Evaluate(SortedList<string, SortedList<long, double> > values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            double result = 0.0;
            double prev = 0.0;

            // Throws if InitSeries has not created the SMA list.
            int count = values["SMA"].Count;
            bool first = false;
            var points = values["SMA"];

            int start = 0;
            if (count == 0)
            {
                for (int i = start; i < series.Count; i++)
                {
                    if (i + 1 < Period)
                    {
                        result = 0.0;
                    }
                    else
                    {
                        // first marks that the opening window has been summed. The sum runs
                        // backwards from i over Period points, so at i = Period-1 it covers
                        // indexes 0 to Period-1.
                        if (!first)
                        {
                            result = 0.0;
                            for (int j = 0; j < Period; j++)
                            {
                                result += series.Values[i - j];
                            }

                            result /= Period;
                            first = true;
                        }
                        else
                        {
                            result = prev - ((series.Values[i - ((int)Period)] - series.Values[i])) / Period;
                        }

                        points.Add(series.Keys[i], result);
                        count++;
                        prev = result;
                    }
                }
            }
            else
            {
                // Same rolling formula as the full pass, applied only to the newest point and not
                // stored.
                result = points.Values[points.Count - 1] - ((series.Values[series.Count - 1 - ((int)Period)] -
                         series.Values[series.Count - 1])) / Period;
            }

            return result;

        }

        /// <summary>
        /// Registers the SMA output list and a hidden yellow drawing.
        /// </summary>
        public override void InitSeries(SortedList<string, SortedList<long, double>> points, SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("SMA", new SortedList<long, double>());
            drawing.Add("SMA", new AdsSeriesDrawing(true, SeriesStyle.Hidden, Color.Yellow));
        }
    }

}
