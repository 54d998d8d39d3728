/*
 * Contract for loading test history into a map keyed by string, then by long, of OHLCV points, and
 * for moving an optimization progress indicator to a new state.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TA;
using TA.Script;
using MTS.Parameters;
using SELRABEX.Common.DataStructures;

namespace MTS
{
    public interface IGetHistory
    {
        void GetHistoryForTest(MTSWorkerTesting mts, 
            out Dictionary<
                string, 
                Dictionary<long, OhlcvDataPointEntity>> data,
            bool call_testing,
            ProgressClass progress
            );

        void DoChangeOptimizationProgressBar(MTSWorker mts, ProgressClass progress, ProgressState newState);

    }
}
