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

        /// <summary>
        /// Other names callers use: the same three changes under other words, and the commands
        /// of snapshots and streams.
        /// </summary>
        Insert = Inserted,
        Add = Inserted,
        New = Inserted,
        Delete = Deleted,
        Remove = Deleted,
        Update = Updated,
        Edit = Updated,
        Replace = 4,
        Clear = 5,
        Clean = Clear,
        LoadAll = 6,
        Full = 7,
        Custom = 8,
        Error = 9,
        NoOper = 10,
        Nothing = NoOper,
        Unsubscribe = 11,
        JustInserted = 12,

    }
}
