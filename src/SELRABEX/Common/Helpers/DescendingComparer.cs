/*
 * Inverts the natural order of IComparable values, so Compare(1, 2) is positive and larger values
 * sort first.
 */
using System;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    public class DescendingComparer<TValue> : IComparer<TValue>
                                        where TValue : IComparable
    {
        public int Compare(TValue x, TValue y)
        {
            return x.CompareTo(y) * -1;
        }
    }
}
