/*
 * Gets bars from the shared DataAggregator instance, both as a direct request for the last points
 * and as a preload of an interval that ends now.
 */
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace MTS.WorkerHelper.UpdateDataGetters
{
    public class OldSchoolDataGetter : IDataGetter
    {
        MTSWorker worker;

        public OldSchoolDataGetter(MTSWorker worker)
        {
            this.worker = worker;
        }

        public LinkedList<DataPoint> GetNLastPoints(int idfi, int timeFrame, DataPointsEnum type, int days)
        {
            return Core.DataAggregation.DataAggregator.Instance.
                GetNLastPoints(null,
                idfi,
                timeFrame,
                type,
                days, days, null, true);
        }

        /// <summary>
        /// The days of the last bars that are not loaded yet come from the archive first.
        /// </summary>
        public bool GetNLastPointsAsync(int idfi, int timeFrame, DataPointsEnum type, int days)
        {
            // The bar length is in minutes for positive timeframes and in seconds for negative
            // ones, and days counts bars: timeFrame 15 with days 100 requests the last 1500
            // minutes; the result is always true.
            var bar = timeFrame >= 1 ? System.TimeSpan.FromMinutes(timeFrame) : System.TimeSpan.FromSeconds(-timeFrame);
            var now = System.DateTime.Now;
            Core.DataAggregation.DataAggregator.Instance.GetAllInInterval(null, idfi, timeFrame, type, now - System.TimeSpan.FromTicks(bar.Ticks * days), now);
            return true;
        }
    }
}
