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
        IsAllChanged = 3,
        /// <summary>
        /// Names the quote, order book and aggregate streams use: an ordinary update is None, the
        /// initial snapshot IsInit, a full replacement IsAllChanged; the rest are commands of their own.
        /// </summary>
        Neutral = None,
        Update = None,
        Updated = None,
        Init = IsInit,
        Full = IsAllChanged,
        Clear = 4,
        Customized = 5,
        PartialAggregateRequest = 6,
        FullAggregateRequest = 7,
        New = 8,
        Purge = 9,
        UpdateQuotes = 10
    }
}
