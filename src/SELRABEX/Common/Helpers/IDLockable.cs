namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// An item that carries the id the id-locking queues serialize on: two items with the same
    /// IdLock are never handed out at the same time.
    /// </summary>
    public interface IDLockable
    {
        int IdLock { get; }
    }
}
