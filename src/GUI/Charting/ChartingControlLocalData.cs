using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using Core;

namespace GUI.Charting
{
    /// <summary>
    /// График по локальным данным: a chart of what the aggregator already holds on this machine.
    /// Like the equity chart it asks the server for no history of its own.
    /// </summary>
    public class ChartingControlLocalData : ChartingControl
    {
        public ChartingControlLocalData(BaseForm parent, IDataAggregator aggregator, IDataVisualization dataVisualization)
            : base(parent, aggregator, dataVisualization)
        {
            Type = FormType.ChartLocalData;
        }

        public override ArchiveRequest RequestMoreData(int idFi, int period, DataPointsEnum pointType,
            LinkedList<DataPoint> list, int count, int daysLimit, int pointsCount, bool stretch, int candleStep,
            IAcAggregatedSeries series, bool profile)
        {
            return null;
        }
    }
}
