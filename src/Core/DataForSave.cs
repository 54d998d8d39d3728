using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace Core
{
    /// <summary>
    /// Candles of one day of one aggregated item not yet written to disk (AggregatedItem.TryGetData4Saving,
    /// ChartHistoryManager.SaveData). Begin and End are the times (seconds) of the first and last candle.
    /// </summary>
    public class DataForSave
    {
        public int IdFi { get; set; }
        public int Period { get; set; }
        public DataPointsEnum PointType { get; set; }
        public Dictionary<long, DataPoint> List { get; set; }
        public long Begin { get; set; }
        public long End { get; set; }
    }
}
