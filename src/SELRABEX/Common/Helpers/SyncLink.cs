using System.Runtime.InteropServices;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// A link of the lock-free stack and queue: Index (slot, -1 = end) and Count (bumped on every
    /// swap) share one 64-bit SyncField, so one Interlocked operation reads or swaps both.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SyncLink
    {
        [FieldOffset(0)] public long SyncField;
        [FieldOffset(0)] public int Index;
        [FieldOffset(4)] public int Count;
    }
}
