/*
 * Fetches historical data points from the shared aggregator, either returning them directly or
 * requesting them asynchronously and blocking until the worker is signalled ready.
 */
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.DBCodeConfig;
using System.Data.OleDb;

using Core;
using Core.DataAggregation;
using Core.Alerts;
using ADUtils;
using MTSManager;

namespace MTS
{
    internal class DataGetter : IDataGetter
    {
        private MTSWorker worker;

        public DataGetter(MTSWorker worker)
        {
            this.worker = worker;
        }

        public System.Collections.Generic.LinkedList<DataPoint> GetNLastPoints(int idfi, int timeFrame, SELRABEX.Common.DataStructures.DataPointsEnum type, int days)
        {
            return DataAggregator.Instance.GetNLastPoints(idfi, timeFrame, type, days);
        }

        public bool GetNLastPointsAsync(int idfi, int timeFrame, SELRABEX.Common.DataStructures.DataPointsEnum type, int days)
        {
            // The callback ignores the request id and only marks the worker ready; the points go
            // to the HistoryConsumer and are not returned here.
            DataAggregator.Instance.GetNLastPoints(new HistoryConsumer(worker, delegate(int rqId, MTSWorker this_mts)
            {
                this_mts.SetReadyForTest();
            }, null), idfi, timeFrame, type, days);

            // Blocks with a limit of 30000 and returns what the wait reports, not the data.
            return worker.WaitReadyForTest(30000);
        }
    }
}
