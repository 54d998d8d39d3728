/*
 * Pairs a date with a long hash and prints them as the date in year.month.day form, with the time
 * of day dropped, followed by the hash.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class IntervalInfoEntity : EntityBase
    {
        public DateTime Date { get; set; }
        public long Hash { get; set; }

        public override string ToString()
        {
            return string.Format("{0:yyyy.MM.dd} Hash = {1}", Date, Hash);
        }
    }
}
