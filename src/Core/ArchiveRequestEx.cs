using SELRABEX.Common.DataStructures;

namespace Core
{
    /// <summary>
    /// A history request as ChartHistoryManager keeps it: the wire request (sent as
    /// ArchiveRequestEntity) and who asked for it.
    /// </summary>
    public class ArchiveRequestEx : ArchiveRequestEntity
    {
        /// <summary>
        /// Name of the caller, for the log.
        /// </summary>
        public string Source { get; set; }
    }
}
