/*
 * Collects ping samples of one connection and reports their count, minimum, average and maximum;
 * AddStat and ToString take the same lock, so samples may arrive on one thread while another
 * formats the summary.
 */
using System;

namespace Core
{
    /// <summary>
    /// Ping figures of one front-end connection over a span of time that starts at Time.
    /// </summary>
    public class ConnectionStatistic
    {
        private readonly object _locker = new object();
        private int _count;
        private double _sum;
        /// <summary>
        /// Starts at double.MaxValue so the first ping always becomes the minimum; ToString never
        /// shows it while the count is zero.
        /// </summary>
        private double _min = double.MaxValue;
        private double _max;

        public DateTime Time { get; } = DateTime.Now;

        public void AddStat(double ping)
        {
            lock (_locker)
            {
                _count++;
                _sum += ping;
                if (ping < _min) _min = ping;
                if (ping > _max) _max = ping;
            }
        }

        public override string ToString()
        {
            lock (_locker)
                return _count == 0
                    ? $"{Time:HH:mm:ss}: no pings"
                    : $"{Time:HH:mm:ss}: {_count} pings, min {_min:F1} ms, avg {_sum / _count:F1} ms, max {_max:F1} ms";
        }
    }
}
