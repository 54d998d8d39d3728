using System;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// An entity ordered by the time the client got it and the server time it carries.
    /// </summary>
    public interface ISortable
    {
        DateTime ClientTime { get; set; }

        DateTime ServerTime { get; set; }
    }
}
