/*
 * Draws two envelopes, Deviation percent above and below a Period-bar simple moving average of a
 * single value series. The percentage is stored as two multipliers, which the constructor,
 * ChangeParameters and SetRealParameter each recompute after setting the fields. Bands are
 * computed only while the Upper series is empty, and Evaluate always returns 0.
 */
using System.Collections.Generic;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndEnvelopes : IndicatorBase
    {
        protected double Period;
        protected double Deviation;
        protected double LowerDeviation;
        protected double UpperDeviation;

        public IndEnvelopes(params object[] parameters) : base(parameters)
        {
            // TryParse leaves a field at 0 when the text does not parse, and two parameters are
            // required. Deviation 2 gives factors 1.02 and 0.98.
            double.TryParse(parameters[0].ToString(), out Period);
            double.TryParse(parameters[1].ToString(), out Deviation);
            UpperDeviation = 1 + Deviation/100;
            LowerDeviation = 1 - Deviation/100;
            Algorithm = "ENVELOPES";
            Description = "ENVELOPES";
            DefaultSeries = "Upper";
            ParentAxis = true;
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            double.TryParse(parameters[0].ToString(), out Period);
            double.TryParse(parameters[1].ToString(), out Deviation);
            UpperDeviation = 1 + Deviation/100;
            LowerDeviation = 1 - Deviation/100;
        }

        public override void SetRealParameter(int index, object value)
        {
            base.SetRealParameter(index, value);
            if (index == 0)
            {
                Period = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
            }
            if (index == 1)
            {
                Deviation = AdsFuncParameter.ExtractDouble(value, double.NaN, true);
            }
            // This runs for either index, so both factors are rebuilt whichever parameter changed.
            UpperDeviation = 1 + Deviation/100;
            LowerDeviation = 1 - Deviation/100;
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values,
            SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            var lowerValues = values["Lower"];
            var upperValues = values["Upper"];
            if (upperValues.Count == 0)
            {
                // Each point sums the Period values ending at bar i, starting at bar Period. An
                // average of 50 with Deviation 2 gives an upper value of 51 and a lower value of
                // 49.
                for (var i = (int) Period; i < series.Count; i++)
                {
                    var total = 0.0;
                    for (var j = 0; j < Period; j++)
                    {
                        total = total + series.Values[i - j];
                    }
                    var avg = total/Period;

                    var lower = avg*LowerDeviation;
                    var upper = avg*UpperDeviation;
                    var id = series.Keys[i];
                    lowerValues.Add(id, lower);
                    upperValues.Add(id, upper);
                }
            }
            return 0;
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            points.Add("Upper", new SortedList<long, double>());
            points.Add("Lower", new SortedList<long, double>());
            drawing.Add("Upper", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
            drawing.Add("Lower", new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
        }
    }
}
