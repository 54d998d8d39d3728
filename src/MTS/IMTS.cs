namespace MTS
{
    /// <summary>
    /// Интерфейс, позволяющий навесить вызов события для MTS. Обязательное условие - event
    /// </summary>
    public interface IMTS
    {
        /// <summary>
        /// Read-only, so implementers choose which worker events attach to.
        /// </summary>
        MTSWorker MTS { get; }        
    }
}
