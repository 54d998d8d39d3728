/*
 * Computes an exponential moving average of a keyed input series. ChangeParameters turns Period
 * into the weights KC and KE, which both Evaluate overloads use. On the first call, when nothing
 * is stored yet, each overload fills its output with one value per input key. On later calls it
 * only recomputes the latest value and returns it. The string-keyed overload reads the "EMA" list
 * that InitSeries adds, so InitSeries must run before it.
 */
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    /// <summary>
    /// Exponential moving average seeded with the first input value.
    /// </summary>
    public class IndEMA : IndicatorBase
    {
        /// <summary>
        /// Period is the smoothing length; KC weights the newest input and KE, always 1 - KC,
        /// weights the previous average.
        /// </summary>
        protected double Period;
        protected double KC;
        protected double KE;

        public IndEMA(params object[] parameters) : base(parameters)
        {
            Algorithm = "EMA";
            Description = "Exponential moving average";
            ParentAxis = true;
            DefaultSeries = "EMA";
        }

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            ChangeParameters(parameters);
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            Period = AdsFuncParameter.ExtractDouble(parameters[0], double.NaN, true);
            // Weights are recalculated here, so every path that changes Period must pass through
            // this method, e.g. Period 9 gives KC 0.2 and KE 0.8.
            KC = 2.0/(Period + 1);
            KE = 1 - KC;
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            if (index == 0)
            {
                // Wraps the value in a one-element array so it passes through ChangeParameters,
                // keeping KC and KE in step with the new Period.
                ChangeParameters(new object[] {value});
            }
        }

        public override double Evaluate(ref SortedList<long, double> values, SortedList<long, double> series,
            DataPointsEnum pointsType, bool all)
        {
            var result = 0.0;
            var previous = 0.0;
            if (values.Count == 0)
            {
                // Worked example: Period 3 gives KC 0.5; inputs 10 and 20 store 10, then 0.5*10 +
                // 0.5*20 = 15.
                for (var i = 0; i < series.Count; i++)
                {
                    if (i == 0)
                        result = series.Values[i];
                    else
                        result = KE*previous + KC*series.Values[i];
                    // Input keys come from a SortedList and so are distinct, which keeps Add from
                    // throwing on a duplicate.
                    values.Add(series.Keys[i], result);
                    previous = result;
                }
            }
            else
            {
                // Recomputes the last point from the stored point before it without storing
                // anything; a single stored point is the seed, taken from the input directly.
                result = values.Count < 2
                    ? series.Values[values.Count - 1]
                    : KE*values.Values[values.Count - 2] + KC*series.Values[values.Count - 1];
            }
            return result;
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            var result = 0.0;
            var previous = 0.0;
            // The indexer throws KeyNotFoundException if InitSeries has not added "EMA".
            var emaValues = values["EMA"];
            if (emaValues.Count == 0)
            {
                for (var i = 0; i < series.Count; i++)
                {
                    if (i == 0)
                        result = series.Values[i];
                    else
                        result = KE*previous + KC*series.Values[i];
                    emaValues.Add(series.Keys[i], result);
                    previous = result;
                }
            }
            else
            {
                // Reads the input at the stored count minus one, so the input must hold at least
                // as many points as the stored list.
                result = emaValues.Count < 2
                    ? series.Values[emaValues.Count - 1]
                    : KE*emaValues.Values[emaValues.Count - 2] + KC*series.Values[emaValues.Count - 1];
            }
            return result;
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            // The key must match the "EMA" lookup in Evaluate and DefaultSeries.
            points.Add("EMA", new SortedList<long, double>());
            drawing.Add("EMA",
                new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
        }
    }
}
