/*
 * Holds one pooled item, built once by factoryT and tagged with its slot index, plus the Next link
 * that chains slots together.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    public sealed class SyncLinkedNode<T> where T : SyncLinkedItem
    {
        public readonly T Value;
        public SyncLink Next;

        public SyncLinkedNode(int index, Func<T> factoryT)
        {
            Value = factoryT();
            Value.ArrayIndex = index;
            Value.ReferenceCount = 0;
        }
    }
}
