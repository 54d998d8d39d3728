namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Byte-sized marker for initial-load records; None = 0 marks an ordinary update.
    /// </summary>
    public enum InitFlagType : byte
    {
        None = 0,
        IsInit = 1,
        IsStartRecord = 2,
        IsAllChanged = 3
    }
}
