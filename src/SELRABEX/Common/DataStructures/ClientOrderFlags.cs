using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Flags of an enter-order request.
    /// </summary>
    [Flags]
    public enum ClientEnterOrderFlags
    {
        IsApi = 1,
        IsClientCode = 2
    }

    /// <summary>
    /// Flags of a cancel-order request.
    /// </summary>
    [Flags]
    public enum ClientCancelOrderFlags
    {
        IsApi = 1,
        IsClientCode = 2
    }
}
