/*
 * Defines two plain value types: an index value with its time, instrument id and revision, and an
 * average-and-maximum pair of ints.
 */
using System;

namespace Core
{
    /// <summary>
    /// This is a mutable struct with public fields. Copies are independent, so changing a copy
    /// taken from a collection leaves the stored item unchanged.
    /// </summary>
    public struct Index
    {
        public double Last;
        public DateTime Time;
        public int IdFI;
        public long Revision;
    }

    public struct StatSummary
    {
        public int Avg;
        public int Max;
    }
}
