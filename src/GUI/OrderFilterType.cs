/*
 * Flags for order states; value 2 is skipped, so Active | Parked is 5.
 */
namespace GUI
{
    #region Using Directives

    using System;

    #endregion

    [Flags]
    public enum OrderFilterType
    {
        None = 0,
        Active = 1,
        Parked = 4,
        Filled = 8,
        Canceled = 16,
        Rejected = 32,
    }
}
