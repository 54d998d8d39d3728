/*
 * Passes an input series through unchanged as an indicator: Evaluate copies every point of the
 * given series into each output list in values and returns the latest value. Parameters go
 * straight to the base class, and the indicator is flagged to use its parent's axis.
 */
namespace TA
{
    using SELRABEX.Common.DataStructures;
    using System.Collections.Generic;
    using System.Linq;

    public class IndForSimpleInput : IndicatorBase
    {
        public IndForSimpleInput(params object[] parameters) : base(parameters)
        {
            base.InputType = DataPointsEnum.Ohlc;
            this.Algorithm = "Input";
            this.SetParameters(parameters);
            base.ParentAxis = true;
        }

        /// <summary>
        /// Adds the point only when its key is new, so a repeated id keeps the first value instead
        /// of throwing as SortedList.Add would.
        /// </summary>
        public void Add2Points(SortedList<long, double> points, long id, double value)
        {
            if (!points.ContainsKey(id))
            {
                points.Add(id, value);
            }
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, SortedList<long, double> series, DataPointsEnum pointsType, bool all, int historyCount, string where)
        {
            double num = 0.0;
            if (series.Count > 0)
            {
                // series is a SortedList, so Last gives the value with the largest key; with an
                // empty series the result stays 0.0 and nothing is copied.
                num = series.Values.Last<double>();
                foreach (KeyValuePair<long, double> pair in series)
                {
                    foreach (KeyValuePair<string, SortedList<long, double>> pair2 in values)
                    {
                        // Unlike Add2Points, this throws if an output list already holds the key,
                        // so a second call over the same points stops part way.
                        pair2.Value.Add(pair.Key, pair.Value);
                    }
                }
            }
            return num;
        }

        public override string SerializeToString()
        {
            return this.Algorithm;
        }

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            this.ChangeParameters(parameters);
        }
    }
}
