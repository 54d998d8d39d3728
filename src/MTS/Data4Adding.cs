/*
 * Keeps one instrument id and its worker with a list of series keys to add. The list starts empty,
 * gets one key per timeframe and point type of a nested series map, or gets one key built from a
 * single point and its period.
 */
using SELRABEX.Common.DataStructures;
using Core;
using Core.DataAggregation;
using MTS.ManagerHelper;
using System.Collections.Concurrent;
using System.Collections.Generic;
using TA;
using TA.Script;

namespace MTS
{
    public class Data4Adding
    {
        public int IDFI;
        public IList<SeriesKeyParameters> POINTS;
        public MTSWorker Worker;

        public Data4Adding(MTSWorker worker, int idFi)
        {
            IDFI = idFi;
            Worker = worker;
            POINTS = new List<SeriesKeyParameters>();
        }

        public Data4Adding(MTSWorker worker, int idFi, SortedList<int, SortedList<DataPointsEnum, List<DataPoint>>> series) : this(worker, idFi)
        {
            foreach (var wp in series)
            {
                foreach (var serie in wp.Value)
                {
                    // Example: a timeframe key 5 that holds two point types yields two keys, each
                    // with (BaseTimeFrame)5 and the instrument id passed in.
                    POINTS.Add(new SeriesKeyParameters(idFi, (BaseTimeFrame) wp.Key, serie.Key));
                }
            }
        }

        public Data4Adding(MTSWorker worker, PointWithPeriod data) : this(worker, data.IntId)
        {
            POINTS.Add(new SeriesKeyParameters(data.IntId, (BaseTimeFrame)(int)data.Period, data.PointType));
        }
    }
}
