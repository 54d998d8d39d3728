namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Byte-sized change kind; DoNotSave is 128, the top bit, set apart from the change codes 0 to
    /// 3.
    /// </summary>
    public enum Operation : byte
    {
        /// <summary>
        /// Inserted is 0, so a default Operation reads as an insert, not as "no operation".
        /// </summary>
        Inserted = 0, 
        Deleted = 1, 
        Updated = 2, 
        InitFinished=3,
        DoNotSave =128,

    }
}
