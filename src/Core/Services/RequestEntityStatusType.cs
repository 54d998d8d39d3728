namespace Core.Services
{
    /// <summary>
    /// Outcome of a simple request; a timeout is kept apart from other failures.
    /// </summary>
    public enum RequestEntityStatusType
    {
        None,
        Success,
        Failed,
        FailedByTimeout,
        // Name the order ticket uses.
        OK = Success
    }
}
