/*
 * Sorts primitives by their runtime type's name, then by their ToString text, both compared
 * ordinally, so culture never changes the order.
 */
using System;
using System.Collections.Generic;
using ChartEngines;

namespace GUI.Charting
{
    /// <summary>Orders primitives for the settings list: by kind, then by their text.</summary>
    public class AcPrimitiveComparer : IComparer<AcPrimitive>
    {
        public int Compare(AcPrimitive x, AcPrimitive y)
        {
            if (ReferenceEquals(x, y)) return 0;
            // A null sorts before any primitive; two nulls already returned 0 above.
            if (x == null) return -1;
            if (y == null) return 1;
            int byType = string.Compare(x.GetType().Name, y.GetType().Name, StringComparison.Ordinal);
            return byType != 0 ? byType : string.Compare(x.ToString(), y.ToString(), StringComparison.Ordinal);
        }
    }
}
