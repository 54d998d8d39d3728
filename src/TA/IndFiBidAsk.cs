/*
 * Copies bid and ask figures from a list of Fi data points into the indicator's "Ask" and "Bid"
 * output series. The stream given as the first parameter chooses which pair of figures is copied.
 * The constructor runs SetParameters, which calls ChangeParameters to store that stream, before
 * Evaluate fills the series.
 */
namespace TA
{
    using System.Collections.Generic;
    using SELRABEX.Common.DataStructures;

    public class IndFiBidAsk : IndicatorBase
    {
        protected OhlcStreams Stream;

        public IndFiBidAsk(params object[] parameters) : base(parameters)
        {
            this.SetParameters(parameters);
            base.InputType = DataPointsEnum.Fi;
            this.Algorithm = "Bid/Ask";
            this.Description = "Bid/Ask";
            this.DefaultSeries = "Ask";
        }

        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            this.ChangeParameters(parameters);
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            // parameters[0] must be an OhlcStreams value; a missing element or another type throws
            // here.
            this.Stream = (OhlcStreams) parameters[0];
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series, DataPointsEnum pointsType, bool all, string where)
        {
            SortedList<long, double> pointsAsk = null;
            SortedList<long, double> pointsBid = null;
            double num = 0.0;
            if (values.Count == 0)
            {
                return num;
            }
            // Filling happens only when both "Ask" and "Bid" exist and "Ask" is still empty, so a
            // later call after a fill returns at once without adding the points again; the result
            // is always 0.0.
            if (!values.TryGetValue("Ask", out pointsAsk) || !values.TryGetValue("Bid", out pointsBid) || (pointsAsk.Count != 0))
            {
                return num;
            }
            foreach (DataPoint point in series)
            {
                // Each point is read as a FiDataPoint and keyed by its Identity, and a repeated
                // Identity makes SortedList.Add throw. A stream other than the three cases below
                // adds nothing.
                switch (this.Stream)
                {
                    case OhlcStreams.FiBidOrderValue:
                        pointsAsk.Add(point.Identity, (point as FiDataPoint).Ask);
                        pointsBid.Add(point.Identity, (point as FiDataPoint).Bid);
                        break;

                    case OhlcStreams.FiBidOrderLotStructure:
                        pointsAsk.Add(point.Identity, (point as FiDataPoint).NumAsks);
                        pointsBid.Add(point.Identity, (point as FiDataPoint).NumBids);
                        break;

                    case OhlcStreams.FiBidOrderSizeStructure:
                        pointsAsk.Add(point.Identity, (point as FiDataPoint).SumAsks);
                        pointsBid.Add(point.Identity, (point as FiDataPoint).SumBids);
                        break;
                }
            }
            return num;
        }
    }
}
