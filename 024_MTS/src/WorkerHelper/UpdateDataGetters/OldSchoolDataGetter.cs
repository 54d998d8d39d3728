using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace MTS.WorkerHelper.UpdateDataGetters
{
    /// <summary>
    /// Reads bars straight from the shared aggregator; the worker passed in is stored but not read
    /// here.
    /// </summary>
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
        /// Reports success without starting anything.
        /// </summary>
        public bool GetNLastPointsAsync(int idfi, int timeFrame, DataPointsEnum type, int days)
        {
            return true;
        }
    }
}
