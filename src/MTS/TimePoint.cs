/*
 * Pairs a moment in time with a numeric value.
 */
namespace MTS
{
    using System;

    public class TimePoint
    {
        public DateTime Time { get; set; }

        public double Value { get; set; }
    }
}
