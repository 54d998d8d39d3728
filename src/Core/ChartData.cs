/*
 * Holds candles grouped by calendar day in date order, together with the request's id, idFI,
 * candle type and time frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace Core
{
    /// <summary>
    /// Candles of one history answer (ChartHistoryManager.DataRecieved), grouped by day. Final is
    /// set on the last answer of a request.
    /// </summary>
    public class ChartData
    {
        /// <summary>
        /// Keys are always day.Date. Two times on the same day share one entry, and a later AddDay
        /// replaces the earlier points.
        /// </summary>
        private readonly SortedList<DateTime, ICollection<DataPoint>> _days = new SortedList<DateTime, ICollection<DataPoint>>();

        public int RequestId { get; set; }
        public int IdFI { get; set; }
        public CandleType CandleType { get; set; }
        public int TimeFrame { get; set; }
        public bool Final { get; set; }

        public int DaysCount
        {
            get { return _days.Count; }
        }

        public DateTime FirstDay
        {
            // DateTime.MinValue means no days. Because the list is sorted, FirstDay and LastDay
            // are the lowest and highest dates.
            get { return _days.Count > 0 ? _days.Keys[0] : DateTime.MinValue; }
        }

        public DateTime LastDay
        {
            get { return _days.Count > 0 ? _days.Keys[_days.Count - 1] : DateTime.MinValue; }
        }

        public void AddDay(DateTime day, ICollection<DataPoint> points)
        {
            _days[day.Date] = points;
        }

        public bool HasDay(DateTime day)
        {
            return _days.ContainsKey(day.Date);
        }

        public IList<KeyValuePair<DateTime, ICollection<DataPoint>>> GetList()
        {
            // Returns a copy in date order; changing it leaves _days alone, though the point
            // collections are shared.
            return _days.ToList();
        }

        public static bool IsNullOrEmpty(ChartData data)
        {
            return data == null || data.DaysCount == 0;
        }
    }
}
